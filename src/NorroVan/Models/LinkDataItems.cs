using System.Collections.Generic;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;

namespace NorroVan.Models
{
    /// <summary>
    /// A linked model and its elements offered for taking over; checking it checks them all.
    /// </summary>
    public class LinkDataItems<T> : NotifyPropertyChanged where T : BaseData
    {
        private bool isChecked;

        public RevitLinkInstance RevitLinkInstance { get; set; }

        public List<T> Datas { get; set; } = new List<T>();

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Datas.ForEach(t => t.IsChecked = value);
                OnPropertyChanged(nameof(IsChecked));
            }
        }
    }
}
