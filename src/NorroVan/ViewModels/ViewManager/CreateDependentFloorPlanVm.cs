/*
 * Backs a dialog that plans dependent views by pairing source floor plans with scope boxes. The
 * constructor wraps the given plans, takes the scope boxes from StaticData that have non-null
 * Data, and preselects the first item of each list. Results builds one proposed name per selected
 * plan and selected scope box, and RepeatNamePredicate flags names already in use. SaveCommand
 * shows these names in a result window before confirming the dialog.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using NorroVan.Views.ViewManager;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace NorroVan.ViewModels.ViewManager
{
    public class CreateDependentFloorPlanVm : NotifyPropertyChanged
    {
        private List<SimpleItemData<ViewManagerBaseModel>> floorPlans;
        private List<SimpleItemData<Autodesk.Revit.DB.Element>> scopeBoxs;

        public CreateDependentFloorPlanVm(List<ViewManagerBaseModel> datas)
        {

            floorPlans = datas.Select(t => new SimpleItemData<ViewManagerBaseModel>(t)).ToList();
            floorPlans.ForEach(t => t.IsSelected = false);
            if (floorPlans.Count > 0)
            {
                floorPlans.FirstOrDefault().IsSelected = true;
            }
       
            // Only scope boxes that have an element are listed, so every generated name ends with
            // a scope box suffix.
            scopeBoxs = new List<SimpleItemData<Autodesk.Revit.DB.Element>>(StaticData.ScopeBoxs.Where(t => t.Data != null));
            scopeBoxs.ForEach(t => t.IsSelected = false);
            if(scopeBoxs.Count > 0)
            {
                scopeBoxs.FirstOrDefault().IsSelected = true;
            }
        }

        public List<SimpleItemData<ViewManagerBaseModel>> FloorPlans
        {
            get { return floorPlans; }
            set { floorPlans = value; }
        }

        public List<SimpleItemData<Autodesk.Revit.DB.Element>> ScopeBoxs
        {
            get { return scopeBoxs; }
            set { scopeBoxs = value; }
        }

        /// <summary>
        /// Recomputed on each read. A plan named "Level 1" with scope box "North" gives "Level 1 -
        /// North", and two selected plans with three selected boxes give six entries. A null plan
        /// name yields an empty prefix.
        /// </summary>
        public List<ResultInfo> Results
        {
            get
            {
                List<ResultInfo> result = new List<ResultInfo>();
                foreach (var floorInfo in FloorPlans)
                {
                    if (!floorInfo.IsSelected) continue;
                    foreach (var scopeBox in ScopeBoxs)
                    {
                        if (!scopeBox.IsSelected) continue;
                        var name = floorInfo.Data.Name.Data??"";
                        if (scopeBox.Data != null)
                        {
                            name += " - "+scopeBox.Data.Name;
                        }
                        // IsRepeat is false when no predicate is set.
                        result.Add(new ResultInfo { Name = name, IsRepeat = RepeatNamePredicate?.Invoke(name)??false });
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Enabled only when both lists have entries. The result window is owned by the dialog
        /// passed as the parameter, and the dialog's result becomes true only if the user confirms
        /// that window.
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                return new RelayCommand(param => {
      
                    WinCreateViewResult win = new WinCreateViewResult(Results);
                    win.Owner = (Window)param;
                    if (win.ShowDialog().GetValueOrDefault())
                    {
                        ((Window)param).DialogResult = true;
                    }

                }, p => ScopeBoxs.Count > 0 && FloorPlans.Count > 0);
            }
       
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand(param => {
                    if (param is Window w)
                    {
                        w.DialogResult = false;
                    }
                });
            }
        }
        /// <summary>
        /// Set by the caller to report whether a proposed name is already taken.
        /// </summary>
        public Predicate<string> RepeatNamePredicate { get; set; }
    }
}
