/*
 * Helpers for an exporter that turns Revit elements into IFC data, connecting managed Revit API
 * objects with native exporter structures. The native structures are reached through raw pointers:
 * scalar-deleting destructors, single-pointer unique-pointer wrappers, and GCHandle slots that
 * keep managed Revit objects alive while native code holds them. The managed helpers convert
 * lengths between internal feet and millimetres and build coordinate frames from planar faces.
 * Connector helpers parse a connector's Description as "name;direction;port" and map the parsed
 * direction or the connector's domain to IFC port enums, falling back to Revit's own direction or
 * to parameter-based names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using std;

internal partial class Module1
{
	/// <summary>
	/// Sentinel meaning "no direction parsed"; -1 is not a named FlowDirectionType value, so
	/// flowDirectionTypeToIfcFlowDirection maps it to eFlowNotDefined through its default arm.
	/// </summary>
	private const FlowDirectionType UndefinedFlowDirection = (FlowDirectionType)(-1);

	/// <summary>
	/// Scalar-deleting destructor: it always runs the destructor and frees the memory with the
	/// given byte count only when bit 0 of flag is set, so flag 0 tears down in place and flag 1
	/// also releases storage. The same pattern repeats in every Delete* helper below.
	/// </summary>
	internal static unsafe void* DeleteQ3dGeometry(CQ3dGeometry* thisObj, uint flag)
	{
		DestroyQ3dGeometry(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 154uL);
		}
		return thisObj;
	}

	internal static unsafe void* DeleteGmModel(CGmModel* thisObj, uint flag)
	{
		DestroyGmModel(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 16uL);
		}
		return thisObj;
	}

	internal static string Key(KeyValuePair<string, string> pair)
	{
		return pair.Key;
	}

	/// <summary>
	/// Revit stores lengths internally in feet; multiplying by 304.8 gives millimetres, e.g. 2.0
	/// becomes 609.6. ToInternalLenthDouble is the inverse.
	/// </summary>
	internal static double ToProjectUnitDouble(double value)
	{
		return value * 304.8;
	}

	internal static XYZ ToProjectUnit(XYZ value)
	{
		return new XYZ(ToProjectUnitDouble(value.X), ToProjectUnitDouble(value.Y), ToProjectUnitDouble(value.Z));
	}

	/// <summary>
	/// Rejects a face whose origin, normal or either in-plane vector is missing or zero-length, so
	/// GetFaceCoordSystem can normalize and cross these vectors without producing a degenerate
	/// frame.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsValidFace(PlanarFace face)
	{
		if (face == null)
		{
			return false;
		}
		if (face.Origin == null)
		{
			return false;
		}
		if (face.FaceNormal == null || face.FaceNormal.IsZeroLength())
		{
			return false;
		}
		if (face.XVector == null || face.XVector.IsZeroLength())
		{
			return false;
		}
		if (face.YVector == null || face.YVector.IsZeroLength())
		{
			return false;
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetFaceCoordSystem(PlanarFace face, ref XYZ origin, ref XYZ vecX, ref XYZ vecY, ref XYZ vecZ)
	{
		origin = null;
		vecX = null;
		vecY = null;
		vecZ = null;
		if (!IsValidFace(face))
		{
			return false;
		}
		origin = face.Origin;
		// The frame's X axis is the face normal, not the face's own XVector.
		vecX = face.FaceNormal.Normalize();
		// Y is normal × face YVector; this is zero when YVector is parallel to the normal, which
		// the next check catches.
		vecY = vecX.CrossProduct(face.YVector);
		if (vecY == null || vecY.IsZeroLength())
		{
			return false;
		}
		vecY = vecY.Normalize();
		// Z = X × Y completes a right-handed frame, since X and Y are now unit length and
		// perpendicular.
		vecZ = vecX.CrossProduct(vecY);
		if (vecZ == null || vecZ.IsZeroLength())
		{
			return false;
		}
		vecZ = vecZ.Normalize();
		return true;
	}

	internal static unsafe CGmPointArray* ForwardPointArray(CGmPointArray* arg)
	{
		return arg;
	}

	internal static unsafe void* DeleteInstallationGrid(CMrvInstallationGrid* thisObj, uint flag)
	{
		DestroyInstallationGrid(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 95uL);
		}
		return thisObj;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __MTraceEnabledFunc()
	{
		return true;
	}

	/// <summary>
	/// An explicitly resolved IFC type wins; only when GetIfcTypeEx yields Undefined does the
	/// schema-dependent category mapping decide.
	/// </summary>
	internal static unsafe ifcTypeIds GetIfcType(Welvidor.BelviLix.CIfcExporterGenericObjectRvt* thisObj, int ifcSchema)
	{
		ifcTypeIds type = GetIfcTypeEx((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj, false);
		if (type != ifcTypeIds.Undefined)
		{
			return type;
		}
		return GetIfcTypeByCategory((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj, ifcSchema);
	}

	/// <summary>
	/// A negative result from the clauses means none matched, and only then is the plugin
	/// consulted, so a clause result of 0 is kept.
	/// </summary>
	internal static unsafe int GetPredefinedType(Welvidor.BelviLix.CIfcExporterGenericObjectRvt* thisObj)
	{
		int predefinedType = GetPredefinedTypeFromClauses((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj);
		if (predefinedType >= 0)
		{
			return predefinedType;
		}
		return GetPredefinedTypeFromPlugin((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj);
	}

	/// <summary>
	/// This overload ignores the schema and always reports IfcCovering.
	/// </summary>
	internal static unsafe ifcTypeIds GetIfcType(Welvidor.BelviLix.CIfcExporterInsuObjectRvt* thisObj, int ifcSchema)
	{
		return ifcTypeIds.IfcCovering;
	}

	internal static unsafe void DestroyIfcElementGeometryParametric(Welvidor.BelviLix.CIfcElementGeometryParametric* thisObj)
	{
		DestroyIfcElementGeometry((Welvidor.BelviLix.CIfcElementGeometry*)thisObj);
	}

	internal static unsafe void DestroyIfcExporterMechSystemObjectRvt(Welvidor.BelviLix.CIfcExporterMechSystemObjectRvt* thisObj)
	{
		DestroyIfcExporterObjectRvt((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsBool(CRvtProperty.Id propertyId)
	{
		return propertyId == CRvtProperty.Id.BooleanFlag;
	}

	internal static unsafe void DestroyOptionalPropertyValue(std.OptionalPropertyValue* thisObj)
	{
		DestroyPropertyValue((Welvidor.BelviLix.CIfcExporterRvt.PropertyValue*)thisObj);
	}

	/// <summary>
	/// The property value is destroyed as a CWsz, so its storage starts with that string object;
	/// DestroyOptionalPropertyValue relies on the same layout.
	/// </summary>
	internal static unsafe void DestroyPropertyValue(Welvidor.BelviLix.CIfcExporterRvt.PropertyValue* thisObj)
	{
		DestroyWsz((CWsz*)thisObj);
	}

	/// <summary>
	/// The root's first 8 bytes hold a GCHandle as an integer; this swaps the handle's target
	/// without allocating, so InitDetailedElementRoot must have run first.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe GcRootDetailedElement* AssignDetailedElementRoot(GcRootDetailedElement* root, Welvidor.BelviLix.CRevDetailedElement t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)root));
		handle.Target = t;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeDetailedElementRoot(GcRootDetailedElement* root)
	{
		// After freeing, the slot is zeroed so it no longer holds the released handle's value;
		// Assign or Free must not be called again until the slot is re-initialized.
		GCHandle.FromIntPtr(new IntPtr(*(long*)root)).Free();
		*(long*)root = 0L;
	}

	/// <summary>
	/// Allocates a normal (strong) handle with a null target and stores its integer form in the
	/// root, so later Assign calls only change the target while the handle keeps it reachable.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe GcRootDetailedElement* InitDetailedElementRoot(GcRootDetailedElement* root)
	{
		*(long*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return root;
	}

	internal static unsafe void* DeleteIfcProjectInformation(CIfcProjectInformation* thisObj, uint flag)
	{
		DestroyIfcProjectInformation(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 716uL);
		}
		return thisObj;
	}

	/// <summary>
	/// Returns null for any element that is not a FamilyInstance; for a family instance the result
	/// is its SuperComponent, which Revit leaves null for a top-level instance.
	/// </summary>
	internal static Element GetSuperComponent(Element elem)
	{
		FamilyInstance instance = elem as FamilyInstance;
		if (instance != null)
		{
			return instance.SuperComponent;
		}
		return null;
	}

	/// <summary>
	/// Non-FamilyInstance elements yield null rather than an empty collection, so callers must
	/// check for null.
	/// </summary>
	internal static ICollection<ElementId> GetSubComponentIds(Element elem)
	{
		FamilyInstance instance = elem as FamilyInstance;
		if (instance != null)
		{
			return instance.GetSubComponentIds();
		}
		return null;
	}

	/// <summary>
	/// Joins the four parts with ", ", e.g. (12, 30, 5, 250) gives "12, 30, 5, 250".
	/// </summary>
	internal static string FormatDMS(int deg, int min, int sec, int ms)
	{
		return string.Format("{0}, {1}, {2}, {3}", deg, min, sec, ms);
	}

	/// <summary>
	/// The unique pointer is one 8-byte word holding the map address; this and
	/// DereferenceStoreyMapPointer both just read that word.
	/// </summary>
	internal static unsafe CStoreyInformationMap* GetStoreyMapPointer(std.StoreyInformationMapUniquePtr* thisObj)
	{
		return (CStoreyInformationMap*)*(long*)thisObj;
	}

	internal static unsafe CStoreyInformationMap* DereferenceStoreyMapPointer(std.StoreyInformationMapUniquePtr* thisObj)
	{
		return (CStoreyInformationMap*)*(long*)thisObj;
	}

	/// <summary>
	/// Only a non-zero pointer reaches the deleter; the deleter is read from the same address as
	/// the pointer word.
	/// </summary>
	internal static unsafe void DestroyStoreyMapPointer(std.StoreyInformationMapUniquePtr* thisObj)
	{
		if (*(long*)thisObj != 0L)
		{
			InvokeStoreyMapDeleter(GetStoreyMapDeleter((std.StoreyInformationMapPair*)thisObj), (CStoreyInformationMap*)*(long*)thisObj);
		}
	}

	internal static unsafe std.StoreyInformationMapDeleter* GetStoreyMapDeleter(std.StoreyInformationMapPair* thisObj)
	{
		return (std.StoreyInformationMapDeleter*)thisObj;
	}

	internal static unsafe void InvokeStoreyMapDeleter(std.StoreyInformationMapDeleter* thisObj, CStoreyInformationMap* ptr)
	{
		if (ptr != null)
		{
			// Flag 1 runs the map's destructor and also frees its storage.
			DeleteStoreyInformationMap(ptr, 1u);
		}
	}

	internal static unsafe void* DeleteStoreyInformationMap(CStoreyInformationMap* thisObj, uint flag)
	{
		DestroyStoreyInformationMap(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 160uL);
		}
		return thisObj;
	}

	internal static unsafe std.StoreyInformationMapDeleter* GetStoreyMapDeleter(std.StoreyInformationMapUniquePtr* thisObj)
	{
		return GetStoreyMapDeleter((std.StoreyInformationMapPair*)thisObj);
	}

	internal static unsafe Welvidor.BelviLix.CIfcExporterRvt.PropertyValue* ForwardPropertyValue(Welvidor.BelviLix.CIfcExporterRvt.PropertyValue* arg)
	{
		return arg;
	}

	internal static unsafe bool* ForwardBool(bool* arg)
	{
		return arg;
	}

	/// <summary>
	/// Only the pointer word is written; the tag argument only picks this overload.
	/// </summary>
	internal static unsafe std.StoreyInformationMapPair* ConstructStoreyMapPair(std.StoreyInformationMapPair* thisObj, std._Zero_then_variadic_args_t tag, CStoreyInformationMap** value)
	{
		*(long*)thisObj = *(long*)ForwardStoreyMapPointer(value);
		return thisObj;
	}

	internal static unsafe std.StoreyInformationMapDeleter* ForwardStoreyMapDeleter(std.StoreyInformationMapDeleter* arg)
	{
		return arg;
	}

	/// <summary>
	/// The deleter is passed through but not stored; the pair's state is just the pointer copied
	/// from value.
	/// </summary>
	internal static unsafe std.StoreyInformationMapPair* ConstructStoreyMapPair(std.StoreyInformationMapPair* thisObj, std._One_then_variadic_args_t tag, std.StoreyInformationMapDeleter* deleter, CStoreyInformationMap** value)
	{
		ForwardStoreyMapDeleter(deleter);
		*(long*)thisObj = *(long*)MoveStoreyMapPointer(value);
		return thisObj;
	}

	/// <summary>
	/// Writes newValue into the slot and hands back the previous pointer, so the caller takes
	/// ownership of the old map and must delete it.
	/// </summary>
	internal static unsafe CStoreyInformationMap* ExchangeStoreyMap(CStoreyInformationMap** value, void** newValue)
	{
		CStoreyInformationMap* oldValue = (CStoreyInformationMap*)*(long*)value;
		*(long*)value = *(long*)newValue;
		return oldValue;
	}

	internal static unsafe CStoreyInformationMap** ForwardStoreyMapPointer(CStoreyInformationMap** arg)
	{
		return arg;
	}

	internal static unsafe CStoreyInformationMap** MoveStoreyMapPointer(CStoreyInformationMap** arg)
	{
		return arg;
	}

	internal static unsafe void* DeleteRoutingNotificationArray(CRoutingNotificationArray* thisObj, uint flag)
	{
		DestroyRoutingNotificationArray(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 32uL);
		}
		return thisObj;
	}

	internal static unsafe void* DeleteRouteSettings(CRouteSettings* thisObj, uint flag)
	{
		DestroyRouteSettings(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 178uL);
		}
		return thisObj;
	}

	internal static unsafe void* DeleteRevCommandWrapper(Welvidor.BelviLix.CRevCommandWrapper* thisObj, uint flag)
	{
		DestroyRevCommandWrapper(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 16uL);
		}
		return thisObj;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe GcRootDocument* InitDocumentRoot(GcRootDocument* root)
	{
		*(long*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeDocumentRoot(GcRootDocument* root)
	{
		GCHandle.FromIntPtr(new IntPtr(*(long*)root)).Free();
		*(long*)root = 0L;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe GcRootDocument* AssignDocumentRoot(GcRootDocument* root, Document t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)root));
		handle.Target = t;
		return root;
	}

	internal static unsafe void* DeleteRunningIndexItem(CMrvRunningIndexItem* thisObj, uint flag)
	{
		DestroyRunningIndexItem(thisObj);
		if ((flag & 1u) != 0)
		{
			delete(thisObj, 119uL);
		}
		return thisObj;
	}

	/// <summary>
	/// Returns the wire's first vertex, or XYZ.Zero for a non-wire element or a wire with no
	/// vertices, so callers cannot tell a vertex at the origin from a missing one.
	/// </summary>
	internal static XYZ getWirePos(Welvidor.BelviLix.CRevDetailedElement revElem)
	{
		Wire wire = revElem.element as Wire;
		if (wire == null)
		{
			return XYZ.Zero;
		}
		if (wire.NumberOfVertices <= 0)
		{
			return XYZ.Zero;
		}
		return wire.GetVertex(0);
	}

	internal static double GetMaxWireHeightDiff(Welvidor.BelviLix.CRevDetailedElement revElem)
	{
		Wire wire = revElem.element as Wire;
		if (wire == null)
		{
			return 0d;
		}
		if (wire.NumberOfVertices <= 0)
		{
			return 0d;
		}
		// The result is the last vertex's Z minus the first vertex's Z, with intermediate vertices
		// not read; e.g. first Z 1.0 and last Z 3.5 give 2.5, and a wire that ends lower gives a
		// negative value.
		return wire.GetVertex(wire.NumberOfVertices - 1).Z - wire.GetVertex(0).Z;
	}

	/// <summary>
	/// Both electrical overloads ignore their second argument and defer to the generic object's
	/// system index.
	/// </summary>
	internal static unsafe int GetSystemIndex(Welvidor.BelviLix.CIfcExporterElecObjectRvt* thisObj, int sysIndex)
	{
		return GetSystemIndex((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj);
	}

	internal static unsafe int GetSystemIndex(Welvidor.BelviLix.CIfcExporterElecObjectRvt* thisObj, MEPSystem mepSystem)
	{
		return GetSystemIndex((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj);
	}

	/// <summary>
	/// Electrical objects report the same fixed predefined type from both overloads, whatever
	/// protectionType is passed.
	/// </summary>
	internal static unsafe int GetPredefinedType(Welvidor.BelviLix.CIfcExporterElecObjectRvt* thisObj, int protectionType)
	{
		return 12;
	}

	internal static unsafe int GetPredefinedType(Welvidor.BelviLix.CIfcExporterElecObjectRvt* thisObj)
	{
		return 12;
	}

	/// <summary>
	/// Each duct check compares the object's type id with one fixed value; the id comes from the
	/// generic GetObjectTypeId.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRoundDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 3;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 5;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRoundBranchDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 6;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectBranchDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 7;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRoundOffsetDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 500;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectOffsetDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 5;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRoundTransitionDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 505;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsRectTransitionDuct(Welvidor.BelviLix.CIfcExporterMechObjectRvt* thisObj)
	{
		return GetObjectTypeId((Welvidor.BelviLix.CIfcExporterObjectRvt*)thisObj) == 506;
	}

	internal static double ToInternalLenthDouble(double value)
	{
		return value / 304.8;
	}

	internal static XYZ ToInternalLenth(XYZ value)
	{
		return new XYZ(ToInternalLenthDouble(value.X), ToInternalLenthDouble(value.Y), ToInternalLenthDouble(value.Z));
	}

	/// <summary>
	/// Returns the handle's current target; the cast yields null if nothing was assigned since
	/// InitXyzRoot.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe XYZ GetXyzRoot(GcRootXyz* root)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)root));
		return (XYZ)handle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe GcRootXyz* AssignXyzRoot(GcRootXyz* root, XYZ t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)root));
		handle.Target = t;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeXyzRoot(GcRootXyz* root)
	{
		GCHandle.FromIntPtr(new IntPtr(*(long*)root)).Free();
		*(long*)root = 0L;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe GcRootXyz* InitXyzRoot(GcRootXyz* root)
	{
		*(long*)root = GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToInt64();
		return root;
	}

	internal static unsafe void DestroyDerivedStorage(std.DerivedStorage* thisObj)
	{
		DestroyBaseStorage((std.BaseStorage*)thisObj);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryParseConnectorDescription(Connector conn, ref string name, ref FlowDirectionType flowDir, ref int portNumber)
	{
		if (conn == null)
		{
			return false;
		}
		// Split always returns at least one element, so name is always set from parts[0]; e.g.
		// "Supply;In;2" gives name "Supply", direction In, port 2 and true.
		string[] parts = conn.Description.Split(';');
		if (parts.Length > 0)
		{
			name = parts[0];
		}
		// A missing or empty second field leaves the sentinel, so "Supply" alone still parses
		// successfully with no direction.
		flowDir = UndefinedFlowDirection;
		if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
		{
			if (parts[1].Equals("In", StringComparison.CurrentCultureIgnoreCase))
			{
				flowDir = FlowDirectionType.In;
			}
			else if (parts[1].Equals("Out", StringComparison.CurrentCultureIgnoreCase))
			{
				flowDir = FlowDirectionType.Out;
			}
			else if (parts[1].Equals("Bidirectional", StringComparison.CurrentCultureIgnoreCase))
			{
				flowDir = FlowDirectionType.Bidirectional;
			}
			else
			{
				// Any other direction text, e.g. "Supply;Up", fails; name has already been
				// assigned before this return.
				return false;
			}
		}
		// The -1 default survives only when the port field is absent or empty; a non-numeric port
		// such as "abc" makes TryParse write 0 and the method return false.
		portNumber = -1;
		if (parts.Length > 2 && !string.IsNullOrEmpty(parts[2]) && !int.TryParse(parts[2], out portNumber))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Revit's three flow directions map one-to-one to IFC; anything else, including
	/// UndefinedFlowDirection, becomes eFlowNotDefined.
	/// </summary>
	internal static Native.BsDistribution.enumFlowDirection flowDirectionTypeToIfcFlowDirection(FlowDirectionType flowDir)
	{
        return flowDir switch
        {
            FlowDirectionType.Bidirectional => Native.BsDistribution.enumFlowDirection.eFlowBidirectional,
            FlowDirectionType.In => Native.BsDistribution.enumFlowDirection.eFlowIn,
            FlowDirectionType.Out => Native.BsDistribution.enumFlowDirection.eFlowOut,
            _ => Native.BsDistribution.enumFlowDirection.eFlowNotDefined,
        };
    }

	internal static Native.BsDistribution.enumFlowDirection GetIfcFlowDirection(Connector conn)
	{
		string name = string.Empty;
		FlowDirectionType flowDir = UndefinedFlowDirection;
		int portNumber = -1;
		// A direction named in the description takes priority over the connector's own Direction
		// property.
		if (TryParseConnectorDescription(conn, ref name, ref flowDir, ref portNumber) && flowDir != UndefinedFlowDirection)
		{
			return flowDirectionTypeToIfcFlowDirection(flowDir);
		}
		Domain domain = conn.Domain;
		// Connector.Direction is read only for duct and pipe connectors. Every other domain
		// reports not-defined unless the description names a direction.
		if (domain == Domain.DomainHvac || domain == Domain.DomainPiping)
		{
			return flowDirectionTypeToIfcFlowDirection(conn.Direction);
		}
		return Native.BsDistribution.enumFlowDirection.eFlowNotDefined;
	}

	internal static string GetConnectorName(Welvidor.BelviLix.CRevDetailedElement revElem, [MarshalAs(UnmanagedType.U1)] bool getFromMagiParams, Native.BsDistribution.enumFlowDirection flowDir, Welvidor.BelviLix.CRevConnector connector)
	{
		string name = string.Empty;
		FlowDirectionType parsedFlowDir = UndefinedFlowDirection;
		int portNumber = -1;
		// A parsed, non-empty name is returned at once, so the BelviLix port-name parameters never
		// override it. If the parse fails, the raw description becomes the fallback name instead.
		if (TryParseConnectorDescription(connector.connector, ref name, ref parsedFlowDir, ref portNumber))
		{
			if (!string.IsNullOrEmpty(name))
			{
				return name;
			}
		}
		else
		{
			name = connector.connector.Description;
		}
		// The parameter lookups overwrite whatever name came from the description; if a parameter
		// is absent, a localized default keyed by a numeric string id is used. eFlowNotDefined
		// matches no case, so name keeps its earlier value, which may be empty after a successful
		// parse with an empty first field.
		if (getFromMagiParams)
		{
			switch (flowDir)
			{
				case Native.BsDistribution.enumFlowDirection.eFlowOut:
					if (!revElem.Parameters.tryGetValue<string>("MC IFC Outlet Port Name", ref name))
					{
						name = Welvidor.BelviLix.CRevString.localStr(63562, "Outlet");
					}
					break;
				case Native.BsDistribution.enumFlowDirection.eFlowIn:
					if (!revElem.Parameters.tryGetValue<string>("MC IFC Inlet Port Name", ref name))
					{
						name = Welvidor.BelviLix.CRevString.localStr(63560, "Inlet");
					}
					break;
				case Native.BsDistribution.enumFlowDirection.eFlowBidirectional:
					if (!revElem.Parameters.tryGetValue<string>("MC IFC Bidirectional Port Name", ref name))
					{
						name = Welvidor.BelviLix.CRevString.localStr(63564, "Bidirectional");
					}
					break;
			}
		}
		return name;
	}

	/// <summary>
	/// Each of the four distribution domains has its own IFC port type; every other domain yields
	/// eUNKNOWN.
	/// </summary>
	internal static Native.BsDistribution.enumIfcDistributionPortType ConvertToIfcPortType(Domain domain)
	{
        return domain switch
        {
            Domain.DomainPiping => Native.BsDistribution.enumIfcDistributionPortType.ePIPING,
            Domain.DomainHvac => Native.BsDistribution.enumIfcDistributionPortType.eDUCTING,
            Domain.DomainElectrical => Native.BsDistribution.enumIfcDistributionPortType.eELECTRICAL,
            Domain.DomainCableTrayConduit => Native.BsDistribution.enumIfcDistributionPortType.eCABLETRAY,
            _ => Native.BsDistribution.enumIfcDistributionPortType.eUNKNOWN,
        };
    }
}
