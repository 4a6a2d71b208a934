/*
 * Builds the target list of a quick selection list for labels and keeps it in step with
 * activations in the main list. InitializeTargetList copies clones of the main items whose Role is
 * 100 or 102 into the target list, ordered by Priority. When a main item is activated, a copy is
 * made only if no target item has the same Text1; otherwise the main item is switched back off.
 * The isInit flag is shared by all three methods: while it is true, target list activation changes
 * are ignored and copied items keep their Role.
 */
using System;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// Класс представляет ViewModel элемента управления CRevLabelQuickSelectionList
  /// </summary>
    public class CRevLabelQuickSelectionListVM : CRevQuickSelectionListVM
    {
        #region Fields
        /// <summary>
        /// Starts as true, so until InitializeTargetList has finished once, target activation
        /// handling stays blocked and activated copies keep their Role.
        /// </summary>
        private bool isInit = true;
        #endregion

        #region Constructor
        public CRevLabelQuickSelectionListVM(string header1)
        : base(header1)
        {
            AllowItemToggle = false;
        }
        #endregion

        #region Methods
        public void InitializeTargetList()
        {
            TargetList.AllowItemToggle = false;
            isInit = true;
            // Only items with Role 100 or 102 are copied; the main list must hold
            // CRevLabelSimpleItemVM instances, or Cast throws.
            var activeLabelsList = Items.Cast<CRevLabelSimpleItemVM>().ToList().FindAll(item => item.Role == 100 || item.Role == 102);
            activeLabelsList.OrderBy(item => item.Priority).ToList().ForEach(item => {
                // Clones are added so that the main list items themselves are not placed in the
                // target list.
                CRevLabelSimpleItemVM new_item = item.Clone() as CRevLabelSimpleItemVM;
                AddToTargetList(new_item);
            });
            isInit = false;
        }
        /// <summary>
        /// Обработчик события изменения активности элемента главного списка
        /// </summary>
        /// <param name="sender">Изменивший активность элемент списка</param>
        /// <param name="e">Не используется</param>
        protected override void OnItemActivateChanged(object sender, EventArgs e)
        {
            if (SelfChange) return;
            var si = (SimpleItemVM)sender;
            if ((TargetList != null) && (TargetList.Items != null) && CopyActivatedItem && si.IsActive)
            {
                // Duplicates are found by Text1 alone, so the check is case- and
                // whitespace-sensitive.
                SimpleItemVM targetItem = TargetList.Items.Cast<SimpleItemVM>().ToList().Find(item => item.Text1.Equals(si.Text1));
                if (targetItem == null)
                {
                    base.OnItemActivateChanged(sender, e);
                    // Looked up again because the base handler may have added the copy.
                    targetItem = TargetList.Items.Cast<SimpleItemVM>().ToList().Find(item => item.Text1.Equals(si.Text1));
                }
                else
                {
                    // SelfChange stays set while the item is switched off, so a re-entry of this
                    // handler returns at once.
                    SelfChange = true;
                    si.IsActive = false;
                    SelfChange = false;
                }
                // Skipped during initialization so that copied items keep their original Role.
                if (targetItem != null && !isInit) targetItem.Role = 100;
            }
        }
        /// <summary>
        /// Обработчик события изменения активности элемента списка
        /// </summary>
        /// <param name="sender">Изменивший активность элемент списка</param>
        /// <param name="e">Не используется</param>
        protected override void OnTargetListItemActivateChanged(object sender, EventArgs e)
        {
            if (!SelfChange && !isInit) base.OnTargetListItemActivateChanged(sender, e);
        }
        #endregion
    }
}
