/*
 * Migrates BelviLix insulation from accessory families to built-in duct and pipe insulation types
 * for version 2011.4. convertTo checks the target and runs convertTo2011_4, which works inside one
 * transaction. It first extends the magiQPD parameter binding to the insulation categories. Then,
 * for each insulation series, it duplicates an existing insulation type for each old family type
 * and copies its parameters across, and deletes the old family. Finally it re-insulates duct and
 * pipe instances that carry a symbol id. m_version is updated only when the transaction commits.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.Interop;

namespace Welvidor
{
namespace BelviLix
{
  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|R|e|v|I|n|s|u|l|a|t|i|o|n|C|o|n|v|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  internal partial class CRevInsulationConv : CRevConvertableBase
  {
      /// <summary>
      /// Built-in parameter ids given as raw values. copyParameters reads and writes the first on
      /// old and new types, and updateInstances reads the second from each element.
      /// </summary>
      private const BuiltInParameter THERMAL_RESISTANCE_PARAM = (BuiltInParameter)(-1010103);
      private const BuiltInParameter CURVE_DIAMETER_PARAM = (BuiltInParameter)(-1150431);

      public CRevInsulationConv(Document projectDocument) : base(projectDocument)
      {
      }

  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|o|n|v|e|r|t|T|o|(|C|M|r|v|V|e|r|s|i|o|n|I|n|f|o|*|)|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      public override unsafe bool
      convertTo(CMrvVersionInfo* toVersion)
      {
        m_status = CRevConversionError.Success;

        // When cmpIgnoreSub reports true for the target, nothing is converted and ErrVersion is
        // kept.
        if(m_version->cmpIgnoreSub(toVersion))
        {
          m_status = CRevConversionError.ErrVersion;
          return false;
        }

        // Only 2011.4 has a step here; any other target is rejected as ErrVersion.
        if(toVersion->majorRevision() != 2011 || toVersion->minorRevision() != 4)
        {
          m_status = CRevConversionError.ErrVersion;
          return false;
        }

        if(convertTo2011_4() == true)
        {
          m_version->assign(toVersion);
          GC.KeepAlive(this);
          return true;
        }
        return false;
      }

      /*
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      |c|o|n|v|e|r|t|T|o|2|0|1|1|_|4|
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      */
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      bool
      convertTo2011_4()
      {
        using Transaction rTrans = new Transaction(m_rDocument, "Insulation conversion to 2011/4");
        rTrans.Start();

        // Family documents are refused. Returning from the using block without Commit leaves the
        // transaction to be disposed uncommitted, so nothing started here is kept.
        if(m_rDocument.IsFamilyDocument)
        {
          m_status = CRevConversionError.ErrFamilyDocument;

          return false;
        }

        //
        updateParameterBindings();

        // Bindings are updated before this so the insulation types duplicated below carry the
        // magiQPD parameter that copyParameters sets. The pipe and sewer series both land in pipe
        // insulation.
        convertByCategory("BelviLix Duct Insulation Series",
                          BuiltInCategory.OST_DuctAccessory,
                          BuiltInCategory.OST_DuctInsulations);
        convertByCategory("BelviLix Pipe Insulation Series",
                          BuiltInCategory.OST_PipeAccessory,
                          BuiltInCategory.OST_PipeInsulations);
        convertByCategory("BelviLix Sewer Insulation Series",
                          BuiltInCategory.OST_PipeAccessory,
                          BuiltInCategory.OST_PipeInsulations);

        //
        updateInstances(BuiltInCategory.OST_DuctCurves);
        updateInstances(BuiltInCategory.OST_DuctFitting);
        updateInstances(BuiltInCategory.OST_PipeCurves);
        updateInstances(BuiltInCategory.OST_PipeFitting);

        //
        if(rTrans.Commit() != TransactionStatus.Committed)
        {
          // A failed commit is reported as ErrTransaction, and convertTo then leaves the version
          // unchanged.
          m_status = CRevConversionError.ErrTransaction;
          return false;
        }

        //
        return true;
      }

      /*
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      |u|p|d|a|t|e|P|a|r|a|m|e|t|e|r|B|i|n|d|i|n|g|s|
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      */
      void updateParameterBindings()
      {
        Categories cats = m_rDocument.Settings.Categories;
        DefinitionBindingMapIterator itor = m_rDocument.ParameterBindings.ForwardIterator();

        Category ductIns = cats.get_Item(BuiltInCategory.OST_DuctInsulations);
        Category pipeIns = cats.get_Item(BuiltInCategory.OST_PipeInsulations);
        while(itor.MoveNext())
        {
          Definition def = itor.Key;
          // Only the first definition named magiQPD is touched, since the loop breaks after it;
          // nothing changes when no such definition exists.
          if(def.Name != "magiQPD")
            continue;

          ElementBinding bind = (ElementBinding)m_rDocument.ParameterBindings.get_Item(def);
          bind.Categories.Insert(ductIns);
          bind.Categories.Insert(pipeIns);
          // After the duct and pipe insulation categories are added, the binding is re-inserted
          // under the identity-data group so the map takes the widened category set.
          Welvidor.RevitAPI.Unit.ForgeSupport.ForgeCalls.BindingMap_ReInsert(m_rDocument.ParameterBindings, def, bind, Welvidor.RevitAPI.Unit.ForgeSupport.FBuiltInParameterGroup.GetId("PG_IDENTITY_DATA"));
          break;
        }

        GC.KeepAlive(this);
      } // End of updateParameterBindings.

      /*
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      |c|o|n|v|e|r|t|B|y|C|a|t|e|g|o|r|y|
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      */
      void convertByCategory(string familyName, BuiltInCategory category, BuiltInCategory categoryTo)
      {
        List<ElementType> outFamilyList = Welvidor.RevitAPI.Element.ElementIter.ElementTypes(m_rDocument, categoryTo);
        // With no insulation type in the target category to duplicate from, the series is left
        // entirely alone, old family included.
        if(outFamilyList.Count > 0)
        {
          FamilySymbol fs = null;
          ElementType et = null, outFamily = null;
          Element delFam = null;

          //
          List<Element> fsList = new List<Element>();
          List<ElementType> etList = Welvidor.RevitAPI.Element.ElementIter.ElementTypes(m_rDocument, category);
          for(int i = 0; i < etList.Count; i++)
          {
            // Every type in the source category is cast to FamilySymbol. Matching is by exact
            // family name, and delFam ends as the family of the last matching type.
            fs = (FamilySymbol)etList[i];
            if(((Element)fs.Family).Name.Equals(familyName))
            {
              fsList.Add((Element)fs);
              delFam = fs.Family;
            }
          }

          // The first existing insulation type is the template for every duplicate.
          outFamily = outFamilyList[0];

          int j;
          for(j = 0; j < fsList.Count; j++)
          {
            // Types named Empty, or named like an insulation type the project already has, get no
            // insulation type but are still removed with their family.
            if(!fsList[j].Name.Equals("Empty") && !outFamilyList.Exists(t => t.Name.Equals(fsList[j].Name)))
            {
              if(category == BuiltInCategory.OST_DuctAccessory)
                et = outFamily.Duplicate(fsList[j].Name);
              else
                et = outFamily.Duplicate(fsList[j].Name);

              Element elData = et;
              copyParameters(fsList[j], elData);
            }
          }

          // Deleting the family also removes all its types, including those skipped above.
          // Example: types Empty, A and B, with an existing insulation type A, give one new type
          // B, and then the whole family goes.
          if(delFam != null)
          {
            m_rDocument.Delete(delFam.Id);
          }
        }

        GC.KeepAlive(this);
      } // End of convertByCategory.

      /*
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      |c|o|p|y|P|a|r|a|m|e|t|e|r|s|
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      */
      void copyParameters(Element original, Element copy)
      {

        Parameter param = null, qpd = null;

        // Copy magiQPD
        qpd = original.LookupParameter("magiQPD");
        if(qpd != null)
        {
          // The magiQPD value is copied as a string. The copy's parameter is found by name, so it
          // relies on the binding widened earlier.
          copy.LookupParameter("magiQPD").Set(qpd.AsString());
        }

        // Thermal Resistance
        param = original.get_Parameter(THERMAL_RESISTANCE_PARAM);
        // Thermal resistance is copied as a number when the old type has it.
        if(param != null)
          copy.get_Parameter(THERMAL_RESISTANCE_PARAM).Set(param.AsDouble());

        GC.KeepAlive(this);
      } // End of copyParameters.

      /*
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      |u|p|d|a|t|e|I|n|s|t|a|n|c|e|s|
      +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
      */
      void updateInstances(BuiltInCategory category)
      {
          Element ducts = null;
          List<Element> dList = new List<Element>();

          //
          string featureinfoasString = "";

          //
          dList = Welvidor.RevitAPI.Element.ElementIter.ElementInstances(m_rDocument, category);
          foreach(var dList_in_loop in dList)
          {
              ducts = dList_in_loop;
              // Reset for each element so a symbol id read for the previous element cannot carry
              // over when tryGetValue leaves the value unchanged.
              featureinfoasString = "";
              using(RevitCommonUtils.CElementParameters param = new RevitCommonUtils.CElementParameters(ducts))
              {
                  param.tryGetValue(RevitCommonUtils.CSharedParamId.PARAM_SYMBOL_ID, ref featureinfoasString);
              }
              if(!string.IsNullOrEmpty(featureinfoasString))
              {

                  Parameter diameter = ducts.get_Parameter(CURVE_DIAMETER_PARAM);
                  // Elements without the diameter parameter are insulated with a diameter of 0.0,
                  // and the two trailing arguments are passed as empty strings.
                  CRevUtil.insulate(ducts, diameter != null ? diameter.AsDouble() : 0.0, featureinfoasString, "", "");
              }
          } //End of for..=>.
          GC.KeepAlive(this);
      }
  }

} // End of namespace BelviLix.
}; // End of namespace Welvidor.
