using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyDocument
    {
        /// <summary>
        /// Adds to the open family the shared parameters it lacks (as instance parameters), as the
        /// static overload does for a family; the caller loads the family back. False when a
        /// parameter has no definition.
        /// </summary>
        public bool addSharedParameters(ICollection<CSharedParamId> paramIds, BuiltInCategory cat, int partClassId)
        {
            bool changed = false;
            return addMissingSharedParameters(paramIds, ref changed);
        }

        /// <summary>
        /// Adds the shared parameters the open family lacks (as instance parameters) in one
        /// transaction; changed tells whether any was added. False, with nothing added, when a
        /// parameter has no definition.
        /// </summary>
        private bool addMissingSharedParameters(ICollection<CSharedParamId> paramIds, ref bool changed)
        {
            CParamDefs defs = CParamDefs.instance(m_document.Application);
            FamilyManager manager = m_familyDocument.FamilyManager;
            using (Transaction transaction = new Transaction(m_familyDocument, "Add shared parameters"))
            {
                transaction.Start();
                foreach (CSharedParamId id in paramIds)
                {
                    CSharedParamDef definition = defs.definition(id);
                    ExternalDefinition external = definition?.externalDefinition;
                    if (external == null)
                    {
                        transaction.RollBack();
                        return false;
                    }
                    if (manager.get_Parameter(definition.guid) != null)
                        continue;
                    manager.AddParameter(external, FBuiltInParameterGroup.GetId("PG_GENERAL"), true);
                    changed = true;
                }
                transaction.Commit();
            }
            return true;
        }
    }
}
