using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CTextNoteFormatter
    {
        /// <summary>
        /// The text written in the element's text note; empty for other elements.
        /// </summary>
        public string format(CRevElement revElem)
        {
            TextNote note = revElem?.element as TextNote;
            return note != null ? note.Text : string.Empty;
        }
    }
}
