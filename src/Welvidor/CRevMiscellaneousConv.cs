using System;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix.Interop;

namespace Welvidor
{
namespace BelviLix
{
  /*
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  |C|R|e|v|M|i|s|c|e|l|l|a|n|e|o|u|s|C|o|n|v|
  +-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+-+
  */
  public partial class CRevMiscellaneousConv : CRevConvertableBase
  {
    public CRevMiscellaneousConv(Document projectDocument) : base(projectDocument)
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

      // A target matching the current version (sub-revision ignored) is rejected without
      // converting.
      if(m_version->cmpIgnoreSub(toVersion))
      {
        m_status = CRevConversionError.ErrVersion;
        return false;
      }

      // Only 2013.4 has a step here; any other target is rejected as ErrVersion.
      if(toVersion->majorRevision() != 2013 || toVersion->minorRevision() != 4)
      {
        m_status = CRevConversionError.ErrVersion;
        return false;
      }

      // The version is updated only if the 2013.4 step succeeds.
      if(convertTo2013_4() == true)
      {
        m_version->assign(toVersion);
        GC.KeepAlive(this);
        return true;
      }
      return false;
    }
  }
} // End of namespace BelviLix.
}; // End of namespace Welvidor.
