using System.Collections.Generic;
using CQpd;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevProductItemVM
    {
        /// <summary>
        /// The product family's information properties by name; null for a product that is not a
        /// family.
        /// </summary>
        public IDictionary<string, object> infoProperties
        {
            get { return (model as CRevProductFamily)?.infoProperties?.propertyDictionary; }
        }

        /// <summary>
        /// The options page a part class shows in the product selection; null when it has none.
        /// </summary>
        public static ProductOptions? optionsTypeByPartClass(partClassId partClass)
        {
            switch (partClass)
            {
                case partClassId.DuctFan:
                    return ProductOptions.Fan;
                case partClassId.PID_RADIATOR:
                case partClassId.PID_WATER_RADIATOR:
                    return ProductOptions.Radiator;
                case partClassId.pcID_FanCoil:
                case partClassId.pcID_BeamRadiator:
                    return ProductOptions.MultiCoil;
            }
            if (global::Module1.bdwf(partClass) == disciplineId.ELECTRICAL)
                return ProductOptions.ELECTRICAL;
            return null;
        }
    }
}
