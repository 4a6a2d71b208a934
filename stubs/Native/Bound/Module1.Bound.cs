// Stand-in for the global Module1's native functions that no file declares (bound); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor.BelviLix;

internal unsafe partial class Module1
{
    internal static CConnectionHostArray* bdga(CRouteWizard* p)
    {
        return (CConnectionHostArray*)NativeHeap.Get<IntPtr>(p, "bdga");
    }

    internal static CConnectionHost* bfdw(CConnectionHostArray* p, CConnectionHost.hostTypeKinds kind, int nth)
    {
        return (CConnectionHost*)NativeHeap.Get<IntPtr>(p, "host_" + kind + "_" + nth);
    }

    internal static int bfdt(CConnectionHost* p)
    {
        return NativeHeap.Get<int>(p, "bfdt");
    }

    internal static CConnectionHost* bdea(CConnectionHostArray* p, int a1)
    {
        return (CConnectionHost*)((CObjArray*)p)->items[a1];
    }

    internal static Autodesk.Revit.DB.ForgeTypeId bdna(MrvProperty.CProperty* p)
    {
        return NativeHeap.Get<Autodesk.Revit.DB.ForgeTypeId>(p, "type");
    }

    internal static void azyl(std.agc* v, CRevArrayInstallation.CElementRotation* value)
    {
        ulong size = (ulong)((byte*)v->_Mylast - (byte*)v->_Myfirst) / 56;
        if (v->_Mylast == v->_Myend)
        {
            ulong capacity = CalculateGrowth(v, size + 1);
            byte* data = (byte*)AllocateRotations(GetAllocator(v), capacity);
            if (size > 0) Buffer.MemoryCopy(v->_Myfirst, data, size * 56, size * 56);
            if (v->_Myfirst != null) DeallocateRotations(GetAllocator(v), (CRevArrayInstallation.CElementRotation*)v->_Myfirst, azyx(v));
            v->_Myfirst = data;
            v->_Mylast = data + size * 56;
            v->_Myend = data + capacity * 56;
        }
        ConstructRotation(GetAllocator(v), (CRevArrayInstallation.CElementRotation*)v->_Mylast, value);
        v->_Mylast = (byte*)v->_Mylast + 56;
    }

    internal static void azyg(std.agc* v)
    {
        v->_Mylast = v->_Myfirst;
    }

    internal static void azyn(std.agf* v)
    {
        v->_Myfirst = null;
        v->_Mylast = null;
        v->_Myend = null;
    }

    internal static ulong azyx(std.agc* v)
    {
        return (ulong)((byte*)v->_Myend - (byte*)v->_Myfirst) / 56;
    }

    internal static ulong azyw(std.agc* v)
    {
        return 329406144173384850uL;
    }

    internal static void bisv(CRevArrayInstallation.CElementRotation* target, CRevArrayInstallation.CElementRotation* source)
    {
        Buffer.MemoryCopy(source, target, 56, 56);
    }

    internal static void azxv(CRevArrayInstallation.CElementRotation* target, CRevArrayInstallation.CElementRotation* source)
    {
        Buffer.MemoryCopy(source, target, 56, 56);
    }

    internal static ifcTypeIds GetIfcTypeEx(Welvidor.BelviLix.CIfcExporterObjectRvt* p, bool a1)
    {
        return NativeHeap.Get<ifcTypeIds>(p, "GetIfcTypeEx");
    }

    internal static ifcTypeIds GetIfcTypeByCategory(Welvidor.BelviLix.CIfcExporterObjectRvt* p, int a1)
    {
        return NativeHeap.Get<ifcTypeIds>(p, "GetIfcTypeByCategory");
    }

    internal static int GetPredefinedTypeFromClauses(Welvidor.BelviLix.CIfcExporterObjectRvt* p)
    {
        return NativeHeap.Get<int>(p, "GetPredefinedTypeFromClauses");
    }

    internal static int GetPredefinedTypeFromPlugin(Welvidor.BelviLix.CIfcExporterObjectRvt* p)
    {
        return NativeHeap.Get<int>(p, "GetPredefinedTypeFromPlugin");
    }

    internal static void DestroyIfcElementGeometry(Welvidor.BelviLix.CIfcElementGeometry* p)
    {
    }

    internal static void DestroyIfcExporterObjectRvt(Welvidor.BelviLix.CIfcExporterObjectRvt* p)
    {
    }

    internal static void DestroyRevCommandWrapper(Welvidor.BelviLix.CRevCommandWrapper* p)
    {
    }

    internal static int GetObjectTypeId(Welvidor.BelviLix.CIfcExporterObjectRvt* p)
    {
        return NativeHeap.Get<int>(p, "GetObjectTypeId");
    }

    internal static void DestroyBaseStorage(std.BaseStorage* p)
    {
    }

    internal static void disposeCByteBuffer(CByteBuffer* p)
    {
    }

    internal static bool azch(Autodesk.Revit.DB.XYZ v)
    {
        return Welvidor.RevitAPI.Geometry.GeomUtils.hasLength(v);
    }

    internal static Autodesk.Revit.DB.XYZ azce(Autodesk.Revit.DB.XYZ mm)
    {
        return Welvidor.RevitCommonUtils.UnitExtensions.mm2ft(mm);
    }

    internal static Autodesk.Revit.DB.XYZ azcd(Autodesk.Revit.DB.XYZ ft)
    {
        return Welvidor.RevitCommonUtils.UnitExtensions.asMM(ft);
    }

    internal static Autodesk.Revit.DB.XYZ ayym(Autodesk.Revit.DB.XYZ mm)
    {
        return Welvidor.RevitCommonUtils.UnitExtensions.mm2ft(mm);
    }

    internal static List<Autodesk.Revit.DB.PlanarFace> azmt(List<Autodesk.Revit.DB.Face> faces)
    {
        var planar = new List<Autodesk.Revit.DB.PlanarFace>();
        foreach (var face in faces)
            if (face is Autodesk.Revit.DB.PlanarFace pf && (planar.Count == 0 || planar[0].FaceNormal.IsAlmostEqualTo(pf.FaceNormal))) planar.Add(pf);
        foreach (var pf in planar) faces.Remove(pf);
        return planar;
    }

    internal static Autodesk.Revit.DB.Solid aznb(Welvidor.RevitAPI.Geometry.BoundingBox box, Welvidor.BelviLix.POV.CCoordinateSystem cs)
    {
        var min = box.Min;
        var max = box.Max;
        var profile = new List<Autodesk.Revit.DB.CurveLoop> { Autodesk.Revit.DB.CurveLoop.Create(new List<Autodesk.Revit.DB.Curve>
        {
            Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(min.X, min.Y, min.Z), new Autodesk.Revit.DB.XYZ(max.X, min.Y, min.Z)),
            Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(max.X, min.Y, min.Z), new Autodesk.Revit.DB.XYZ(max.X, max.Y, min.Z)),
            Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(max.X, max.Y, min.Z), new Autodesk.Revit.DB.XYZ(min.X, max.Y, min.Z)),
            Autodesk.Revit.DB.Line.CreateBound(new Autodesk.Revit.DB.XYZ(min.X, max.Y, min.Z), new Autodesk.Revit.DB.XYZ(min.X, min.Y, min.Z)),
        }) };
        var solid = Autodesk.Revit.DB.GeometryCreationUtilities.CreateExtrusionGeometry(profile, Autodesk.Revit.DB.XYZ.BasisZ, max.Z - min.Z);
        var transform = Autodesk.Revit.DB.Transform.Identity;
        transform.Origin = cs.origin;
        transform.BasisX = cs.X;
        transform.BasisY = cs.Y;
        transform.BasisZ = cs.Z;
        return Autodesk.Revit.DB.SolidUtils.CreateTransformed(solid, transform);
    }

    internal static Autodesk.Revit.DB.Solid aznh(Autodesk.Revit.DB.Solid a, Autodesk.Revit.DB.Solid b)
    {
        return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(a, b, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
    }

    internal static Autodesk.Revit.DB.Solid azng(Autodesk.Revit.DB.Solid a, Autodesk.Revit.DB.Solid b)
    {
        return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(a, b, Autodesk.Revit.DB.BooleanOperationsType.Intersect);
    }

    internal static Autodesk.Revit.DB.Solid azni(Autodesk.Revit.DB.Solid a, Autodesk.Revit.DB.Solid b)
    {
        return Autodesk.Revit.DB.BooleanOperationsUtils.ExecuteBooleanOperation(a, b, Autodesk.Revit.DB.BooleanOperationsType.Difference);
    }

    internal static bool azmh(Autodesk.Revit.DB.XYZ dir1, Autodesk.Revit.DB.XYZ dir2)
    {
        return AreParallel(dir1, dir2);
    }

    internal static bool azou(Box2D* p, Box2D* a1)
    {
        return NativeHeap.Get<bool>(p, "azou");
    }

    internal static void azoo(Box2D* p, Box2D* a1)
    {
    }

    internal static void bisr(Box2D* p, Box2D* a1, Box2D* a2)
    {
    }

    internal static bool azpd(Box3D* p, Box3D* a1)
    {
        return NativeHeap.Get<bool>(p, "azpd");
    }

    internal static void azox(Box3D* p, Box3D* a1)
    {
    }

    internal static void biss(Box3D* p, Box3D* a1, Box3D* a2)
    {
    }

    internal static int bboh(CConnectionId* p)
    {
        return NativeHeap.Get<int>(p, "bboh");
    }

    internal static int bdqb(CConnectionId* p)
    {
        return NativeHeap.Get<int>(p, "bdqb");
    }

    internal static bool bahb(Autodesk.Revit.DB.Connector conn, ref string description, ref Autodesk.Revit.DB.FlowDirectionType flowDirection, ref int portNumber)
    {
        if (conn == null) return false;
        description = conn.Description;
        flowDirection = conn.Direction;
        portNumber = conn.Id;
        return true;
    }

    internal static Native.BsDistribution.enumFlowDirection bahc(Autodesk.Revit.DB.Connector conn)
    {
        return flowDirectionTypeToIfcFlowDirection(conn.Direction);
    }

    internal static Autodesk.Revit.DB.XYZ RevitUnitsToMM(Autodesk.Revit.DB.XYZ ft)
    {
        return Welvidor.RevitCommonUtils.UnitExtensions.asMM(ft);
    }

    internal static Autodesk.Revit.DB.XYZ azcn(Autodesk.Revit.DB.XYZ point, Autodesk.Revit.DB.XYZ planeOrigin, Autodesk.Revit.DB.XYZ planeNormal)
    {
        return point - planeNormal * (point - planeOrigin).DotProduct(planeNormal);
    }

    internal static Welvidor.RevitAPI.Geometry.BoundingBox getSolidsBoundingBox(List<Autodesk.Revit.DB.Solid> solids, Autodesk.Revit.DB.Transform transform)
    {
        Welvidor.RevitAPI.Geometry.BoundingBox box = null;
        foreach (var solid in solids)
        {
            var bb = solid.GetBoundingBox();
            foreach (var local in new[] { bb.Min, bb.Max })
            {
                var p = bb.Transform.OfPoint(local);
                if (transform != null) p = transform.OfPoint(p);
                if (box == null) box = new Welvidor.RevitAPI.Geometry.BoundingBox(p);
                else box.Add(p);
            }
        }
        return box;
    }

    internal static bool isValidSolid(Autodesk.Revit.DB.Solid solid)
    {
        return solid != null && solid.Volume > 0;
    }

    internal static double azur(Welvidor.BelviLix.CRevDetailedElement elem)
    {
        var connectors = elem.connectors;
        if (connectors == null || connectors.size < 2) return 0;
        return connectors.op_Subscript(0).Origin.DistanceTo(connectors.op_Subscript(1).Origin) * 304.8;
    }
}
