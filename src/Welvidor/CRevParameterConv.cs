/*
 * Upgrades BelviLix parameter values in a project to a target version. convertTo picks the step
 * matching the target's major and minor revision and records the new version only when that step
 * succeeds. The 2011.11 step moves the 2D filename on lighting-fixture types into the symbol id
 * parameter. The 2012.11 step fills an empty total sound value on sprinkler instances from the
 * sound value. Each of these steps runs inside its own transaction and fails on family documents
 * or a rejected commit.
 */
using System;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix.Interop;

namespace Welvidor
{
namespace BelviLix
{
  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|R|e|v|P|a|r|a|m|e|t|e|r|C|o|n|v|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  public partial class CRevParameterConv : CRevConvertableBase
  {
  public CRevParameterConv(Document projectDocument) : base(projectDocument)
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
    //
    m_status = CRevConversionError.Success;

    // When cmpIgnoreSub reports true for the target, no step runs and the status is ErrVersion.
    if(m_version->cmpIgnoreSub(toVersion))
    {
      m_status = CRevConversionError.ErrVersion;
      return false;
    }

    // rval stays false for an unmatched target, which gets status ErrVersion, and for a step that
    // returns false.
    bool rval = false;
    // Each supported target has its own step, matched on major and minor revision.
    if(toVersion->majorRevision() == 2011 && toVersion->minorRevision() == 11)
    {
      rval = convertTo2011_11();
    }
    else if(toVersion->majorRevision() == 2012 && toVersion->minorRevision() == 11)
    {
      rval = convertTo2012_11();
    }
    else if(toVersion->majorRevision() == 2019 && toVersion->minorRevision() == 0)
    {
      rval = convertTo2019();
    }
    else
    {
      m_status = CRevConversionError.ErrVersion;
    }

    if(rval == true)
    {
      m_version->assign(toVersion);
      GC.KeepAlive(this);
      return true;
    }

    return false;
  }


  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|o|n|v|e|r|t|T|o|2|0|1|1|_|1|1|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  private bool
  convertTo2011_11()
  {
    using Transaction rTrans = new Transaction(m_rDocument, "Parameter conversion to 2011.11");
    rTrans.Start();

    if(m_rDocument.IsFamilyDocument)
    {
      m_status = CRevConversionError.ErrFamilyDocument;

      return false;
    }

    System.Collections.Generic.List<FamilySymbol> fsList = Welvidor.RevitAPI.Element.ElementIterGeneric.ElementTypes<FamilySymbol>(m_rDocument, BuiltInCategory.OST_LightingFixtures);
    FamilySymbol fs = null;
    Parameter param = null;

    foreach(var fs_in_loop in fsList)
    {
      fs = fs_in_loop;
      param = fs.LookupParameter("magi2DFilename");
      Parameter symbolParam = fs.LookupParameter("magi_symbolId");
      // Only types whose filename parameter is non-empty and that also have the symbol id
      // parameter are moved. Clearing the filename afterwards keeps a second run from copying
      // again.
      if(param != null && !string.IsNullOrEmpty(param.AsString()) && symbolParam != null)
      {
        symbolParam.Set(param.AsString());
        param.Set("");
      }
    } // End of for..=>.


    if(rTrans.Commit() != TransactionStatus.Committed)
    {
      m_status = CRevConversionError.ErrTransaction;
      return false;
    }

    return true;
  }


  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|o|n|v|e|r|t|T|o|2|0|1|2|_|1|1|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  private bool
  convertTo2012_11()
  {
    using Transaction rTrans = new Transaction(m_rDocument, "Parameter conversion to 2012.11");
    rTrans.Start();

    if(m_rDocument.IsFamilyDocument)
    {
      m_status = CRevConversionError.ErrFamilyDocument;

      return false;
    }

    System.Collections.Generic.List<Element> fsList = Welvidor.RevitAPI.Element.ElementIter.ElementInstances(m_rDocument, BuiltInCategory.OST_Sprinklers);
    Element fs = null;
    RevitCommonUtils.CElementParameters sanitation = null;

    foreach(var fs_in_loop in fsList)
    {
      fs = fs_in_loop;
      using(RevitCommonUtils.CElementParameters param = new RevitCommonUtils.CElementParameters(fs))
      {
        sanitation = param;
        // Elements lacking either sound parameter are skipped; continue still leaves the using
        // block, so the parameter wrapper is disposed.
        if(!sanitation.paramExists(RevitCommonUtils.CSharedParamId.PARAM_SOUND_VALUE) ||
           !sanitation.paramExists(RevitCommonUtils.CSharedParamId.PARAM_SOUND_RTOT))
          continue;

        // Only a total of exactly 0.0 is filled in. Example: a sound value of 35 with a total of 0
        // sets the total to 35, while a total of 12 stays 12.
        if(sanitation.parameter(RevitCommonUtils.CSharedParamId.PARAM_SOUND_RTOT).asDouble() != 0.0)
          continue;

        sanitation.setValue(RevitCommonUtils.CSharedParamId.PARAM_SOUND_RTOT, sanitation.parameter(RevitCommonUtils.CSharedParamId.PARAM_SOUND_VALUE).asDouble());
      }// End of using.trw.
    }//End of fo..=>.

    // A failed commit reports ErrTransaction, so convertTo leaves the version unchanged.
    if(rTrans.Commit() != TransactionStatus.Committed)
    {
      m_status = CRevConversionError.ErrTransaction;
      return false;
    }

    return true;
  }
  }
} // End of namespace BelviLix.
}; // End of namespace Welvidor.
