// Stand-in for mrvModule's calculation engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class mrvModule
{
    internal static CMrvPwp* pwp_first(CMrvPwpNetwork* p)
    {
        return (CMrvPwp*)p->xnet.m_first;
    }

    internal static long xwp_element_id(CMrvXwp* p)
    {
        return p->m_calcId;
    }

    internal static uint xwp_upw_flags(CMrvXwp* p)
    {
        return p->m_flags;
    }

    internal static CMrvPwp* pwp_next(CMrvPwp* p)
    {
        return (CMrvPwp*)p->xwp.m_next;
    }

    internal static bool pwpn_have_fatal_error(CMrvXwpNetwork* p)
    {
        return p->m_error;
    }

    internal static void pwpn_show_fatal_errors(CMrvXwpNetwork* p, HWND__* a1)
    {
    }

    internal static bool pwpn_show_errors_and_warnings(HWND__* a0, CMrvPwpNetwork* a1, bool a2, bool a3)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_index(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_domhw(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_hpd(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_gas(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_hydraulic(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_domcw(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_results_sprinkler(HWND__* a0, CMrvPwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool pwpn_show_sizing_results(CMrvPwpNetwork* p, HWND__* owner, CMrvSprinklerCalculationOptions* options, void* a3, void* a4)
    {
        return NativeHeap.Get<bool>(p, "results");
    }

    internal static void pwpn_detach()
    {
    }

    internal static bool pwpn_is_sewer(CMrvXwpNetwork* p)
    {
        return NativeHeap.Get<bool>(p, "pwpn_is_sewer");
    }

    internal static bool pwpn_is_sprinkler(CMrvXwpNetwork* p)
    {
        return NativeHeap.Get<bool>(p, "pwpn_is_sprinkler");
    }

    internal static void xwp_setup_error(CMrvXwp* p, int a1)
    {
        NativeHeap.Set(p, "xwp_setup_error", a1);
    }

    internal static int ia32_length(CInt32Array* p)
    {
        return p->count();
    }

    internal static int ia32_element(CInt32Array* p, int index)
    {
        return p->getAt(index);
    }

    internal static bool upw_is_hyd_point(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_hyd_point");
    }

    internal static bool upw_is_radiator_point(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_radiator_point");
    }

    internal static bool upw_is_floor_point(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_floor_point");
    }

    internal static bool upw_is_ducted_point(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_ducted_point");
    }

    internal static bool upw_is_zcr_point(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_zcr_point");
    }

    internal static bool upw_is_ghost(CMrvXwp* p)
    {
        return NativeHeap.Get<bool>(p, "upw_is_ghost");
    }

    internal static bool xwp_is_deviating(CMrvXwp* p)
    {
        return NativeHeap.Get<bool>(p, "xwp_is_deviating");
    }

    internal static bool pwpn_is_domesticwater(CMrvXwpNetwork* p)
    {
        return NativeHeap.Get<bool>(p, "pwpn_is_domesticwater");
    }

    internal static void hyd_set_fixed_flow(CMrvPwpHydronicDevice* p, float a1)
    {
        NativeHeap.Set(p, "hyd_set_fixed_flow", a1);
    }

    internal static void xmwp_setup_trace(CMrvXwpNetwork* p, int a1)
    {
        NativeHeap.Set(p, "xmwp_setup_trace", a1);
    }

    internal static void pwpn_set_domestic_pressure_mode(CMrvPwpNetwork* p, CMrvPwpNetwork.domesticPressureModeId mode, float pressure)
    {
        NativeHeap.Set(p, "domesticPressureMode", mode);
        NativeHeap.Set(p, "domesticPressure", pressure);
    }

    internal static void upw_set_adjusnment_point(CMrvPwp* p, float a1, float a2)
    {
    }

    internal static int xoa_length(CObjArray* p)
    {
        return p->count;
    }

    internal static CQpdPipeSeries* psa_element(CQpdPipeSeriesArray* p, int index)
    {
        return (CQpdPipeSeries*)((CObjArray*)p)->items[index];
    }

    internal static int ps_material(CQpdPipeSeries* p)
    {
        return NativeHeap.Get<int>(p, "ps_material");
    }
}
