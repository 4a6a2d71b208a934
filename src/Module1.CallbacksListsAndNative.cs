/*
 * Static helpers on the partial Module1 class that sit between native wrapper structures and
 * managed Revit code. They turn dictionaries and lists into comma-separated text, and they pass
 * native command-wrapper callbacks on to CRevUtil, CRevClassificationHandler and
 * MagiCreateConnect, returning their bool results as one-byte values. Managed Exception and
 * Document objects are reached through GCHandle values kept in 64-bit slots, and each handle made
 * by InitExceptionHandle needs its own FreeExceptionHandle. The rest convert units and manage, by
 * hand, a vector of 56-byte rotation records, together with deleting helpers, placement new/delete
 * overloads and buffer and string marshalling.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit;
using std;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

#pragma warning disable CA2101

internal partial class Module1
{
    /// <summary>
    /// Joins entries as "Key-Value" pairs separated by ", ", writing the key as its enum name, in
    /// the order the dictionary enumerates. For example {OST_Walls: 3, OST_Doors: 1} gives
    /// "OST_Walls-3, OST_Doors-1". A null or empty dictionary gives an empty string.
    /// </summary>
    internal unsafe static string DictionaryToString(IDictionary<BuiltInCategory, int> coll)
    {
        if (coll == null || coll.Count <= 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        using (IEnumerator<KeyValuePair<BuiltInCategory, int>> enumerator = coll.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<BuiltInCategory, int> current = enumerator.Current;
                // Every entry writes at least "-", so the builder is only empty before the first
                // entry and the separator never leads the result.
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(current.Key.ToString());
                builder.Append("-");
                builder.Append(current.Value.ToString());
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Same "Key-Value" format as the BuiltInCategory overload, but the key is written as the
    /// number from ElemId.GetValue. A null key is written as "null", so {null: 2} gives "null-2".
    /// </summary>
    internal unsafe static string DictionaryToString(IDictionary<ElementId, int> coll)
    {
        if (coll == null || coll.Count <= 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        using (IEnumerator<KeyValuePair<ElementId, int>> enumerator = coll.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<ElementId, int> current = enumerator.Current;
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                // The cast to object makes this a plain reference test, so any == operator defined
                // on ElementId is bypassed.
                if ((object)current.Key == null)
                {
                    builder.Append("null");
                }
                else
                {
                    long value = ElemId.GetValue(current.Key);
                    builder.Append(value.ToString());
                }
                builder.Append("-");
                builder.Append(current.Value.ToString());
            }
        }
        return builder.ToString();
    }

    internal unsafe static void delete(void* A_0, void* A_1, jj.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Placement new: returns the caller's address unchanged, so the object is built in memory the
    /// caller already owns. The size and tag only pick this overload.
    /// </summary>
    internal unsafe static void* @new(ulong size, void* where, jj.__clr_placement_new_t tag)
    {
        return where;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsYesNoProperty(CRevCommandWrapper* commandWrapper, MrvProperty.CProperty* prop)
    {
        // True only when the value bdna gives for the property equals the id that
        // FParameterType.GetId returns for "YesNo".
        return bdna(prop) == Welvidor.RevitAPI.Unit.ForgeSupport.FParameterType.GetId("YesNo");
    }

    /// <summary>
    /// The bool is marshalled as one byte (U1) for the native caller, and it is exactly what
    /// CRevUtil returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool UpdateAdditionalPropertiesToProject(CRevCommandWrapper* commandWrapper, HWND__* ownerWnd, CPrjProductArray* products, CCommandWrapper.AdditionalPropsId selectionId, [MarshalAs(UnmanagedType.U1)] bool updateInstanceParams, CMrvClassification* activeClassification)
    {
        return CRevUtil.updateAdditionalPropertiesToProject(ownerWnd, products, selectionId, updateInstanceParams, activeClassification);
    }

    /// <summary>
    /// Overload for schematic symbols: only the symbol array and the instance-parameter flag are
    /// passed on.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool UpdateAdditionalPropertiesToProject(CRevCommandWrapper* commandWrapper, CMrvSchematicSymbolArray* schemSymbolArray, [MarshalAs(UnmanagedType.U1)] bool updateInstanceParams)
    {
        return CRevUtil.updateAdditionalPropertiesToProject(schemSymbolArray, updateInstanceParams);
    }

    /// <summary>
    /// Three overloads pass a product, an electrical connection node, or a single schematic symbol
    /// to the matching CRevUtil.update2DSymbolsToProject.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool Update2DSymbolsToProject(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CQpd.partClassId pcId, CPrjProduct* product)
    {
        return CRevUtil.update2DSymbolsToProject(prj, pcId, product);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool Update2DSymbolsToProject(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CQpd.partClassId pcId, CMrvElecConnNode* eConnNode)
    {
        return CRevUtil.update2DSymbolsToProject(prj, pcId, eConnNode);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool Update2DSymbolsToProject(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CMrvSchematicSymbol* schemSymbol)
    {
        return CRevUtil.update2DSymbolsToProject(prj, schemSymbol);
    }

    /// <summary>
    /// Builds a fresh MagiCreateInfo for each call and copies the native wide string from bbee into
    /// a managed string. The enum result of StartMagiCreate is returned cast to int.
    /// </summary>
    internal unsafe static int StartMagiCreate(CRevCommandWrapper* commandWrapper, CWsz* product)
    {
        MagiCreateInfo magiCreateInfo = null;
        magiCreateInfo = new MagiCreateInfo();
        return (int)MagiCreateConnect.StartMagiCreate(magiCreateInfo, new string(bbee(product)));
    }

    /// <summary>
    /// Fills the native classification from the given XML through the handler and returns nothing,
    /// so a failure cannot be reported through this method.
    /// </summary>
    internal unsafe static void DeserializeClassification(CRevCommandWrapper* commandWrapper, CWsz* xml, CMrvClassification* classification)
    {
        CRevClassificationHandler.classificationDeserialization(xml, classification);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditClassification(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CMrvClassification* classification, [MarshalAs(UnmanagedType.U1)] bool isNew)
    {
        return CRevClassificationHandler.editClassification(prj, classification, isNew);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImportClassification(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CMrvClassification* cClassic)
    {
        return CRevClassificationHandler.importClassification(prj, cClassic);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ImportSystemClassification(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CMrvClassification* cClassic)
    {
        return CRevClassificationHandler.importSystemClassification(prj, cClassic);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ExportClassification(CRevCommandWrapper* commandWrapper, CMrvClassification* cClassic)
    {
        return CRevClassificationHandler.exportClassification(cClassic);
    }

    /// <summary>
    /// Passes 0 as the first argument and casts the enum part-class id to int. The int overload
    /// below gives the same call for callers that already hold a raw id.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SelectClassification(CRevCommandWrapper* commandWrapper, CQpd.partClassId pcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, CMrvClassification* classification, CWsz* classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame)
    {
        return CRevClassificationHandler.selectClassification(0, (int)pcId, isMultiple, classification, classificationGuid, isSame);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SelectClassification(CRevCommandWrapper* commandWrapper, int pcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, CMrvClassification* classification, CWsz* classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame)
    {
        return CRevClassificationHandler.selectClassification(0, pcId, isMultiple, classification, classificationGuid, isSame);
    }

    /// <summary>
    /// Adds 10000 to the system type to form the key and passes 2, not 0, as the first argument.
    /// For example, elecSystemType 3 is looked up as key 10003.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SelectElectricalSystemClassification(CRevCommandWrapper* commandWrapper, int elecSystemType, [MarshalAs(UnmanagedType.U1)] bool multipleProducts, CMrvClassification* classification, CWsz* classificationGuid, [MarshalAs(UnmanagedType.U1)] bool selectionSame)
    {
        int key = elecSystemType + 10000;
        return CRevClassificationHandler.selectClassification(2, key, multipleProducts, classification, classificationGuid, selectionSame);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditSystemClassification(CRevCommandWrapper* commandWrapper, CMrvProject* prj, CMrvClassification* classification, [MarshalAs(UnmanagedType.U1)] bool isNew)
    {
        return CRevClassificationHandler.editSystemClassification(prj, classification, isNew);
    }

    /// <summary>
    /// Reads the 64-bit slot at handle as a GCHandle value and returns its target cast to
    /// Exception. A target of another type throws InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Exception GetException(afx* handle)
    {
        IntPtr value = new IntPtr(*(long*)handle);
        GCHandle gCHandle = GCHandle.FromIntPtr(value);
        return (Exception)gCHandle.Target;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeExceptionHandle(afx* handle)
    {
        // Frees the GCHandle stored in the slot and then writes zero there, so the freed handle
        // value does not stay behind.
        IntPtr value = new IntPtr(*(long*)handle);
        GCHandle gCHandle = GCHandle.FromIntPtr(value);
        gCHandle.Free();
        *(long*)handle = 0L;
    }

    /// <summary>
    /// Copy-constructs a handle: a new, separate GCHandle is allocated to the same exception.
    /// Afterwards result and other each own a handle, and each must be released on its own with
    /// FreeExceptionHandle.
    /// </summary>
    [SpecialName]
    internal unsafe static afx* InitExceptionHandle(afx* result, afx* other)
    {
        IntPtr source = new IntPtr(*(long*)other);
        GCHandle gCHandle = GCHandle.FromIntPtr(source);
        IntPtr copy = GCHandle.ToIntPtr(GCHandle.Alloc(gCHandle.Target));
        *(long*)result = copy.ToInt64();
        return result;
    }

    /// <summary>
    /// Allocates a normal GCHandle, which keeps the exception reachable until FreeExceptionHandle
    /// runs, and stores its value in the slot at result.
    /// </summary>
    internal unsafe static afx* InitExceptionHandle(afx* result, Exception t)
    {
        IntPtr value = GCHandle.ToIntPtr(GCHandle.Alloc(t));
        *(long*)result = value.ToInt64();
        return result;
    }

    [SecuritySafeCritical]
    internal unsafe static Document GetDocument(adr* handle)
    {
        IntPtr value = new IntPtr(*(long*)handle);
        GCHandle gCHandle = GCHandle.FromIntPtr(value);
        return (Document)gCHandle.Target;
    }

    [SecuritySafeCritical]
    internal unsafe static Document ToDocument(adr* handle)
    {
        IntPtr value = new IntPtr(*(long*)handle);
        GCHandle gCHandle = GCHandle.FromIntPtr(value);
        return (Document)gCHandle.Target;
    }

    internal unsafe static void delete(void* A_0, void* A_1, mq.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* @new(ulong size, void* where, mq.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Wrapper over GetClassNameW: writes at most nMaxCount UTF-16 characters into lpClassName and
    /// returns its result.
    /// </summary>
    internal unsafe static int GetClassName(HWND__* hWnd, char* lpClassName, int nMaxCount)
    {
        return GetClassNameW(hWnd, lpClassName, nMaxCount);
    }

    /// <summary>
    /// Deleting helper: always runs bbpl on the model, then releases the 9-byte block only when bit
    /// 0 of flags is set. The pointer is returned either way. The other Delete helpers in this
    /// class follow the same pattern.
    /// </summary>
    internal unsafe static void* DeleteModel(CQmodel* model, uint flags)
    {
        bbpl(model);
        if ((flags & 1u) != 0)
        {
            delete((void*)model, 9uL);
        }
        return (void*)model;
    }

    /// <summary>
    /// One foot is exactly 304.8 mm, so 10.0 gives 3048.0.
    /// </summary>
    internal static double FeetToMillimeters(double value)
    {
        return value * 304.8;
    }

    internal static XYZ FeetToMillimeters(XYZ value)
    {
        // Converts each coordinate separately, e.g. (1, 2, 0) gives (304.8, 609.6, 0).
        return new XYZ(FeetToMillimeters(value.X), FeetToMillimeters(value.Y), FeetToMillimeters(value.Z));
    }

    /// <summary>
    /// A null list gives an empty string. Null items are skipped with no separator or placeholder,
    /// so ["a", null, "b"] gives "a, b". An empty first item writes nothing, so ["", "a"] gives
    /// "a".
    /// </summary>
    internal static string ListToString(List<string> list)
    {
        StringBuilder builder = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (string item in list)
        {
            if (item != null)
            {
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(item);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Plain join: [1, 2, 3] gives "1, 2, 3". A null list gives an empty string.
    /// </summary>
    internal static string ListToString(List<int> list)
    {
        StringBuilder builder = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (int item in list)
        {
            if (builder.Length > 0)
            {
                builder.Append(", ");
            }
            int itemValue = item;
            builder.Append(itemValue.ToString());
        }
        return builder.ToString();
    }

    internal static string ListToString(List<long> list)
    {
        StringBuilder builder = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (long item in list)
        {
            if (builder.Length > 0)
            {
                builder.Append(", ");
            }
            long itemValue = item;
            builder.Append(itemValue.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes each category's numeric value, not its name as DictionaryToString does. A category
    /// with value -2000011 is written as "-2000011".
    /// </summary>
    internal static string ListToString(List<BuiltInCategory> list)
    {
        StringBuilder builder = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (BuiltInCategory item in list)
        {
            if (builder.Length > 0)
            {
                builder.Append(", ");
            }
            int itemValue = (int)item;
            builder.Append(itemValue.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes each element's Id64 and shows null elements as "null". For example [e(5), null] gives
    /// "5, null".
    /// </summary>
    internal static string ListToString(List<CRevElement> list)
    {
        StringBuilder builder = null;
        CRevElement cRevElement = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (CRevElement item in list)
        {
            cRevElement = item;
            if (builder.Length > 0)
            {
                builder.Append(", ");
            }
            if (cRevElement == null)
            {
                builder.Append("null");
            }
            else
            {
                long id = cRevElement.Id64;
                builder.Append(id.ToString());
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes "(cat: C, id: I)" for each element and "(null)" for null ones. For example [e(cat
    /// -200, id 7), null] gives "(cat: -200, id: 7), (null)".
    /// </summary>
    internal static string ElementListToDetailedString(List<CRevElement> list)
    {
        StringBuilder builder = null;
        CRevElement cRevElement = null;
        if (list == null)
        {
            return string.Empty;
        }
        builder = new StringBuilder();
        foreach (CRevElement item in list)
        {
            cRevElement = item;
            if (builder.Length > 0)
            {
                builder.Append(", ");
            }
            if (cRevElement == null)
            {
                builder.Append("(null)");
                // Skips the category and id fields, which a null element cannot supply.
                continue;
            }
            builder.Append("(cat: ");
            long category = cRevElement.category64;
            builder.Append(category.ToString());
            builder.Append(", id: ");
            long id = cRevElement.Id64;
            builder.Append(id.ToString());
            builder.Append(")");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Unlike ListToString, there is no null check: a null cats list throws NullReferenceException
    /// at the foreach. The cast accepts any int, including values that are not defined categories.
    /// </summary>
    internal static List<BuiltInCategory> ToBuiltInCategories(List<int> cats)
    {
        List<BuiltInCategory> result = null;
        result = new List<BuiltInCategory>();
        foreach (int cat in cats)
        {
            result.Add((BuiltInCategory)cat);
        }
        return result;
    }

    /// <summary>
    /// Returns the same instance when it is non-null, so changes made through the result reach the
    /// caller's list. Otherwise it returns a new empty list.
    /// </summary>
    internal static List<T> EnsureList<T>(List<T> list)
    {
        if (list != null)
        {
            return list;
        }
        return new List<T>();
    }

    /// <summary>
    /// The converter is built from the mapped unit type, the mapped source unit and the value, and
    /// its uiValue is written to the out pointer. The method returns true on every path that
    /// completes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ConvertToUiValue(CRevUnitManager* unitManager, MrvUnits.MrvUnitTypeId unitType, qpdUnit.unitId fromUnit, double fromVal, double* uiVal)
    {
        CRevUnitValueConverter converter = null;
        converter = new CRevUnitValueConverter(CRevUnitUtils.mrvUnitTypeToUT(unitType), CRevUnitUtils.qpdunitToDUT(fromUnit), fromVal, null);
        *uiVal = converter.uiValue;
        return true;
    }

    /// <summary>
    /// The converter starts at 0.0 and then has uiValue set; internalValue is read only after that
    /// assignment, so the result reflects uiVal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ConvertFromUiValue(CRevUnitManager* unitManager, MrvUnits.MrvUnitTypeId unitType, qpdUnit.unitId toUnit, double uiVal, double* toVal)
    {
        CRevUnitValueConverter converter = null;
        converter = new CRevUnitValueConverter(CRevUnitUtils.mrvUnitTypeToUT(unitType), CRevUnitUtils.qpdunitToDUT(toUnit), 0.0, null);
        converter.uiValue = uiVal;
        *toVal = converter.internalValue;
        return true;
    }

    internal unsafe static void delete(void* A_0, void* A_1, gu.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* @new(ulong size, void* where, gu.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// The first 8 bytes of the vector hold the address of its first element, and elements are 56
    /// bytes apart. Position 2 is therefore base + 112. The position is not checked against the
    /// size.
    /// </summary>
    internal unsafe static CRevArrayInstallation.CElementRotation* GetRotationAt(std.agc* vector, ulong pos)
    {
        std.agf* data = (std.agf*)vector;
        return (CRevArrayInstallation.CElementRotation*)(*(long*)data + (long)(pos * 56));
    }

    /// <summary>
    /// Appends through azyl; ForwardRotation passes the pointer through unchanged.
    /// </summary>
    internal unsafe static void PushBackRotation(std.agc* vector, CRevArrayInstallation.CElementRotation* value)
    {
        azyl(vector, ForwardRotation(value));
    }

    internal unsafe static void ClearRotations(std.agc* vector)
    {
        azyg(vector);
    }

    /// <summary>
    /// The allocator shares the vector's starting address, so getting it is a pointer cast through
    /// the pair.
    /// </summary>
    internal unsafe static std.agd* GetAllocator(std.agc* vector)
    {
        return GetPairAllocator((std.age*)vector);
    }

    internal unsafe static std.agd* GetPairAllocator(std.age* pair)
    {
        return (std.agd*)pair;
    }

    /// <summary>
    /// Releases count * 56 bytes through ayxf. The count must be the one used for the allocation,
    /// e.g. 4 rotations means 224 bytes.
    /// </summary>
    internal unsafe static void DeallocateRotations(std.agd* allocator, CRevArrayInstallation.CElementRotation* ptr, ulong count)
    {
        ayxf((void*)ptr, count * 56);
    }

    internal unsafe static void DestroyRotationRange(CRevArrayInstallation.CElementRotation* first, CRevArrayInstallation.CElementRotation* last, std.agd* allocator)
    {
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* ForwardRotation(CRevArrayInstallation.CElementRotation* arg)
    {
        return arg;
    }

    /// <summary>
    /// The AllocatorIdentity result is discarded. Only azyn, applied to the same address, changes
    /// the pair.
    /// </summary>
    internal unsafe static std.age* InitRotationPair(std.age* pair, std._Zero_then_variadic_args_t tag)
    {
        AllocatorIdentity((std.agd*)pair);
        azyn((std.agf*)pair);
        return pair;
    }

    internal unsafe static std.agd* AllocatorIdentity(std.agd* ptr)
    {
        return ptr;
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* ForwardRotationValue(CRevArrayInstallation.CElementRotation* arg)
    {
        return arg;
    }

    internal unsafe static void DestroyRotations(std.agc* vector, CRevArrayInstallation.CElementRotation* A_0, CRevArrayInstallation.CElementRotation* A_1)
    {
    }

    /// <summary>
    /// Grows by half the current capacity, e.g. 10 becomes 15. When a growth of capacity/2 would
    /// pass maxSize, maxSize is returned. The result is never less than newSize: capacity 10 with
    /// newSize 20 gives 20, and capacity 0 gives newSize.
    /// </summary>
    internal unsafe static ulong CalculateGrowth(std.agc* vector, ulong newSize)
    {
        ulong capacity = azyx(vector);
        ulong maxSize = azyw(vector);
        if (capacity > maxSize - capacity / 2)
        {
            return maxSize;
        }
        ulong grownCapacity = capacity + capacity / 2;
        if (grownCapacity < newSize)
        {
            return newSize;
        }
        return grownCapacity;
    }

    internal unsafe static std.agd* GetAllocatorConst(std.agc* vector)
    {
        return GetPairAllocatorConst((std.age*)vector);
    }

    /// <summary>
    /// Returns the same limit that GetRotationByteCount checks before multiplying by 56.
    /// </summary>
    internal unsafe static ulong MaxRotationCount(std.agd* A_0)
    {
        return 329406144173384850uL;
    }

    internal unsafe static std.agd* GetPairAllocatorConst(std.age* pair)
    {
        return (std.agd*)pair;
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* UnfancyRotation(CRevArrayInstallation.CElementRotation* ptr)
    {
        return ptr;
    }

    internal unsafe static void ConstructRotation(std.agd* A_0, CRevArrayInstallation.CElementRotation* ptr, CRevArrayInstallation.CElementRotation* value)
    {
        // Placement new only returns ptr, so bisv builds the rotation from value directly in the
        // caller's 56-byte slot.
        bisv((CRevArrayInstallation.CElementRotation*)@new(56uL, (void*)ptr), ForwardRotationValue(value));
    }

    /// <summary>
    /// Reads the count through the pointer and allocates that many rotations.
    /// </summary>
    internal unsafe static CRevArrayInstallation.CElementRotation* AllocateRotationsAt(std.agd* allocator, ulong* count)
    {
        return AllocateRotations(allocator, *count);
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* GetIteratorValue(CRevArrayInstallation.CElementRotation** iterator)
    {
        return *iterator;
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* GetIteratorPointer(CRevArrayInstallation.CElementRotation** iterator)
    {
        return *iterator;
    }

    /// <summary>
    /// Allocates through aywn with the byte count from GetRotationByteCount, so any count checking
    /// happens there.
    /// </summary>
    internal unsafe static CRevArrayInstallation.CElementRotation* AllocateRotations(std.agd* allocator, ulong count)
    {
        return (CRevArrayInstallation.CElementRotation*)aywn(GetRotationByteCount(count));
    }

    internal unsafe static CRevArrayInstallation.CElementRotation** ForwardRotationPointer(CRevArrayInstallation.CElementRotation** arg)
    {
        return arg;
    }

    /// <summary>
    /// Counts above the limit go to aywy. For other counts the size is count * 56, so 3 rotations
    /// need 168 bytes.
    /// </summary>
    internal static ulong GetRotationByteCount(ulong count)
    {
        if (count > 329406144173384850)
        {
            aywy();
        }
        return count * 56;
    }

    internal unsafe static CRevArrayInstallation.CElementRotation* MoveRotation(CRevArrayInstallation.CElementRotation* arg)
    {
        return arg;
    }

    internal unsafe static void ConstructRotationMove(std.agd* A_0, CRevArrayInstallation.CElementRotation* ptr, CRevArrayInstallation.CElementRotation* value)
    {
        // Same as ConstructRotation, but azxv receives the value passed through MoveRotation,
        // which returns the pointer unchanged.
        azxv((CRevArrayInstallation.CElementRotation*)@new(56uL, (void*)ptr), MoveRotation(value));
    }

    /// <summary>
    /// Wrapper over SendMessageW that returns its result unchanged.
    /// </summary>
    internal unsafe static long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd, Msg, wParam, lParam);
    }

    /// <summary>
    /// Runs bcby and frees the 24-byte block only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteInsuSeriesArray(CQpdInsuSeriesArray* array, uint flags)
    {
        bcby(array);
        if ((flags & 1u) != 0)
        {
            delete((void*)array, 24uL);
        }
        return (void*)array;
    }

    /// <summary>
    /// Runs bdxz and frees the 32-byte block only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteObjectStatusArray(MrvObjectStatus.CObjectStatusArray* array, uint flags)
    {
        bdxz(array);
        if ((flags & 1u) != 0)
        {
            delete((void*)array, 32uL);
        }
        return (void*)array;
    }

    /// <summary>
    /// Runs bcbi and frees the 28-byte block only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteSizingMethodArray(CMrvSizingMethodArray* array, uint flags)
    {
        bcbi(array);
        if ((flags & 1u) != 0)
        {
            delete((void*)array, 28uL);
        }
        return (void*)array;
    }

    /// <summary>
    /// Runs bbgb and frees the 24-byte block only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteVariableSet(CQpdVariableSet* variableSet, uint flags)
    {
        bbgb(variableSet);
        if ((flags & 1u) != 0)
        {
            delete((void*)variableSet, 24uL);
        }
        return (void*)variableSet;
    }

    /// <summary>
    /// Runs bbps and frees the 84-byte block only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DeleteSystemArray(CMrvSystemArray* array, uint flags)
    {
        bbps(array);
        if ((flags & 1u) != 0)
        {
            delete((void*)array, 84uL);
        }
        return (void*)array;
    }

    internal unsafe static void delete(void* A_0, void* A_1, be.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* @new(ulong size, void* where, be.__clr_placement_new_t tag)
    {
        return where;
    }

    internal unsafe static void delete(void* A_0, void* A_1, bj.__clr_placement_new_t A_2)
    {
    }

    internal unsafe static void* @new(ulong size, void* where, bj.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Counts above int.MaxValue are rejected because MultiByteToWideChar takes an int length.
    /// </summary>
    internal unsafe static ulong GetWideCharCount(sbyte* str, ulong count)
    {
        if (count > 2147483647)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // With no output buffer and size 0, MultiByteToWideChar returns the number of UTF-16 units
        // needed. Because an explicit length is passed, that number does not include a terminator.
        ulong wideCharCount = (uint)MultiByteToWideChar(3u, 0u, str, (int)count, 0, 0);
        // A result of zero for non-empty input means the conversion failed. Empty input skips this
        // check, so count 0 returns 1.
        if (wideCharCount == 0 && count != 0L)
        {
            throw new ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        // Adds room for a terminator: "abc" with count 3 gives 3 + 1 = 4.
        wideCharCount++;
        return wideCharCount;
    }

    internal unsafe static void* DeleteProject(CMrvProject* project, uint flags)
    {
        bcew(project);
        if ((flags & 1u) != 0)
        {
            delete((void*)project, 7987uL);
        }
        return (void*)project;
    }

    /// <summary>
    /// The buffer's first field is the char pointer, which is read directly.
    /// </summary>
    internal unsafe static char* GetCharBuffer(msclr.interop.details.wy* buffer)
    {
        return *(char**)buffer;
    }

    internal unsafe static void FreeCharBuffer(msclr.interop.details.wy* buffer)
    {
        // Releases the stored pointer through bbej and leaves the field unchanged.
        bbej(*(char**)buffer);
    }

    /// <summary>
    /// Sizes the allocation at two bytes per UTF-16 char, so 10 chars need 20 bytes. Above
    /// long.MaxValue chars, doubling would overflow, so the byte count is set to ulong.MaxValue
    /// instead. The new pointer is stored in the buffer's first field.
    /// </summary>
    internal unsafe static msclr.interop.details.wy* InitCharBuffer(msclr.interop.details.wy* buffer, ulong size)
    {
        ulong charCount = size;
        ulong byteCount = ((charCount > 9223372036854775807L) ? ulong.MaxValue : (charCount * 2));
        char* data = (char*)bbhl(byteCount);
        *(char**)buffer = data;
        return buffer;
    }

    /// <summary>
    /// A null source gives null. Otherwise strlen supplies the byte length, and azzx turns that
    /// many bytes into a string. The tag only picks this overload.
    /// </summary>
    internal unsafe static string MarshalAnsiString(std.agn tag, sbyte* fromObject)
    {
        if (fromObject == null)
        {
            return null;
        }
        return azzx(fromObject, strlen(fromObject));
    }

    /// <summary>
    /// Another no-op placement delete, paired with the iz tag type.
    /// </summary>
    internal unsafe static void delete(void* A_0, void* A_1, iz.__clr_placement_new_t A_2)
    {
    }
}
