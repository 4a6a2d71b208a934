/*
 * Holds the IFC type tree's view model together with the CRevIfcType it shows; model only stores
 * and returns whatever value is set on it.
 */
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevIfcTypeTreeVM : TreeVM
    {
        private CRevIfcType modelValue;
        public CRevIfcType model
        {
            get
            {
                CRevIfcType value = modelValue;
                return value;
            }
            set
            {
                modelValue = value;
            }
        }

        public CRevIfcTypeTreeVM()
        {
        }
    }
}
