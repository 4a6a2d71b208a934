namespace Welvidor.BelviLix
{
    public partial class CRevDatasetDemand
    {
        /// <summary>
        /// Met when no dataset is needed or the document's dataset project can be had; the result
        /// is never null (initOperation takes null as a failure).
        /// </summary>
        public override unsafe CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevOperationResult result = new CRevOperationResult();
            if (isDatasetNeeded && CRevDocument.get(doc)?.datasetProject() == null)
            {
                result.addResultMessage("Dataset is not loaded.", -1, CRevResultMessage.ResultType.Error);
            }
            return result;
        }
    }
}
