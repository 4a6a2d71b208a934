// Stand-in for mrvModule's result, report and product-database functions of the calculation engine (plain); the native engine can't be had.
using System;
using System.Collections.Generic;

internal static unsafe partial class mrvModule
{
    private static readonly IReadOnlyDictionary<string, double> noResults = new Dictionary<string, double>();

    /// <summary>The part's sizes the engine chose ("diameter0".."diameter3", "width0".."width3", "height"); none without an engine.</summary>
    internal static IReadOnlyDictionary<string, double> xwp_sizes(void* part)
    {
        return NativeHeap.Get(part, "sizes", noResults);
    }

    /// <summary>The part's calculated values by parameter name (flow, pressure drop, sound…); none without an engine.</summary>
    internal static IReadOnlyDictionary<string, double> xwp_values(void* part)
    {
        return NativeHeap.Get(part, "values", noResults);
    }

    /// <summary>The node numbers at the part's ends (0 for an end the engine numbered none).</summary>
    internal static int xwp_node_number(CMrvXwp* part, int end)
    {
        return NativeHeap.Get(part, "node" + end, 0);
    }

    /// <summary>The product the engine picked for the part (empty when it kept the one drawn).</summary>
    internal static string xwp_product_id(CMrvXwp* part)
    {
        return NativeHeap.Get(part, "productId", string.Empty);
    }

    internal static void pwpn_set_balancing_warning_limits(CMrvPwpNetwork* network, float minDpRadiatorValve_pa, float minDpZoneValve_pa)
    {
        NativeHeap.Set(network, "minDpRadiatorValve_pa", minDpRadiatorValve_pa);
        NativeHeap.Set(network, "minDpZoneValve_pa", minDpZoneValve_pa);
    }

    /// <summary>The Revit element id of a design area of the array (-1 when it names none).</summary>
    internal static long da_element_id(CMrvDesignAreaArray* areas, int index)
    {
        return index < 0 || index >= areas->count ? -1 : NativeHeap.Get(areas->items[index], "elementId", -1L);
    }

    internal static void* da_at(CMrvDesignAreaArray* areas, int index)
    {
        return areas->items[index];
    }

    /// <summary>A report header naming the project.</summary>
    internal static CMrvReportHeader* rph_create(string projectName, string projectNumber)
    {
        CMrvReportHeader* header = NativeHeap.New<CMrvReportHeader>();
        NativeHeap.Set(header, "projectName", projectName ?? string.Empty);
        NativeHeap.Set(header, "projectNumber", projectNumber ?? string.Empty);
        return header;
    }

    /// <summary>True when the project's object status table locks the sizes of parts with the status.</summary>
    internal static bool os_size_locked(CMrvProjectQb* project, string status)
    {
        return project != null && NativeHeap.Get<HashSet<string>>(project, "sizeLockedStatuses")?.Contains(status) == true;
    }

    /// <summary>Keeps the octave-band level of a sound source.</summary>
    internal static void dss_set_level(CMrvDwpSoundSource* source, int band, float level_db)
    {
        NativeHeap.Set(source, "band" + band, level_db);
    }

    /// <summary>The family ids of the product database's unions, or of its products, that fit a part; none without a database.</summary>
    internal static List<string> qb_union_family_ids(CQbase* qb, long calcId)
    {
        return new List<string>(NativeHeap.Get(qb, "unions", Array.Empty<string>()));
    }

    internal static List<string> qb_suitable_products(CQbase* qb, CMrvDwp* part, int connectionTypeId)
    {
        return new List<string>(NativeHeap.Get(qb, "products" + connectionTypeId, Array.Empty<string>()));
    }

    /// <summary>The connection type of the product family's end in the product database (none without a database).</summary>
    internal static int qb_connection_type(CQbase* qb, string productFamilyId, int end)
    {
        return NativeHeap.Get(qb, productFamilyId + "/connectionType" + end, 0);
    }

    internal static void dwp_set_connection_type(CMrvDwp* part, int end, int connectionTypeId)
    {
        NativeHeap.Set(part, "connectionType" + end, connectionTypeId);
    }

    /// <summary>The element id the engine's report window asks to show next; -1 once the window is closed (no window without an engine).</summary>
    internal static long rpw_next_highlight()
    {
        return -1;
    }

    /// <summary>The project's products of the part class, each as {family id, product id, family name}; none without a database.</summary>
    internal static List<string[]> prj_products(CMrvProject* project, int partClassId)
    {
        return new List<string[]>(NativeHeap.Get(project, "products" + partClassId, Array.Empty<string[]>()));
    }

    /// <summary>A product's property value (group, property), NaN when the product has none.</summary>
    internal static double prj_product_value(CMrvProject* project, string productId, int groupId, int propertyId)
    {
        return NativeHeap.Get(project, productId + "/" + groupId + "/" + propertyId, double.NaN);
    }
}
