/*
 * Pairs a parameter reference with a flag for copying its value automatically, written as an XML
 * element and an attribute. Both members are virtual, so derived types can override them.
 */
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
public class SheetManagerParameterReference
{
    public SheetManagerParameterReference()
    {
        ParameterReference = null;
        AutoCopyParameterValue = false;
    }

    public SheetManagerParameterReference(ParameterReference reference, bool autoCopy)
    {
        ParameterReference = reference;
        AutoCopyParameterValue = autoCopy;
    }

    [XmlElement(ElementName="ParameterReference", IsNullable=false)]
    public virtual ParameterReference ParameterReference { get; set; }

    [XmlAttribute(AttributeName="AutoCopyParameterValue")]
    public virtual bool AutoCopyParameterValue { get; set; }
}
