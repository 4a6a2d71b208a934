namespace Welvidor.BelviLix
{
    public partial class CRevDatasetDemand
    {
        /// <summary>
        /// Met when no dataset is needed or the document is attached to a dataset that can be read;
        /// the result is never null (initOperation takes null as a failure).
        /// </summary>
        public override unsafe CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevOperationResult result = new CRevOperationResult();
            if (isDatasetNeeded && !new Welvidor.BelviLix.Common.Project.DatasetDocumentReference(doc).IsConnected)
            {
                result.addResultMessage("Dataset is not loaded.", -1, CRevResultMessage.ResultType.Error);
            }
            return result;
        }
    }
}
