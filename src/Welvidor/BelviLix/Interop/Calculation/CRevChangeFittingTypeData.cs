/*
 * Groups the data gathered for changing a fitting's type. This covers the detailed element, a
 * pointer to a native CMrvPwp record, connector neighbour pairs, saved connector properties, and
 * several string and numeric values.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
  public class CRevChangeFittingTypeData
  {
    /// <summary>
    /// Only the pointer is stored, and nothing in this class copies or frees the native memory, so
    /// the pointee must outlive every use of this object.
    /// </summary>
    private unsafe global::CMrvPwp* m_pwp;
    private CRevDetailedElement m_element;
    private CRevConnectorsNeighboursMapping m_pairConnList;
    private CRevConnectorsPropertiesStorage m_oldConnInfo;
    private string m_iSerieCode;
    private string m_iRevitType;
    private double m_iThickness;
    private string m_systemCode;

    /// <summary>
    /// Only element and pwp are set here. The other fields stay null or 0.0 until their setters
    /// run.
    /// </summary>
    public unsafe CRevChangeFittingTypeData(CRevDetailedElement elem, global::CMrvPwp* part)
    {
      this.element = elem;
      this.pwp = part;
    }

    public unsafe global::CMrvPwp* pwp
    {
      get => this.m_pwp;
      set => this.m_pwp = value;
    }

    public CRevDetailedElement element
    {
      get => this.m_element;
      set => this.m_element = value;
    }

    public CRevConnectorsNeighboursMapping pairConnList
    {
      get => this.m_pairConnList;
      set => this.m_pairConnList = value;
    }

    public CRevConnectorsPropertiesStorage oldConnInfo
    {
      get => this.m_oldConnInfo;
      set => this.m_oldConnInfo = value;
    }

    public string iSerieCode
    {
      get => this.m_iSerieCode;
      set => this.m_iSerieCode = value;
    }

    public string iRevitType
    {
      get => this.m_iRevitType;
      set => this.m_iRevitType = value;
    }

    public double iThickness
    {
      get => this.m_iThickness;
      set => this.m_iThickness = value;
    }

    public string systemCode
    {
      get => this.m_systemCode;
      set => this.m_systemCode = value;
    }
  }
}
