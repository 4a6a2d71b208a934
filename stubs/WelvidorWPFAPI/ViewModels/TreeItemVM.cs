// Replaces Welvidor.WPFAPI's TreeItemVM (maker's WPF library): a node of a TreeVM with text, an attached model object and child nodes.
using System.Collections.ObjectModel;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class TreeItemVM : VMBase
    {
        public TreeItemVM()
        {
        }

        public TreeItemVM(TreeVM ownerTree, TreeItemVM parent, string text, object model = null)
        {
            OwnerTree = ownerTree;
            Parent = parent;
            Text = text;
            Model = model;
        }

        public TreeVM OwnerTree { get; set; }

        public TreeItemVM Parent { get; set; }

        public object Model { get; set; }

        public string Text
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<TreeItemVM> Nodes { get; } = new ObservableCollection<TreeItemVM>();

        public bool IsSelected
        {
            get { return PropertyValue<bool>(); }
            set
            {
                SetPropertyValue(value);
                if (value && OwnerTree != null)
                    OwnerTree.SelectedItem = this;
            }
        }

        public bool IsExpanded
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
    }
}
