/*
 * Interop helpers let managed code and native IFC export structures share state. They read and
 * write raw 8-byte slots inside native objects, and those slots hold either native pointers or
 * GCHandle values that keep managed objects alive. GCHandle slots follow a fixed lifecycle: a
 * Construct method allocates the handle, Get and Set methods read or replace its Target, and a
 * Free method releases it and zeroes the slot. Sized delete helpers, byte-count checks, a node map
 * with iterators and an element-data vector manage native memory. The property-set queries for
 * project, site, building, storey and port all call basa with different argument patterns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using ir;
using std;

namespace Interop
{
    // Module1
    internal partial class Module1
    {
        /// <summary>
        /// Native sized delete. DeleteExportObject, DestroyPropertySet and DeleteElementData call
        /// it with their fixed object sizes (36, 120 and 24 bytes), so the size passed must match
        /// the allocation.
        /// </summary>
        [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
        [SuppressUnmanagedCodeSecurity]
        internal static unsafe extern void delete(void* pointer, ulong size);

        /// <summary>
        /// Native destructor for an export object. DeleteExportObject calls it before deciding
        /// whether to free the memory.
        /// </summary>
        [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.Unmanaged)]
        [SuppressUnmanagedCodeSecurity]
        internal static unsafe extern void DestructExportObject(CIfcExportObjectImp* exportObject);

        /// <summary>
        /// Native destructor for a property set. DestroyPropertySet runs it first, then frees 120
        /// bytes only when bit 0 of its flags is set.
        /// </summary>
        [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.Unmanaged)]
        [SuppressUnmanagedCodeSecurity]
        internal static unsafe extern void DestructPropertySet(CIfcPropertySet* propertySet);

        /// <summary>
        /// The base step stores nothing. The parameter id, after passing through banw, is written
        /// into the tuple's first 8 bytes, which is the slot GetParameterId later reads back.
        /// </summary>
        internal static unsafe aig* ConstructParameterIdTuple(aig* self, _Exact_args_t tag, CIfcParameterMapping.IfcParameterId* parameterId)
        {
            ConstructTupleBase((wt*)self, tag);
            ConstructParameterIdElement((aik*)self, banw(parameterId));
            return self;
        }

        /// <summary>
        /// Identity pass-through. The pointer comes back unchanged; the many Forward helpers here
        /// work the same way and only keep call sites typed.
        /// </summary>
        internal static unsafe ahp** ForwardNodePointer(ahp** _Arg)
        {
            ahp** forwarded = _Arg;
            return forwarded;
        }

        /// <summary>
        /// Turns an element count into bytes at 24 bytes each. 768614336404564650 is the largest
        /// count whose product with 24 still fits in a 64-bit ulong, so larger counts go to aywy
        /// before the multiply. For example, a count of 3 gives 72 bytes.
        /// </summary>
        internal static ulong CalculateSystemTypeByteCount(ulong _Count)
        {
            if (_Count > 768614336404564650uL)
            {
                aywy();
            }
            ulong byteCount = _Count * 24;
            return byteCount;
        }

        internal static unsafe CIfcExporterObjectRvt.SystemTypeData* ForwardSystemTypeData(CIfcExporterObjectRvt.SystemTypeData* _Arg)
        {
            CIfcExporterObjectRvt.SystemTypeData* forwarded = _Arg;
            return forwarded;
        }

        internal static unsafe void ConstructSystemTypeData(ahu* allocator, CIfcExporterObjectRvt.SystemTypeData* _Ptr, CIfcExporterObjectRvt.SystemTypeData* source)
        {
            bagl((CIfcExporterObjectRvt.SystemTypeData*)@new(24, (void*)_Ptr), ForwardSystemTypeData(source));
        }

        /// <summary>
        /// The base part of the tuple has no state, so construction only returns the same pointer.
        /// </summary>
        internal static unsafe wt* ConstructTupleBase(wt* self, _Exact_args_t tag)
        {
            return self;
        }

        /// <summary>
        /// Writes the banw-transformed pointer as a raw 64-bit value into the first word of the
        /// element.
        /// </summary>
        internal static unsafe aik* ConstructParameterIdElement(aik* self, CIfcParameterMapping.IfcParameterId* _Arg)
        {
            *(long*)((void*)self) = (long)banw(_Arg);
            return self;
        }

        /// <summary>
        /// Reads the first 8 bytes of the tuple back as a parameter-id pointer. It relies on
        /// ConstructParameterIdTuple having filled that slot first.
        /// </summary>
        internal static unsafe CIfcParameterMapping.IfcParameterId* GetParameterId(aig* _Tuple)
        {
            CIfcParameterMapping.IfcParameterId* parameterId = (CIfcParameterMapping.IfcParameterId*)*(long*)((void*)_Tuple);
            return parameterId;
        }

        internal static unsafe aig* ForwardParameterIdTuple(aig* _Arg)
        {
            aig* forwarded = _Arg;
            return forwarded;
        }

        internal static unsafe void DestroyRp(rp* self)
        {
        }

        internal static unsafe void SwapContainerBase(_Container_base0* self, _Container_base0* other)
        {
        }

        internal static unsafe void delete(void* pointer, void* place, __clr_placement_new_t tag)
        {
        }

        /// <summary>
        /// Placement new: it allocates nothing and returns the caller's address, so the caller owns
        /// the storage and must size it correctly.
        /// </summary>
        internal static unsafe void* @new(ulong size, void* _Where, __clr_placement_new_t tag)
        {
            void* where = _Where;
            return where;
        }

        /// <summary>
        /// The one-byte bool return marshalling is shared by every bool method here. Each of the
        /// three wrappers only picks the PropertySetType and delegates to GetPropertySets.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetProjectPropertySets(CIfcExporterRvt* self, CIfcPropertySetArray* pPropertySets)
        {
            bool found = GetPropertySets(self, CIfcExporterRvt.PropertySetType.Project, pPropertySets);
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetSitePropertySets(CIfcExporterRvt* self, CIfcPropertySetArray* pPropertySets)
        {
            bool found = GetPropertySets(self, CIfcExporterRvt.PropertySetType.Site, pPropertySets);
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetBuildingPropertySets(CIfcExporterRvt* self, CIfcPropertySetArray* pPropertySets)
        {
            bool found = GetPropertySets(self, CIfcExporterRvt.PropertySetType.Building, pPropertySets);
            return found;
        }

        internal static unsafe CIfcExporterRvt.AfterExportUpdateData* ConstructAfterExportUpdateData(CIfcExporterRvt.AfterExportUpdateData* self)
        {
            // batj sets up the element-data vector that the update data begins with;
            // DestroyAfterExportUpdateData tears the same vector down through
            // TidyElementDataVector.
            batj((ais*)self);
            return self;
        }

        internal static unsafe void DestroyNodeMap(ain* self)
        {
            // Frees every node of the map's list using the map's own node allocator.
            FreeNodeMapNodes((ait*)self);
        }

        internal static unsafe void DestroyAfterExportUpdateData(CIfcExporterRvt.AfterExportUpdateData* self)
        {
            TidyElementDataVector((ais*)self);
        }

        /// <summary>
        /// Runs the native destructor first. Bit 0 of flags then decides whether the 36 bytes are
        /// also freed: flags 1 destroys and frees, flags 0 only destroys. The same pointer is
        /// returned either way.
        /// </summary>
        internal static unsafe void* DeleteExportObject(CIfcExportObjectImp* self, uint flags)
        {
            DestructExportObject(self);
            if ((flags & 1) != 0)
            {
                delete(self, 36uL);
            }
            void* deleted = (void*)self;
            return deleted;
        }

        /// <summary>
        /// Subtracts 77 and switches on the offset. Id 77 (offset 0) and ids 87 to 94 (offsets 10
        /// to 17) return false, and every other id returns true. For example, 80 gives offset 3,
        /// which is true, and 90 gives offset 13, which is false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool IsSupportedMeasureId(int ifcMeasureId)
        {
            int offset = ifcMeasureId;
            offset -= 77;
            bool result;
            switch (offset)
            {
                default:
                    result = true;
                    break;
                case 0:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    result = false;
                    break;
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool HasParameterValue(CBaseParameter param)
        {
            bool result;
            if (param != null && param.paramExists && param.hasValue)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetStoreyPropertySets(CIfcExporterRvt* self, CWsz* storeyGuid, CIfcPropertySetArray* pPropertySets)
        {
            bool found = basa(self, storeyGuid, 0L, pPropertySets, 49, (-2000032L), -1, -1);
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetPropertySets(CIfcExporterRvt* self, CIfcExporterRvt.PropertySetType propSetType, CIfcPropertySetArray* pPropertySets)
        {
            int entityType = 0;
            int categoryId = 0;
            switch (propSetType)
            {
                // Project gives 66 and -2003101, site gives 67 and -2001260, and building gives 68
                // and -2001263; these pairs are passed to basa as they are.
                case CIfcExporterRvt.PropertySetType.Project:
                    entityType = 66;
                    categoryId = (-2003101);
                    break;
                case CIfcExporterRvt.PropertySetType.Site:
                    entityType = 67;
                    categoryId = (-2001260);
                    break;
                case CIfcExporterRvt.PropertySetType.Building:
                    entityType = 68;
                    categoryId = (-2001263);
                    break;
            }
            bool found = basa(self, 0L, 0L, pPropertySets, entityType, (long)categoryId, -1, -1);
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool GetPortPropertySets(CIfcExporterRvt* self, CIfcExportObjectImp* obj, int portIndex, CIfcPropertySetArray* pPropertySets)
        {
            bool found = basa(self, 0L, obj, pPropertySets, 80, (-2007000L), -1, portIndex);
            return found;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool ShouldExportElement(CIfcExporterRvt* self, Element elem)
        {
            InsulationLiningBase insulationLiningBase = null;
            bool result;
            if (elem != null)
            {
                insulationLiningBase = (elem as InsulationLiningBase);
                if (insulationLiningBase != null && insulationLiningBase.HostElementId != null && basu(self, ElemId.GetValue(insulationLiningBase.HostElementId)))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// If the element is a family instance whose space appears in allElemIds, the level comes
        /// from a new CRevElement wrapping that space instead. Otherwise it is the original
        /// element's buildingStoreyLevel. A null revElem throws at the first member access.
        /// </summary>
        internal static Level GetBuildingStoreyLevel(CRevElement revElem, ISet<long> allElemIds)
        {
            Space fromInstance = null;
            fromInstance = FamilyInstanceExtension.GetSpace(revElem.element as FamilyInstance);
            if (fromInstance != null && allElemIds.Contains(ElemId.GetValue(fromInstance.Id)))
            {
                revElem = new CRevElement(fromInstance);
            }
            Level buildingStoreyLevel = revElem.buildingStoreyLevel;
            return buildingStoreyLevel;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IsPropertySetPointerSet(aip* self)
        {
            byte isSet;
            if (*(long*)((void*)self) != 0)
            {
                isSet = 1;
            }
            else
            {
                isSet = 0;
            }
            bool result = isSet != 0;
            return result;
        }

        /// <summary>
        /// GetPropertySet and AccessPropertySet read the same first word and return the same
        /// pointer, with no null check.
        /// </summary>
        internal static unsafe CIfcPropertySet* GetPropertySet(aip* self)
        {
            CIfcPropertySet* propertySet = (CIfcPropertySet*)*(long*)((void*)self);
            return propertySet;
        }

        internal static unsafe CIfcPropertySet* AccessPropertySet(aip* self)
        {
            CIfcPropertySet* propertySet = (CIfcPropertySet*)*(long*)((void*)self);
            return propertySet;
        }

        /// <summary>
        /// Deletes the pointed-to property set only when the slot is non-zero. The deleter is the
        /// slot itself reinterpreted, and the slot is not cleared afterwards.
        /// </summary>
        internal static unsafe void DestroyPropertySetPointer(aip* self)
        {
            if (*(long*)((void*)self) != 0)
            {
                DeletePropertySet(GetPropertySetDeleter((ajd*)self), (CIfcPropertySet*)*(long*)((void*)self));
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IteratorsDiffer(aiq* self, aiq* _Right)
        {
            int differ;
            if (!IteratorsEqual(self, _Right))
            {
                differ = 1;
            }
            else
            {
                differ = 0;
            }
            bool result = differ != 0;
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool IteratorsEqual(aiq* self, aiq* _Right)
        {
            int equal;
            if (*(long*)((void*)self) == *(long*)((void*)_Right))
            {
                equal = 1;
            }
            else
            {
                equal = 0;
            }
            bool result = equal != 0;
            return result;
        }

        /// <summary>
        /// The value sits 32 bytes past the node address held by the iterator (see
        /// GetIteratorValue), so the iterator must point at a real node, not an empty slot.
        /// </summary>
        internal static unsafe air* DereferenceIterator(aiq* self)
        {
            air* value = ForwardNodeValue(GetIteratorValue(self));
            return value;
        }

        /// <summary>
        /// The first word of self holds a GCHandle as an IntPtr. Setting Target swaps the
        /// referenced Room without allocating a new handle, so the handle must already exist; a
        /// zero slot makes the GCHandle conversion throw InvalidOperationException.
        /// </summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe wv* SetRoomHandle(wv* self, Room t)
        {
            wv* result;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Target = t;
            result = self;
            return result;
        }

        internal static unsafe CIfcExporterRvt.AfterExportUpdateData.ElementData* GetFirstElementData(ais* self)
        {
            // The vector's first word is read as the first element pointer, so an empty vector can
            // give a null pointer.
            CIfcExporterRvt.AfterExportUpdateData.ElementData* elementData = UnfancyElementData((CIfcExporterRvt.AfterExportUpdateData.ElementData*)*(long*)((void*)self));
            return elementData;
        }

        internal static unsafe void PushBackElementData(ais* self, CIfcExporterRvt.AfterExportUpdateData.ElementData* _Val)
        {
            bavl(self, _Val);
        }

        internal static unsafe void TidyElementDataVector(ais* self)
        {
            baus(self);
        }

        /// <summary>
        /// bavn looks up the key, and its node result is wrapped in the caller's iterator together
        /// with the map's list. The caller's iterator is filled and returned, so the caller owns
        /// its storage.
        /// </summary>
        internal static unsafe aiu* FindInNodeMap(ait* self, aiu* iterator, rn* _Keyval)
        {
            ConstructNodeMapIterator(iterator, bavn(self, _Keyval), GetListData(self));
            aiu* result = iterator;
            return result;
        }

        /// <summary>
        /// The list's first word is used as the starting node, and the iterator is built over it
        /// for the same list.
        /// </summary>
        internal static unsafe aiu* GetNodeMapBegin(ait* self, aiu* iterator)
        {
            ajb* list = GetListData(self);
            ConstructNodeMapIterator(iterator, (aja*)*(long*)((void*)list), list);
            aiu* result = iterator;
            return result;
        }

        internal static unsafe void FreeNodeMapNodes(ait* self)
        {
            ajb* list = GetListData(self);
            bavo(list, GetNodeAllocator(self));
        }

        [SecuritySafeCritical]
        internal static unsafe CRevThreadedProgressBar GetProgressBar(aiv* self)
        {
            CRevThreadedProgressBar progressBar;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            progressBar = (CRevThreadedProgressBar)handle.Target;
            return progressBar;
        }

        [SecuritySafeCritical]
        internal static unsafe CRevThreadedProgressBar GetProgressBarTarget(aiv* self)
        {
            CRevThreadedProgressBar progressBar;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            progressBar = (CRevThreadedProgressBar)handle.Target;
            return progressBar;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeProgressBarHandle(aiv* self)
        {
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Free();
            *(long*)((void*)self) = 0L;
        }

        /// <summary>
        /// GCHandle.Alloc creates a normal handle, which keeps the progress bar alive until
        /// FreeProgressBarHandle runs. The handle's IntPtr is stored as a raw 64-bit value.
        /// </summary>
        internal static unsafe aiv* ConstructProgressBarHandle(aiv* self, CRevThreadedProgressBar t)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(t);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        [SecuritySafeCritical]
        internal static unsafe HashSet<long> GetElementIdSet(aiw* self)
        {
            HashSet<long> hashSet;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            hashSet = (HashSet<long>)handle.Target;
            return hashSet;
        }

        [SecuritySafeCritical]
        internal static unsafe HashSet<long> GetElementIdSetTarget(aiw* self)
        {
            HashSet<long> hashSet;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            hashSet = (HashSet<long>)handle.Target;
            return hashSet;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe aiw* SetElementIdSet(aiw* self, HashSet<long> t)
        {
            aiw* result;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Target = t;
            result = self;
            return result;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeElementIdSetHandle(aiw* self)
        {
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Free();
            *(long*)((void*)self) = 0L;
        }

        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe aiw* ConstructElementIdSetHandle(aiw* self)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<string, long> GetNameToIdMap(aix* self)
        {
            Dictionary<string, long> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<string, long>)handle.Target;
            return dictionary;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<string, long> GetNameToIdMapTarget(aix* self)
        {
            Dictionary<string, long> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<string, long>)handle.Target;
            return dictionary;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe aix* SetNameToIdMap(aix* self, Dictionary<string, long> t)
        {
            aix* result;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Target = t;
            result = self;
            return result;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeNameToIdMapHandle(aix* self)
        {
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Free();
            *(long*)((void*)self) = 0L;
        }

        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe aix* ConstructNameToIdMapHandle(aix* self)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<long, string> GetIdToNameMap(aiy* self)
        {
            Dictionary<long, string> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<long, string>)handle.Target;
            return dictionary;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<long, string> GetIdToNameMapTarget(aiy* self)
        {
            Dictionary<long, string> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<long, string>)handle.Target;
            return dictionary;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe aiy* SetIdToNameMap(aiy* self, Dictionary<long, string> t)
        {
            aiy* result;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Target = t;
            result = self;
            return result;
        }

        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void FreeIdToNameMapHandle(aiy* self)
        {
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Free();
            *(long*)((void*)self) = 0L;
        }

        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe aiy* ConstructIdToNameMapHandle(aiy* self)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<Room, Transform> GetRoomTransforms(aiz* self)
        {
            Dictionary<Room, Transform> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<Room, Transform>)handle.Target;
            return dictionary;
        }

        [SecuritySafeCritical]
        internal static unsafe Dictionary<Room, Transform> GetRoomTransformsTarget(aiz* self)
        {
            Dictionary<Room, Transform> dictionary;
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            dictionary = (Dictionary<Room, Transform>)handle.Target;
            return dictionary;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeRoomTransformsHandle(aiz* self)
        {
            IntPtr handlePointer = new IntPtr(*(long*)((void*)self));
            GCHandle handle = (GCHandle)handlePointer;
            handle.Free();
            *(long*)((void*)self) = 0L;
        }

        /// <summary>
        /// The handle is allocated directly with t as its target, so no separate Set step is needed
        /// before the getters return it.
        /// </summary>
        internal static unsafe aiz* ConstructRoomTransformsHandle(aiz* self, Dictionary<Room, Transform> t)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(t);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        /// <summary>
        /// Pins the Document as a handle target in the same way. No Free method for this slot
        /// appears among these helpers.
        /// </summary>
        internal static unsafe adr* ConstructDocumentHandle(adr* self, Document t)
        {
            IntPtr handlePointer = (IntPtr)GCHandle.Alloc(t);
            *(long*)((void*)self) = (long)((void*)handlePointer);
            return self;
        }

        /// <summary>
        /// A node-map iterator is laid out as a list iterator, so construction is delegated with a
        /// cast.
        /// </summary>
        internal static unsafe aiu* ConstructNodeMapIterator(aiu* self, aja* node, ajb* list)
        {
            ConstructListIterator((aiq*)self, node, list);
            return self;
        }

        internal static unsafe aiq* ConstructListIterator(aiq* self, aja* node, ajb* list)
        {
            ConstructIteratorBase((ajf*)self, node, list);
            return self;
        }

        internal static unsafe air* ForwardNodeValue(air* _Val)
        {
            air* value = AddressOfNodeValue(_Val);
            return value;
        }

        internal static unsafe aje* GetPropertySetDeleter(ajd* self)
        {
            aje* deleter = (aje*)self;
            return deleter;
        }

        /// <summary>
        /// A null pointer is skipped. Otherwise DestroyPropertySet runs with flags 1, which
        /// destroys the set and also frees its 120 bytes.
        /// </summary>
        internal static unsafe void DeletePropertySet(aje* self, CIfcPropertySet* _Ptr)
        {
            CIfcPropertySet* propertySet = _Ptr;
            void* deleted = (propertySet != null) ? DestroyPropertySet(propertySet, 1u) : null;
        }

        internal static unsafe air* GetIteratorValue(aiq* self)
        {
            // Adds 32 bytes to the node address held in the iterator's first word to reach the
            // stored value.
            air* value = (air*)(*(long*)((void*)self) + 32L);
            return value;
        }

        /// <summary>
        /// The node pointer goes into the first word first, and azgb then receives the list pointer
        /// along with this base.
        /// </summary>
        internal static unsafe ajf* ConstructIteratorBase(ajf* self, aja* _Pnode, ajb* _Plist)
        {
            *(long*)((void*)self) = (long)((void*)_Pnode);
            azgb((_Iterator_base0*)self, (void*)_Plist);
            return self;
        }

        /// <summary>
        /// The map begins with its list, so the list is the map's own address reinterpreted.
        /// </summary>
        internal static unsafe ajb* GetListData(ait* self)
        {
            ajb* list = AddressOfList((ajb*)self);
            return list;
        }

        internal static unsafe ajg* GetNodeAllocator(ait* self)
        {
            ajg* allocator = GetNodeAllocatorFromPair((ajj*)self);
            return allocator;
        }

        /// <summary>
        /// Bit 0 of flags decides whether the 120-byte block is freed after the native destructor
        /// runs: 1 destroys and frees, 0 only destroys.
        /// </summary>
        internal static unsafe void* DestroyPropertySet(CIfcPropertySet* self, uint flags)
        {
            DestructPropertySet(self);
            if ((flags & 1) != 0)
            {
                delete(self, 120uL);
            }
            void* deleted = (void*)self;
            return deleted;
        }

        internal static unsafe aji* GetElementDataAllocator(ais* self)
        {
            aji* allocator = GetElementDataAllocatorFromPair((ajk*)self);
            return allocator;
        }

        /// <summary>
        /// Frees count times 24 bytes through ayxf; the count must match the one used to allocate,
        /// or the sizes will not match.
        /// </summary>
        internal static unsafe void DeallocateElementData(aji* self, CIfcExporterRvt.AfterExportUpdateData.ElementData* _Ptr, ulong _Count)
        {
            ayxf(_Ptr, _Count * 24);
        }

        /// <summary>
        /// The allocator has no state, so it shares the pair's address; the same holds for the
        /// element-data and key-compare pair getters below.
        /// </summary>
        internal static unsafe ajg* GetNodeAllocatorFromPair(ajj* self)
        {
            ajg* allocator = (ajg*)self;
            return allocator;
        }

        internal static unsafe aji* GetElementDataAllocatorFromPair(ajk* self)
        {
            aji* allocator = (aji*)self;
            return allocator;
        }

        internal static unsafe CWszArray* ForwardStringArray(CWszArray* _Arg)
        {
            CWszArray* cWszArray = _Arg;
            return cWszArray;
        }

        internal static unsafe CWsz* ForwardString(CWsz* _Arg)
        {
            CWsz* cWsz = _Arg;
            return cWsz;
        }

        internal static unsafe rn* ForwardKey(rn* _Arg)
        {
            rn* key = _Arg;
            return key;
        }

        internal static unsafe CIfcPropertySetArray* ForwardPropertySetArray(CIfcPropertySetArray* _Arg)
        {
            CIfcPropertySetArray* cIfcPropertySetArray = _Arg;
            return cIfcPropertySetArray;
        }

        internal static unsafe ajl* EmplaceInNodeMap(ain* self, ajl* result, aio* _Val)
        {
            bawc((ait*)self, result, ForwardNodeMapValue(_Val));
            ajl* emplaced = result;
            return emplaced;
        }

        internal static unsafe CIfcExporterRvt.AfterExportUpdateData.ElementData* UnfancyElementData(CIfcExporterRvt.AfterExportUpdateData.ElementData* _Ptr)
        {
            CIfcExporterRvt.AfterExportUpdateData.ElementData* elementData = _Ptr;
            return elementData;
        }

        /// <summary>
        /// The allocator part does nothing, so only bavu initialises the vector storage after the
        /// cast.
        /// </summary>
        internal static unsafe ajk* ConstructElementDataPair(ajk* self, _Zero_then_variadic_args_t tag)
        {
            ConstructElementDataAllocator((aji*)self);
            bavu((ajn*)self);
            return self;
        }

        internal static unsafe air* AddressOfNodeValue(air* _Val)
        {
            air* value = _Val;
            return value;
        }

        internal static unsafe ajb* AddressOfList(ajb* _Val)
        {
            ajb* list = _Val;
            return list;
        }

        /// <summary>
        /// The key comparer has no state, so forwarding it has no effect. Construction then moves
        /// to the allocator and list pair.
        /// </summary>
        internal static unsafe ajm* ConstructNodeMapPair(ajm* self, _One_then_variadic_args_t tag, ajh* _Val1, _Zero_then_variadic_args_t* innerTag)
        {
            ForwardKeyCompare(_Val1);
            ConstructNodeAllocatorPair((ajj*)self, *(_Zero_then_variadic_args_t*)baog(innerTag));
            return self;
        }

        internal static unsafe aji* ConstructElementDataAllocator(aji* self)
        {
            aji* allocator = self;
            return allocator;
        }

        internal static unsafe ajb* GetListDataConst(ait* self)
        {
            ajb* list = AddressOfListConst((ajb*)self);
            return list;
        }

        /// <summary>
        /// Converts the node count to bytes with the 88-byte overflow check before aywn allocates.
        /// For example, 2 nodes request 176 bytes.
        /// </summary>
        internal static unsafe aja* AllocateNodes(ajg* self, ulong _Count)
        {
            aja* nodes = (aja*)aywn(CalculateNodeByteCount(_Count));
            return nodes;
        }

        internal static unsafe ajj* ConstructNodeAllocatorPair(ajj* self, _Zero_then_variadic_args_t tag)
        {
            // The node allocator has no state; bawz then sets up the list that shares the same
            // address.
            ConstructNodeAllocator((ajg*)self);
            bawz((ajb*)self);
            return self;
        }

        internal static unsafe rn* ForwardKeyArgument(rn* _Arg)
        {
            rn* key = _Arg;
            return key;
        }

        internal static unsafe CIfcPropertySetArray* ForwardPropertySetArrayArgument(CIfcPropertySetArray* _Arg)
        {
            CIfcPropertySetArray* cIfcPropertySetArray = _Arg;
            return cIfcPropertySetArray;
        }

        internal static unsafe aio* ForwardNodeMapValue(aio* _Arg)
        {
            aio* value = _Arg;
            return value;
        }

        /// <summary>
        /// Copies the raw pointer value from source into the slot, so both locations now refer to
        /// the same property set.
        /// </summary>
        internal static unsafe ajd* ConstructPropertySetPointer(ajd* self, _Zero_then_variadic_args_t tag, CIfcPropertySet** source)
        {
            *(long*)((void*)self) = *(long*)ForwardPropertySetPointer(source);
            return self;
        }

        internal static unsafe bool* ForwardBool(bool* _Arg)
        {
            bool* value = _Arg;
            return value;
        }

        internal static unsafe CIfcExporterRvt.AfterExportUpdateData.ElementData* ForwardElementData(CIfcExporterRvt.AfterExportUpdateData.ElementData* _Arg)
        {
            CIfcExporterRvt.AfterExportUpdateData.ElementData* elementData = _Arg;
            return elementData;
        }

        internal static unsafe CIfcExporterRvt.AfterExportUpdateData.ElementData* UnfancyElementDataPointer(CIfcExporterRvt.AfterExportUpdateData.ElementData* _Ptr)
        {
            CIfcExporterRvt.AfterExportUpdateData.ElementData* elementData = _Ptr;
            return elementData;
        }

        /// <summary>
        /// Runs only the element destructor (flags 0) and leaves the memory in place, since the
        /// vector's storage is released separately through DeallocateElementData.
        /// </summary>
        internal static unsafe void DestroyElementData(aji* allocator, CIfcExporterRvt.AfterExportUpdateData.ElementData* _Ptr)
        {
            DeleteElementData(_Ptr, 0u);
        }

        internal static unsafe ajh* ForwardKeyCompare(ajh* _Arg)
        {
            ajh* compare = _Arg;
            return compare;
        }

        /// <summary>
        /// Placement-constructs an 8-byte pointer at baxv(_Obj) and copies the 8 bytes found at
        /// baxw(source) into it.
        /// </summary>
        internal static unsafe void ConstructNodePointer(aja** _Obj, aja** source)
        {
            *(long*)@new(8, (void*)baxv(_Obj)) = *(long*)baxw(source);
        }

        internal static unsafe ajb* AddressOfListConst(ajb* _Val)
        {
            ajb* list = _Val;
            return list;
        }

        /// <summary>
        /// Same overflow guard as the 24-byte case but for 88-byte nodes: 209622091746699450 is the
        /// largest count whose product with 88 still fits in 64 bits.
        /// </summary>
        internal static ulong CalculateNodeByteCount(ulong _Count)
        {
            if (_Count > 209622091746699450uL)
            {
                aywy();
            }
            ulong byteCount = _Count * 88;
            return byteCount;
        }

        /// <summary>
        /// basr destroys the element's contents. Bit 0 of flags then frees its 24 bytes, and a
        /// flags value of 0 leaves the memory to the caller.
        /// </summary>
        internal static unsafe void* DeleteElementData(CIfcExporterRvt.AfterExportUpdateData.ElementData* self, uint flags)
        {
            basr(self);
            if ((flags & 1) != 0)
            {
                delete(self, 24uL);
            }
            void* deleted = (void*)self;
            return deleted;
        }

        internal static unsafe void OrphanElementDataRange(ais* self, CIfcExporterRvt.AfterExportUpdateData.ElementData* first, CIfcExporterRvt.AfterExportUpdateData.ElementData* last)
        {
        }

        /// <summary>
        /// Grows capacity by half when that stays within maxSize, otherwise returns maxSize. For
        /// example, with capacity 10 and a requested size of 12 the result is 15, while a requested
        /// size of 20 returns 20. With maxSize 100 and capacity 70, the check 70 &gt; 100 - 35
        /// returns 100.
        /// </summary>
        internal static unsafe ulong CalculateGrowth(ais* self, ulong _Newsize)
        {
            ulong result;
            ulong oldCapacity = baxe(self);
            ulong geometric;
            ulong maxSize = bawy(self);
            // Comparing against maxSize minus half the capacity avoids computing oldCapacity +
            // oldCapacity/2 when that sum could pass maxSize or overflow.
            if (oldCapacity > maxSize - oldCapacity / 2uL)
            {
                result = maxSize;
            }
            else
            {
                geometric = oldCapacity + oldCapacity / 2uL;
                if (geometric < _Newsize)
                {
                    result = _Newsize;
                }
                else
                {
                    result = geometric;
                }
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool CompareKeys(ajh* self, rn* _Left, rn* _Right)
        {
            bool isLess = baxr(_Left, _Right);
            return isLess;
        }

        internal static unsafe ajh* GetKeyCompare(ait* self)
        {
            ajh* compare = GetKeyCompareFromPair((ajm*)self);
            return compare;
        }

        /// <summary>
        /// Must be given the same node count that went to AllocateNodes, since the byte count is
        /// recomputed as count times 88.
        /// </summary>
        internal static unsafe void DeallocateNodes(ajg* _Al, aja* _Ptr, ulong _Count)
        {
            ayxf(_Ptr, _Count * 88);
        }

        internal static unsafe ajg* ConstructNodeAllocator(ajg* self)
        {
            ajg* allocator = self;
            return allocator;
        }

        internal static unsafe aji* GetElementDataAllocatorConst(ais* self)
        {
            aji* allocator = GetElementDataAllocatorFromPairConst((ajk*)self);
            return allocator;
        }

        /// <summary>
        /// Same limit as the 24-byte overflow check in CalculateSystemTypeByteCount, so any count
        /// it allows can be multiplied by 24 without overflow.
        /// </summary>
        internal static unsafe ulong GetMaxElementDataCount(aji* allocator)
        {
            ulong maxCount = 768614336404564650uL;
            return maxCount;
        }

        internal static unsafe ajh* GetKeyCompareFromPair(ajm* self)
        {
            ajh* compare = (ajh*)self;
            return compare;
        }

        internal static unsafe aji* GetElementDataAllocatorFromPairConst(ajk* self)
        {
            aji* allocator = (aji*)self;
            return allocator;
        }

        internal static unsafe CIfcPropertySet** ForwardPropertySetPointer(CIfcPropertySet** _Arg)
        {
            CIfcPropertySet** ptr = _Arg;
            return ptr;
        }

        /// <summary>
        /// Placement-constructs a 24-byte element at _Ptr and lets barg copy the source element
        /// into it; the allocator argument is not used.
        /// </summary>
        internal static unsafe void ConstructElementData(aji* allocator, CIfcExporterRvt.AfterExportUpdateData.ElementData* _Ptr, CIfcExporterRvt.AfterExportUpdateData.ElementData* source)
        {
            barg((CIfcExporterRvt.AfterExportUpdateData.ElementData*)@new(24, (void*)_Ptr), ForwardElementData(source));
        }
    }
}
