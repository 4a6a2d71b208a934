using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The products the attachment window lists: the selected ones, and the active ones (with
    /// changes not applied yet).
    /// </summary>
    internal abstract class CRevProductAttachmentsContentVM<T> : VMBase where T : SimpleItemVM
    {
        protected CRevProductAttachmentsContentVM(List<T> items)
        {
            Items = items ?? new List<T>();
        }

        public List<T> Items { get; }

        public IEnumerable<T> SelectedItems => Items.Where(item => item.IsSelected);

        public List<T> ActiveItems => Items.Where(item => item.IsActive).ToList();

        /// <summary>Whether this content offers the command at all.</summary>
        public virtual bool IsCommandAllowed(ProductAttachmentCommands command)
        {
            return true;
        }
    }
}
