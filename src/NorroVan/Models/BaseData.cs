using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;

namespace NorroVan.Models
{
    /// <summary>
    /// An element of a linked model offered for taking over: checked to take it, enabled when it
    /// may be changed.
    /// </summary>
    public class BaseData : NotifyPropertyChanged
    {
        private bool isChecked;
        private bool isEnable = true;

        public Element Element { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                OnPropertyChanged(nameof(IsEnable));
            }
        }

        /// <summary>
        /// Reads the row from an element of the linked model seen through linkInstance.
        /// </summary>
        public virtual void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {
            Element = element;
        }
    }
}
