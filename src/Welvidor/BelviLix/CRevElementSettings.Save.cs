using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix
{
    public partial class CRevElementSettings
    {
        /// <summary>
        /// Writes the values onto the element inside the caller's open transaction.
        /// </summary>
        public void saveWithoutCommit()
        {
            createSchema();
            Entity entity = new Entity(sm_schema);
            entity.Set<IDictionary<string, string>>("values", m_values);
            m_elem.SetEntity(entity);
        }

        /// <summary>
        /// Writes the values onto the element in a transaction of its own with the given name.
        /// </summary>
        protected void saveElementData(string transName, ref TransactionStatus status)
        {
            using (Transaction transaction = new Transaction(m_elem.Document, transName))
            {
                transaction.Start();
                saveWithoutCommit();
                status = transaction.Commit();
            }
        }
    }
}
