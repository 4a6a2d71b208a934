using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using NorroVan.Utils;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// A tab of the project wizard. The director sets UIDoc and ExternalEventHelper, then calls
    /// InitData; Apply writes the tab's data to the document in Revit's API context.
    /// </summary>
    public abstract class ProjectWizardBaseVm : NotifyPropertyChanged
    {
        public UIDocument UIDoc { get; set; }

        public Document Doc => UIDoc?.Document;

        public ExternalEventHelper ExternalEventHelper { get; set; }

        /// <summary>
        /// The Apply button's Visibility, as the attribute asks.
        /// </summary>
        public object IsApplyButtonVisibile { get; set; }

        /// <summary>
        /// Reads the tab's data from the document.
        /// </summary>
        public abstract void InitData();

        /// <summary>
        /// Writes the tab's data to the document; called inside a transaction.
        /// </summary>
        public abstract bool SaveDatas(object param);

        /// <summary>
        /// True while the tab holds edits not yet applied.
        /// </summary>
        public abstract bool HasChanges { get; }

        /// <summary>
        /// Saves in one transaction through the external event, then reads the document again.
        /// </summary>
        public void Apply(object param)
        {
            ExternalEventHelper.Invoke(app =>
            {
                using (Transaction transaction = new Transaction(Doc, GetType().Name))
                {
                    transaction.Start();
                    SaveDatas(param);
                    transaction.Commit();
                }
                InitData();
            }, GetType().Name);
        }
    }
}
