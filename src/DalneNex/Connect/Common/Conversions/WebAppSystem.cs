/*
 * Flat id, name and temperature record for one project system. Serializers can omit its
 * temperature when it is not set.
 */
using BelviLix.Plugins;

namespace DalneNex.Connect.Common.Conversions
{
    public class WebAppSystem
    {
        public string SystemId { get; set; }
        public string SystemName { get; set; }
        public double Temperature { get; set; }

        /// <summary>
        /// Serializers that follow the ShouldSerialize naming pattern skip Temperature when it is
        /// zero or negative, including the unset 0.
        /// </summary>
        public bool ShouldSerializeTemperature()
        {
            return Temperature > 0;
        }
    }
}
