using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>The products of the attachment window shown in a grid.</summary>
    internal class CRevProductAttachmentsDataGridVm<T> : CRevProductAttachmentsContentVM<T> where T : SimpleItemVM
    {
        public CRevProductAttachmentsDataGridVm(List<T> items) : base(items)
        {
        }
    }
}
