/*
 * Root document for bill-of-materials export configurations, written as
 * BillOfMaterialsExportConfigurations with one Configuration element per item. Both constructors
 * set the same inherited format value, and fromXmlString hands parsing to the generic helper on
 * CRevSerializeXmlBase.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
  [XmlRoot(ElementName = "BillOfMaterialsExportConfigurations")]
  public class CRevBillOfMaterialsExportConfigurations: CRevSerializeXmlBase
  {
    private List<CRevBillOfMaterialsExportConfiguration> m_items;

    /// <summary>
    /// With fromScratch true the list starts empty; otherwise, as with the parameterless
    /// constructor XmlSerializer uses, items stays null until deserialization or a caller sets it.
    /// </summary>
    public CRevBillOfMaterialsExportConfigurations(bool fromScratch)
    {
      this.format = "233";
      if (fromScratch)
      {
        items = new List<CRevBillOfMaterialsExportConfiguration>();
      }
    }

    public CRevBillOfMaterialsExportConfigurations()
    {
      this.format = "233";
    }

    [XmlElement(ElementName = "Configuration", IsNullable = false)]
    public List<CRevBillOfMaterialsExportConfiguration> items
    {
      get => m_items;
      set => m_items = value;
    }

    public static CRevBillOfMaterialsExportConfigurations fromXmlString(string data)
    {
      CRevBillOfMaterialsExportConfigurations retObj;
      retObj = CRevSerializeXmlBase.fromXmlString<CRevBillOfMaterialsExportConfigurations>(data);
      return retObj;
    }
  }
}
