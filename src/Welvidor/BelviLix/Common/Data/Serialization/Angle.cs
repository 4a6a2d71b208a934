using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// An angle in degrees, as stored in the connection tool settings.
    /// </summary>
    public class Angle
    {
        public Angle()
        {
        }

        public Angle(double value)
        {
            Value = value;
        }

        [XmlAttribute(AttributeName = "Value")]
        public double Value { get; set; }
    }
}
