using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// VM for the project properties window
    /// </summary>
    class ECalcProjectPropWindowVM : ModalDlgVM, IRevEcodialProjectPropertiesDlgVM, IECalcPropertyHostVM
    {
        private Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc = null;

        public ECalcProjectPropWindowVM(Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc)
        {
            this.updateProjectFunc = updateProjectFunc;
            CalculationStandards = new ListCollectionView(new List<SimpleItemVM>());
        }
        
        /// <summary>
        /// CalculationStandards property value for the list of possible calculation standards
        /// </summary>
        public ListCollectionView CalculationStandards
        {
            get { return PropertyValue(() => CalculationStandards); }
            private set { SetPropertyValue(() => CalculationStandards, value); }
        }

        /// <summary>
        /// Properties property value for the PropertyItems of this view.
        /// </summary>
        public ListCollectionView Properties
        {
            get { return PropertyValue(() => Properties); }
            private set { SetPropertyValue(() => Properties, value); }
        }

        /// <summary>
        /// Property items to encapsulate the project properties
        /// </summary>
        public List<ECalcPropertyItemVM> PropertyItems 
        {
            get { return Properties?.Cast<ECalcPropertyItemVM>().ToList(); }
        }

        /// <summary>
        /// The encapsulated project as a parametric object
        /// </summary>
        public IEcodialParameterApplicable ParametricModel
        {
            // The project model is taken from the first property's attachment target, so it is
            // null until InitPropertyView has run with a non-empty list.
            get { return Properties?.Cast<ECalcPropertyItemVM>().FirstOrDefault()?.Attachment?.Target; }
        }

        /// <summary>
        /// All network sub elements encapsulated as virtual host
        /// </summary>
        public List<IECalcPropertyHostVM> SubHosts
        {
            // The project has no sub hosts, so walking the host tree stops here.
            get { return new List<IECalcPropertyHostVM>(); }
        }

        /// <summary>
        /// Initializes the property view.
        /// </summary>
        /// <param name="sourceList">ECalcPropertyItem list to be shown in the view.</param>
        public void InitPropertyView(List<ECalcPropertyItemVM> sourceList)
        {
            ListCollectionView calcProps = new ListCollectionView(sourceList);
            Properties = calcProps;
            // Properties is set first because PropertyItems and ParametricModel read from it.
            InitCalculationStandard(sourceList);
        }

        /// <summary>
        /// Close dialog and accept changes.
        /// </summary>
        protected override void ExecuteOKCloseCommand()
        {
            base.ExecuteOKCloseCommand();

            // Change the project properties
            updateProjectFunc(new List<IECalcPropertyHostVM>() { this });

            // The reset runs after the update, so the items reload whatever has been stored.
            ResetProperties(true);
        }

        /// <summary>
        /// Close dialog and cancel changes.
        /// </summary>
        protected override void ExecuteCloseCommand()
        {
            base.ExecuteCloseCommand();

            ResetProperties(true);
        }

        /// <summary>
        /// Handle the initial values of Calculation Standard parameter
        /// </summary>
        /// <param name="sourceList">Encapsulated project parameters</param>
        private void InitCalculationStandard(List<ECalcPropertyItemVM> sourceList)
        {
            // A missing CalculationStandard item makes the next line throw a null reference.
            ECalcPropertyItemVM standardItem = sourceList.Cast<ECalcPropertyItemVM>().Where(p => string.Equals(p.Attachment.Name, "CalculationStandard")).FirstOrDefault();

            standardItem.InitValue();
            string standard = string.IsNullOrEmpty(standardItem.NewValue) ? standardItem.Value : standardItem.NewValue;

            // standardItem.ListItemsView is the list of dynamically populated calculation standards
            CalculationStandards = standardItem.ListItemsView;
            // With no standard value set, the view's current item stays as ListCollectionView set
            // it.
            if (!string.IsNullOrEmpty(standard))
            {
                // Matching is by exact, case-sensitive Text1.
                SimpleItemVM calcStandard = CalculationStandards.Cast<SimpleItemVM>().Where(stItem => stItem.Text1.Equals(standard)).FirstOrDefault();
                if (calcStandard != null)
                {
                    CalculationStandards.MoveCurrentTo(calcStandard);
                }
                else
                {
                    // select the first one, that is better than an empty selection
                    CalculationStandards.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// Reset the project properties.
        /// </summary>
        private void ResetProperties(bool force)
        {
            PropertyItems?.ForEach(delegate (ECalcPropertyItemVM pi)
            {
                // check if propItem should be updated (was updated by user), or force it to update
                if (force || pi.Update)
                {
                    pi.InitValue();
                    pi.InitNewValue();
                }
            });
        }
    }
}
