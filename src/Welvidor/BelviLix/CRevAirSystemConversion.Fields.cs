using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevAirSystemConversion
  {
    /// <summary>Air systems found to need conversion.</summary>
    private List<CRevConvertableSystem> m_convertableSystems;

    /// <summary>Family types found to need conversion.</summary>
    private List<FamilySymbol> m_convertableSymbols;

    /// <summary>Ids of the families whose conversion failed.</summary>
    private HashSet<long> m_failedFamilyIds;

    /// <summary>Progress shown while converting.</summary>
    private CRevThreadedProgressBar m_progressBar;
  }
}
