using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using NorroVan.ViewModels.ViewManager;

namespace NorroVan.Models
{
    /// <summary>
    /// A row of a view manager grid: one Revit view (CView), or a view still to be created (IsNew,
    /// CView null) from a type and level, or by duplicating OldDuplicateItem.
    /// </summary>
    public class ViewManagerBaseModel : NotifyPropertyChanged
    {
        private bool isRegistered;
        private bool isSelected;
        private string dependency;
        private SimpleItemData<View> viewTemplateSelected;
        private SimpleItemData<Element> scopeBoxSelected;
        private SimpleItemData<int> discipline;
        private SimpleItemData<Element> phaseSelected;

        /// <summary>
        /// Reads the row from the view; a null view gives an empty row that the caller fills.
        /// </summary>
        public ViewManagerBaseModel(View view)
        {
            Id = view?.UniqueId ?? Guid.NewGuid().ToString();
            CView = view;
            if (view == null)
            {
                return;
            }
            Name = new SimpleItemData<string>(view.Name);
            AssociatedLevel = new SimpleItemData<Level>(view.GenLevel);
            FloorPlanTypeSelected = StaticData.ViewTypes.FirstOrDefault(t => t.Data?.Id == view.GetTypeId())
                                    ?? new SimpleItemData<ViewFamilyType>(view.Document.GetElement(view.GetTypeId()) as ViewFamilyType);
            viewTemplateSelected = StaticData.ViewTemplates.FirstOrDefault(t => (t.Data?.Id ?? ElementId.InvalidElementId) == view.ViewTemplateId);
            discipline = StaticData.Discipline.FirstOrDefault(t => t.Data == (int)view.Discipline);
            scopeBoxSelected = StaticData.ScopeBoxs.FirstOrDefault();
            DuplicateOption = ViewDuplicateOption.Duplicate;
        }

        public string Id { get; set; }

        public View CView { get; set; }

        public SimpleItemData<string> Name { get; set; }

        public bool IsNew { get; set; }

        public bool IsEdited { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsVisible { get; set; } = true;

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
        /// The primary row of a dependent view.
        /// </summary>
        public ViewManagerBaseModel Parent { get; set; }

        /// <summary>
        /// The row this one was duplicated from; its view is duplicated when saving.
        /// </summary>
        public ViewManagerBaseModel OldDuplicateItem { get; set; }

        public ViewDuplicateOption DuplicateOption { get; set; }

        public string Dependency
        {
            get { return dependency; }
            set
            {
                dependency = value;
                OnPropertyChanged(nameof(Dependency));
            }
        }

        public SimpleItemData<ViewFamilyType> FloorPlanTypeSelected { get; set; }

        public SimpleItemData<Level> AssociatedLevel { get; set; }

        public SimpleItemData<Element> ScopeBoxSelected
        {
            get { return scopeBoxSelected; }
            set { scopeBoxSelected = value; Changed(nameof(ScopeBoxSelected)); }
        }

        public SimpleItemData<View> ViewTemplateSelected
        {
            get { return viewTemplateSelected; }
            set
            {
                viewTemplateSelected = value;
                Changed(nameof(ViewTemplateSelected));
                if (isRegistered)
                {
                    UpdateChildViewTemplate?.Invoke(this);
                }
            }
        }

        public SimpleItemData<int> Discipline
        {
            get { return discipline; }
            set
            {
                discipline = value;
                Changed(nameof(Discipline));
                if (isRegistered)
                {
                    UpdateChildParameters?.Invoke(this);
                }
            }
        }

        public SimpleItemData<Element> PhaseSelected
        {
            get { return phaseSelected; }
            set
            {
                phaseSelected = value;
                Changed(nameof(PhaseSelected));
                if (isRegistered)
                {
                    UpdateChildParameters?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Parameter values by column id; each item's Name is the parameter's name.
        /// </summary>
        public Dictionary<string, SimpleItemData<string>> Parameters { get; set; } = new Dictionary<string, SimpleItemData<string>>();

        public Action<ViewManagerBaseModel> UpdateChildViewTemplate { get; set; }

        public Action<ViewManagerBaseModel> UpdateChildParameters { get; set; }

        /// <summary>
        /// From now on an edit of the name, a choice or a parameter value marks the row edited.
        /// </summary>
        public void RegisterUpdateStatus()
        {
            isRegistered = true;
            Name.PropertyChanged += (s, e) => IsEdited = true;
            foreach (var parameter in Parameters.Values)
            {
                parameter.PropertyChanged += (s, e) => IsEdited = true;
            }
        }

        /// <summary>
        /// Writes template, discipline and the changed parameter values to the view.
        /// </summary>
        public void UpdateParameterToRevit()
        {
            if (CView == null)
            {
                return;
            }
            CView.ViewTemplateId = ViewTemplateSelected?.Data?.Id ?? ElementId.InvalidElementId;
            if (Discipline != null)
            {
                CView.Discipline = (ViewDiscipline)Discipline.Data;
            }
            foreach (var value in Parameters.Values)
            {
                var parameter = CView.LookupParameter(value.Name);
                if (parameter == null || parameter.IsReadOnly || value.Data == null)
                {
                    continue;
                }
                if (parameter.StorageType == StorageType.String)
                {
                    if (parameter.AsString() != value.Data)
                    {
                        parameter.Set(value.Data);
                    }
                }
                else if (parameter.AsValueString() != value.Data)
                {
                    parameter.SetValueString(value.Data);
                }
            }
        }

        /// <summary>
        /// A copy of this row that remembers it as the row to duplicate; the values are shared
        /// until the caller replaces them.
        /// </summary>
        public T DuplicateTo<T>() where T : ViewManagerBaseModel
        {
            var copy = (T)MemberwiseClone();
            copy.ClearPropertyChanged();
            copy.isRegistered = false;
            copy.OldDuplicateItem = this;
            copy.Parameters = Parameters.ToDictionary(t => t.Key, t => t.Value.DuplicateTo(new SimpleItemData<string>()));
            return copy;
        }

        private void Changed(string propertyName)
        {
            OnPropertyChanged(propertyName);
            if (isRegistered)
            {
                IsEdited = true;
            }
        }
    }
}
