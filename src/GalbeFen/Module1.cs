/*
 * Static helpers shared across the add-in, in four groups: looking up Revit worksets by name, thin
 * wrappers over native memory, unit and angle conversions, and queries on Revit element geometry.
 * The native wrappers treat a pointer's first bytes as its payload: a GDI+ handle or packed
 * colour, or the raw pointer inside a unique_ptr-style holder for the Dwp and Pwp port arrays.
 * Each Destroy method first runs a helper on the object and then, only when bit 0 of its flag is
 * set, frees the storage with delete, so the pointer must not be used after a call with flag 1.
 * The conversions assume Revit's internal unit of feet and turn lengths into millimetres and back.
 * The geometry helpers return null at the first missing piece, give points in millimetres and
 * directions as unit vectors, and the list formatters turn collections into short strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Clash.Interface;
using Welvidor.BelviLix.POV;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Routing;
using System.Linq;
using static Welvidor.BelviLix.Routing.CSearchPointParams;

namespace GalbeFen
{
    internal partial class Module1
    {
        /// <summary>
        /// Searches the list in order and returns the Id of the first workset whose name matches
        /// exactly; it returns null for a null list, for no match, or for a null name.
        /// </summary>
        internal static WorksetId FindWorksetId(IList<Workset> worksets, string name)
		{
			IEnumerator<Workset> enumerator = null;
			WorksetId findWorksetById;
			Workset item = null;
			if (worksets == null)
			{
				return null;
			}
			try
			{
				enumerator = worksets.GetEnumerator();
				while (enumerator.MoveNext())
				{
					item = enumerator.Current;
					// string.Equals is ordinal and case-sensitive, so "Mech" does not match
					// "mech"; a workset with a null Name would throw here.
					if (!item.Name.Equals(name))
					{
						continue;
					}
					findWorksetById = item.Id;
					return findWorksetById;
				}
				return null;
			}
			finally
			{
				// The finally block disposes the enumerator on every exit path, including the
				// early return from inside the loop.
				IEnumerator<Workset> enumerator1 = enumerator;
				if (enumerator1 != null)
				{
					enumerator1.Dispose();
				}
			}
		}

		/// <summary>
		/// Asks azii first with the previews; only when that gives null does it fall back to a
		/// by-name search of the opened worksets, so a hit from azii wins over an equal name in
		/// worksets.
		/// </summary>
		internal static WorksetId FindWorksetId(IList<WorksetPreview> worksetPreviews, IList<Workset> worksets, string name)
		{
			WorksetId worksetId = null;
			worksetId = Module1.azii(worksetPreviews, name);
			if ((object)worksetId == null)
			{
				worksetId = Module1.FindWorksetId(worksets, name);
			}
			return worksetId;
		}

		/// <summary>
		/// Identity pass-through: the same pointer comes back unchanged.
		/// </summary>
		internal static unsafe IfcBatchExportConfig.Project* ForwardProject(IfcBatchExportConfig.Project* _Arg)
		{
			IfcBatchExportConfig.Project*  projectPointer1 = _Arg;
			return projectPointer1;
		}

		/// <summary>
		/// Frees through GdipFree; GdipFreeArray does exactly the same, so either may release
		/// memory from GdipAllocMemory.
		/// </summary>
		internal static unsafe void GdipFreeMemory(void* in_pVoid)
		{
			Module1.GdipFree(in_pVoid);
		}

		internal static unsafe void* GdipAllocMemory(ulong in_size)
		{
			void* voidPointer = Module1.GdipAlloc(in_size);
			return voidPointer;
		}

		internal static unsafe void GdipFreeArray(void* in_pVoid)
		{
			Module1.GdipFree(in_pVoid);
		}

		/// <summary>
		/// Writes the packed ARGB value into the first four bytes of the Color and returns the same
		/// pointer so the call can be used as an expression.
		/// </summary>
		internal static unsafe Gdiplus.Color* ColorConstruct(Gdiplus.Color* c, byte a, byte r, byte g, byte b)
		{
			*(int*)c = (int)Module1.MakeArgb(a, r, g, b);
			return c;
	    }

		/// <summary>
		/// Reads back the first four bytes of the Color as the packed ARGB value, the reverse of
		/// ColorConstruct.
		/// </summary>
		internal static unsafe uint ColorGetValue(Gdiplus.Color* a)
		{
			uint num = (uint)(*(int*)a);
			return num;
		}

		/// <summary>
		/// Packs one byte per channel with alpha highest, e.g. a=255, r=16, g=32, b=48 gives
		/// 0xFF102030; for alpha of 128 or more the int is negative and the uint cast relies on the
		/// default unchecked context.
		/// </summary>
		internal static uint MakeArgb(byte a, byte r, byte g, byte b)
		{
			uint num = (uint)(b | g << 8 | r << 16 | a << 24);
			return num;
		}

		/// <summary>
		/// The first eight bytes of the Pen hold its native handle, which is handed to
		/// GdipDeletePen; the Pen struct itself is not freed here.
		/// </summary>
		internal static unsafe void PenDestroy(Gdiplus.Pen* a)
		{
			Module1.GdipDeletePen(*(long*)a);
		}

		/// <summary>
		/// Stores the native path pointer in the first eight bytes of the wrapper; any handle
		/// already there is overwritten without being deleted.
		/// </summary>
		internal static unsafe void GraphicsPathSetNativePath(Gdiplus.GraphicsPath* a, Gdiplus.GpPath* nativePath)
		{
			*(long*)a = (long)nativePath;
		}

		/// <summary>
		/// Same scheme as PenDestroy: the handle in the first eight bytes goes to
		/// GdipDeleteGraphics.
		/// </summary>
		internal static unsafe void GraphicsDestroy(Gdiplus.Graphics* a)
		{
			Module1.GdipDeleteGraphics(*(long*)a);
		}

		internal static unsafe void GraphicsSetNative(Gdiplus.Graphics* a, Gdiplus.GpGraphics* graphics)
		{
			*(long*)a = (long)graphics;
		}
		
		/// <summary>
		/// The Bitmap pointer is reinterpreted as an Image pointer and passed to azjh.
		/// </summary>
		internal static unsafe void BitmapDestroy(Gdiplus.Bitmap* a)
		{
			Module1.azjh((Gdiplus.Image*)a);
		}

		internal static double GetDefaultHeatCapacity()
		{
			double num = 4183;
			return num;
		}

		internal static double GetDefaultDensity()
		{
			double num = 986;
			return num;
		}

		/// <summary>
		/// Runs bccx on the object first, then frees the memory only when bit 0 of A_1 is set; with
		/// A_1 = 0 the storage stays allocated and belongs to the caller.
		/// </summary>
		internal static unsafe void* DestroySprinklerCalculationOptions(CMrvSprinklerCalculationOptions* A_0, uint A_1)
		{
			CMrvSprinklerCalculationOptions* _moduleinit = A_0;
			Module1.bccx(_moduleinit);
			// Only bit 0 is tested, so a flag of 3 also frees while 2 does not.
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 388);
			}
			// The original address is returned in both cases; after a freeing call it no longer
			// points to live memory.
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bceg before the conditional delete.
		/// </summary>
		internal static unsafe void* DestroyDuctSizingOptions(CMrvDuctSizingOptions* A_0, uint A_1)
		{
			CMrvDuctSizingOptions* _moduleinit = A_0;
			Module1.bceg(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 36);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bceh.
		/// </summary>
		internal static unsafe void* DestroyDuctBalancingOptions(CMrvDuctBalancingOptions* A_0, uint A_1)
		{
			CMrvDuctBalancingOptions* _moduleinit = A_0;
			Module1.bceh(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 68);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcei.
		/// </summary>
		internal static unsafe void* DestroyPressureDropOptions(CMrvPressureDropOptions* A_0, uint A_1)
		{
			CMrvPressureDropOptions* _moduleinit = A_0;
			Module1.bcei(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 32);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcpu.
		/// </summary>
		internal static unsafe void* DestroyDwpNetwork(CMrvDwpNetwork* A_0, uint A_1)
		{
			CMrvDwpNetwork* _moduleinit = A_0;
			Module1.bcpu(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 811);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Reads the raw array pointer kept in the first eight bytes of the holder; DwpPortsArrow
		/// and DwpPortsDereference return exactly the same value.
		/// </summary>
		internal static unsafe CMrvDwpConnectionPortArray* DwpPortsGet(unique_ptr<CMrvDwpConnectionPortArray, default_delete<CMrvDwpConnectionPortArray>>* A_0)
		{
			CMrvDwpConnectionPortArray* lValue = *(CMrvDwpConnectionPortArray**)A_0;
			return lValue;

		}

		internal static unsafe CMrvDwpConnectionPortArray* DwpPortsArrow(unique_ptr<CMrvDwpConnectionPortArray, default_delete<CMrvDwpConnectionPortArray>>* A_0)
		{
			CMrvDwpConnectionPortArray* lValue = *(CMrvDwpConnectionPortArray**)A_0;
			return lValue;

		}

		internal static unsafe CMrvDwpConnectionPortArray* DwpPortsDereference(unique_ptr<CMrvDwpConnectionPortArray, default_delete<CMrvDwpConnectionPortArray>>* A_0)
		{
			CMrvDwpConnectionPortArray* lValue = *(CMrvDwpConnectionPortArray**)A_0;
			return lValue;

		}

		/// <summary>
		/// Does nothing for an empty holder; otherwise the stored array is torn down and freed
		/// through the deleter path.
		/// </summary>
		internal static unsafe void DwpPortsPtrDestroy(unique_ptr<CMrvDwpConnectionPortArray, default_delete<CMrvDwpConnectionPortArray>>* A_0)
		{
			if (*(long*)A_0 != 0L)
			{
				// The stored pointer is not reset to zero here, so the holder must be treated as
				// dead after this call.
				Module1.DwpDeleterInvoke(Module1.DwpPairGetFirst((pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>*)A_0), *(CMrvDwpConnectionPortArray**)A_0);

			}
		}
		/// <summary>
		/// The deleter sits at the start of the pair, so this is just a cast of the same address.
		/// </summary>
		internal static unsafe default_delete<CMrvDwpConnectionPortArray>* DwpPairGetFirst(pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>* A_0)
		{
			default_delete<CMrvDwpConnectionPortArray>* lValue = (default_delete<CMrvDwpConnectionPortArray>*)A_0;
			return lValue;
		}

		/// <summary>
		/// Calls DestroyDwpPortArray with flag 1, so the array is both torn down and freed; a null
		/// pointer is skipped and the local result is never read.
		/// </summary>
		internal static unsafe void DwpDeleterInvoke(default_delete<CMrvDwpConnectionPortArray>* A_0, CMrvDwpConnectionPortArray* _Ptr)
		{
			CMrvDwpConnectionPortArray* local_ptr = _Ptr;
			
			void* local_void;
			if ( local_ptr != null)
				local_void = Module1.DestroyDwpPortArray((CMrvDwpConnectionPortArray*)local_ptr, 1);
			else
				local_void = (void*)0;
		}

		/// <summary>
		/// Runs bcfo, then deletes only when bit 0 of A_1 is set, as in the other Destroy methods.
		/// </summary>
		internal static unsafe void* DestroyDwpPortArray(CMrvDwpConnectionPortArray* A_0, uint A_1)
		{
			CMrvDwpConnectionPortArray* dwpConnectionPortArray1 = A_0;
			Module1.bcfo(dwpConnectionPortArray1);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)dwpConnectionPortArray1, 28);
			}
			void* voidPointer = (void*)dwpConnectionPortArray1;
			return voidPointer;
		}

		/// <summary>
		/// Returns the holder's own address viewed as its deleter, via DwpPairGetFirst.
		/// </summary>
		internal static unsafe default_delete<CMrvDwpConnectionPortArray>* DwpPortsGetDeleter(unique_ptr<CMrvDwpConnectionPortArray, default_delete<CMrvDwpConnectionPortArray>>* A_0)
		{
			default_delete<CMrvDwpConnectionPortArray>* local_delete = Module1.DwpPairGetFirst((pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>*)A_0);
			
			return local_delete;
			
		}

		internal static unsafe default_delete<CMrvDwpConnectionPortArray>* ForwardDwpDeleter(default_delete<CMrvDwpConnectionPortArray>* _Arg)
		{
			default_delete<CMrvDwpConnectionPortArray>* local_delete = _Arg;
			return local_delete;
		}

		/// <summary>
		/// Fills the pair from the pointer that A_3 points to; the deleter has no stored bytes, so
		/// forwarding _Val1 writes nothing and the tag A_1 is unused.
		/// </summary>
		internal static unsafe pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>* DwpPairConstruct(pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>* A_0, _One_then_variadic_args_t A_1, default_delete<CMrvDwpConnectionPortArray>* _Val1, CMrvDwpConnectionPortArray** A_3)
		{
			pair<default_delete<CMrvDwpConnectionPortArray>, CMrvDwpConnectionPortArray*>* pair1 = A_0;
			Module1.ForwardDwpDeleter(_Val1);
			*(long*)pair1 = *(long*)Module1.ForwardDwpPointer(A_3);
			return pair1;
		}

		/// <summary>
		/// Swaps in the new value and returns the old one: if *_Val was p and *_New_val was q,
		/// *_Val becomes q and p is returned, while *_New_val is left unchanged.
		/// </summary>
		internal static unsafe CMrvDwpConnectionPortArray* DwpExchange(CMrvDwpConnectionPortArray** _Val, void** _New_val)
		{
			CMrvDwpConnectionPortArray* cMrvDwpConnectionPortArrayPointer1;
			CMrvDwpConnectionPortArray* cMrvDwpConnectionPortArrayPointer2 = *_Val;
			*_Val = (CMrvDwpConnectionPortArray*)*_New_val;
			cMrvDwpConnectionPortArrayPointer1 = cMrvDwpConnectionPortArrayPointer2;
			return cMrvDwpConnectionPortArrayPointer1;
		}

		internal static unsafe CMrvDwpConnectionPortArray** ForwardDwpPointer(CMrvDwpConnectionPortArray** _Arg)
		{
			CMrvDwpConnectionPortArray** cMrvDwpConnectionPortArrayPointerPointer1 = _Arg;
			return cMrvDwpConnectionPortArrayPointerPointer1;
		}

		/// <summary>
		/// Wraps fabs, so abs(-2.5) is 2.5.
		/// </summary>
		internal static double abs(double _Xx)
		{
			double num = Module1.fabs(_Xx);
			return num;
		}

		/// <summary>
		/// Same teardown pattern, using bcpz.
		/// </summary>
		internal static unsafe void* DestroyGasCalcOptions(CMrvGasCalcOptions* A_0, uint A_1)
		{
			CMrvGasCalcOptions* _moduleinit = A_0;
			Module1.bcpz(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 64);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Reads the raw pointer from the first eight bytes of the holder without changing
		/// ownership.
		/// </summary>
		internal static unsafe CMrvPwpConnectionPortArray* PwpPortsGet(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{
			CMrvPwpConnectionPortArray* lValue = *(CMrvPwpConnectionPortArray**)A_0;
			return lValue;
		}

		/// <summary>
		/// Pwp counterpart of DwpPortsPtrDestroy: skips an empty holder and does not clear the
		/// stored pointer afterwards.
		/// </summary>
		internal static unsafe void PwpPortsPtrDestroy(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{

			if (*(long*)A_0 != 0L)
			{
				Module1.PwpDeleterInvoke(Module1.PwpPairGetFirst((pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>*)A_0), *(CMrvPwpConnectionPortArray**)A_0);

			}
		}
		internal static unsafe default_delete<CMrvPwpConnectionPortArray>* PwpPairGetFirst(pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* A_0)
		{
			default_delete<CMrvPwpConnectionPortArray>* lValue = (default_delete<CMrvPwpConnectionPortArray>*)A_0;
			return lValue;
		}

		/// <summary>
		/// Calls DestroyPwpPortArray with flag 1 for a non-null pointer, so the array is torn down
		/// and its memory freed.
		/// </summary>
		internal static unsafe void PwpDeleterInvoke(default_delete<CMrvPwpConnectionPortArray>* A_0, CMrvPwpConnectionPortArray* _Ptr)
		{
			CMrvPwpConnectionPortArray* local_ptr = _Ptr;

			void* local_void;
			if (local_ptr != null)
				local_void = Module1.DestroyPwpPortArray((CMrvPwpConnectionPortArray*)local_ptr, 1);
			else
				local_void = (void*)0;
		}

		/// <summary>
		/// Runs bbsb, then deletes only when bit 0 of A_1 is set.
		/// </summary>
		internal static unsafe void* DestroyPwpPortArray(CMrvPwpConnectionPortArray* A_0, uint A_1)
		{
			CMrvPwpConnectionPortArray* pwpConnectionPortArray1 = A_0;
			Module1.bbsb(pwpConnectionPortArray1);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)pwpConnectionPortArray1, 28);
			}
			void* voidPointer = (void*)pwpConnectionPortArray1;
			return voidPointer;
		}

		/// <summary>
		/// Starts the holder out empty by zeroing its stored pointer through PwpPairConstructEmpty.
		/// </summary>
		internal static unsafe unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* PwpPortsPtrConstruct(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{
			unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* local_ptr = A_0;
			_Zero_then_variadic_args_t local_args = default(_Zero_then_variadic_args_t);
			Module1.PwpPairConstructEmpty((pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>*)local_ptr, local_args);
			return local_ptr;
		}

		/// <summary>
		/// Only the azkr call can change state here; the two deleter lookups after it return
		/// addresses that go unused, and A_0 is returned so assignments can be chained.
		/// </summary>
		internal static unsafe unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* PwpPortsPtrMoveAssign(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0, unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* _Right)
		{
			Module1.azkr((unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>*)A_0, (unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>*)Module1.azks((unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>*)_Right));
			Module1.ForwardPwpDeleter(Module1.PwpPairGetFirst((pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>*)_Right));
			Module1.PwpPairGetFirst((pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>*)A_0);
			unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* unique_ptrPointer1 = A_0;
			return unique_ptrPointer1;
		}

		internal static unsafe default_delete<CMrvPwpConnectionPortArray>* PwpPortsGetDeleter(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{
			default_delete<CMrvPwpConnectionPortArray>* local_delete = Module1.PwpPairGetFirst((pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>*)A_0);
			return local_delete;
		}

		internal static unsafe default_delete<CMrvPwpConnectionPortArray>* ForwardPwpDeleter(default_delete<CMrvPwpConnectionPortArray>* _Arg)
		{
			default_delete<CMrvPwpConnectionPortArray>* local_delete = _Arg;
			return local_delete;
		}

		internal static unsafe pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* PwpPairConstruct(pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* A_0, _One_then_variadic_args_t A_1, default_delete<CMrvPwpConnectionPortArray>* _Val1, CMrvPwpConnectionPortArray** A_3)
		{
			pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* pair1 = A_0;
			Module1.ForwardPwpDeleter(_Val1);
			*(long*)pair1 = *(long*)Module1.ForwardPwpPointer(A_3);
			return pair1;
		}

		/// <summary>
		/// Writes zero into the first eight bytes, which PwpPortsHasValue then reports as false.
		/// </summary>
		internal static unsafe pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* PwpPairConstructEmpty(pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* A_0, _Zero_then_variadic_args_t A_1)
		{
			pair<default_delete<CMrvPwpConnectionPortArray>, CMrvPwpConnectionPortArray*>* pair1 = A_0;
			*(long*)pair1 = (long)0;
			return pair1;
		}

		/// <summary>
		/// Same swap as DwpExchange, but the new value is read as a typed pointer.
		/// </summary>
		internal static unsafe CMrvPwpConnectionPortArray* PwpExchange(CMrvPwpConnectionPortArray** _Val, CMrvPwpConnectionPortArray** _New_val)
		{
			CMrvPwpConnectionPortArray* pwpConnectionPortArrayPointer1;
			CMrvPwpConnectionPortArray* pwpConnectionPortArrayPointer2 = *_Val;
			*_Val = *_New_val;
			pwpConnectionPortArrayPointer1 = pwpConnectionPortArrayPointer2;
			return pwpConnectionPortArrayPointer1;
		}

		/// <summary>
		/// Same swap, but the new value is read through a void** and cast.
		/// </summary>
		internal static unsafe CMrvPwpConnectionPortArray* PwpExchangeUntyped(CMrvPwpConnectionPortArray** _Val, void** _New_val)
		{
			CMrvPwpConnectionPortArray* pwpConnectionPortArrayPointer1;
			CMrvPwpConnectionPortArray* pwpConnectionPortArrayPointer2 = *_Val;
			*_Val = (CMrvPwpConnectionPortArray*)*_New_val;
			pwpConnectionPortArrayPointer1 = pwpConnectionPortArrayPointer2;
			return pwpConnectionPortArrayPointer1;
		}

		internal static unsafe CMrvPwpConnectionPortArray** ForwardPwpPointer(CMrvPwpConnectionPortArray** _Arg)
		{
			CMrvPwpConnectionPortArray** pwpConnectionPortArrayPointerPointer1 = _Arg;
			return pwpConnectionPortArrayPointerPointer1;
		}

		/// <summary>
		/// Same teardown pattern, using bbgz.
		/// </summary>
		internal static unsafe void* DestroyProjectQb(CMrvProjectQb* A_0, uint A_1)
		{
			CMrvProjectQb* _moduleinit = A_0;
			Module1.bbgz(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 9);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcsj.
		/// </summary>
		internal static unsafe void* DestroyPipeBalancingOptions(CMrvPipeBalancingOptions* A_0, uint A_1)
		{
			CMrvPipeBalancingOptions* _moduleinit = A_0;
			Module1.bcsj(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 80);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcvk.
		/// </summary>
		internal static unsafe void* DestroyWaterSizingOptions(CMrvWaterSizingOptions* A_0, uint A_1)
		{
			CMrvWaterSizingOptions* _moduleinit = A_0;
			Module1.bcvk(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 176);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcvj.
		/// </summary>
		internal static unsafe void* DestroyPipeSizingOptions(CMrvPipeSizingOptions* A_0, uint A_1)
		{
			CMrvPipeSizingOptions* _moduleinit = A_0;
			Module1.bcvj(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 56);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bcvl.
		/// </summary>
		internal static unsafe void* DestroyWaterBalancingOptions(CMrvWaterBalancingOptions* A_0, uint A_1)
		{
			CMrvWaterBalancingOptions* _moduleinit = A_0;
			Module1.bcvl(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 0x88);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// True exactly when the stored pointer is non-zero; U1 marshals the result as a single
		/// byte.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool PwpPortsHasValue(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{
			byte num;
			if (*(long*)A_0 != 0L)
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			bool flag = num != 0;
			return flag;
		}

		/// <summary>
		/// Returns the stored pointer for member access; it may be null, so check PwpPortsHasValue
		/// first.
		/// </summary>
		internal static unsafe CMrvPwpConnectionPortArray* PwpPortsArrow(unique_ptr<CMrvPwpConnectionPortArray, default_delete<CMrvPwpConnectionPortArray>>* A_0)
		{
			CMrvPwpConnectionPortArray* cMrvPwpConnectionPortArrayPointer1 = *(CMrvPwpConnectionPortArray**)A_0;
			return cMrvPwpConnectionPortArrayPointer1;
		}

		/// <summary>
		/// Same teardown pattern, using bdbv.
		/// </summary>
		internal static unsafe void* DestroyVariableData(CMrvVariableData* A_0, uint A_1)
		{
			CMrvVariableData* _moduleinit = A_0;
			Module1.bdbv(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 72);
			}
			void* voidPointer = (void*)_moduleinit;
			return voidPointer;
		}

		/// <summary>
		/// One foot is 304.8 mm, so 2 ft gives 609.6 mm; this is the same factor used by
		/// FeetToMillimeters.
		/// </summary>
		internal static double ConvertFeetToMillimeters(double value)
		{
			double num0 = value * 304.8;
			return num0;
		}

		/// <summary>
		/// Scales each coordinate on its own; since every component is a length, the XYZ is treated
		/// as a point.
		/// </summary>
		internal static XYZ ConvertFeetToMillimeters(XYZ value)
		{
			var num = new XYZ(ConvertFeetToMillimeters(value.X), ConvertFeetToMillimeters(value.Y), ConvertFeetToMillimeters(value.Z));
			var xyz = num;
			return xyz;
		}
		/// <summary>
		/// Multiplies by 180/π, so π gives 180.
		/// </summary>
		internal static double RadiansToDegrees(double value)
		{
			double num = 57.29577951308232 * value;
			return num;
		}

		/// <summary>
		/// Multiplies by π/180, so 90 gives about 1.5708.
		/// </summary>
		internal static double DegreesToRadians(double value)
		{
			double num = value * 0.017453292519943295;
			return num;
		}
		/// <summary>
		/// Same teardown pattern, using bdcz.
		/// </summary>
		internal static unsafe void* DestroyAdditionalPropArray(CMrvAdditionalPropArray* A_0, uint A_1)
		{
			CMrvAdditionalPropArray* _moduleinit = A_0;
			Module1.bdcz(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 24);
			}
			void* local_void = (void*)_moduleinit;
			return local_void;
		}

		/// <summary>
		/// Same teardown pattern, using bdcy.
		/// </summary>
		internal static unsafe void* DestroyPropertyArray(MrvProperty.CMrvPropertyArray* A_0, uint A_1)
		{
			MrvProperty.CMrvPropertyArray* _moduleinit = A_0;
			Module1.bdcy(_moduleinit);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)_moduleinit, 24);
			}
			void* local_void = (void*)_moduleinit;
			return local_void;
		}

		/// <summary>
		/// Same teardown pattern, using bbny.
		/// </summary>
		internal static unsafe void* DestroyRoutePartSpacing(CRoutePartSpacing* A_0, uint A_1)
		{
			CRoutePartSpacing* routePartSpacingPointer1 = A_0;
			Module1.bbny(routePartSpacingPointer1);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)routePartSpacingPointer1, 282);
			}
			void* voidPointer = (void*)routePartSpacingPointer1;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bdfq.
		/// </summary>
		internal static unsafe void* DestroyConnectionHostArray(CConnectionHostArray* A_0, uint A_1)
		{
			CConnectionHostArray* hostArrayPointer1 = A_0;
			Module1.bdfq(hostArrayPointer1);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)hostArrayPointer1, 72);
			}
			void* voidPointer = (void*)hostArrayPointer1;
			return voidPointer;
		}

		/// <summary>
		/// Same teardown pattern, using bdfp.
		/// </summary>
		internal static unsafe void* DestroyRoutePartSpacingArray(CRoutePartSpacingArray* A_0, uint A_1)
		{
			CRoutePartSpacingArray* partSpacingArrayPointer1 = A_0;
			Module1.bdfp(partSpacingArrayPointer1);
			if ((A_1 & 1) != 0)
			{
				Module1.delete((void*)partSpacingArrayPointer1, 24);
			}
			void* voidPointer = (void*)partSpacingArrayPointer1;
			return voidPointer;
		}

		/// <summary>
		/// Same factor as DegreesToRadians and ToRadians.
		/// </summary>
		internal static double DegToRad(double a)
		{
			
			double num = 0.017453292519943295 * a;
			return num;
		}

		/// <summary>
		/// Copies every element into a new managed string, so the list stays valid after the native
		/// array is released.
		/// </summary>
		internal static unsafe List<string> ToStringList(CWszArray* arr)
		{
			int i;
			List<string> stringList = null;
			List<string> strs = new List<string>();
			stringList = strs;
			// bbkg is evaluated again on every pass, and the index runs from 0 up to that count
			// minus one.
			for (i = 0; i < Module1.bbkg(arr); i = i + 1)
			{
				stringList.Add(new string(Module1.bbke(arr, i)));
			}
			List<string> strs1 = stringList;
			return strs1;
		}

		/// <summary>
		/// Renders each classification as "(category,partClassId)" using numeric enum values,
		/// separated by ", "; a null or empty list gives "".
		/// </summary>
		internal static string FormatList(List<CRevProductClassification> pcs)
		{
			StringBuilder stringBuilder = null;
			if (pcs == null || pcs.Count <= 0)
			{
				return string.Empty;
			}
			stringBuilder = new StringBuilder();

			// iterate classifications
			foreach (CRevProductClassification revProductClassification in pcs)
			{
				// Every item appends at least one character, so a non-empty builder reliably means
				// a separator is needed; e.g. two items give "(3,7), (null)".
				if (stringBuilder.Length > 0)
					stringBuilder.Append(", ");

				if (revProductClassification == null)
				{
					stringBuilder.Append("(null)");
				}
				else
				{
					stringBuilder.Append("(");
					stringBuilder.Append((int) revProductClassification.category);
					stringBuilder.Append(",");
					stringBuilder.Append((int) revProductClassification.partClassId);
					stringBuilder.Append(")");
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Joins the numeric category values with single spaces, e.g. two categories give "a b"
		/// with each one as its int value; a null or empty list gives "".
		/// </summary>
		internal static string FormatList(List<BuiltInCategory> cats)
		{
			StringBuilder stringBuilder = null;
			if (cats == null || cats.Count <= 0)
			{
				return string.Empty;
			}
			stringBuilder = new StringBuilder();
			foreach (BuiltInCategory builtInCategory in cats)
			{
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(" ");
				}
				stringBuilder.Append((int)builtInCategory);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Joins the ids with ", ", e.g. {5, 9, 12} gives "5, 9, 12"; a null or empty collection
		/// gives "".
		/// </summary>
		internal static string FormatIds(ICollection<int> coll)
		{
			StringBuilder stringBuilder = null;
			IEnumerator<int> enumerator = null;
			if (coll == null || coll.Count <= 0)
			{
				return string.Empty;
			}
			stringBuilder = null;
			try
			{
				enumerator = coll.GetEnumerator();
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					if (stringBuilder == null)
					{
						// A single-item collection returns the number directly, without creating a
						// builder.
						if (coll.Count == 1)
						{
							return current.ToString();
						}
						stringBuilder = new StringBuilder();
					}
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(", ");
					}
					int num = current;
					stringBuilder.Append(num.ToString());
				}
			}
			finally
			{
				IEnumerator<int> enumerator1 = enumerator;
				if (enumerator1 != null)
				{
					enumerator1.Dispose();
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Feet to millimetres, e.g. 0.5 ft gives 152.4 mm.
		/// </summary>
		internal static double FeetToMillimeters(double value)
		{
			double num0 = value * 304.8;
			return num0;
		}

		/// <summary>
		/// Inverse of FeetToMillimeters: 304.8 mm gives 1 ft.
		/// </summary>
		internal static double MillimetersToFeet(double value)
		{
			double num0 = value / 304.8;
			return num0;
		}

		internal static XYZ FeetToMillimeters(XYZ value)
		{
			var num = new XYZ(FeetToMillimeters(value.X), FeetToMillimeters(value.Y), FeetToMillimeters(value.Z));
			var xyz = num;
			return xyz;
		}

		internal static XYZ MillimetersToFeet(XYZ value)
		{
			var num = new XYZ(MillimetersToFeet(value.X), MillimetersToFeet(value.Y), MillimetersToFeet(value.Z));
			var xyz = num;
			return xyz;
		}

		/// <summary>
		/// Converts both corners; the result stays a valid box because scaling by a positive factor
		/// keeps min below max.
		/// </summary>
		internal static BoundingBox FeetToMillimeters(BoundingBox value)
		{
			var num = new BoundingBox(new XYZ(FeetToMillimeters(value.MinX), FeetToMillimeters(value.MinY), FeetToMillimeters(value.MinZ)), new XYZ(FeetToMillimeters(value.MaxX), FeetToMillimeters(value.MaxY), FeetToMillimeters(value.MaxZ)));
			var  boundingBox = num;
			return boundingBox;
		}

		/// <summary>
		/// Only the origin is scaled; the X, Y and Z axes are passed through unchanged.
		/// </summary>
		internal static CCoordinateSystem MillimetersToFeet(CCoordinateSystem value)
		{
			var num = new CCoordinateSystem(MillimetersToFeet(value.origin), value.X, value.Y, value.Z);
			var cCoordinateSystem = num;
			return cCoordinateSystem;
		}

		/// <summary>
		/// The factor is 304.8 cubed, so 1 ft³ gives 28,316,846.592 mm³.
		/// </summary>
		internal static double CubicFeetToCubicMillimeters(double value)
		{
			double num = value * 2.8316846592000004E+07;
			return num;
		}

		/// <summary>
		/// Goes through cubic millimetres and then divides by 10^9: 1 ft³ gives about 0.0283 m³.
		/// </summary>
		internal static double CubicFeetToCubicMeters(double value)
		{
			double num = CubicFeetToCubicMillimeters(value) / 1000000000;
			return num;
		}

		internal static double CubicMillimetersToCubicFeet(double value)
		{
			double num = value / 2.8316846592000004E+07;
			return num;
		}

		/// <summary>
		/// Same factor as RadiansToDegrees.
		/// </summary>
		internal static double ToDegrees(double value)
		{
			double num = 57.29577951308232 * value;
			return num;
		}

		internal static double ToRadians(double value)
		{
			double num = value * 0.017453292519943295;
			return num;
		}

		/// <summary>
		/// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		internal static int RoundToInt(double value)
		{
			int lValue = (int)System.Math.Round(value);
			return( lValue);
		}
		/// <summary>
		/// Rounds up only when the fractional part is at least 0.01, so 3.02 gives 4 and 3.005
		/// gives 3; in floating point 3.01 - 3 comes out just under 0.01, so 3.01 gives 3.
		/// </summary>
		internal static double CeilingWithTolerance(double value)
		{
			double num;
			// Measured from Floor, the fractional part is never negative: -2.995 has a fraction of
			// 0.005 and gives -3.
			if (value - System.Math.Floor(value) >= 0.01)
			{
				num = System.Math.Ceiling(value);
			}
			else
			{
				num = System.Math.Floor(value);
			}
			double num0 = num;
			return num0;
		}

		/// <summary>
		/// Rejects null vectors and vectors for which IsZeroLength returns true; the parallel test
		/// and both direction helpers rely on this check.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsValidVector(XYZ vec)
		{
			bool flag;
			if (vec == null)
			{
				flag = false;
			}
			else if (vec.IsZeroLength())
			{
				flag = false;
			}
			else
			{
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// Treats opposite directions as parallel; invalid or zero vectors always give false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool AreParallel(XYZ vec1, XYZ vec2, double tolerance_rad)
		{
			double num;
			if (!IsValidVector(vec1) || !IsValidVector(vec2))
			{
				return false;
			}
			// When the dot product is negative, vec2 is flipped so the angle tested lies between 0
			// and π/2, e.g. (1,0,0) against (-1,0,0) gives an angle of 0 and true.
			if (vec1.DotProduct(vec2) >= 0)
			{
				num = vec1.AngleTo(vec2);
			}
			else
			{
				num = vec1.AngleTo(vec2.Negate());
			}
			double num1 = num;
			if (num1 <= tolerance_rad)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Uses a fixed tolerance of 0.001 degrees, about 1.75e-5 radians.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool AreParallel(XYZ vec1, XYZ vec2)
		{
			bool flag = Module1.AreParallel(vec1, vec2, Module1.ToRadians(0.001));
			return flag;
		}
		/// <summary>
		/// Returns the element's point location in millimetres, or null when the element, its
		/// Location, a LocationPoint or its Point is missing.
		/// </summary>
		internal static XYZ GetLocationPoint(Element elem)
		{
			XYZ xYZ;
			XYZ xYZ1;
			LocationPoint locationPoint;
			Location location = null;
			locationPoint = null;
			xYZ1 = null;
			if (elem == null)
			{
				return null;
			}
			location = elem.Location;
			if (location == null)
			{
				return null;
			}
			locationPoint = location as LocationPoint;
			if (locationPoint == null)
			{
				return null;
			}
			xYZ1 = locationPoint.Point;
			if (xYZ1 == null)
			{
				return null;
			}
			xYZ = Module1.FeetToMillimeters(xYZ1);
			return xYZ;
		}

		/// <summary>
		/// Returns the start of the element's location curve (end index 0) in millimetres, or null
		/// at the first missing piece.
		/// </summary>
		internal static XYZ GetCurveStartPoint(CRevElement elem)
		{
			XYZ value;
			XYZ value1;
			Curve curve;
			LocationCurve locationCurve = null;
			curve = null;
			value1 = null;
			if (elem == null || elem.element == null)
			{
				return null;
			}
			locationCurve = elem.element.Location as LocationCurve;
			if (locationCurve == null)
			{
				return null;
			}
			curve = locationCurve.Curve;
			if (curve == null)
			{
				return null;
			}
			value1 = curve.GetEndPoint(0);
			if (value1 == null)
			{
				return null;
			}
			value = Module1.FeetToMillimeters(value1);
			return value;
		}

		/// <summary>
		/// Returns the unit vector from end 0 to end 1 of the location curve; for a curved location
		/// this is the chord direction, not a tangent. It is a direction, so no millimetre
		/// conversion is applied.
		/// </summary>
		internal static XYZ GetCurveDirection(CRevElement elem)
		{
			XYZ value;
			Curve curve;
			XYZ xYZ;
			XYZ xYZ1;
			LocationCurve locationCurve = null;
			curve = null;
			value = null;
			xYZ1 = null;
			xYZ = null;
			if (elem == null || elem.element == null)
			{
				return null;
			}
			locationCurve = elem.element.Location as LocationCurve;
			if (locationCurve == null)
			{
				return null;
			}
			curve = locationCurve.Curve;
			if (curve == null)
			{
				return null;
			}
			value = curve.GetEndPoint(0);
			xYZ1 = curve.GetEndPoint(1);
			if (value == null || xYZ1 == null)
			{
				return null;
			}
			// A curve whose ends coincide gives a zero vector and is rejected by IsValidVector
			// instead of being normalised.
			xYZ = xYZ1 - value;
			if (!Module1.IsValidVector(xYZ))
			{
				return null;
			}
			return xYZ.Normalize();
		}

		/// <summary>
		/// Gives a unit direction taken from the element's first non-electrical end connector, or
		/// null if anything along the way is missing.
		/// </summary>
		internal static XYZ GetConnectorDirection(CRevElement elem)
		{
			XYZ xYZ;
			XYZ value;
			XYZ xYZ1;
			Transform coordinateSystem = null;
			coordinateSystem = null;
			xYZ1 = null;
			value = null;
			if (elem == null || elem.element == null)
			{
				return null;
			}
			// Only elements with exactly two non-electrical end connectors qualify; any other
			// count gives null.
			if (elem.endConnectorsNonElectrical.size != 2)
			{
				return null;
			}
			Connector item = elem.endConnectorsNonElectrical.op_Subscript(0);
			if (item == null)
			{
				return null;
			}
			coordinateSystem = item.CoordinateSystem;
			if (coordinateSystem == null)
			{
				return null;
			}
			xYZ1 = coordinateSystem.BasisZ;
			if (xYZ1 == null)
			{
				return null;
			}
			// The negated BasisZ of the connector's coordinate system is used as the direction.
			value = xYZ1.Negate().Normalize();
			if (!Module1.IsValidVector(value))
			{
				return null;
			}
			xYZ = value;
			return xYZ;
		}

		/// <summary>
		/// Returns the projected point on the face, or null when Project gives no result; no unit
		/// conversion is made, so the point must use the face's own units, and a null face would
		/// throw.
		/// </summary>
		internal static XYZ ProjectOntoFace(XYZ point, Face face)
		{
			IntersectionResult intersectionResult = null;
			intersectionResult = face.Project(point);
			XYZ lValue;
			if (intersectionResult == null || intersectionResult.XYZPoint == null)
			{
				lValue = null;
			}
			else
			{
				lValue = intersectionResult.XYZPoint;
			}
			return lValue;
		}

		/// <summary>
		/// faceExclude is passed to azmr as a one-element list, or as null when no face is to be
		/// excluded.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IntersectsFaces(XYZ linePt1_ft, XYZ linePt2_ft, List<Face> faces, Face faceExclude)
		{
			List<Face> faces1 = null;
			faces1 = null;
			if (faceExclude != null)
			{
				faces1 = new List<Face>();
				faces1.Add(faceExclude);
			}

			bool flag = azmr(linePt1_ft, linePt2_ft, faces, faces1);
			return flag;
		}

		/// <summary>
		/// Returns the first group found: the first planar face that has a parallel partner,
		/// followed by every later planar face parallel to it; nothing is returned for null input,
		/// fewer than two faces, or no parallel pair.
		/// </summary>
		internal static List<PlanarFace> FindParallelPlanarFaces(List<Face> faces)
		{
			List<PlanarFace> planarFaces = null;
			int i;
			int i1;
			PlanarFace item;
			PlanarFace planarFace = null;
			item = null;
			planarFaces = new List<PlanarFace>();
			if (faces == null)
			{
				return planarFaces;
			}
			// The outer index stops one short of the end because each face is only compared with
			// the faces after it; non-planar faces are skipped on both sides.
			for (i = 0; i < faces.Count - 1; i = i + 1)
			{
				planarFace = faces[i] as PlanarFace;
				if (planarFace == null)
				{
					continue; 
				}
				for (i1 = i + 1; i1 < faces.Count; i1 = i1 + 1)
				{
					item = faces[i1] as PlanarFace;
					if (item == null)
					{
						continue; 
					}
					// Parallelism is checked only against face i, so faces A (up), C (down) and D
					// (up) with B (sideways) between them give [A, C, D].
					if (Module1.AreParallel(planarFace.FaceNormal, item.FaceNormal))
					{
						// The reference face is added only once, just before its first partner.
						if (planarFaces.Count == 0)
						{
							planarFaces.Add(planarFace);
						}
						planarFaces.Add(item);
					}
				}
				// Stops after the first face that formed a group, so later groups of parallel
				// faces are never collected.
				if (planarFaces.Count > 0)
				{
					break;
				}
			}
			return planarFaces;
		}
	}
}
