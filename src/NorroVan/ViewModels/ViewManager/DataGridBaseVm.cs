/*
 * Builds one grid's rows and columns from the document: each non-template view of the given view
 * type becomes a row, the eight fixed columns come first, and each writable parameter name found
 * on those views adds one editable column. Each row is linked to the row of its primary view,
 * given dependency text and a string value per parameter column, then passed through
 * AddCreateDatas. That method hooks the callbacks that copy a primary row's template, discipline
 * and phase to its dependent rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.Models;
using NorroVan.Models.ViewManager;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// The grid of a view manager tab: a row per view of one type, the fixed columns and a column
    /// per view parameter, shown when picked in the Add Parameter dialog.
    /// </summary>
    public class DataGridBaseVm : NotifyPropertyChanged
    {
        /// <summary>
        /// These are property names of ViewManagerBaseModel; for these columns Id, Name and
        /// PropertyName are all the same string.
        /// </summary>
        private static readonly string[] FixedColumns =
        {
            nameof(ViewManagerBaseModel.Name), nameof(ViewManagerBaseModel.Dependency), nameof(ViewManagerBaseModel.AssociatedLevel),
            nameof(ViewManagerBaseModel.FloorPlanTypeSelected), nameof(ViewManagerBaseModel.ViewTemplateSelected),
            nameof(ViewManagerBaseModel.ScopeBoxSelected), nameof(ViewManagerBaseModel.Discipline), nameof(ViewManagerBaseModel.PhaseSelected)
        };

        public DataGridBaseVm(Document doc, ViewType viewType)
        {
            var views = new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                                                          .Where(t => !t.IsTemplate && t.ViewType == viewType).ToList();
            ColumnInfos = FixedColumns.Select((t, i) => new ViewManagerConlumnInfo { Id = t, Name = t, PropertyName = t, Index = i, IsVisible = true }).ToList();
            // A name appears once even when several views carry it, sorted by the default string
            // comparer; read-only parameters get no column.
            var parameterNames = views.SelectMany(t => t.GetOrderedParameters()).Where(t => !t.IsReadOnly)
                                      .Select(t => t.Definition.Name).Distinct().OrderBy(t => t).ToList();
            // Ids are fresh GUIDs each time a grid is built, and row values are keyed by Id, so
            // they hold only within this instance. Indexes continue after the fixed columns,
            // starting at 8.
            ColumnInfos.AddRange(parameterNames.Select((t, i) => new ViewManagerConlumnInfo
            {
                Id = Guid.NewGuid().ToString(), Name = t, Index = FixedColumns.Length + i, IsCanEdit = true
            }));

            var rows = views.Select(t => new ViewManagerBaseModel(t)).ToList();
            foreach (var row in rows)
            {
                var primaryId = row.CView.GetPrimaryViewId();
                // Only this grid's rows are searched. A primary of another view type, or the
                // invalid primary id of an independent view, leaves Parent null.
                row.Parent = rows.FirstOrDefault(t => t.CView.Id == primaryId);
                row.Dependency = row.Parent != null ? NorroVanRes.ViewManagerDuplcateDependentOn + $" {row.Parent.Name.Data}" : NorroVanRes.ViewManagerDuplicateIndependentKey;
                if (row.Parent != null)
                {
                    row.DuplicateOption = ViewDuplicateOption.AsDependent;
                    row.Parent.Dependency = NorroVanRes.ViewManagerDuplicatePrimayKey;
                }
                foreach (var column in ColumnInfos.Where(t => t.IsCanEdit))
                {
                    // LookupParameter returns the first parameter with that name, or null when the
                    // view has none, which leaves the cell null.
                    var parameter = row.CView.LookupParameter(column.Name);
                    // AsString gives text parameters their value and null for other storage types,
                    // which then show AsValueString's formatted display text.
                    row.Parameters[column.Id] = new SimpleItemData<string>(parameter == null ? null : parameter.AsString() ?? parameter.AsValueString()) { Name = column.Name };
                }
            }
            ShowViewModels = new ObservableCollection<ViewManagerBaseModel>();
            AddCreateDatas(rows);
        }

        public List<ViewManagerConlumnInfo> ColumnInfos { get; set; }

        public ObservableCollection<ViewManagerBaseModel> ShowViewModels { get; set; }

        /// <summary>
        /// Adds rows to the grid, each with a value for every parameter column, and starts
        /// following their edits.
        /// </summary>
        public void AddCreateDatas(List<ViewManagerBaseModel> datas)
        {
            foreach (var data in datas)
            {
                // Only columns the row lacks are filled, so values read in the constructor stay;
                // rows added later get null for each parameter column.
                foreach (var column in ColumnInfos.Where(t => t.IsCanEdit && !data.Parameters.ContainsKey(t.Id)))
                {
                    data.Parameters[column.Id] = new SimpleItemData<string>(null) { Name = column.Name };
                }
                // These delegates point at this grid's methods, so a row's dependents are searched
                // among this grid's rows.
                data.UpdateChildViewTemplate = UpdateChildViewTemplate;
                data.UpdateChildParameters = UpdateChildParameters;
                data.RegisterUpdateStatus();
                ShowViewModels.Add(data);
            }
        }

        /// <summary>
        /// Tells the grid that columns were shown, hidden or reordered.
        /// </summary>
        public void UpdateColumns()
        {
            // ColumnInfos is a plain List that raises no change events, so the grid sees column
            // changes only through this notification.
            OnPropertyChanged(nameof(ColumnInfos));
        }

        /// <summary>
        /// Dependent views take their primary's template.
        /// </summary>
        public void UpdateChildViewTemplate(ViewManagerBaseModel parent)
        {
            // Parent is matched by reference, so only direct dependents change; their own
            // dependents are not visited.
            foreach (var child in ShowViewModels.Where(t => t.Parent == parent))
            {
                child.ViewTemplateSelected = parent.ViewTemplateSelected;
            }
        }

        /// <summary>
        /// Dependent views take their primary's discipline and phase.
        /// </summary>
        public void UpdateChildParameters(ViewManagerBaseModel parent)
        {
            foreach (var child in ShowViewModels.Where(t => t.Parent == parent))
            {
                child.Discipline = parent.Discipline;
                child.PhaseSelected = parent.PhaseSelected;
            }
        }
    }
}
