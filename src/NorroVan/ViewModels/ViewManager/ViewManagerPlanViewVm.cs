/*
 * Shared grid actions for plan-view tabs: adding parameter columns, find and replace on text
 * columns, creating new and dependent plan rows, and saving the grid to Revit. Both create actions
 * only append rows through DataGridBaseVm.AddCreateDatas, and no Revit element exists until
 * SaveDatas runs. SaveDatas works in a fixed order: it writes existing views, creates top-level
 * views through the derived CreateView, duplicates views whose source now exists, deletes views,
 * and finally writes names and parameters. Rows link to each other through Parent and
 * OldDuplicateItem, and the save order depends on those links.
 */
using NorroVan.Models;
using NorroVan.Models.ViewManager;
using NorroVan.Views.ViewManager;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using System.Windows;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Derived tabs supply the view type and the CreateView body, and all grid state lives in the
    /// inherited DataGridBaseVm.
    /// </summary>
    public abstract class ViewManagerPlanViewVm : ViewManagerBaseVm
    {
        /// <summary>
        /// create view by derive type
        /// </summary>
        /// <param name="model">the view model to create view in revit, not null</param>
        /// <returns>the view instance create in revit, not null</returns>
        protected abstract View CreateView(ViewManagerBaseModel model);

        /// <summary>
        /// add custom parameter to view
        /// </summary>
        [ToolButtonAttrbute(Name = "Add Parameter", Order = 3)]
        public override bool AddParameter(object param)
        {
            // The param argument must be the owning Window, because the cast throws for anything
            // else.
            var winAddParameter = new WinAddParameter
            {
                Owner = (Window)param
            };

            var vm = new AddParameterVm();
            vm.InitData(DataGridBaseVm.ColumnInfos);
            winAddParameter.DataContext = vm;
            if (winAddParameter.ShowDialog() == true)
            {
                // The columns picked in the dialog get consecutive indexes 999, 1000, 1001 and so
                // on, in dialog order.
                int index = 999;
                // Every editable column is hidden first, so only the ones picked in the dialog
                // become visible again. Non-editable columns keep their current visibility.
                DataGridBaseVm.ColumnInfos.ForEach(t =>
                {
                    if (t.IsCanEdit)
                    {
                        t.IsVisible = false;
                    }
                });

                foreach (var item in vm.Datas)
                {
                    // Picks are matched to grid columns by Id, and a pick with no matching column
                    // is skipped.
                    var dbCol = DataGridBaseVm.ColumnInfos.FirstOrDefault(t =>
                                                                          t.Id == item.SelectedItem.Id);
                    if (dbCol != null)
                    {
                        dbCol.Index = index++;
                        dbCol.IsVisible = true;
                    }
                }

                DataGridBaseVm.UpdateColumns();
            }

            // The result is false whether the dialog was confirmed or cancelled.
            return false;
        }

        /// <summary>
        /// execute find & replace function
        /// </summary>
        [ToolButtonAttrbute(Name = "Find & Replace", Order = 4)]
        public override bool FindOrReplace(object param)
        {
            var vm = new FindAndReplaceVm();
            // Only properties of ViewManagerBaseModel typed SimpleItemData<string> are searchable,
            // so the dialog lists just the grid columns bound to those text properties.
            var findPropertyName = typeof(ViewManagerBaseModel).GetProperties()
                                                               .Where(t =>
                                                                         t.PropertyType ==
                                                                         typeof(SimpleItemData<string>))
                                                               .Select(t =>
                                                                           t.Name);
            var slectedPropertys = DataGridBaseVm.ColumnInfos.Where(t =>
                                                                        findPropertyName.Any(
                                                                                          f =>
                                                                                              t.PropertyName ==
                                                                                              f)).ToList();
            vm.Datas = slectedPropertys;
            vm.SelectedItem = slectedPropertys.FirstOrDefault();
            // The "selected views only" choice is preset and enabled only when at least one grid
            // row is selected.
            if (DataGridBaseVm.ShowViewModels.Count(t => t.IsSelected) > 0)
            {
                vm.IsPreselectedView = true;
                vm.IsRadioEnable = true;
            }
            else
            {
                vm.IsPreselectedView = false;
                vm.IsRadioEnable = false;
            }

            var wFind = new WinFindAndReplace();
            wFind.DataContext = vm;
            wFind.Owner = (Window)param;
            // The label appends a localized tab title whose key is built from the attribute name
            // without spaces. For example, "Floor Plans" looks up "ViewManagerTabTitleFloorPlans".
            vm.AllViews = NorroVanRes.ViewManagerReplaceAllKey + " ";
            var attr = GetType().GetCustomAttribute<ViewManagerAtrribute>();
            if (attr != null)
            {
                vm.AllViews += NorroVanRes.ResourceManager
                                                 .GetString("ViewManagerTabTitle" + attr.Name.Replace(" ", ""));
            }

            // Nothing changes if the dialog is cancelled or the find text is null or empty.
            if (wFind.ShowDialog() == true && !string.IsNullOrEmpty(vm.FindKey))
            {
                // Hidden rows are never touched, and in preselected mode only rows that are both
                // selected and visible are searched.
                var datas = vm.IsPreselectedView ?
                                DataGridBaseVm.ShowViewModels.Where(t =>
                                                                        t.IsSelected && t.IsVisible)
                                                             .ToList() :
                                DataGridBaseVm.ShowViewModels.Where(t =>
                                                                        t.IsVisible).ToList();
                int replaceCount = 0;
                int successCount = 0;
                // The find text is escaped, so it matches literally and ignores case. For example,
                // "L1." matches "l1." but not "L1x".
                var regex = new Regex(Regex.Escape(vm.FindKey) ?? "",
                                      RegexOptions.IgnoreCase);
                foreach (var item in datas)
                {
                    // The row property is read by reflection using the chosen column's property
                    // name. Rows whose value is not a SimpleItemData<string> are skipped.
                    var property = item.GetType().GetProperty(vm.SelectedItem.PropertyName).GetValue(item) as SimpleItemData<string>;
                    if (property != null)
                    {
                        if (property.Data != null && regex.IsMatch(property.Data))
                        {
                            replaceCount++;
                            // Every occurrence in the value is replaced, and a null replace text
                            // removes the matches.
                            var newValue = regex.Replace(property.Data,
                                                         vm.ReplaceKey ?? "");
                            // A rename is skipped if any row, visible or not, already has the new
                            // name, and it counts as a failure. For example, with rows "L1 - A"
                            // and "L2 - A", replacing "L2" with "L1" leaves the second row
                            // unchanged.
                            if (vm.SelectedItem.PropertyName == "Name")
                            {
                                if (DataGridBaseVm.ShowViewModels.Any(t =>
                                                                          t.Name.Data == newValue))
                                {
                                    continue;
                                }
                            }

                            successCount++;
                            property?.SetDataAndUpdateUpdateAssociated(newValue);
                        }
                    }
                }

                // The message reports applied changes and skipped matches. With 5 matches and 1
                // name clash it shows 4 and 1.
                var result = string.Format(NorroVanRes.FindAndReplaceMessageContext, successCount, replaceCount - successCount);

                MessageBox.Show(result, NorroVanRes.FindAndReplaceMessageTitle);
            }

            return true;
        }

        /// <summary>
        /// save all data in data grid to revit
        /// step 1: save exists views not new to revit
        /// step 2: create all new views
        /// step 3: delete all deleted views
        /// step 4: save all data of edited and new views to revit
        /// </summary>
        public override bool SaveDatas(object param)
        {
            // save datas in the grid to revit
            try
            {
                // Step 1 writes names and parameters for edited rows that already have a Revit
                // view and were not copied from another row.
                var dataGridBaseVm = DataGridBaseVm;
                var datas = dataGridBaseVm.ShowViewModels;
                var exists = datas.Where(item => !item.IsNew && item.IsEdited && item.CView != null);
                foreach (var item in exists)
                {
                    // Rows copied from another row skip this step, and their name and parameters
                    // are written in the final step.
                    if (item.OldDuplicateItem != null)
                        continue;

                    // because can not rename primary plan in revit, so do not change name
                    if (item.DuplicateOption != ViewDuplicateOption.WithDetailing &&
                        item.DuplicateOption != ViewDuplicateOption.AsDependent)
                    {
                        try
                        {
                            // A rename that Revit rejects is ignored, and the row's parameters are
                            // still written below.
                            item.CView.Name = item.Name.Data.ToString();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }

                    item.UpdateParameterToRevit();
                }

                // Step 2 covers new top-level rows not made by duplication, which get a view from
                // the derived CreateView. If creation throws, CView stays null, so the later steps
                // skip the row.
                var primaryNews = datas.Where(item => item.IsNew && item.Parent == null && item.CView == null && item.OldDuplicateItem == null);
                foreach (var item in primaryNews)
                {
                    try
                    {
                        // If the view is created but the rename throws, CView is already set, so
                        // the final step tries the name again.
                        item.CView = CreateView(item);
                        item.CView.Name = item.Name.Data;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // revit document regenerate(before create dependent views)
                Doc.Regenerate();

                // New rows copied from another row can only be duplicated once their source row
                // has a Revit view. That source may itself be created in step 2 or in an earlier
                // pass of this loop.
                var dependNews = datas.Where(item => item.IsNew && item.CView == null && item.OldDuplicateItem != null);
                // creating dependent view needs parent is created, so loop set is need
                const int loopTimes = 500;
                // Each pass duplicates every row whose source now has a view, so a chain of new
                // copies resolves over several passes. There are at most 501 passes, and the loop
                // stops as soon as none remain. Rows whose source never gets a view stay
                // uncreated.
                for (int i = 0; i <= loopTimes; i++)
                {
                    foreach (var item in dependNews)
                    {
                        if (item.OldDuplicateItem.CView == null)
                            continue;

                        try
                        {
                            ViewDuplicateOption option = item.DuplicateOption;
                            // The row's own option is used, which is AsDependent for rows made by
                            // CreatePlanDependentViews. The new element is accepted only if it is
                            // a View.
                            var id = item.OldDuplicateItem.CView.Duplicate(option);
                            if (id != null)
                            {
                                var e = Doc.GetElement(id);
                                if (e != null && e is View)
                                {
                                    item.CView = e as View;
                                    item.CView.Name = item.Name.Data;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }

                    // The query runs again, so rows that gained a view in this pass drop out
                    // before the count is checked.
                    dependNews = datas.Where(item =>
                                                 item.IsNew && item.CView == null && item.OldDuplicateItem != null);
                    if (dependNews.Count() == 0)
                        break;
                }



                // delete views
                var deleteDatas = datas.Where(item => item.IsDeleted && item.CView != null);
                // Step 3 deletes the views of rows marked deleted. The view open in Revit is never
                // deleted; a message names it instead, and the other rows continue.
                foreach (var item in deleteDatas)
                {
                    try
                    {
                        if (item.CView == null)
                        {
                            continue;
                        }

                        if (item.CView.Id == Doc.ActiveView?.Id)
                        {
                            MessageBox.Show(
                                            string.Format(NorroVanRes.ViewManagerActiveViewNotDelete, item.CView.Name));
                            continue;
                        }

                        Doc.Delete(item.CView.Id);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // Step 4 reads the grid rows again and writes the name and parameters of every
                // edited or new row that is not deleted and has a view, including views created in
                // the steps above.
                datas = dataGridBaseVm.ShowViewModels;

                var updateParamsDatas =
                    datas.Where(item =>
                                    (item.IsEdited || item.IsNew) && !item.IsDeleted && item.CView != null);
                foreach (var item in updateParamsDatas)
                {
                    try
                    {
                        item.CView.Name = item.Name.Data.ToString();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    item.UpdateParameterToRevit();
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // The result is always true. An exception outside the per-row try blocks silently ends
            // the remaining steps.
            return true;
        }

        /// <summary>
        /// Derived CreateViews methods call this. It shows the creation dialog and turns its picks
        /// into new, unsaved grid rows.
        /// </summary>
        protected bool CreatePlanViews(object param, CreateViewVm vm)
        {
            // create data before crate floor plans
            try
            {
                // The dialog uses this to flag a proposed name that equals the name of a visible
                // row.
                vm.RepeatNamePredicate = name =>
                {
                    return DataGridBaseVm.ShowViewModels.Any(t =>
                                                                 t.IsVisible && t.Name.Data == name);
                };

                var wCreateFPandCP = new WinCreateViews
                {
                    Owner = (Window)param
                };
                wCreateFPandCP.DataContext = vm;
                if (wCreateFPandCP.ShowDialog() == true)
                {
                    var newViewInfos = new List<ViewManagerBaseModel>();
                    // One row is added per selected level, view family type and scope box
                    // combination. For example, 2 levels, 1 type and 3 scope boxes give 6 rows,
                    // and selecting no scope box entry gives none.
                    foreach (var level in vm.Levels)
                    {
                        if (level.IsSelected)
                        {
                            foreach (var floorplanType in vm.ViewFamilyTypes)
                            {
                                if (floorplanType.IsSelected)
                                {
                                    foreach (var scopebox in vm.ScopeBoxs)
                                    {
                                        if (scopebox.IsSelected)
                                        {
                                            // For example, level "Level 1", type "Ceiling", extra
                                            // text "North" and scope box "Zone A" give "Level 1 -
                                            // Ceiling - North - Zone A". A scope box entry with
                                            // null Data adds nothing to the name.
                                            string name = $"{level.Data.Name} - {floorplanType.Data.Name}";
                                            if (!string.IsNullOrEmpty(vm.AdditionalName))
                                            {
                                                name += " - " + vm.AdditionalName;
                                            }

                                            if (scopebox.Data != null)
                                            {
                                                name += " - " + scopebox.Data.Name;
                                            }

                                            // Parent and OldDuplicateItem stay null, so SaveDatas
                                            // builds these rows through CreateView rather than by
                                            // duplication.
                                            var createNewViewInfo = new ViewManagerBaseModel(null)
                                            {
                                                Name = new SimpleItemData<string>(name),
                                                IsNew = true,
                                                FloorPlanTypeSelected = floorplanType,
                                                ScopeBoxSelected = scopebox,
                                                AssociatedLevel = level,
                                                Dependency = NorroVanRes
                                                                        .ViewManagerDuplicateIndependentKey,
                                                DuplicateOption = ViewDuplicateOption.Duplicate,
                                                ViewTemplateSelected = new SimpleItemData<View>(null),
                                                UpdateChildViewTemplate = DataGridBaseVm.UpdateChildViewTemplate,
                                                UpdateChildParameters = DataGridBaseVm.UpdateChildParameters,
                                            };
                                            createNewViewInfo.Discipline = StaticData.Discipline.FirstOrDefault(
                                                                           t => t.Data == 4095);
                                            // New rows take the last phase in StaticData.Phases.
                                            createNewViewInfo.PhaseSelected = StaticData.Phases.LastOrDefault();
                                            createNewViewInfo.RegisterUpdateStatus();

                                            // If the type has no default template, the row gets
                                            // the template entry with null Data. Otherwise it gets
                                            // the entry with that Id, or keeps the empty
                                            // SimpleItemData<View> set above when no entry
                                            // matches.
                                            var id = floorplanType.Data.DefaultTemplateId;
                                            if (id == ElementId.InvalidElementId)
                                            {
                                                createNewViewInfo.ViewTemplateSelected =
                                                    StaticData.ViewTemplates.FirstOrDefault(
                                                                                            t => t.Data == null);
                                            }
                                            else
                                            {
                                                var viewTemplate = StaticData.ViewTemplates.FirstOrDefault(d =>
                                                                                                               d.Data?.Id == id);
                                                if (viewTemplate != null)
                                                {
                                                    createNewViewInfo.ViewTemplateSelected = viewTemplate;
                                                }
                                            }

                                            newViewInfos.Add(createNewViewInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // All rows from one dialog are added in a single call.
                    DataGridBaseVm.AddCreateDatas(newViewInfos);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // The result is true whether the dialog was confirmed, cancelled or threw.
            return true;
        }

        /// <summary>
        /// Only visible, non-deleted, top-level rows are offered as sources. Each selected source
        /// with each selected scope box becomes a new dependent row that SaveDatas later duplicates
        /// with the AsDependent option.
        /// </summary>
        protected bool CreatePlanDependentViews(object param)
        {
            // create data before crate floor plans
            try
            {
                var vm =
                    new CreateDependentFloorPlanVm(DataGridBaseVm.ShowViewModels.Where(t =>
                                                                                           t.Parent == null &&
                                                                                           t.IsVisible
                                                                                           && !t.IsDeleted)
                                                                 .ToList());

                // The dialog uses this to flag a proposed name that equals the name of a visible
                // row.
                vm.RepeatNamePredicate = name =>
                {
                    return DataGridBaseVm.ShowViewModels.Where(t =>
                                                                   t.IsVisible)
                                         .Any(t =>
                                                  t.Name.Data == name);
                };

                var wCreateFPandCP = new WinCreateDependentFloorPlans
                {
                    Owner = (Window)param
                };
                wCreateFPandCP.DataContext = vm;
                if (wCreateFPandCP.ShowDialog() == true)
                {
                    var newViewDatas = new List<ViewManagerBaseModel>();
                    foreach (var item in vm.FloorPlans)
                    {
                        if (!item.IsSelected)
                            continue;

                        foreach (var scopebox in vm.ScopeBoxs)
                        {
                            if (!scopebox.IsSelected)
                                continue;

                            // The name is the source name plus the scope box name. For example,
                            // "Level 1 - Ceiling" and "Zone A" give "Level 1 - Ceiling - Zone A",
                            // and a null source name starts from "".
                            string name = item.Data.Name.Data ?? "";
                            if (scopebox.Data != null)
                            {
                                name += " - " + scopebox.Data.Name;
                            }

                            var srcItem = item.Data;
                            var newCloneItem = srcItem.DuplicateTo<ViewManagerBaseModel>();
                            // The clone gets a name object built from the source text, and it is
                            // renamed below.
                            newCloneItem.Name = srcItem.Name.DuplicateTo(new SimpleItemData<string>(srcItem.Name.Data))
                                                       as
                                                           SimpleItemData<string>;
                            newCloneItem.ScopeBoxSelected = scopebox;
                            newCloneItem.IsNew = true;
                            newCloneItem.IsEdited = true;
                            newCloneItem.IsDeleted = false;

                            // If the source is itself a dependent, either by its option or because
                            // its Revit view has a primary view, the new row hangs off the
                            // source's parent instead.
                            var newDependItem = srcItem;
                            if (srcItem.DuplicateOption == ViewDuplicateOption.AsDependent ||
                                (srcItem.CView != null && srcItem.CView.GetPrimaryViewId() != ElementId.InvalidElementId))
                            {
                                newDependItem = srcItem.Parent;
                            }

                            // The row the new view depends on is relabelled as a primary view in
                            // the grid.
                            newDependItem.Dependency = NorroVanRes.ViewManagerDuplicatePrimayKey;
                            newCloneItem.Dependency = NorroVanRes.ViewManagerDuplcateDependentOn +
                                                      $" {newDependItem.Name.Data}";
                            newCloneItem.DuplicateOption = ViewDuplicateOption.AsDependent;
                            newCloneItem.Parent = newDependItem;
                            // SaveDatas duplicates from OldDuplicateItem's view, so this link
                            // decides which Revit view the dependent is made from.
                            newCloneItem.OldDuplicateItem = newDependItem;
                            newCloneItem.Name.Data = name;
                            // Clearing CView and issuing a new Guid make the clone a separate
                            // unsaved row rather than a second handle on the source's view.
                            newCloneItem.CView = null;
                            newCloneItem.Id = Guid.NewGuid().ToString();

                            newViewDatas.Add(newCloneItem);
                        }
                    }

                    // All dependent rows from one dialog are added in a single call, and none
                    // exist in Revit until SaveDatas.
                    DataGridBaseVm.AddCreateDatas(newViewDatas);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // The result is true whether the dialog was confirmed, cancelled or threw.
            return true;
        }
    }
}
