/*
 * Holds one ProvisionProducts collection as a settable property.
 */
using BelviLix.Plugins.Models.Provision;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public class CustomData
    {
        public ProvisionProducts Products { get; set; }
    }
}
