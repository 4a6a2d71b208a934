/*
 * Backs a dialog where the user builds a list of rows, each picking one editable column from a
 * dropdown. InitData creates one row per visible editable column, or a single blank row. Each
 * row's dropdown holds a shared blank placeholder, the hidden columns and the row's own choice.
 * Every row gets UpdateDropdown as its Action, which removes a named column from every dropdown
 * except the one in the row that selected it. AddCommand and DeleteCommand add or drop rows and
 * return freed columns, and Insert places each entry at a position derived from its Index.
 */
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using Welvidor.WPFAPI.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace NorroVan.ViewModels.ViewManager
{
    public class AddParameterVm : NotifyPropertyChanged
    {

        public AddParameterVm()
        {
            Datas = new ObservableCollection<AddParameterControlInfo>();
        }
        /// <summary>
        /// Only editable columns with a non-empty name are used. Visible ones become preselected
        /// rows in Index order, and hidden ones are offered in each dropdown. Rows are appended to
        /// Datas rather than replacing it, so call this once on a fresh instance.
        /// </summary>
        internal void InitData(List<ViewManagerConlumnInfo> columnInfos)
        {
            var showDatas = columnInfos.Where(t=>t.IsVisible && t.IsCanEdit && !string.IsNullOrEmpty(t.Name)).OrderBy(t=>t.Index);
            var hideDatas = columnInfos.Where(t=> !t.IsVisible && t.IsCanEdit && !string.IsNullOrEmpty(t.Name));
            // Placeholder with an empty name and Index -1. The same instance goes first in every
            // dropdown, and with non-negative column indexes Insert always places columns after
            // it.
            var emptyData = new ViewManagerConlumnInfo { Name = "",Index=-1 };
            // With no visible columns, one blank row is shown so the user still has something to
            // pick from.
            if (showDatas.Count() == 0)
            {
                AddParameterControlInfo control = new AddParameterControlInfo();
                control.ShowDropdowmParameters = new ObservableCollection<ViewManagerConlumnInfo>(hideDatas);
                control.ShowDropdowmParameters.Insert(0, emptyData);
                control.Action = UpdateDropdown;
                control.SelectedItem = emptyData;
                Datas.Add(control);
            }
            else
            {
                foreach (var data in showDatas)
                {
                    AddParameterControlInfo control = new AddParameterControlInfo();
                    // Each row offers the hidden columns plus its own visible column, so columns
                    // shown in other rows are not offered here.
                    control.ShowDropdowmParameters = new ObservableCollection<ViewManagerConlumnInfo>(hideDatas);
                    control.ShowDropdowmParameters.Insert(0, emptyData);

                    Insert(control.ShowDropdowmParameters,data);
                    control.Action = UpdateDropdown;
                    control.SelectedItem = data;
                    Datas.Add(control);
                }

            }
        }
        public List<ViewManagerConlumnInfo> Parameters { get; set; }
        public ObservableCollection<AddParameterControlInfo> Datas
        {
            get; set;
        }
        /// <summary>
        /// The new row copies the first row's dropdown, drops the first row's own selection and
        /// starts on the placeholder. UpdateDropdown strips every other row's choice from that
        /// dropdown, so the new row lists only unchosen columns. Datas must hold at least one row.
        /// </summary>
        public ICommand AddCommand { 
            get {
                return new RelayCommand(param => {
                    var firstdata = Datas.FirstOrDefault();
                 
                    // Keeps the placeholder and every entry whose Id differs from the first row's
                    // selection.
                    var hideParameters = firstdata.ShowDropdowmParameters.Where(t=>string.IsNullOrEmpty(t.Name)||t.Id!=firstdata.SelectedItem?.Id);
                    ViewManagerConlumnInfo showParameter = hideParameters.FirstOrDefault(t => string.IsNullOrEmpty(t.Name));
                    Datas.Add(new AddParameterControlInfo { Action = UpdateDropdown, ShowDropdowmParameters= new ObservableCollection<ViewManagerConlumnInfo>(hideParameters),SelectedItem= showParameter });
                });
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    AddParameterControlInfo data = param as AddParameterControlInfo;
                    // The last row is never removed; it is reset to the placeholder instead, so at
                    // least one row always stays.
                    if (Datas.Count == 1)
                    {
                        Datas[0].SelectedItem = Datas[0].ShowDropdowmParameters.FirstOrDefault(t => string.IsNullOrEmpty(t.Name));
                    }
                    else
                    {
                        Datas.Remove(data);
                    }
                    // A freed named column goes back into every remaining dropdown. Insert skips
                    // any dropdown that still lists it, such as the reset last row.
                    if (data is not null && !string.IsNullOrEmpty(data.SelectedItem?.Name))
                    {
                        foreach (var item in Datas)
                        {
                            Insert(item.ShowDropdowmParameters, data.SelectedItem);
                        }
                    }
                   
                });
            }
        }
        public RelayCommand SaveCommand
        {
            get
            {
                // The parameter must be the dialog Window; confirming closes it with a true
                // result.
                return new RelayCommand(param => {
                    ((Window)param).DialogResult = true;
                }, p => true);
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand(param => {
                    // Any parameter that is not a Window is ignored.
                    if (param is Window w)
                    {
                        w.DialogResult = false;
                    }
                });
            }
        }
        /// <summary>
        /// Adds dataInfo only if no entry has the same Id, placing it at the count of entries with
        /// a smaller Index. For example, with entries at -1, 2 and 5, a new Index 3 goes to
        /// position 2, giving -1, 2, 3, 5. The result stays in order only when the list is already
        /// sorted by Index.
        /// </summary>
        public void Insert(ObservableCollection<ViewManagerConlumnInfo> datas, ViewManagerConlumnInfo dataInfo)
        {
            if (!datas.Any(t => t.Id == dataInfo?.Id))
            {
                var index = datas.Count(t => t.Index < dataInfo.Index);
                datas.Insert(index, dataInfo);
            }
        }
        /// <summary>
        /// Receives a row's previous and new selection. A named previous choice returns to every
        /// row's dropdown. A named new choice is removed from every row except those whose
        /// selection has its Id. Placeholders have empty names, so they are never added or removed.
        /// </summary>
        public void UpdateDropdown(ViewManagerConlumnInfo old, ViewManagerConlumnInfo newValue)
        {
            if (old != newValue)
            {
                if (old != null && !string.IsNullOrEmpty(old.Name))
                {
                    foreach (var item in Datas)
                    {
                        Insert(item.ShowDropdowmParameters, old);
                    }
                }
                if (newValue != null && !string.IsNullOrEmpty(newValue.Name))
                {
                    foreach (var item in Datas)
                    {
                        if (item.SelectedItem?.Id != newValue.Id)
                        {
                            item.ShowDropdowmParameters.Remove(newValue);
                        }

                    }
                }
            }
        }
    }

}
