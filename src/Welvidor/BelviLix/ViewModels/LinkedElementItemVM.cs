using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// One cell of the element-link list: the picked element, its connection node, the view it was
    /// picked in, the link id and comments (with their edit copies) and the cell's state.
    /// Role 1 shows the cell, 7 edits it.
    /// </summary>
    internal class LinkedElementItemVM : VMBase
    {
        public LinkedElementItemVM()
        {
            Role = 1;
        }

        public Element Element { get { return PropertyValue<Element>(); } set { SetPropertyValue(value); } }

        public Element ConnectionElement { get { return PropertyValue<Element>(); } set { SetPropertyValue(value); } }

        public View SelectionView { get { return PropertyValue<View>(); } set { SetPropertyValue(value); } }

        public string ParameterLinkId { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string EditedParameterLinkId { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string Comments { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string EditedComments { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public int Role { get { return PropertyValue<int>(); } set { SetPropertyValue(value); } }

        public LinkedCellStatus CellStatus { get { return PropertyValue<LinkedCellStatus>(); } private set { SetPropertyValue(value); } }

        public LinkedCellStatus GetCellStatus()
        {
            return CellStatus;
        }

        public void SetCellStatus(LinkedCellStatus status)
        {
            CellStatus = status;
        }

        /// <summary>Empties the cell after a failed link.</summary>
        public void Reset()
        {
            Element = null;
            ConnectionElement = null;
            SelectionView = null;
            ParameterLinkId = null;
            Comments = null;
            Role = 1;
            SetCellStatus(LinkedCellStatus.empty);
        }
    }
}
