/*
 * Collects the identifiers that a family instance is related to, by reading its stored
 * relationship data. Assembly and root links add plain IDs to the first list. Links to MEP or
 * structure models add (model ID, link instance ID) pairs to the second list. Both lists are only
 * appended to, so the caller supplies and owns them.
 */
using DrateLin;
using BelviLixPluginsSHCommonData;
using System;
using System.Collections.Generic;
using _Autodesk = Autodesk;

namespace DrateLin
{
  class BelviLixSHOp
  {
    public static void GetRelatedIds(_Autodesk.Revit.DB.FamilyInstance instance, List<string> relatedSHIds, List<KeyValuePair<string, string>> relatedOtherIds)
    {
      // Any exception, including one raised while reading the stored data, ends the loop. Entries
      // added before it stay in the lists.
      try
      {
        KeyValuePair<string, string> ids;
        KeyValuePair<string, string> ids1;
        foreach (SHRelationship reShipData in RevitSchemaUtilityInClash.getDataInSHInstance(instance).Relationships)
        {
          // The branches compare exact types, so a subclass of any of these relationship types
          // matches no branch and is skipped.
          if (reShipData.GetType() == typeof(AssemblingSHRelationship))
          {
            relatedSHIds.AddRange(((AssemblingSHRelationship)reShipData).ParentIds);
          }
          else if (reShipData.GetType() == typeof(IntegratedRootSHRelationship))
          {
            relatedSHIds.AddRange(((RootSHRelationship)reShipData).ChildrenIds);
          }
          else if (reShipData.GetType() == typeof(AssemblyRootSHRelationship))
          {
            relatedSHIds.AddRange(((RootSHRelationship)reShipData).ChildrenIds);
          }
          else if (reShipData.GetType() == typeof(SHRelationShipWithMEP))
          {
            ids1 = new KeyValuePair<string, string>(((SHRelationShipWithMEP)reShipData).MEPModelId, ((SHRelationShipWithMEP)reShipData).LinkInstanceID);
            relatedOtherIds.Add(ids1);
          }
          else if (reShipData.GetType() == typeof(SHRelationshipWithStructure))
          {
            ids = new KeyValuePair<string, string>(((SHRelationshipWithStructure)reShipData).StructureModelId, ((SHRelationshipWithStructure)reShipData).LinkInstanceID);
            relatedOtherIds.Add(ids);
          }
        }
      }
      catch (Exception)
      {
      }
    }
  }
}
