/*
 * Filter rule that accepts elements linked either directly or through a group. An element with a
 * non-empty link unique id passes at once. Otherwise, schema objects are looked up in the symbol
 * groups and other elements in the device groups. The element passes only if its group is found
 * and reported as linked in the owner document. Connectors always pass.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	public class CRevLinkedGroupObjectFilterRule : CRevElementFilterRuleBase
	{
		protected BelviLix.Common.Data.Serialization.ElementGroups m_symbolGroups;
		protected BelviLix.Common.Data.Serialization.ElementGroups m_deviceGroups;

		public CRevLinkedGroupObjectFilterRule(BelviLix.Common.Data.Serialization.ElementGroups deviceGroups, BelviLix.Common.Data.Serialization.ElementGroups symbolGroups)
		{
			m_deviceGroups = deviceGroups;
			m_symbolGroups = symbolGroups;
		}


		protected override bool checkConnectorMatch(CRevConnector con)
		{
			const bool fYes = true;
			return fYes;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			BelviLix.Common.Data.Serialization.ElementGroups groupData = null;


			ObjectId linkID = CRevSchematicUtils.linkIdFromElement(revElem.element);
			bool fLinked = !string.IsNullOrEmpty(linkID.UniqueId);

			if (fLinked == true)
			{
				GC.KeepAlive(this);
				return true;
			}

			groupData = null;

			// Null group data for the chosen kind, or no group found for the element, leads to
			// rejection.
			if (CRevSchematicUtils.isSchemaObject(revElem.element) == true)
			{
				groupData = m_symbolGroups;
			}
			else
			{
				groupData = m_deviceGroups;
			}
			if (null != groupData)
			{
				BelviLix.Common.Data.Serialization.ElementGroup schemaGroup = CRevSchematicUtils.schematicGroup(groupData, revElem.element);

				if (null != schemaGroup)
				{
					fLinked = CRevSchematicUtils.isGroupLinked(revElem.OwnerDocument, schemaGroup);

					GC.KeepAlive(this);
					return fLinked;
				}
			}

			GC.KeepAlive(this);
			return false;
		}
	}
}
