/*
 * Floor-plan tab of the view manager, built the same way as the ceiling-plan tab but with the
 * floor-plan view type and family. Its create buttons open the shared dialogs, which only add rows
 * to the grid. On save, CreateView builds each new top-level row into a Revit plan for the row's
 * chosen family type and level.
 */
using Autodesk.Revit.DB;
using NorroVan.Models.ViewManager;
using NorroVan.Views.ViewManager;
using System.Windows;
using NorroVan.Models;

namespace NorroVan.ViewModels.ViewManager
{
    [ViewManagerAtrribute("Floor Plans", "FloorPlansStyle")]
    public class ViewManagerFloorPlanVm : ViewManagerPlanViewVm
    {
        public override ViewType PlanViewType => ViewType.FloorPlan;
        public override ViewFamily ViewFamily => ViewFamily.FloorPlan;

        /// <summary>
        /// 是否允许复制依赖视图
        /// </summary>
        public override bool IsDuplicateDependentEnable => true;

        /// <summary>
        /// create floor plans in revit
        /// </summary>
        [ToolButtonAttrbute(Name = "Create Floor Plans", Order = 1)]
        public override bool CreateViews(object param)
        {
            // The shared CreatePlanViews reads this dialog model's selected levels, view family
            // types, scope boxes and extra name text.
            var vmFP = new CreateFloorPlanVm();
            return CreatePlanViews(param, vmFP);
        }

        /// <summary>
        /// create dependent floor plans
        /// </summary>
        [ToolButtonAttrbute(Name = "Create Dependent Views", Order = 2)]
        public override bool CreateDependentViews(object param)
        {
            return CreatePlanDependentViews(param);
        }

        protected override View CreateView(ViewManagerBaseModel model)
        {
            // SaveDatas reaches this only for new rows that have no parent and no duplicate
            // source. The caller ignores any exception thrown here.
            View view = ViewPlan.Create(Doc, model.FloorPlanTypeSelected.Data.Id, model.AssociatedLevel.Data.Id);
            return view;
        }
    }
}
