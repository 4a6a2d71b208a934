using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The 3D section box dialog.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExt3DSectionBox : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new CRev3DSectionBox(m_uiDocument.Document).requestSettings() != null;
        }
    }
}
