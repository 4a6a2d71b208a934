using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSharedParamDefinitionDemand
    {
        /// <summary>
        /// Met when Revit has a shared parameter file to take the BelviLix parameter definitions
        /// from; otherwise the result carries an error.
        /// </summary>
        public CRevOperationResult checkDemand(Document doc)
        {
            CRevOperationResult result = new CRevOperationResult();
            if (doc.Application.OpenSharedParameterFile() == null)
                result.addResultMessage("The shared parameter file is not defined", 0, CRevResultMessage.ResultType.Error);
            return result;
        }
    }
}
