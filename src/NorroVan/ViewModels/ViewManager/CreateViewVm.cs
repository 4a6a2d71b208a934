/*
 * Builds proposed names for new floor or ceiling plan views from selected levels, view family
 * types and scope boxes. The abstract CreateViewVm holds the shared lists and commands. Each
 * subclass constructor sets ViewType and ViewFamily, then calls InitAbstractDatas, which sets the
 * window titles and calls InitCommonDatas. That order matters because InitCommonDatas filters the
 * view family types by ViewFamily. Results forms every combination of selected items, and
 * SaveCommand shows them in a result window before confirming the dialog.
 */
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NorroVan.Views.ViewManager;

namespace NorroVan.ViewModels.ViewManager
{
    public abstract class CreateViewVm : NotifyPropertyChanged
    {
        protected List<SimpleItemData<Level>> levels;
        protected List<SimpleItemData<ViewFamilyType>> viewFamilyTypes;
        protected List<SimpleItemData<Autodesk.Revit.DB.Element>> scopeBoxs;

        public abstract void InitAbstractDatas();
        public abstract List<ResultInfo> Results();

        /// <summary>
        /// Reads from StaticData, so StaticData must be filled first. Levels are listed highest
        /// elevation first, and the first entry of each list starts selected.
        /// </summary>
        public void InitCommonDatas()
        {
            levels = StaticData.Levels.OrderByDescending(t => t.Elevation).Select(t => new SimpleItemData<Level>(t)).ToList();
            levels.ForEach(t => t.IsSelected = false);
            if (levels.Count > 0)
            {
                levels.FirstOrDefault().IsSelected = true;
            }
            viewFamilyTypes = new List<SimpleItemData<ViewFamilyType>>();
            foreach (var type in StaticData.ViewTypes)
            {
                // Entries without a type are kept alongside types of this view's family.
                if(type.Data == null || type.Data.ViewFamily == this.ViewFamily)
                {
                    viewFamilyTypes.Add(type);
                }
            }
            viewFamilyTypes.ForEach(t => t.IsSelected = false);
            if (viewFamilyTypes.Count > 0)
            {
                viewFamilyTypes.FirstOrDefault().IsSelected = true;
            }
   
            // All scope boxes are kept, including entries without an element; selecting one of
            // those gives names with no scope box suffix.
            scopeBoxs = new List<SimpleItemData<Autodesk.Revit.DB.Element>>(StaticData.ScopeBoxs);
            scopeBoxs.ForEach(t => t.IsSelected = false);
            if(scopeBoxs.Count > 0)
            {
                scopeBoxs.FirstOrDefault().IsSelected = true;
            }
        }
        public string WindowTitle { get; set; }
        public string SelectTitle { get; set; }
        public string NamingTitle { get; set; }
        protected ViewType ViewType { get; set; }
        protected ViewFamily ViewFamily { get; set; }
        public List<SimpleItemData<Level>> Levels
        {
            get { return levels; }
            set { levels = value; }
        }
        public List<SimpleItemData<ViewFamilyType>> ViewFamilyTypes
        {
            get { return viewFamilyTypes; }
            set { viewFamilyTypes = value; }
        }
        public List<SimpleItemData<Autodesk.Revit.DB.Element>> ScopeBoxs
        {
            get { return scopeBoxs; }
            set { scopeBoxs = value; }
        }
        /// <summary>
        /// Optional text inserted between the type name and the scope box name; null or empty adds
        /// nothing.
        /// </summary>
        public string AdditionalName { get; set; }
        public RelayCommand SaveCommand
        {
            get
            {
                return new RelayCommand(param => {
                    // This command has no CanExecute condition, so it can run with empty
                    // selections. The dialog result becomes true only when the result window is
                    // confirmed.
                    WinCreateViewResult win = new WinCreateViewResult(Results());
                    win.Owner = (Window)param;
                    if (win.ShowDialog().GetValueOrDefault())
                    {
                        ((Window)param).DialogResult = true;
                    }

                });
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
        /// Caller-supplied check for names already in use; when it is unset, no result is flagged.
        /// </summary>
        public Predicate<string> RepeatNamePredicate { get;set; }
        /// <summary>
        /// Subclasses decide whether the level and scope box pickers are shown; both subclasses
        /// here return Visible.
        /// </summary>
        abstract public System.Windows.Visibility VisibilityLevel { get; }
        abstract public System.Windows.Visibility VisibilityScopeBox { get; }
    }
    public class CreateFloorPlanVm:CreateViewVm
    {
        public CreateFloorPlanVm() :base()
        {
            // ViewFamily is set before InitAbstractDatas so that the type list is filtered for
            // floor plans.
            ViewType = ViewType.FloorPlan;
            ViewFamily = ViewFamily.FloorPlan;
            InitAbstractDatas();
        }
        override public System.Windows.Visibility VisibilityLevel
        {
            get{ return System.Windows.Visibility.Visible; }
        }
        override public System.Windows.Visibility VisibilityScopeBox
        {
            get { return System.Windows.Visibility.Visible; }
        }

        public override void InitAbstractDatas()
        {
            WindowTitle = NorroVanRes.UI_Title_FloorPlans_Create;
            SelectTitle = NorroVanRes.UI_Title_FloorPlans_SelectType;
            NamingTitle = NorroVanRes.UI_Title_FloorPlans_Naming;
            InitCommonDatas();
        }

        /// <summary>
        /// Gives one name per selected level, type and scope box. Level "L2", type "Floor Plan",
        /// AdditionalName "Furniture" and scope box "East" give "L2 - Floor Plan - Furniture -
        /// East". Two levels, one type and three boxes give six names.
        /// </summary>
        public override List<ResultInfo> Results()
        {
            List<ResultInfo> result = new List<ResultInfo>();
            foreach (var level in Levels)
            {
                if (!level.IsSelected) continue;
                foreach (var viewType in viewFamilyTypes)
                {
                    if (!viewType.IsSelected) continue;
                    foreach (var scopeBox in ScopeBoxs)
                    {
                        if (!scopeBox.IsSelected) continue;
                        var name = level.Data.Name + " - " + viewType.Data.Name;
                        if (!string.IsNullOrEmpty(AdditionalName))
                        {
                            name += " - " + AdditionalName;
                        }
                        if (scopeBox.Data != null)
                        {
                            name += " - " + scopeBox.Data.Name;
                        }
                        result.Add(new ResultInfo { Name = name, IsRepeat = RepeatNamePredicate?.Invoke(name) ?? false });
                    }
                }
            }
            return result;
        }
    }
    public class CreateCeilingPlanVm:CreateViewVm
    {
        public CreateCeilingPlanVm():base()
        {
            // Same flow as the floor plan model, except that types are filtered for the ceiling
            // plan family.
            ViewType = ViewType.CeilingPlan;
            ViewFamily = ViewFamily.CeilingPlan;
            InitAbstractDatas();
        }
        override public System.Windows.Visibility VisibilityLevel
        {
            get { return System.Windows.Visibility.Visible; }
        }
        override public System.Windows.Visibility VisibilityScopeBox
        {
            get { return System.Windows.Visibility.Visible; }
        }
        public override void InitAbstractDatas()
        {
            WindowTitle = NorroVanRes.UI_Title_CeilingPlans_Create;
            SelectTitle = NorroVanRes.UI_Title_CeilingPlans_SelectType;
            NamingTitle = NorroVanRes.UI_Title_CeilingPlans_Naming;
            InitCommonDatas();
        }

        /// <summary>
        /// Builds names exactly as CreateFloorPlanVm.Results does, so any change to the naming
        /// pattern must be made in both.
        /// </summary>
        public override List<ResultInfo> Results()
        {
            List<ResultInfo> result = new List<ResultInfo>();
            foreach (var level in Levels)
            {
                if (!level.IsSelected) continue;
                foreach (var viewType in viewFamilyTypes)
                {
                    if (!viewType.IsSelected) continue;
                    foreach (var scopeBox in ScopeBoxs)
                    {
                        if (!scopeBox.IsSelected) continue;
                        var name = level.Data.Name + " - " + viewType.Data.Name;
                        if (!string.IsNullOrEmpty(AdditionalName))
                        {
                            name += " - " + AdditionalName;
                        }
                        if (scopeBox.Data != null)
                        {
                            name += " - " + scopeBox.Data.Name;
                        }
                        result.Add(new ResultInfo { Name = name, IsRepeat = RepeatNamePredicate?.Invoke(name) ?? false });
                    }
                }
            }
            return result;
        }
    }
}
