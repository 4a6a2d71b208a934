using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    public partial class CRevContextualItem
    {
        /// <summary>
        /// Serialized by name as the "Command" attribute of each Item element.
        /// </summary>
        [XmlAttribute(AttributeName = "Command")]
        public Welvidor.BelviLix.Command.CommandId command
        {
            get => m_command;
            set => m_command = value;
        }
    }
}
