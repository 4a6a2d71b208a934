/*
 * Declares the outcomes an Etim update can end with, and a callback interface that reports a
 * numbered, typed result message tied to a Revit element.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    public enum EtimUpdateStatus
    {
        NotKnown = 0,
        Success = 1,
        Failed = 2,
        NoEtimData = 3,
        DataFetchFailed = 4,
        Timeout = 5,
        NoPermission = 6,
    };

    public interface IMessageHandler
    {
        void AddMessage(int messageId, string msgText, COperationResult.ResultType resultsType, Autodesk.Revit.DB.Element elem);
    }
}
