// Stand-in for the global Module1's native functions that no file declares (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static double AngleRadToDegree(double angle_rad)
    {
        return angle_rad * 180.0 / Math.PI;
    }

    internal static double AngleIdToRad(double angle_deg)
    {
        return angle_deg * Math.PI / 180.0;
    }

    internal static bool bdbb(CMrvPwp* p)
    {
        return NativeHeap.Get<bool>(p, "bdbb");
    }

    internal static int bcde(CMrvPwp* p)
    {
        return NativeHeap.Get<int>(p, "bcde");
    }

    internal static CMrvPwpConnectionPort* bcdi(CMrvPwp* p, int a1)
    {
        return (CMrvPwpConnectionPort*)NativeHeap.Get<IntPtr>(p, $"bcdi_{a1}");
    }

    internal static int bcdd(CMrvPwpConnectionPort* p)
    {
        return NativeHeap.Get<int>(p, "bcdd");
    }

    internal static CQpdPipeSize* bctb(CMrvPwpConnectionPort* p)
    {
        return (CQpdPipeSize*)NativeHeap.Get<IntPtr>(p, "bctb");
    }

    internal static void* badi(CRoutingNotificationArray* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void bbfb(CObjArray* p)
    {
        p->count = 0;
    }

    internal static void bemd(CRoutingNotificationArray* target, CRoutingNotificationArray* source)
    {
        for (int i = 0; i < source->count; i++) NativeArrays.Add((CObjArray*)target, source->items[i]);
    }

    internal static double bbnu(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbnu");
    }

    internal static double bbns(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbns");
    }

    internal static double bbni(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbni");
    }

    internal static double bbnk(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbnk");
    }

    internal static double bbnm(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbnm");
    }

    internal static double bbno(CRoutePartSpacing* p)
    {
        return NativeHeap.Get<double>(p, "bbno");
    }

    internal static double beyc(CMrvDeviceInstallationInfo* p)
    {
        return p->m_offset.mm;
    }

    internal static CMrvDeviceInstallationInfo* beyb(CMrvDeviceInstallationInfo* p)
    {
        return p;
    }

    internal static CMrvSystem* betf(CMrvDeviceInstallationInfo* p)
    {
        return p->m_system0;
    }

    internal static CMrvDeviceInstallationInfo* beyd(CMrvDeviceInstallationInfo* p)
    {
        return p;
    }

    internal static void beny(CRouteSettings* p, CRouteSettings.ConnectionType type)
    {
        p->m_connection = type;
    }

    internal static void bfdu(CRouteSettings* p, double a1)
    {
        NativeHeap.Set(p, "bfdu", a1);
    }

    internal static void bccn(CRouteSettings* p, double a1)
    {
        NativeHeap.Set(p, "bccn", a1);
    }

    internal static int bbeh(CObjArray* p)
    {
        return p->count;
    }

    internal static CMrvClassification* bdci(CMrvClassificationArray* p)
    {
        return (CMrvClassification*)NativeHeap.Get<IntPtr>(p, "bdci");
    }

    internal static void* azlo(void* p, uint flags)
    {
        return NativeHeap.Free(p);
    }

    internal static void* azlp(void* p, uint flags)
    {
        return NativeHeap.Free(p);
    }

    internal static void* azlq(void* p, uint flags)
    {
        return NativeHeap.Free(p);
    }

    internal static char* bbga()
    {
        return NativeHeap.Chars(NativeFolders.Data);
    }

    internal static void bbnn(CRoutePartSpacing* p, double space)
    {
        NativeHeap.Set(p, "bbnm", space);
    }

    internal static void bbnp(CRoutePartSpacing* p, double space)
    {
        NativeHeap.Set(p, "bbno", space);
    }

    internal static void* aywl(ulong size)
    {
        return NativeHeap.Alloc(size);
    }

    internal static void aywy()
    {
        throw new OutOfMemoryException("vector too long");
    }

    internal static void ayxf(void* p, ulong size)
    {
        NativeHeap.Free(p);
    }

    /// <summary>
    /// A null pointer gives 0 here, unlike C's wcslen, whose argument must point to a
    /// null-terminated wide string; for any other pointer the count of characters before the first
    /// zero is the same as wcslen's.
    /// </summary>
    internal static ulong wcslen(char* s)
    {
        ulong n = 0;
        if (s != null) while (s[n] != 0) n++;
        return n;
    }

    internal static void bbfx(CMcSymbolModel* p)
    {
    }

    internal static void bbhb(CQpdProductSearch* p)
    {
    }

    internal static void bbgj(CQpdConnectionPortArray* p)
    {
    }

    internal static void bbkb(MrvBOM.CSystemArray* p)
    {
    }

    internal static void bbej(void* p)
    {
        NativeHeap.Free(p);
    }

    internal static void* bbhl(ulong size)
    {
        return NativeHeap.Alloc(size);
    }

    internal static void bbqm(CGmPointArray* p)
    {
    }

    internal static double azlr(double degrees)
    {
        return degrees * Math.PI / 180.0;
    }

    internal static char* bbee(CWsz* p)
    {
        return NativeMethods.wszChars(p);
    }

    internal static void bbpl(CQmodel* p)
    {
    }

    internal static void* freeCQmodel(CQmodel* p)
    {
        return NativeHeap.Free(p);
    }

    internal static void azaf(std.xa* deleter, MrvBOM.CReportValue* p)
    {
        NativeHeap.Free(p);
    }

    internal static void* aywn(ulong size)
    {
        return NativeHeap.Alloc(size);
    }

    internal static void bcby(CQpdInsuSeriesArray* p)
    {
    }

    internal static void bdxz(MrvObjectStatus.CObjectStatusArray* p)
    {
    }

    internal static void bcbi(CMrvSizingMethodArray* p)
    {
    }

    internal static void bbgb(CQpdVariableSet* p)
    {
    }

    internal static void bbps(CMrvSystemArray* p)
    {
    }

    internal static void bcew(CMrvProject* p)
    {
    }

    internal static string azzx(sbyte* s, ulong length)
    {
        return new string(s, 0, (int)length, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// A null pointer gives 0 here, unlike C's strlen, whose argument must point to a
    /// null-terminated string; for any other pointer the count of bytes before the first zero is
    /// the same as strlen's.
    /// </summary>
    internal static ulong strlen(sbyte* s)
    {
        ulong n = 0;
        if (s != null) while (s[n] != 0) n++;
        return n;
    }

    internal static void* badj(CRouteSettings* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void bemz(CRouteSettings* target, CRouteSettings* source)
    {
        *target = *source;
    }

    internal static void* deleteSymbolModel(CMcSymbolModel* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static string getInstallVer()
    {
        return typeof(Module1).Assembly.GetName().Version.ToString();
    }

    internal static void DestroyQ3dGeometry(CQ3dGeometry* p)
    {
    }

    internal static void DestroyGmModel(CGmModel* p)
    {
    }

    internal static void DestroyInstallationGrid(CMrvInstallationGrid* p)
    {
    }

    internal static void DestroyWsz(CWsz* p)
    {
    }

    internal static void DestroyIfcProjectInformation(CIfcProjectInformation* p)
    {
    }

    internal static void DestroyStoreyInformationMap(CStoreyInformationMap* p)
    {
    }

    internal static void DestroyRoutingNotificationArray(CRoutingNotificationArray* p)
    {
    }

    internal static void DestroyRouteSettings(CRouteSettings* p)
    {
    }

    internal static void DestroyRunningIndexItem(CMrvRunningIndexItem* p)
    {
    }

    internal static int bblb(CMrvSystem* p)
    {
        return p->getType();
    }

    internal static void* azln(MrvProperty.CMrvPropertyArray* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* azlm(CMrvAdditionalPropArray* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void bfhm(CPrjProductArray* p, CPrjProductArray* a1)
    {
    }

    internal static int bblc(CWsz* a, CWsz* b)
    {
        return string.CompareOrdinal(a->ToString(), b->ToString());
    }

    internal static CWsz* bfex(void* device)
    {
        return NativeHeap.GetPtr<CWsz>(device, "id");
    }

    internal static void* bffc(CRoomDeviceArray* p, int index)
    {
        return p->items[index];
    }

    internal static void bffd(CRoomDeviceArray* p, void* device)
    {
        NativeArrays.Add((CObjArray*)p, device);
    }

    internal static int bffh(CMrvStfHandler* p, CWsz* a1, CWsz* a2, CWsz* a3, CWsz* a4)
    {
        return NativeHeap.Get<int>(p, "bffh");
    }

    internal static double avyz = double.MaxValue;

    internal static double abs(double value)
    {
        return Math.Abs(value);
    }

    internal static CQpd.disciplineId bdwf(CQpd.partClassId partClass)
    {
        return NativeHeap.Get<CQpd.disciplineId>(null, "discipline_" + partClass);
    }

    internal static double azcf(double degrees)
    {
        return degrees * Math.PI / 180.0;
    }

    internal static bool bbsr(char* name, uint value)
    {
        NativeHeap.Set(null, "int_" + new string(name), value);
        return true;
    }

    internal static void bbxw(CGmVector* p, double x, double y, double z)
    {
        bblt(p, x, y, z);
    }

    internal static int bbqh(CMrvDeviceCoil* p)
    {
        return NativeHeap.Get<int>(p, "bbqh");
    }

    internal static double bewn(CMrvDeviceInstallationInfo* p)
    {
        return p->m_offset.mm;
    }

    internal static void* ayxw(CMcSymbolModel* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static double avnv;

    internal static void* baan(CMrvInstallationGrid* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static double degreesToRadians(double degrees)
    {
        return degrees * Math.PI / 180.0;
    }

    internal static void* azlh(CMrvVariableData* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static double azly(double mm)
    {
        return mm / 304.8;
    }

    internal static void* azzy(CMrvProject* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* malloc(ulong size)
    {
        return NativeHeap.Alloc(size);
    }

    internal static void free(void* p)
    {
        NativeHeap.Free(p);
    }

    internal static void* baae(CQ3dGeometry* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void bdox()
    {
    }

    internal static void bblt(CGmVector* p, double x, double y, double z)
    {
        NativeHeap.Set(p, "x", x);
        NativeHeap.Set(p, "y", y);
        NativeHeap.Set(p, "z", z);
    }

    internal static void bblw(CGmPoint* p, double x, double y, double z)
    {
        NativeHeap.Set(p, "x", x);
        NativeHeap.Set(p, "y", y);
        NativeHeap.Set(p, "z", z);
    }

    internal static double floorHeatCircuitPower(CMrvFloorHeatCircuit* p)
    {
        return NativeHeap.Get<double>(p, "floorHeatCircuitPower");
    }

    internal static double floorHeatCircuitFlowRate(CMrvFloorHeatCircuit* p, int glycolUnit)
    {
        return NativeHeap.Get<double>(p, "flowRate");
    }

    internal static int floorHeatGlycolUnit()
    {
        return 0;
    }

    internal static double pipePropDimension(void* pipeProp)
    {
        return NativeHeap.Get<double>(pipeProp, "pipeDimension");
    }

    internal static void* floorHeatCircuitPipeProp(CMrvFloorHeatCircuit* p)
    {
        return p;
    }

    internal static double floorHeatCircuitAdditionalPipeLength(CMrvFloorHeatCircuit* p)
    {
        return NativeHeap.Get<double>(p, "floorHeatCircuitAdditionalPipeLength");
    }

    internal static double floorHeatCircuitRealPipeLength(CMrvFloorHeatCircuit* p)
    {
        return NativeHeap.Get<double>(p, "floorHeatCircuitRealPipeLength");
    }

    internal static CMrvSystem* systemArraySupplySystem(CMrvSystemArray* p)
    {
        return (CMrvSystem*)NativeHeap.Get<IntPtr>(p, "systemArraySupplySystem");
    }

    internal static CMrvSystem* systemArrayReturnSystem(CMrvSystemArray* p)
    {
        return (CMrvSystem*)NativeHeap.Get<IntPtr>(p, "systemArrayReturnSystem");
    }

    internal static int systemPipingType(CMrvSystem* p)
    {
        return NativeHeap.Get<int>(p, "systemPipingType");
    }

    internal static int bbrr(CGmPointArray* p)
    {
        return ((CObjArray*)p)->count;
    }

    internal static void* deleteCalcOptions(CMrvSprinklerCalculationOptions* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static double azjp()
    {
        return NativeHeap.Get<double>(null, "waterDensity", 1000.0);
    }

    internal static double azjo()
    {
        return NativeHeap.Get<double>(null, "waterSpecificHeatCapacity", 4.19);
    }

    internal static double bccb(float power, float deltaT, float density, float specificHeatCapacity)
    {
        return deltaT == 0 || density == 0 || specificHeatCapacity == 0 ? 0 : power / (density * specificHeatCapacity * deltaT);
    }

    internal static void* azca(CGmPointArray* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void* azca(CGmPointArray* p, int a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void bdsx(CGmModel* p, CGmModel* a1)
    {
    }

    internal static bool bcfc(CMrvXwpNetwork* p)
    {
        return p->m_error;
    }

    internal static void bcfb(CMrvXwpNetwork* p, HWND__* a1)
    {
    }

    internal static bool bcnx(HWND__* a0, CMrvDwpNetwork* a1)
    {
        return a1->xnet.m_results;
    }

    internal static bool bcnw(HWND__* a0, CMrvDwpNetwork* a1, bool a2)
    {
        return a1->xnet.m_results;
    }

    internal static bool bcnv(HWND__* a0, CMrvDwpNetwork* a1, bool a2, short a3)
    {
        return a1->xnet.m_results;
    }

    internal static bool bcnu(HWND__* a0, CMrvDwpNetwork* a1, bool a2, int a3)
    {
        return a1->xnet.m_results;
    }

    internal static bool bcnt(HWND__* a0, CMrvDwpNetwork* a1)
    {
        return a1->xnet.m_results;
    }

    internal static void bcns()
    {
    }

    internal static CQbase* bbgv(CMrvProjectQb* p)
    {
        return NativeHeap.GetPtr<CQbase>(p, "qbase");
    }

    internal static CMrvDwp* bcdq(CMrvDwpNetwork* p, long calcId)
    {
        return (CMrvDwp*)p->xnet.find(calcId);
    }

    internal static CMrvDwp* bcpn(CMrvDwpNetwork* p)
    {
        return (CMrvDwp*)p->xnet.m_first;
    }

    internal static bool bcdn(CMrvXwp* p)
    {
        return NativeHeap.Get<bool>(p, "bcdn");
    }

    internal static bool bcnr(CMrvDwp* p)
    {
        return NativeHeap.Get<bool>(p, "bcnr");
    }

    internal static bool bcnq(CMrvXwp* p)
    {
        return NativeHeap.Get<bool>(p, "bcnq");
    }

    internal static int bcdl(CMrvXwp* p)
    {
        return (int)p->m_calcId;
    }

    internal static CMrvDwp* bcpl(CMrvDwp* p)
    {
        return (CMrvDwp*)p->xwp.m_next;
    }

    internal static void bcmb(CMrvXwp* p, int flag)
    {
        p->m_flags |= (uint)flag;
    }

    internal static CMrvDwpConnectionPort* bcnj(CMrvDwpConnectionPortArray* p, int a1)
    {
        return (CMrvDwpConnectionPort*)((CObjArray*)p)->items[a1];
    }

    internal static char* bchw(CMrvDwpConnectionPort* p)
    {
        return NativeHeap.Chars(NativeHeap.Get<string>(p, "standard", string.Empty));
    }

    internal static int bcdp(CMrvDwp* p)
    {
        return NativeHeap.Get<int>(p, "bcdp");
    }

    internal static CMrvDwpConnectionPort* bclq(CMrvDwp* p, int a1)
    {
        return (CMrvDwpConnectionPort*)NativeHeap.Get<IntPtr>(p, $"bclq_{a1}");
    }

    internal static int bcng(CMrvDwpConnectionPort* p)
    {
        return NativeHeap.Get<int>(p, "bcng");
    }

    internal static void bcgw(CMrvDwpConnectionPort* p, char* standard)
    {
        NativeHeap.Set(p, "standard", new string(standard));
    }

    internal static void bceo(CMrvXwp* p, uint flag)
    {
        p->m_flags |= flag;
    }

    internal static void bcnm(CMrvDwpDevice* p, float a1)
    {
        NativeHeap.Set(p, "bcnm", a1);
    }

    internal static void bcgc(CMrvDwpComponent* p)
    {
    }

    internal static void bcgb(CMrvDwpComponent* p)
    {
    }

    internal static void bcga(CMrvDwpComponent* p, float a1)
    {
        NativeHeap.Set(p, "bcga", a1);
    }

    internal static void MrvDeleteGasCalculationOptions(CMrvGasCalcOptions* p, uint flags)
    {
        if ((flags & 1) != 0) NativeHeap.Free(p);
    }

    internal static bool MrvCalculateGasNetwork(CMrvPwpNetwork* p, HWND__* window, bool a2, bool a3, bool a4)
    {
        return p->calculate((IntPtr)window);
    }

    internal static bool MrvHasNetworkResults(CMrvXwpNetwork* p)
    {
        return p->m_results;
    }

    internal static void MrvUpdateNetworkResults(CMrvXwpNetwork* p, HWND__* a1)
    {
    }

    internal static void MrvSetNetworkGasStd(CMrvPwpNetwork* p, CMrvPwpNetwork.dpCalculationStdId std)
    {
        NativeHeap.Set(p, "gasStd", std);
    }

    internal static CMrvPwp* MrvNetworkFirst(CMrvPwpNetwork* p)
    {
        return (CMrvPwp*)p->xnet.m_first;
    }

    internal static bool MrvNdmIsModelLess(CMrvXwp* p)
    {
        return NativeHeap.Get<bool>(p, "MrvNdmIsModelLess");
    }

    internal static CMrvPwp* MrvNetworkNext(CMrvPwp* p)
    {
        return (CMrvPwp*)p->xwp.m_next;
    }

    internal static long MrvDwpId(CMrvXwp* p)
    {
        return p->m_calcId;
    }

    internal static bool bdao(CMrvPwpNetwork* p, HWND__* window)
    {
        return p->calculate((IntPtr)window);
    }

    internal static void* deleteProjectQb(CMrvProjectQb* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static void MrvDeleteWaterSizingOptions(CMrvWaterSizingOptions* p, uint flags)
    {
        if ((flags & 1) != 0) NativeHeap.Free(p);
    }

    internal static bool MrvCalculateWaterSizingProper(CMrvPwpNetwork* p, HWND__* window, bool a2, bool a3, bool a4)
    {
        return p->calculate((IntPtr)window);
    }

    internal static void* azld(CMrvPipeSizingOptions* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static bool MrvCalculateWpNetwork(CMrvDwpNetwork* p, HWND__* window, bool a2, bool a3, bool a4, bool a5, bool a6, bool a7)
    {
        return p->xnet.calculate((IntPtr)window);
    }

    internal static CMrvDwp* MrvElementById(CMrvDwpNetwork* p, long calcId)
    {
        return (CMrvDwp*)p->xnet.find(calcId);
    }

    internal static void MrvModifyFlag(CMrvXwp* p, uint flag)
    {
        p->m_flags |= flag;
    }

    internal static void* azjq(CMrvSprinklerCalculationOptions* p, uint a1)
    {
        return NativeHeap.Free(p);
    }

    internal static bool kso(CMrvProject* p, int kind)
    {
        NativeHeap.Set(p, "transactions", NativeHeap.Get<int>(p, "transactions") + 1);
        return true;
    }

    internal static void ksp(CMrvProject* p, int kind)
    {
        NativeHeap.Set(p, "transactions", Math.Max(0, NativeHeap.Get<int>(p, "transactions") - 1));
    }

    internal static bool ksn(string file, string pictureFileName)
    {
        try
        {
            using (var image = System.Drawing.Image.FromFile(file)) image.Save(pictureFileName);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    internal static void delete(void* p, ulong size)
    {
        NativeHeap.Free(p);
    }

    internal static void* @new(ulong size)
    {
        return NativeHeap.Alloc(size);
    }

    // The C++ placement new (in MCrEv….cs, which is out of the build): constructs at the given place.
    internal static void* @new(ulong size, void* where)
    {
        return where;
    }

    internal static int GetSystemIndex(Welvidor.BelviLix.CIfcExporterObjectRvt* p)
    {
        return NativeHeap.Get<int>(p, "systemIndex");
    }
}
