using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.ViewModels;
using Welvidor.WPFAPI.Utils;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// A view manager tab of the project wizard: the grid of one view type's views, and the tool
    /// buttons that the methods marked ToolButtonAttrbute make, each given the window.
    /// </summary>
    public abstract class ViewManagerBaseVm : ProjectWizardBaseVm
    {
        private DataGridBaseVm dataGridBaseVm;

        public virtual ViewType PlanViewType => ViewType.Undefined;

        public virtual ViewFamily ViewFamily => ViewFamily.Invalid;

        public virtual bool IsDuplicateDependentEnable => false;

        public DataGridBaseVm DataGridBaseVm
        {
            get { return dataGridBaseVm; }
            set
            {
                dataGridBaseVm = value;
                OnPropertyChanged(nameof(DataGridBaseVm));
            }
        }

        /// <summary>
        /// The tool bar: each button's text and command, in the attributes' order.
        /// </summary>
        public List<KeyValuePair<string, ICommand>> ToolButtons =>
            GetType().GetMethods()
                     .Select(t => new { Method = t, Button = t.GetCustomAttribute<ToolButtonAttrbute>(true) })
                     .Where(t => t.Button != null)
                     .OrderBy(t => t.Button.Order)
                     .Select(t => new KeyValuePair<string, ICommand>(t.Button.Name, new RelayCommand(
                                 param => t.Method.Invoke(this, new[] { param }),
                                 param => t.Method.Name != nameof(CreateDependentViews) || IsDuplicateDependentEnable)))
                     .ToList();

        public override bool HasChanges => DataGridBaseVm?.ShowViewModels.Any(t => t.IsNew || t.IsEdited || t.IsDeleted) == true;

        public override void InitData()
        {
            StaticData.Load(Doc);
            DataGridBaseVm = new DataGridBaseVm(Doc, PlanViewType);
        }

        public override bool SaveDatas(object param) => false;

        public virtual bool CreateViews(object param) => false;

        public virtual bool CreateDependentViews(object param) => false;

        public virtual bool AddParameter(object param) => false;

        public virtual bool FindOrReplace(object param) => false;
    }
}
