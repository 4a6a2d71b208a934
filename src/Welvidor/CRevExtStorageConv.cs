/*
 * Converts a project's IFC extensible-storage data to version 2013.11. convertTo checks the
 * target, runs the one matching step, and records the new version only when that step succeeds.
 * The step gathers storey data with loadIfcData, writes it into the document settings under the
 * IFC storeys key, then saves them.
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
  |C|R|e|v|E|x|t|S|t|o|r|a|g|e|C|o|n|v|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  public partial class CRevExtStorageConv : CRevConvertableBase
  {
    public CRevExtStorageConv(Document projectDocument) : base(projectDocument)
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
      // Status starts as Success and becomes ErrVersion when cmpIgnoreSub reports true for the
      // target or when the target is not 2013.11.
      m_status = CRevConversionError.Success;

      //
      if(m_version->cmpIgnoreSub(toVersion))
      {
        m_status = CRevConversionError.ErrVersion;
        return false;
      }

      // rval stays false for any unsupported target, so the method then returns false without
      // touching m_version.
      bool rval = false;
      if(toVersion->majorRevision() == 2013 && toVersion->minorRevision() == 11)
      {
        rval = convertTo2013_11();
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
    |C|o|n|v|e|r|t|T|o|2|0|1|3|_|1|1|
    +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
    */
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    private bool
    convertTo2013_11()
    {
      string storeyData = null;

      // Load IFC data from instances
      storeyData = loadIfcData();

      //
      CRevDocument.get(m_rDocument).settings.setValue(CRevDocumentUtil.IFC_STOREYS_SETTING, storeyData);
      // The settings are saved after the storey value is set, so the write is persisted; the step
      // then reports success whenever it finishes.
      CRevDocument.get(m_rDocument).settings.save("IFC Extensible storage to 2013.11");
      GC.KeepAlive(this);

      //
      return true;
    }
  }
} // End of namespace BelviLix.
}; // End of namespace Welvidor.
