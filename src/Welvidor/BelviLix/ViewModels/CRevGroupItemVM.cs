/*
 * A group list entry whose visibility combines two filter flags with the base visibility. The item
 * shows only when the category filter flag and the text filter flag are both true and the base
 * visibility allows it. ApplyFilter sets the text flag from a case-insensitive substring match on
 * Text1. Each flag setter raises a change notice for IsVisible, so bound views re-read it. Clone
 * builds a copy through the private constructor, field by field.
 */
using System;
using System.Linq;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevGroupItemVM : SimpleItemVM {

        /// <summary>
        /// Private constructor for cloning
        /// </summary>
        private CRevGroupItemVM() {
            // Initialize some filtering on/off
            filterStatus = true;
            // Both flags start true, so a new item stays visible until a filter turns one of them
            // off.
            textFilterStatus = true;
        } // EoM Private Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="uniquId"></param>
        /// <param name="id"></param>
        public CRevGroupItemVM(string name, string uniquId, long id) : base(name, uniquId) {
            // Initialize some filtering on/off
            filterStatus = true;
            textFilterStatus = true;
            groupId = id;
        } // EoM Constructor

        /// <summary>
        /// Property group id.
        /// </summary>
        public virtual long groupId {
            get {
                long ____ret = PropertyValue<long>("groupId");
                return ____ret;
            }
            set {
                SetPropertyValue<long>("groupId", value);
            }
        } // EoP groupId 

        public bool filterStatus {
            get {
                bool ____ret = PropertyValue<bool>("filterStatus");
                return ____ret;
            }
            set {
                // IsVisible is computed from this flag and has no notice of its own for this
                // change, so it is raised here by hand. Without it, a bound view would keep a
                // stale visibility.
                SetPropertyValue<bool>("filterStatus", value);

                // Send notify 
                NotifyPropertyChanged("IsVisible");
            }
        } // EoP filterStatus

        public bool textFilterStatus {
            get {
                bool ____ret = PropertyValue<bool>("textFilterStatus");
                return ____ret;
            }
            set {
                SetPropertyValue<bool>("textFilterStatus", value);

                // Send notify 
                NotifyPropertyChanged("IsVisible");
            }
        } // EoP textFilterStatus

        public string name {
            get {
                string ____ret = Text1;
                return ____ret;
            }
            set {
                Text1 = value;
            }
        } // EoP name

        /// <summary>
        /// Property is item visible
        /// </summary>
        public override bool IsVisible {
            get {
                // Either flag being false hides the item, whatever base.IsVisible holds. Setting
                // IsVisible only writes the base value, so a later read can still return false.
                bool ____ret = false;
                if (filterStatus == false)
                    ____ret = false;
                else if (textFilterStatus == false)
                    ____ret = false;
                else
                    ____ret = base.IsVisible;
                return ____ret;
            }
            set {
                base.IsVisible = value;
            }
        }

        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone() {
            CRevGroupItemVM item = null;

            item = new CRevGroupItemVM();

            item.IsActive = this.IsActive;
            item.IsSelected = this.IsSelected;
            item.IsHighlighted = this.IsHighlighted;
            // IsVisible here returns the filtered result, so the copy's base visibility receives
            // that combined value rather than this item's base value.
            item.IsVisible = this.IsVisible;
            item.Id = this.Id;
            item.Priority = Priority;
            item.Role = this.Role;
            item.filterStatus = filterStatus;
            item.textFilterStatus = textFilterStatus;

            // Null or empty texts are not copied. The copy's Text1 and Text2 stay as the
            // parameterless construction leaves them.
            if (!String.IsNullOrEmpty(this.Text1))
                item.Text1 = (string)this.Text1.Clone();
            if (!String.IsNullOrEmpty(this.Text2))
                item.Text2 = (string)this.Text2.Clone();

            GC.KeepAlive(this);
            object __ret = item;
            return __ret;
        }

        /// Apply filter
        /// <summary>
        /// Apply filter using the given string.
        /// </summary>
        /// <param name="filterString"></param>
        public override void ApplyFilter(string filterString) {
            // This local hides the filterStatus property, which this method never changes. A null
            // Text1 or a null filter gives false and hides the item. An empty filter matches any
            // non-null Text1. Example: Text1 "Main Duct" with filter "DUCT" gives "main
            // duct".Contains("duct"), which is true.
            bool filterStatus = false;
            if (Text1 != null && filterString != null) {
                filterStatus = Text1.ToLower().Contains(filterString.ToLower());
            }
            this.textFilterStatus = filterStatus;
            
        } // EoM ApplyFilter

    } // EoC CRevGroupItemVM
}
