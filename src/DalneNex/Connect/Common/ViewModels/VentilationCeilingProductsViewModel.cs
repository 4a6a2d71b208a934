/*
 * Wraps one group of ceiling products for display and narrows the offered ventilation systems to
 * the type implied by the group's first product. The selected system and the info-text flag are
 * stored on the group itself, not in this class.
 */
using BelviLix.Plugins;
using BelviLix.Plugins.MagiDefines;
using DalneNex.Connect.Common.Models;
using System.Collections.Generic;

namespace DalneNex.Connect.Common.ViewModels;

public class VentilationCeilingProductsViewModel
{
    private EWA_SystemType systemType;

    private List<BelviLixProjectSystem> ventilationSystems;

    public VentCeilingProductGroup ProductGroup { get; set; }

    public List<BelviLixProjectSystem> Systems
    {
        get
        {
            // Unknown returns the full list instance; every other type gets a new filtered list on
            // each read.
            if (systemType == EWA_SystemType.Unknown)
            {
                return ventilationSystems;
            }
            return ventilationSystems.FindAll((BelviLixProjectSystem sys) => sys.SystemTypeID == systemType);
        }
    }

    public BelviLixProjectSystem SelectedSystem
    {
        get
        {
            return ProductGroup.SelectedSystem;
        }
        set
        {
            ProductGroup.SelectedSystem = value;
        }
    }

    public bool SystemsEnabled => true;

    /// <summary>
    /// The airflow column is hidden only when the first product has the class name dOtherPartType.
    /// </summary>
    public bool ShowAirflowColumn => ProductGroup.CeilingProducts[0].ClassName != "dOtherPartType";

    public List<VentilationCeilingProduct> CeilingProducts => ProductGroup.CeilingProducts;

    public bool CreateInfoText
    {
        get
        {
            return ProductGroup.CreateInfoText;
        }
        set
        {
            ProductGroup.CreateInfoText = value;
        }
    }

    public VentilationCeilingProductsViewModel(VentCeilingProductGroup productGroup, List<BelviLixProjectSystem> systems)
    {
        ProductGroup = productGroup;
        ventilationSystems = systems;
        // Requires at least one product, since index 0 is read. A class name not listed here
        // leaves systemType at the enum's default value.
        switch (ProductGroup.CeilingProducts[0].ClassName)
        {
            case "dSupplyType":
                systemType = EWA_SystemType.Supply;
                break;
            case "dExtractType":
                systemType = EWA_SystemType.Extract;
                break;
            case "eLuminaireType":
            case "dOtherPartType":
                systemType = EWA_SystemType.Unknown;
                break;
        }
    }
}
