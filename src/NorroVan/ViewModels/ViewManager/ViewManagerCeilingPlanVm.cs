/*
 * Ceiling-plan tab of the view manager. It gives the shared plan logic in ViewManagerPlanViewVm
 * the ceiling-plan view type and family, and routes its toolbar buttons to the shared creation
 * dialogs, which only add rows to the grid. When the grid is saved, CreateView turns each new
 * top-level row into a Revit view.
 */
using Autodesk.Revit.DB;
using NorroVan.Models.ViewManager;
using NorroVan.Views.ViewManager;
using System.Windows;
using NorroVan.Models;


namespace NorroVan.ViewModels.ViewManager
{
    [ViewManagerAtrribute("Ceiling Plans", "FloorPlansStyle")]
    public class ViewManagerCeilingPlanVm : ViewManagerPlanViewVm
    {
        public override ViewType PlanViewType => ViewType.CeilingPlan;
        public override ViewFamily ViewFamily => ViewFamily.CeilingPlan;

        /// <summary>
        /// 是否允许复制依赖视图
        /// </summary>
        public override bool IsDuplicateDependentEnable => true;

        /// <summary>
        /// create ceiling plans in revit
        /// </summary>
        [ToolButtonAttrbute(Name = "Create Ceiling Plans", Order = 1)]
        public override bool CreateViews(object param)
        {
            // The shared CreatePlanViews reads this dialog model's selected levels, view family
            // types, scope boxes and extra name text.
            var vmCP = new CreateCeilingPlanVm();
            return CreatePlanViews(param, vmCP);
        }

        /// <summary>
        /// create dependent ceiling plans
        /// </summary>
        [ToolButtonAttrbute(Name = "Create Dependent Views", Order = 2)]
        public override bool CreateDependentViews(object param)
        {
            return CreatePlanDependentViews(param);
        }

        protected override View CreateView(ViewManagerBaseModel model)
        {
            // SaveDatas calls this for new rows that have no parent and no duplicate source. The
            // family type and level come from the row's dialog picks, and the caller ignores any
            // exception thrown here.
            View view = ViewPlan.Create(Doc, model.FloorPlanTypeSelected.Data.Id, model.AssociatedLevel.Data.Id);
            return view;
        }
    }
}
