using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// A request for the connection node's dataset properties dialog: a new node (or a copy of the
    /// given one) or an edit of the given one, for a system classification. The dialog leaves the
    /// resulting node in NodeVM.
    /// </summary>
    internal class ElecConnNodeSelectionAction
    {
        public ElecConnNodeSelectionAction(bool createNew, int systemClassification, ElecConnNodeTemplateVM nodeVM)
        {
            CreateNew = createNew;
            SystemClassification = systemClassification;
            NodeVM = nodeVM;
        }

        public bool CreateNew { get; }

        public int SystemClassification { get; }

        public ElecConnNodeTemplateVM NodeVM { get; set; }
    }
}
