/*
 * Root XML document that lists sheet manager parameter references. Each one is written as a
 * repeated ParametersReference element with no wrapping array element. Clear empties the list in
 * place.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
[XmlRoot(ElementName="SheetManagerSettingsDefinition")]
public class SheetManagerSettingsDefinition : SerializeXmlBase
{
    public SheetManagerSettingsDefinition()
    {
        ParametersReference = new List<SheetManagerParameterReference>();
    }

    [XmlElement(ElementName="ParametersReference", IsNullable=false)]
    public List<SheetManagerParameterReference> ParametersReference { get; set; }

    public void Clear()
    {
        ParametersReference.Clear();
    }
}
