using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CRevProjectFamilyItem
  {
    /// <summary>
    /// The item of a family of the project, named as the family, without children.
    /// </summary>
    public CRevProjectFamilyItem(Family family) : base(family.Name, null)
    {
      m_family = family;
    }
  }

  public partial class CRevProjectProductItem
  {
    /// <summary>
    /// Product items take their data from their type, not from BIM data, so this always
    /// reports failure, as the other project items do.
    /// </summary>
    public override bool setBimData(IRevBimData data)
    {
      return false;
    }
  }

  public partial class CRevSizeInfo
  {
    /// <summary>
    /// Gives the element this size: diameter for a round one, else width and height (mm), on
    /// the element's size parameters that exist. True when a size was set.
    /// </summary>
    public virtual bool applyToElement(Element element)
    {
      if (element == null || m_size == null)
        return false;

      bool applied = false;
      if (m_size.IsRound())
      {
        applied |= CElementParameters.setValue(element, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, m_size.Diameter, UnitTypeId.Millimeters);
      }
      else
      {
        applied |= CElementParameters.setValue(element, BuiltInParameter.RBS_CURVE_WIDTH_PARAM, m_size.Width, UnitTypeId.Millimeters);
        applied |= CElementParameters.setValue(element, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, m_size.Height, UnitTypeId.Millimeters);
      }
      return applied;
    }
  }
}
