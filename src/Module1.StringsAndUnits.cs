/*
 * Pointer-level helpers handle wide-char strings, raw buffers and single-owner pointers, next to
 * unit conversions between Revit's internal feet and millimetres, angle conversions and geometry
 * checks on vectors, connectors and faces. Many helpers return their argument unchanged or recast
 * a pointer to another struct type at the same address, so a wrapped value is always read from the
 * start of its container. Each owned pointer follows one pattern: a null check on the stored
 * pointer, then a Delete routine that runs a cleanup call and frees a fixed byte count when bit 0
 * of flags is set. The Curve, Assembly, Face and Point conversion groups use the same 304.8
 * factor, so their results agree.
 */
using Autodesk.Revit.DB;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MrvBOM;
using Welvidor;
using Welvidor.BelviLix;

internal partial class Module1
{
	internal unsafe static std.rn* AssignString(std.rn* target, std.rn* _Right)
	{
		return ayvh(target, _Right);
	}

	internal unsafe static std.ro* ConstructAllocator(std.ro* allocator)
	{
		return allocator;
	}

	/// <summary>
	/// Calls ConstructAllocator first, which does nothing but return its argument, and then runs
	/// ayvm on the same address, so the pair and its string value share one pointer.
	/// </summary>
	internal unsafe static std.rq* ConstructStringPair(std.rq* pair, std._Zero_then_variadic_args_t marker)
	{
		ConstructAllocator((std.ro*)pair);
		ayvm((std.rp*)pair);
		return pair;
	}

	internal unsafe static std._Fake_proxy_ptr_impl* ConstructFakeProxy(std._Fake_proxy_ptr_impl* proxy, std._Fake_allocator* allocator, std._Container_base0* container)
	{
		return proxy;
	}

	internal unsafe static void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* proxy)
	{
	}

	internal unsafe static void DestroyStringBuffer(std.rp._Bxty* buffer)
	{
	}

	/// <summary>
	/// Reinterprets the string value as its buffer and forwards it to DestroyStringBuffer, which
	/// has an empty body, so nothing is freed here.
	/// </summary>
	internal unsafe static void DestroyStringVal(std.rp* stringVal)
	{
		DestroyStringBuffer((std.rp._Bxty*)stringVal);
	}

	internal unsafe static void DestroyStringPair(std.rq* pair)
	{
		DestroyStringVal((std.rp*)pair);
	}

	internal unsafe static void DestroyPointer(char** _Obj)
	{
	}

	internal unsafe static void DestroyBufferPointer(std.rp._Bxty* buffer)
	{
		DestroyPointer((char**)buffer);
	}

	/// <summary>
	/// By default the result is the object's own address, so the characters are read in place. When
	/// ayxr reports true, the first eight bytes are read as a char pointer instead, and
	/// UnfancyPointer returns that pointer unchanged.
	/// </summary>
	internal unsafe static char* GetStringPointer(std.rp* stringVal)
	{
		char* result = (char*)stringVal;
		if (ayxr(stringVal))
		{
			result = UnfancyPointer(*(char**)stringVal);
		}
		return result;
	}

	/// <summary>
	/// The count is in chars and is doubled to get bytes. memmove handles overlapping source and
	/// destination, unlike CopyChars, which uses memcpy.
	/// </summary>
	internal unsafe static char* MoveChars(char* _First1, char* _First2, ulong _Count)
	{
		memmove(_First1, _First2, _Count * 2uL);
		return _First1;
	}

	/// <summary>
	/// Returns long.MaxValue as an unsigned value and ignores the allocator.
	/// </summary>
	internal unsafe static ulong GetMaxAllocSize(std.ro* allocator)
	{
		return 9223372036854775807uL;
	}

	internal unsafe static std.ro* GetAllocatorFromPair(std.rq* pair)
	{
		return (std.ro*)pair;
	}

	internal unsafe static std.ro* GetStringAllocator(std.rn* text)
	{
		return GetAllocatorFromPair((std.rq*)text);
	}

	/// <summary>
	/// When both values are equal, _Left is returned, because the strict less-than picks _Right
	/// only when it is larger.
	/// </summary>
	internal unsafe static ulong* MaxOf(ulong* _Left, ulong* _Right)
	{
		return *_Left < *_Right ? _Right : _Left;
	}

	/// <summary>
	/// When both values are equal, _Left is returned, because _Right wins only when it is strictly
	/// smaller.
	/// </summary>
	internal unsafe static ulong* MinOf(ulong* _Left, ulong* _Right)
	{
		return *_Right < *_Left ? _Right : _Left;
	}

	internal static long GetMaxDifference()
	{
		return long.MaxValue;
	}

	internal unsafe static std.ro* GetAllocatorFromPairConst(std.rq* pair)
	{
		return (std.ro*)pair;
	}

	internal unsafe static std.ro* GetStringAllocatorConst(std.rn* text)
	{
		return GetAllocatorFromPairConst((std.rq*)text);
	}

	internal unsafe static void* AllocateSmall(ulong _Bytes)
	{
		return @new(_Bytes);
	}

	/// <summary>
	/// A request for zero bytes returns null without allocating. Requests of 4096 bytes or more go
	/// to aywl, and anything between 1 and 4095 goes through AllocateSmall.
	/// </summary>
	internal unsafe static void* Allocate(ulong _Bytes)
	{
		return _Bytes switch
		{
			0uL => null, 
			>= 4096uL => aywl(_Bytes), 
			_ => AllocateSmall(_Bytes), 
		};
	}

	/// <summary>
	/// Teardown goes from bad_array_new_length to bad_alloc to exception, each step recasting the
	/// pointer to its base type before passing it on.
	/// </summary>
	internal unsafe static void DestroyBadArrayNewLength(std.bad_array_new_length* exception)
	{
		DestroyBadAlloc((std.bad_alloc*)exception);
	}

	internal unsafe static void DestroyBadAlloc(std.bad_alloc* exception)
	{
		aywv((std.exception*)exception);
	}

	/// <summary>
	/// Each char is two bytes, so 10 chars become 20 bytes. Counts above long.MaxValue first go
	/// through aywy, because doubling them would overflow 64 bits.
	/// </summary>
	internal static ulong GetWideByteSize(ulong _Count)
	{
		ulong result;
		if (_Count > 9223372036854775807uL)
		{
			aywy();
		}
		result = _Count * 2;
		return result;
	}

	internal unsafe static char* AllocateChars(std.ro* allocator, ulong _Count)
	{
		return (char*)Allocate(GetWideByteSize(_Count));
	}

	internal unsafe static char* AllocateForCapacity(std.ro* _Al, ulong* _Count)
	{
		return AllocateChars(_Al, *_Count);
	}

	/// <summary>
	/// Raises *_Capacity by one for the allocation and then restores it, so the caller keeps its
	/// original value. A capacity of 15 allocates 16 chars, or 32 bytes. DeallocateForCapacity
	/// frees capacity plus one to match.
	/// </summary>
	internal unsafe static char* AllocateForCapacityPlusOne(std.ro* _Al, ulong* _Capacity)
	{
		*_Capacity = *_Capacity + 1;
		char* result = AllocateForCapacity(_Al, _Capacity);
		*_Capacity = *_Capacity - 1;
		return result;
	}

	internal unsafe static void ClearContainerProxy(std._Container_base0* container)
	{
	}

	/// <summary>
	/// Passes the byte size, count times two, to ayxf, so the count must match the one used when
	/// allocating.
	/// </summary>
	internal unsafe static void DeallocateChars(std.ro* allocator, char* _Ptr, ulong _Count)
	{
		ayxf(_Ptr, _Count * 2uL);
	}

	internal unsafe static void DeallocateForCapacity(std.ro* _Al, char* _Old_ptr, ulong _Capacity)
	{
		DeallocateChars(_Al, _Old_ptr, _Capacity + 1);
	}

	/// <summary>
	/// memcpy assumes the two ranges do not overlap. Use MoveChars when they might.
	/// </summary>
	internal unsafe static char* CopyChars(char* _First1, char* _First2, ulong _Count)
	{
		memcpy(_First1, _First2, _Count * 2uL);
		return _First1;
	}

	internal unsafe static void AssignChar(char* _Left, char* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Placement form: it allocates nothing and returns _Where, so the caller writes into existing
	/// storage.
	/// </summary>
	internal unsafe static void* @new(ulong _Size, void* _Where)
	{
		return _Where;
	}

	internal unsafe static char** AddressOfPointer(char** _Val)
	{
		return _Val;
	}

	internal unsafe static char** ForwardPointer(char** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructPointer(char** _Obj, char** newValue)
	{
		*(long*)@new(8uL, AddressOfPointer(_Obj)) = *(long*)ForwardPointer(newValue);
	}

	internal static ulong ConvertSize(ulong _Len)
	{
		return _Len;
	}

	/// <summary>
	/// wcslen counts chars up to the first zero char, so the terminator is not part of the length.
	/// </summary>
	internal unsafe static ulong GetLength(char* _First)
	{
		return wcslen(_First);
	}

	/// <summary>
	/// The length comes from wcslen, so _Ptr must point to zero-terminated text. ConvertSize
	/// returns the length unchanged.
	/// </summary>
	internal unsafe static std.rn* AssignCString(std.rn* target, char* _Ptr)
	{
		return ayvh(target, _Ptr, ConvertSize(GetLength(_Ptr)));
	}

	internal unsafe static std.rn* AssignString(std.rn* target, char* _Ptr)
	{
		return AssignCString(target, _Ptr);
	}

	internal unsafe static char* UnfancyPointer(char* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Same logic as GetStringPointer: the inline address is used unless ayxr is true, in which
	/// case the stored pointer is used.
	/// </summary>
	internal unsafe static char* GetStringPointerConst(std.rp* stringVal)
	{
		char* result = (char*)stringVal;
		if (ayxr(stringVal))
		{
			result = UnfancyPointer(*(char**)stringVal);
		}
		return result;
	}

	internal unsafe static char* GetCString(std.rn* text)
	{
		return GetStringPointerConst((std.rp*)text);
	}

	/// <summary>
	/// bbfx always runs first. The 72 bytes are freed only when bit 0 of flags is set. The same
	/// pointer is returned in both cases, so with flags 0 the memory stays allocated after cleanup.
	/// </summary>
	internal unsafe static void* DeleteSymbolModel(CMcSymbolModel* model, uint flags)
	{
		bbfx(model);
		if ((flags & 1) != 0)
		{
			delete(model, 72uL);
		}
		return model;
	}

	/// <summary>
	/// Same pattern as DeleteSymbolModel: bbhb runs first, and the 168 bytes are freed only when
	/// flags has bit 0 set.
	/// </summary>
	internal unsafe static void* DeleteProductSearch(CQpdProductSearch* search, uint flags)
	{
		bbhb(search);
		if ((flags & 1) != 0)
		{
			delete(search, 168uL);
		}
		return search;
	}

	/// <summary>
	/// The stored pointer is read from the first eight bytes. An empty holder skips the deleter
	/// entirely.
	/// </summary>
	internal unsafe static void DestroyPortArrayPointer(std.tb* pointer)
	{
		if (*(void**)pointer != null)
		{
			DeletePortArray(GetPortArrayDeleter((std.tp*)pointer), *(CQpdConnectionPortArray**)pointer);
		}
	}

	internal unsafe static std.tq* GetPortArrayDeleter(std.tp* pair)
	{
		return (std.tq*)pair;
	}

	/// <summary>
	/// DeletePortArrayObject is called with flags 1, so the port array is both cleaned up and
	/// freed. A null pointer is ignored.
	/// </summary>
	internal unsafe static void DeletePortArray(std.tq* deleter, CQpdConnectionPortArray* _Ptr)
	{
		CQpdConnectionPortArray* ptr = _Ptr;
		if (ptr != null)
		{
			void* result = DeletePortArrayObject(ptr, 1u);
		}
	}

	/// <summary>
	/// bbgj runs first, and the 28-byte block is freed only when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeletePortArrayObject(CQpdConnectionPortArray* portArray, uint flags)
	{
		bbgj(portArray);
		if ((flags & 1) != 0)
		{
			delete(portArray, 28uL);
		}
		return portArray;
	}

	internal unsafe static std.tq* GetPortArrayDeleterFromPointer(std.tb* pointer)
	{
		return GetPortArrayDeleter((std.tp*)pointer);
	}

	/// <summary>
	/// Stores the given port array pointer in the first slot of the pair. Nothing else is
	/// initialised.
	/// </summary>
	internal unsafe static std.tp* ConstructPortArrayPair(std.tp* pair, std._Zero_then_variadic_args_t marker, CQpdConnectionPortArray** value)
	{
		*(CQpdConnectionPortArray**)pair = *ForwardPortArray(value);
		return pair;
	}

	internal unsafe static std.tq* ForwardPortArrayDeleter(std.tq* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The deleter is passed through but not stored. Only the pointer value is written into the
	/// pair.
	/// </summary>
	internal unsafe static std.tp* ConstructPortArrayPairWithDeleter(std.tp* pair, std._One_then_variadic_args_t marker, std.tq* _Val1, CQpdConnectionPortArray** value)
	{
		ForwardPortArrayDeleter(_Val1);
		*(CQpdConnectionPortArray**)pair = *ForwardPortArrayToPair(value);
		return pair;
	}

	/// <summary>
	/// Returns the old pointer and stores the new one. The caller becomes responsible for the
	/// returned pointer.
	/// </summary>
	internal unsafe static CQpdConnectionPortArray* ExchangePortArray(CQpdConnectionPortArray** _Val, void** _New_val)
	{
		CQpdConnectionPortArray* result = *_Val;
		*_Val = *(CQpdConnectionPortArray**)_New_val;
		return result;
	}

	internal unsafe static CQpdConnectionPortArray** ForwardPortArray(CQpdConnectionPortArray** _Arg)
	{
		return _Arg;
	}

	internal unsafe static CQpdConnectionPortArray** ForwardPortArrayToPair(CQpdConnectionPortArray** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// One foot is exactly 304.8 mm, so 10 ft becomes 3048 mm.
	/// </summary>
	internal static double FeetToMm(double value)
	{
		return value * 304.8;
	}

	internal static double MmToFeet(double value)
	{
		return value / 304.8;
	}

	internal static XYZ FeetToMm(XYZ value)
	{
		return new XYZ(FeetToMm(value.X), FeetToMm(value.Y), FeetToMm(value.Z));
	}

	internal static XYZ MmToFeet(XYZ value)
	{
		return new XYZ(MmToFeet(value.X), MmToFeet(value.Y), MmToFeet(value.Z));
	}

	/// <summary>
	/// The constant is 180 divided by π, so π/2 radians becomes 90 degrees.
	/// </summary>
	internal static double RadToDeg(double value)
	{
		return 57.29577951308232 * value;
	}

	internal static double DegToRad(double value)
	{
		return value * 0.017453292519943295;
	}

	/// <summary>
	/// Both vectors are normalised, and the angle between them is tested to lie within 0.001
	/// degrees of 90. AngleTo gives a value from 0 to π, so direction sign does not matter.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsPerpendicular(XYZ vec1, XYZ vec2)
	{
		XYZ normalized2;
		XYZ normalized1 = (normalized2 = null);
		normalized1 = vec1.Normalize();
		normalized2 = vec2.Normalize();
		if (Math.Abs(RadToDeg(normalized1.AngleTo(normalized2)) - 90.0) <= 0.001)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns target without copying anything from source.
	/// </summary>
	[SpecialName]
	internal unsafe static std.wt* AssignTuple(std.wt* target, std.wt* source)
	{
		return target;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterHasGuid(CIfcExporterObjectRvt* exporter, CWsz* guid)
	{
		return false;
	}

	/// <summary>
	/// Has an empty body, so the spaces argument has no effect.
	/// </summary>
	internal unsafe static void IfcExporterSetSpaces(CIfcExporterObjectRvt* exporter, CWszArray* spaces)
	{
	}

	/// <summary>
	/// r, g and b are never written, so callers see whatever those variables held before the call.
	/// </summary>
	internal unsafe static void IfcExporterGetColor(CIfcExporterObjectRvt* exporter, short* r, short* g, short* b)
	{
	}

	/// <summary>
	/// All IfcExporterFlag helpers ignore the exporter and return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag01(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag02(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag03(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag04(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag05(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag06(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag07(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag08(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag09(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag10(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag11(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag12(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag13(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag14(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag15(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag16(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag17(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfcExporterFlag18(CIfcExporterObjectRvt* exporter)
	{
		return false;
	}

	/// <summary>
	/// Returns 0 whatever the exporter, as IfcExporterDoubleValue does with 0.0.
	/// </summary>
	internal unsafe static int IfcExporterIntValue(CIfcExporterObjectRvt* exporter)
	{
		return 0;
	}

	internal unsafe static double IfcExporterDoubleValue(CIfcExporterObjectRvt* exporter)
	{
		return 0.0;
	}

	internal static double mm_to_feet(double value)
	{
		return value / 304.8;
	}

	internal static double mm_to_meters(double value)
	{
		return value / 1000.0;
	}

	internal static double meters_to_mm(double value)
	{
		return value * 1000.0;
	}

	/// <summary>
	/// Goes through millimetres: 1 m becomes 1000 mm, then about 3.2808 ft after dividing by 304.8.
	/// </summary>
	internal static double meters_to_feet(double value)
	{
		return mm_to_feet(meters_to_mm(value));
	}

	/// <summary>
	/// bbkb runs first, and the 24 bytes are freed only when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteSystemArray(CSystemArray* systemArray, uint flags)
	{
		bbkb(systemArray);
		if ((flags & 1) != 0)
		{
			delete(systemArray, 24uL);
		}
		return systemArray;
	}

	/// <summary>
	/// True exactly when the stored pointer in the first eight bytes is non-null.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasReportValue(std.vz* pointer)
	{
		byte result;
		if (*(void**)pointer != null)
		{
			result = 1;
			return result != 0;
		}
		result = 0;
		return result != 0;
	}

	internal unsafe static CReportValue* GetReportValue(std.vz* pointer)
	{
		return *(CReportValue**)pointer;
	}

	/// <summary>
	/// Only a non-null stored pointer is handed to azaf, together with the deleter, which sits at
	/// the same address as the holder.
	/// </summary>
	internal unsafe static void DestroyReportValuePointer(std.vz* pointer)
	{
		if (*(void**)pointer != null)
		{
			azaf(GetReportValueDeleter((std.wz*)pointer), *(CReportValue**)pointer);
		}
	}

	/// <summary>
	/// Returns the stored pointer and zeroes the slot, so a later FreeBuffer or GetBuffer on this
	/// holder no longer sees the old buffer.
	/// </summary>
	internal unsafe static sbyte* ReleaseBuffer(msclr.interop.details.wx* buffer)
	{
		sbyte* result = *(sbyte**)buffer;
		*(long*)buffer = 0L;
		return result;
	}

	internal unsafe static sbyte* GetBuffer(msclr.interop.details.wx* buffer)
	{
		return *(sbyte**)buffer;
	}

	internal unsafe static void FreeBuffer(msclr.interop.details.wx* buffer)
	{
		bbej(*(sbyte**)buffer);
	}

	/// <summary>
	/// Stores the result of bbhl in the holder's slot and returns the holder. Any buffer already
	/// there is overwritten, not freed.
	/// </summary>
	internal unsafe static msclr.interop.details.wx* AllocateBuffer(msclr.interop.details.wx* buffer, ulong _size)
	{
		*(sbyte**)buffer = (sbyte*)bbhl(_size);
		return buffer;
	}

	internal unsafe static std.xa* GetReportValueDeleter(std.wz* pair)
	{
		return (std.xa*)pair;
	}

	/// <summary>
	/// Zeroes the stored pointer through ConstructReportValuePair, so HasReportValue is false until
	/// a value is exchanged in.
	/// </summary>
	internal unsafe static std.vz* ConstructReportValuePointer(std.vz* pointer)
	{
		ConstructReportValuePair((std.wz*)pointer, default(std._Zero_then_variadic_args_t));
		return pointer;
	}

	internal unsafe static CReportValue* ExchangeReportValue(CReportValue** _Val, CReportValue** _New_val)
	{
		CReportValue* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	internal unsafe static std.xa* GetReportValueDeleterFromPointer(std.vz* pointer)
	{
		return GetReportValueDeleter((std.wz*)pointer);
	}

	internal unsafe static std.xa* ForwardReportValueDeleter(std.xa* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The deleter argument is forwarded but not stored. Only the report value pointer is copied
	/// into the pair.
	/// </summary>
	internal unsafe static std.wz* ConstructReportValuePairWithDeleter(std.wz* pair, std._One_then_variadic_args_t marker, std.xa* _Val1, CReportValue** value)
	{
		ForwardReportValueDeleter(_Val1);
		*(CReportValue**)pair = *ForwardReportValue(value);
		return pair;
	}

	internal unsafe static std.wz* ConstructReportValuePair(std.wz* pair, std._Zero_then_variadic_args_t marker)
	{
		*(long*)pair = 0L;
		return pair;
	}

	/// <summary>
	/// Same swap as ExchangeReportValue, but the new value is read through a void pointer.
	/// </summary>
	internal unsafe static CReportValue* ExchangeReportValueRaw(CReportValue** _Val, void** _New_val)
	{
		CReportValue* result = *_Val;
		*_Val = *(CReportValue**)_New_val;
		return result;
	}

	internal unsafe static CReportValue** ForwardReportValue(CReportValue** _Arg)
	{
		return _Arg;
	}

	internal static double CurveFeetToMm(double value)
	{
		return value * 304.8;
	}

	internal static double CurveMmToFeet(double value)
	{
		return value / 304.8;
	}

	internal static XYZ CurveFeetToMm(XYZ value)
	{
		return new XYZ(CurveFeetToMm(value.X), CurveFeetToMm(value.Y), CurveFeetToMm(value.Z));
	}

	internal static XYZ CurveMmToFeet(XYZ value)
	{
		return new XYZ(CurveMmToFeet(value.X), CurveMmToFeet(value.Y), CurveMmToFeet(value.Z));
	}

	internal static double CurveRadToDeg(double value)
	{
		return 57.29577951308232 * value;
	}

	/// <summary>
	/// Normalised vectors count as parallel when they point the same way or exactly opposite,
	/// within IsAlmostEqualTo's tolerance. For example, (1,0,0) and (-3,0,0) are parallel.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsParallel(XYZ vec1, XYZ vec2)
	{
		XYZ normalized2;
		XYZ normalized1 = (normalized2 = null);
		normalized1 = vec1.Normalize();
		normalized2 = vec2.Normalize();
		if (!normalized1.IsAlmostEqualTo(normalized2) && !normalized1.IsAlmostEqualTo(normalized2.Negate()))
		{
			return false;
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CurveIsPerpendicular(XYZ vec1, XYZ vec2)
	{
		XYZ normalized2;
		XYZ normalized1 = (normalized2 = null);
		normalized1 = vec1.Normalize();
		normalized2 = vec2.Normalize();
		if (Math.Abs(CurveRadToDeg(normalized1.AngleTo(normalized2)) - 90.0) <= 0.001)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the element's non-electrical end connector set. Curve helpers below require this set
	/// to hold exactly two connectors.
	/// </summary>
	internal static CRevConnectorSet GetEndConnectors(CRevElement elem)
	{
		return elem.endConnectorsNonElectrical;
	}

	/// <summary>
	/// A null element gives a null position. Only the location point is converted to millimetres.
	/// Direction and normal are passed through unchanged.
	/// </summary>
	internal static CPosition GetElementPosition(CRevElement elem)
	{
		CPosition position;
		if (elem == null)
		{
			position = null;
		}
		else
		{
			position = new CPosition(CurveFeetToMm(elem.locationPoint), elem.direction, elem.normal);
		}
		return position;
	}

	/// <summary>
	/// Throws for a null element or when there are not exactly two end connectors. The length is
	/// the straight distance between the two connector origins in mm, so two origins 1 ft apart
	/// give 304.8.
	/// </summary>
	internal static double GetCurveLength(CRevElement elem)
	{
		if (elem == null)
		{
			throw new ArgumentException("elem is null");
		}
		if (GetEndConnectors(elem).size != 2)
		{
			throw new ArgumentException("endConnectors is not 2");
		}
		double result = CurveFeetToMm(GetEndConnectors(elem).op_Subscript(0).Origin.DistanceTo(GetEndConnectors(elem).op_Subscript(1).Origin));
		return result;
	}

	/// <summary>
	/// Each failed check returns null: a null curve or connector, a count other than two end
	/// connectors, or a connector not owned by this curve.
	/// </summary>
	internal static XYZ GetDirectionToConnector(CRevElement curve, CRevConnector connTo)
	{
		XYZ direction = null;
		XYZ result;
		if (curve == null)
		{
			result = null;
		}
		else if (connTo == null)
		{
			result = null;
		}
		else if (GetEndConnectors(curve).size != 2)
		{
			result = null;
		}
		else if (connTo.ownerId64 != curve.Id64)
		{
			result = null;
		}
		else
		{
			// The connector that farthestConnector returns for connTo's origin is the other end.
			// The direction runs from it toward connTo and is normalised.
			CRevConnector farthestConnector = GetEndConnectors(curve).farthestConnector(connTo.connector.Origin);
			if (farthestConnector == null)
			{
				result = null;
			}
			else
			{
				direction = (connTo.connector.Origin - farthestConnector.connector.Origin).Normalize();
				// A zero-length result, such as coincident origins, gives null instead of a
				// vector.
				result = ((!direction.IsZeroLength()) ? direction : null);
			}
		}
		return result;
	}

	internal static double AssemblyFeetToMm(double value)
	{
		return value * 304.8;
	}

	internal static XYZ AssemblyFeetToMm(XYZ value)
	{
		return new XYZ(AssemblyFeetToMm(value.X), AssemblyFeetToMm(value.Y), AssemblyFeetToMm(value.Z));
	}

	internal static double AssemblyRadToDeg(double value)
	{
		return 57.29577951308232 * value;
	}

	/// <summary>
	/// The factor is 0.3048 squared, or 0.09290304, so 100 sq ft becomes about 9.29 m².
	/// </summary>
	internal static double SquareFeetToSquareMeters(double value)
	{
		return value * 0.3048 * 0.3048;
	}

	internal static CPosition GetAssemblyAwarePosition(CRevElement elem)
	{
		CRevAssemblyInstance revAssembly = null;
		AssemblyInstance assemblyInstance = null;
		CPosition result;
		if (elem == null)
		{
			result = null;
		}
		else
		{
			// Elements in category -2000267 whose element is an AssemblyInstance use
			// CRevAssemblyInstance's location_mm, direction and normal. The location is not
			// converted here.
			if (elem.category64 == -2000267L)
			{
				assemblyInstance = elem.element as AssemblyInstance;
				if (assemblyInstance != null)
				{
					revAssembly = new CRevAssemblyInstance(assemblyInstance);
					return new CPosition(revAssembly.location_mm, revAssembly.direction, revAssembly.normal);
				}
			}
			// All other elements, including a category match that is not an AssemblyInstance, use
			// the location point converted from feet to millimetres.
			result = new CPosition(AssemblyFeetToMm(elem.locationPoint), elem.direction, elem.normal);
		}
		return result;
	}

	internal static double FaceFeetToMm(double value)
	{
		return value * 304.8;
	}

	internal static XYZ FaceFeetToMm(XYZ value)
	{
		return new XYZ(FaceFeetToMm(value.X), FaceFeetToMm(value.Y), FaceFeetToMm(value.Z));
	}

	internal static double FaceRadToDeg(double value)
	{
		return 57.29577951308232 * value;
	}

	/// <summary>
	/// True only when the face, its origin, its normal and its X and Y vectors are all present, and
	/// the normal and both vectors are nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsValidPlanarFace(PlanarFace face)
	{
		bool result;
		if (face == null)
		{
			result = false;
		}
		else if (face.Origin == null)
		{
			result = false;
		}
		else if (face.FaceNormal == null || face.FaceNormal.IsZeroLength())
		{
			result = false;
		}
		else if (face.XVector == null || face.XVector.IsZeroLength())
		{
			result = false;
		}
		else
		{
			if (face.YVector != null)
			{
				result = ((!face.YVector.IsZeroLength()) ? true : false);
				return result;
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Returns the UV parameters of the projection. A null point, a null face or a null projection
	/// result gives null.
	/// </summary>
	internal static UV ProjectPointOnFace(XYZ point_ft, Face face)
	{
		UV result;
		if (point_ft == null)
		{
			result = null;
		}
		else if (face == null)
		{
			result = null;
		}
		else
		{
			IntersectionResult intersectionResult = face.Project(point_ft);
			if (intersectionResult == null)
			{
				result = null;
			}
			else
			{
				result = intersectionResult.UVPoint;
			}
		}
		return result;
	}

	/// <summary>
	/// Indices skip zero: stepping across zero adds one extra unit. For example, idx -2 with step 3
	/// gives 1, then becomes 2, which is three steps: -1, 1, 2. idx 2 with step -2 gives 0, which
	/// becomes -1.
	/// </summary>
	internal static int StepIndex(int idx, int step)
	{
		if (idx == 0)
		{
			throw new ArgumentException("idx is zero");
		}
		int result;
		int original = idx;
		result = idx + step;
		if (original < 0 && result >= 0)
		{
			result++;
		}
		else if (original > 0 && result <= 0)
		{
			result--;
		}
		return result;
	}

	/// <summary>
	/// Positive cells are on step when cellMin minus one is divisible by cellStep. For example,
	/// cellMin 5 with step 3 gives an offset of 2 and returns 7, and cellMin 4 returns 4.
	/// </summary>
	internal static int FirstCellOnStep(int cellMin, int cellStep)
	{
		int result = 0;
		int negativeOffset;
		int positiveOffset;
		if (cellMin == 1)
		{
			result = 1;
		}
		else if (cellMin > 0)
		{
			if ((cellMin - 1) % cellStep != 0)
			{
				positiveOffset = cellStep - (cellMin - 1) % cellStep;
			}
			else
			{
				positiveOffset = 0;
			}
			result = cellMin + positiveOffset;
		}
		else
		{
			if (-cellMin % cellStep != 0)
			{
				negativeOffset = -cellMin % cellStep;
			}
			else
			{
				negativeOffset = 0;
			}
			result = cellMin + negativeOffset;
			if (result == 0)
			{
				result = 1;
			}
		}
		return result;
	}

	internal unsafe static void delete(void* pointer, void* place, pp.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong size, void* _Where, pp.__clr_placement_new_t tag)
	{
		return _Where;
	}

	/// <summary>
	/// bbqm runs first, and the 16 bytes are freed only when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteGmPointArray(CGmPointArray* pointArray, uint flags)
	{
		bbqm(pointArray);
		if ((flags & 1) != 0)
		{
			delete(pointArray, 16uL);
		}
		return pointArray;
	}

	internal unsafe static void delete(void* pointer, void* place, q.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong size, void* _Where, q.__clr_placement_new_t tag)
	{
		return _Where;
	}

	internal static double PointRadToDeg(double a)
	{
		return 57.29577951308232 * a;
	}

	internal static double PointFeetToMm(double value)
	{
		return value * 304.8;
	}

	internal static double PointMmToFeet(double value)
	{
		return value / 304.8;
	}

	/// <summary>
	/// Unlike FeetToMm, a null vector gives null instead of being dereferenced.
	/// </summary>
	internal static XYZ PointFeetToMm(XYZ value)
	{
		if (value == null)
		{
			return null;
		}
		return new XYZ(PointFeetToMm(value.X), PointFeetToMm(value.Y), PointFeetToMm(value.Z));
	}

	internal static XYZ PointMmToFeet(XYZ value)
	{
		if (value == null)
		{
			return null;
		}
		return new XYZ(PointMmToFeet(value.X), PointMmToFeet(value.Y), PointMmToFeet(value.Z));
	}

	internal static double PointDegToRad(double value)
	{
		return value * 0.017453292519943295;
	}

	/// <summary>
	/// Throws ArgumentException for either null point. A distance exactly equal to the tolerance
	/// counts as close.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ArePointsClose(XYZ point1_mm, XYZ point2_mm, double tolerance_mm)
	{
		if (point1_mm == null)
		{
			throw new ArgumentException("point1_mm is null");
		}
		if (point2_mm == null)
		{
			throw new ArgumentException("point2_mm is null");
		}
		if (point1_mm.DistanceTo(point2_mm) > tolerance_mm)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True for any non-null vector that IsZeroLength does not report as zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsValidVector(XYZ vec)
	{
		if (vec == null)
		{
			return false;
		}
		if (vec.IsZeroLength())
		{
			return false;
		}
		return true;
	}
}
