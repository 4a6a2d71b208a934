using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
  public partial class CRevBcfManagerDialogData
  {
    /// <summary>
    /// Dialog data of the BCF manager for the given document and author.
    /// </summary>
    public CRevBcfManagerDialogData( UIDocument uidocument, string author )
    {
      m_author = author;
      m_projectName = uidocument.Document.Title;
    }
  }
}
