/*
 * Message payload that pairs a MessageValueType with either a string or a boolean. The value that
 * no constructor assigns keeps its default, null or false.
 */
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevParameterValueChangeMsgData
    {
        public CRevParameterValueChangeMsgData(MessageValueType valueType, bool value)
        {
            type = valueType;
            booleanValue = value;
        }
        public CRevParameterValueChangeMsgData(MessageValueType valueType, string value)
        {
            type = valueType;
            stringValue = value;
        }

        public MessageValueType type { get; set; }
        public string stringValue { get; set; }
        public bool booleanValue { get; set; }
    }
}
