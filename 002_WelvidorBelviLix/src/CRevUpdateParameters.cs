using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    ///  This class implements base implementation to fetch elements from Revit models and update them.
    ///  Also, have most implementations to use.
    /// </summary>
    public abstract partial class CRevUpdateParameters
    {
        #region Fields
        protected UIDocument m_uiDocument;
        protected Document m_document;

        protected int m_updatedCount;
        protected int m_notAccessCount;

        /// <summary>
        /// Stays null until an implementation assigns it, so operationResult can return null before
        /// tasks run.
        /// </summary>
        protected CRevOperationResult m_operationResult;

        /// <summary>
        /// False by default; implementations that run as a standalone command set it.
        /// </summary>
        protected bool m_useAsSeparateCommand = false;
        #endregion

        #region Public methods
        /// <summary>Does all specified tasks, including setting of result to operation result.</summary>
        /// <returns>Were tasks success in general.</returns>
        public virtual bool doTasks()
        {
            // Delegates to the overload taking a bool, passing true, so derived types can override
            // either entry point.
            bool success = doTasks(true);
            return success;
        }
        /// <summary>Gives operation result, which is specific to each implementation.</summary>
        public CRevOperationResult operationResult
        {
            get {return m_operationResult;}
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Implementations return the elements to process; the returned list is what updateElements
        /// receives.
        /// </summary>
        protected abstract List<Element> fetchElements();
        protected abstract void updateElements(List<Element> elementList);
        #endregion
    };
}
