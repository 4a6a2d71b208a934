using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// A command that tells before and after it runs on a document, under a fixed global id.
    /// </summary>
    public interface ITriggerEventSource
    {
        event EventHandler<Document> OnBefore;

        event EventHandler<Document> OnAfter;

        Guid GlobalId { get; }
    }
}
