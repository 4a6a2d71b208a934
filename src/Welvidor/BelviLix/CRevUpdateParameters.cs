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
        /// <summary>Fetches the elements and updates them, inside a transaction of its own when asked.</summary>
        public virtual bool doTasks(bool useTransaction)
        {
            if (m_operationResult == null)
            {
                m_operationResult = new CRevOperationResult();
            }
            m_updatedCount = 0;
            m_notAccessCount = 0;
            List<Element> elementList = fetchElements();
            if (!useTransaction)
            {
                updateElements(elementList);
                return m_notAccessCount == 0;
            }
            using (Transaction transaction = new Transaction(m_document, GetType().Name))
            {
                transaction.Start();
                updateElements(elementList);
                transaction.Commit();
            }
            return m_notAccessCount == 0;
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
