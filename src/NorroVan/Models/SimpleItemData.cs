using BelviLix.Plugins.Features1.UI.ViewModels;

namespace NorroVan.Models
{
    /// <summary>
    /// A value shown in a list or a cell, with its check state and display name.
    /// </summary>
    public class SimpleItemData<T> : NotifyPropertyChanged
    {
        private T data;
        private bool isSelected;
        private string name;

        public SimpleItemData()
        {
        }

        public SimpleItemData(T data)
        {
            this.data = data;
        }

        public T Data
        {
            get { return data; }
            set
            {
                data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The text shown for the value: an element's name, or the value itself.
        /// </summary>
        public string Name
        {
            get { return name ?? (data is Autodesk.Revit.DB.Element element ? element.Name : data?.ToString()); }
            set { name = value; }
        }

        /// <summary>
        /// Sets the value; the row holding it hears PropertyChanged and marks itself edited.
        /// </summary>
        public void SetDataAndUpdateUpdateAssociated(T value)
        {
            Data = value;
        }

        /// <summary>
        /// Copies value, check state and name into target and returns it.
        /// </summary>
        public SimpleItemData<T> DuplicateTo(SimpleItemData<T> target)
        {
            target.data = data;
            target.isSelected = isSelected;
            target.name = name;
            return target;
        }
    }
}
