/*
 * Lets one dialog assign project systems and a level to a list of ceiling products, grouped by
 * product type. Each selection setter writes the chosen system into every product of the matching
 * type, and each getter reads it back from the first such product, so the products themselves hold
 * the state. The Enabled flags show which selectors apply by checking whether any product of that
 * type exists.
 */
using BelviLix.Plugins;
using BelviLix.Plugins.MagiDefines;
using DalneNex.Connect.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneNex.Connect.Common.ViewModels;

public class VentilationCeilingImportViewModel
{
    /// <summary>
    /// This is the same list instance the caller passed in, and every setter here changes its
    /// products.
    /// </summary>
    private List<VentilationCeilingProduct> ceilingProducts;

    public List<BelviLixProjectSystem> ExtractSystems { get; set; }

    public List<BelviLixProjectSystem> SupplySystems { get; set; }

    public List<BelviLixProjectSystem> AllSystems { get; set; }

    /// <summary>
    /// Like the other single-type selectors, this reads through GetSelectedSystem, so it yields
    /// null when no extract device is present.
    /// </summary>
    public BelviLixProjectSystem SelectedExtractSystem
    {
        get
        {
            return GetSelectedSystem(CeilingProductType.ExtractDevice);
        }
        set
        {
            SetSelectedSystem(value, CeilingProductType.ExtractDevice);
        }
    }

    public BelviLixProjectSystem SelectedSupplySystem
    {
        get
        {
            return GetSelectedSystem(CeilingProductType.SupplyDevice);
        }
        set
        {
            SetSelectedSystem(value, CeilingProductType.SupplyDevice);
        }
    }

    public BelviLixProjectSystem SelectedAirGripSystem
    {
        get
        {
            return GetSelectedSystem(CeilingProductType.AirGrip);
        }
        set
        {
            SetSelectedSystem(value, CeilingProductType.AirGrip);
        }
    }

    public BelviLixProjectSystem SelectedOzonatorSystem
    {
        get
        {
            return GetSelectedSystem(CeilingProductType.Ozonator);
        }
        set
        {
            SetSelectedSystem(value, CeilingProductType.Ozonator);
        }
    }

    public BelviLixProjectSystem SelectedLightAndPanelSystem
    {
        get
        {
            // Unlike GetSelectedSystem, this First call is not guarded. With no luminaire or panel
            // in the list it throws InvalidOperationException; LightPanelEnabled lets a caller
            // check for such a product beforehand.
            VentilationCeilingProduct ventilationCeilingProduct = ceilingProducts.First((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.Luminaire || prod.ProductType == CeilingProductType.Panel);
            return ventilationCeilingProduct.System;
        }
        set
        {
            // Writes both types, so after any set, luminaires and panels share one system and the
            // getter's first match of either type is representative.
            SetSelectedSystem(value, CeilingProductType.Luminaire);
            SetSelectedSystem(value, CeilingProductType.Panel);
        }
    }

    public string SelectedLevel
    {
        get
        {
            List<VentilationCeilingProduct> products = ceilingProducts;
            // Reads only the first product, relying on the setter having given every product the
            // same level. An empty list throws here, unlike CreateInfoText, which falls back to
            // false.
            return products.First().SelectedLevel;
        }
        set
        {
            ceilingProducts.ForEach(delegate (VentilationCeilingProduct prod)
            {
                prod.SelectedLevel = value;
            });
        }
    }

    public bool CreateInfoText
    {
        get
        {
            if (ceilingProducts.Count > 0)
            {
                return ceilingProducts.First().CreateInfoText;
            }
            return false;
        }
        set
        {
            ceilingProducts.ForEach(delegate (VentilationCeilingProduct prod)
            {
                prod.CreateInfoText = value;
            });
        }
    }

    public bool ExtractEnabled => ceilingProducts.Exists((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.ExtractDevice);

    public bool SupplyEnabled => ceilingProducts.Exists((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.SupplyDevice);

    public bool AirGripEnabled => ceilingProducts.Exists((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.AirGrip);

    public bool OzonatorEnabled => ceilingProducts.Exists((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.Ozonator);

    public bool LightPanelEnabled => ceilingProducts.Exists((VentilationCeilingProduct prod) => prod.ProductType == CeilingProductType.Panel || prod.ProductType == CeilingProductType.Luminaire);

    public VentilationCeilingImportViewModel(List<VentilationCeilingProduct> products, List<BelviLixProjectSystem> ventSystems)
    {
        // These are filtered copies by SystemTypeID for the extract and supply pickers. AllSystems
        // keeps the full list, including systems of any other type.
        ExtractSystems = ventSystems.FindAll((BelviLixProjectSystem sys) => sys.SystemTypeID == EWA_SystemType.Extract);
        SupplySystems = ventSystems.FindAll((BelviLixProjectSystem sys) => sys.SystemTypeID == EWA_SystemType.Supply);
        AllSystems = ventSystems;
        ceilingProducts = products;
    }

    private void SetSelectedSystem(BelviLixProjectSystem system, CeilingProductType prodType)
    {
        // If no product matches, nothing changes; a null system is written as is.
        List<VentilationCeilingProduct> list = ceilingProducts.FindAll((VentilationCeilingProduct prod) => prod.ProductType == prodType);
        list.ForEach(delegate (VentilationCeilingProduct prod)
        {
            prod.System = system;
        });
    }

    private BelviLixProjectSystem GetSelectedSystem(CeilingProductType prodType)
    {
        BelviLixProjectSystem result;
        // Any exception becomes a null result, including the InvalidOperationException that First
        // throws when no product has this type.
        try
        {
            VentilationCeilingProduct ventilationCeilingProduct = ceilingProducts.First((VentilationCeilingProduct prod) => prod.ProductType == prodType);
            result = ventilationCeilingProduct.System;
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }
}
