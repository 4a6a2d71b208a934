/*
 * Gathers small helpers for raw native memory, a search over a tree of window nodes, and the
 * managed-side load and unload bookkeeping of a mixed native module. The pointer helpers read,
 * swap or reinterpret values in place, build objects at addresses the caller already holds, and
 * tear objects down with an optional free. The load path in bbdb stores an error text in a
 * GCHandle holder, counts itself into ayrs and calls bbct; the unload path in bbcx and the failure
 * path in bbcy count back out of ayrs. Both run bbcu, and only the caller that brings ayrs to zero
 * runs bbcw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using f;
using Welvidor.BelviLix;
using ElementData = Welvidor.BelviLix.CIfcExporterRvt.AfterExportUpdateData.ElementData;

internal partial class Module1
{
	/// <summary>
	/// Reads the element count through the pointer and passes it by value to bayd, which returns
	/// the storage.
	/// </summary>
	internal unsafe static ElementData* baxl(std.aji* _Al, ulong* _Count)
	{
		ElementData* num = bayd(_Al, *_Count);
		return num;
	}

	/// <summary>
	/// Returns the element the iterator slot points at; the slot itself is left unchanged.
	/// </summary>
	internal unsafe static ElementData* baxn(ElementData** _It)
	{
		ElementData* num = *_It;
		return num;
	}

	internal unsafe static ElementData* baxp(ElementData** _It)
	{
		ElementData* num = *_It;
		return num;
	}

	/// <summary>
	/// Reinterprets the same address as the other type; no conversion or copy takes place.
	/// </summary>
	internal unsafe static std.rn* baxq(std.air* _Val)
	{
		std.rn* num = (std.rn*)_Val;
		return num;
	}

	/// <summary>
	/// Turns the three-way result of bayg into a less-than test: true only when bayg returns a
	/// negative number, false on zero or a positive result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool baxr(std.rn* _Left, std.rn* _Right)
	{
		bool result;
		if (bayg(_Left, _Right) < 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Exchange: writes the new value into the slot and hands back the value it held before, so the
	/// caller owns the old pointer.
	/// </summary>
	internal unsafe static std.aja* baxs(std.aja** _Val, std.aja** _New_val)
	{
		std.aja* _Left = *_Val;
		*_Val = *_New_val;
		return _Left;
	}

	internal unsafe static void baxu(std.aja** _Obj)
	{
	}

	internal unsafe static std.aja** baxv(std.aja** _Val)
	{
		return _Val;
	}

	internal unsafe static std.aja** baxw(std.aja** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.rn* bayc(std.aio* _Val)
	{
		std.rn* num = (std.rn*)_Val;
		return num;
	}

	/// <summary>
	/// Gets the storage by passing the result of baqn(_Count) to aywn; the allocator argument is
	/// not read.
	/// </summary>
	internal unsafe static ElementData* bayd(std.aji* _Alty, ulong _Count)
	{
		ElementData* num = (ElementData*)aywn(baqn(_Count));
		return num;
	}

	internal unsafe static void bayh(std.ajx* _Alnd)
	{
		bayi((std.ajv*)_Alnd);
	}

	internal unsafe static std.ajg* bite(std.ait* _Cont)
	{
		std.ajg* media = bitg((std.ajj*)_Cont);
		return media;
	}

	/// <summary>
	/// Returns the same constant whatever allocator is passed in.
	/// </summary>
	internal unsafe static ulong baym(std.ajg* allocator)
	{
		return 209622091746699450uL;
	}

	/// <summary>
	/// Releases _Count blocks of 88 bytes through ayxf; for example, 3 blocks release 264 bytes.
	/// </summary>
	internal unsafe static void bayn(std.ajg* allocator, std.aja* _Ptr, ulong _Count)
	{
		ayxf((void*)_Ptr, _Count * 88);
	}

	internal unsafe static std.ajg* bitg(std.ajj* media)
	{
		return (std.ajg*)media;
	}

	internal unsafe static std.aiu* bayr(std.aiu* _Arg)
	{
		std.aiu* num = _Arg;
		return num;
	}

	internal unsafe static bool* bays(bool* _Arg)
	{
		bool* result = _Arg;
		return result;
	}

	internal unsafe static ElementData** bayt(ElementData** _Arg)
	{
		return _Arg;
	}

	internal unsafe static ElementData* bayv(ElementData* _Arg)
	{
		ElementData* num = _Arg;
		return num;
	}

	internal unsafe static std.air* bayx(std.air* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Calls bazb with flags 0, so the object is destroyed but its memory is not freed.
	/// </summary>
	internal unsafe static void bayy(std.ajg* __unnamed000, std.air* _Ptr)
	{
		bazb(_Ptr, 0u);
	}

	internal unsafe static std.aja* bayz(std.aja** _Val, void** _New_val)
	{
		std.aja* _Left = *_Val;
		*_Val = *(std.aja**)_New_val;
		return _Left;
	}

	/// <summary>
	/// Runs the destructor bazc first; only when bit 0 of flags is set is the block also freed with
	/// a size of 56 (flags 1 frees, flags 0 does not). The same pointer comes back in both cases.
	/// </summary>
	internal unsafe static void* bazb(std.air* obj, uint flags)
	{
		bazc(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 56ul);
		}
		return obj;
	}

	/// <summary>
	/// Compares _Count wide characters with wmemcmp and returns its negative, zero or positive
	/// result.
	/// </summary>
	internal unsafe static int baze(char* _First1, char* _First2, ulong _Count)
	{
		return wmemcmp(_First1, _First2, _Count);
	}

	internal unsafe static std.aja** bazh(std.aja** _Arg)
	{
		std.aja** array = _Arg;
		return array;
	}

	internal unsafe static void bazi(std.ajg* __unnamed000, std.air* _Ptr, std.aio* media)
	{
		bazp((std.air*)@new(56ul, (void*)_Ptr), bawb(media));
	}

	/// <summary>
	/// Copies one 8-byte value from _Al into the slot at _Obj, with the slot address given by baxv.
	/// </summary>
	internal unsafe static void bazj(std.aja** _Obj, std.aja** _Al)
	{
		*(long*)@new(8ul, (void*)baxv(_Obj)) = *(long*)bazh(_Al);
	}

	internal unsafe static std.aja** bazk(std.aja** _Arg)
	{
		std.aja** array = _Arg;
		return array;
	}

	internal unsafe static ElementData* bazl(ElementData* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds a 24-byte ElementData at _Ptr through barg from value; no memory is allocated.
	/// </summary>
	internal unsafe static void bazm(std.aji* __unnamed000, ElementData* _Ptr, ElementData* value)
	{
		barg((ElementData*)@new(24ul, (void*)_Ptr), bazl(value));
	}

	internal unsafe static ElementData* bazn(ElementData* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same as bazm, but the ElementData is built with biti.
	/// </summary>
	internal unsafe static void bazo(std.aji* __unnamed000, ElementData* _Ptr, ElementData* value)
	{
		biti((ElementData*)@new(24ul, (void*)_Ptr), bazn(value));
	}

	internal unsafe static std.ro* bazr(std.ro* _Arg)
	{
		std.ro* result = _Arg;
		return result;
	}

	/// <summary>
	/// Runs ayvm on the pair's storage; _Val1 passes through bazr, but the result of that call is
	/// not used.
	/// </summary>
	internal unsafe static std.rq* bazs(std.rq* pair, std._One_then_variadic_args_t __unnamed000, std.ro* _Val1)
	{
		bazr(_Val1);
		ayvm((std.rp*)pair);
		return pair;
	}

	internal unsafe static std.ro* bazt(std.ro* _Arg)
	{
		std.ro* result = _Arg;
		return result;
	}

	internal unsafe static std.rp* bazu(std.rp* _Val)
	{
		std.rp* result = _Val;
		return result;
	}

	/// <summary>
	/// Forwards both containers to baqz as container bases.
	/// </summary>
	internal unsafe static void bazv(std.rn* container, std.rn* _Right)
	{
		baqz((std._Container_base0*)container, (std._Container_base0*)_Right);
	}

	internal unsafe static char** bazw(char** _Arg)
	{
		char** array = _Arg;
		return array;
	}

	/// <summary>
	/// Copies the 8-byte pointer value from _Right into the slot returned by ayxl(_Obj).
	/// </summary>
	internal unsafe static void bazx(char** _Obj, char** _Right)
	{
		*(long*)@new(8ul, (void*)ayxl(_Obj)) = *(long*)bazw(_Right);
	}

	/// <summary>
	/// Placement delete that matches the placement new below; it does nothing, because placement
	/// new never allocated.
	/// </summary>
	internal unsafe static void delete(void* pointer, void* place, pm.__clr_placement_new_t tag)
	{
	}

	/// <summary>
	/// Placement new: returns _Where unchanged, so the object is built in memory the caller already
	/// owns. The overloads below differ only in their tag type.
	/// </summary>
	internal unsafe static void* @new(ulong __unnamed000, void* _Where, pm.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// Stores the 8 bytes found at _Al into the first field of the pair and returns the pair.
	/// </summary>
	internal unsafe static std.abp* bbaa(std.abp* pair, std._Zero_then_variadic_args_t __unnamed000, CMrvDwpConnectionPortArray** _Al)
	{
		*(long*)pair = *(long*)bbac(_Al);
		return pair;
	}

	internal unsafe static std.abx* bbab(std.abx* pair, std._Zero_then_variadic_args_t __unnamed000, CMrvPwpConnectionPortArray** _Al)
	{
		*(long*)pair = *(long*)bbad(_Al);
		return pair;
	}

	internal unsafe static CMrvDwpConnectionPortArray** bbac(CMrvDwpConnectionPortArray** _Arg)
	{
		return _Arg;
	}

	internal unsafe static CMrvPwpConnectionPortArray** bbad(CMrvPwpConnectionPortArray** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The same destroy-then-maybe-free pattern as bazb: bdot destroys, and bit 0 of flags frees
	/// 654 bytes.
	/// </summary>
	internal unsafe static void* bbae(CMrvProductPageData* obj, uint flags)
	{
		bdot(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 654ul);
		}
		return obj;
	}

	/// <summary>
	/// bbow destroys; bit 0 of flags also frees 234 bytes.
	/// </summary>
	internal unsafe static void* bbaf(CMrvRadiatorValveInfo* obj, uint flags)
	{
		bbow(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 234ul);
		}
		return obj;
	}

	/// <summary>
	/// Reads the pointer held in the first field of the shared-pointer block; bbah does the same.
	/// </summary>
	internal unsafe static CQpdConnectionPortArray* bbag(std.tb* sharedPtr)
	{
		CQpdConnectionPortArray* result = *(CQpdConnectionPortArray**)sharedPtr;
		return result;
	}

	internal unsafe static CQpdConnectionPortArray* bbah(std.tb* sharedPtr)
	{
		CQpdConnectionPortArray* result = *(CQpdConnectionPortArray**)sharedPtr;
		return result;
	}

	internal unsafe static void delete(void* pointer, void* place, mi.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, mi.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, mx.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, mx.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// Forwards to DispatchMessageW and returns what it returns.
	/// </summary>
	internal unsafe static long DispatchMessage(tagMSG* lpMsg)
	{
		long num = DispatchMessageW(lpMsg);
		return num;
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, ob.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// bbed destroys; bit 0 of flags frees 12 bytes.
	/// </summary>
	internal unsafe static void* bbal(CWsz* obj, uint flags)
	{
		bbed(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 12ul);
		}
		return obj;
	}

	/// <summary>
	/// Reinterprets the container and returns the character pointer that bisl gives back.
	/// </summary>
	internal unsafe static char* bbam(std.rn* container)
	{
		char* result = bisl((std.rp*)container);
		return result;
	}

	/// <summary>
	/// Upcasts the SolidBrush to its Brush base and passes it to bban.
	/// </summary>
	internal unsafe static void bbav(Gdiplus.SolidBrush* brush)
	{
		bban((Gdiplus.Brush*)brush);
	}

	/// <summary>
	/// Reads the native graphics handle from the first 8 bytes of the Graphics object, releases hdc
	/// with GdipReleaseDC, and passes the resulting status to bbba.
	/// </summary>
	internal unsafe static void bbax(Gdiplus.Graphics* graphics, HDC__* hdc)
	{
		bbba(graphics, GdipReleaseDC(*(long*)graphics, hdc));
	}

	/// <summary>
	/// True when the owned pointer stored in the first 8 bytes is non-zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool bbbc(std.akm* pointer)
	{
		bool result;
		if (*(long*)pointer != 0)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal unsafe static sbyte* bbbd(std.akm* pointer)
	{
		sbyte* result = *(sbyte**)pointer;
		return result;
	}

	/// <summary>
	/// Releases the owned pointer through bbbi and bbej, but only when it is non-zero; a null
	/// pointer is skipped.
	/// </summary>
	internal unsafe static void bbbe(std.akm* pointer)
	{
		if (*(long*)pointer != 0)
		{
			bbbi(bbbf((std.akn*)pointer), *(sbyte**)pointer);
		}
	}

	internal unsafe static std.ako* bbbf(std.akn* pointer)
	{
		std.ako* result = (std.ako*)pointer;
		return result;
	}

	internal unsafe static void bbbi(std.ako* pair, sbyte* _Ptr)
	{
		bbej((void*)_Ptr);
	}

	/// <summary>
	/// A null pointer gives a null string. Otherwise new string(char*) copies characters up to the
	/// first null character.
	/// </summary>
	internal unsafe static string baad(std.agn __unnamed000, char* _from_object)
	{
		string result;
		if (_from_object == null)
		{
			result = null;
		}
		else
		{
			result = new string(_from_object);
		}
		return result;
	}

	/// <summary>
	/// Stores the pointer value held at _Right into the first field and returns the object.
	/// </summary>
	internal unsafe static std.akn* bbbj(std.akn* pointer, std._Zero_then_variadic_args_t __unnamed000, sbyte** _Right)
	{
		*(long*)pointer = *(long*)bbbk(_Right);
		return pointer;
	}

	internal unsafe static sbyte** bbbk(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void delete(void* pointer, void* place, gj.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, gj.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// Forwards to GetMessageW: non-zero for an ordinary message, 0 for WM_QUIT, -1 on error.
	/// </summary>
	internal unsafe static int GetMessage(tagMSG* lpMsg, HWND__* hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
	{
		int num = GetMessageW(lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
		return num;
	}

	internal unsafe static void delete(void* pointer, void* place, oh.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, oh.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, fd.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, fd.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// bfen destroys; bit 0 of flags frees 454 bytes. The helpers below follow the same pattern
	/// with their own destructor and size.
	/// </summary>
	internal unsafe static void* bbbl(CMrvDuctworkOptions* obj, uint flags)
	{
		bfen(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 454ul);
		}
		return obj;
	}

	internal unsafe static void* bbbm(CChBuffer* obj, uint flags)
	{
		bbes(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 8ul);
		}
		return obj;
	}

	internal unsafe static void delete(void* pointer, void* place, ch.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, ch.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, fj.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, fj.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// bfeu destroys; a set bit 0 frees 36 bytes.
	/// </summary>
	internal unsafe static void* bbbn(CMrvStfHandler* obj, uint flags)
	{
		bfeu(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 36ul);
		}
		return obj;
	}

	internal unsafe static void* bbbo(CPrjProductArray* obj, uint flags)
	{
		bfhv(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 56ul);
		}
		return obj;
	}

	internal unsafe static void* bbbp(CRoomDeviceArray* obj, uint flags)
	{
		bfhw(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 24ul);
		}
		return obj;
	}

	/// <summary>
	/// bbkq destroys; a set bit 0 frees 12 bytes.
	/// </summary>
	internal unsafe static void* bbbq(CWszArray* obj, uint flags)
	{
		bbkq(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 12ul);
		}
		return obj;
	}

	internal unsafe static void delete(void* pointer, void* place, gb.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, gb.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, ek.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, ek.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, kh.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, kh.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void* bbbr(CMrvVersionInfo* obj, uint flags)
	{
		bedc(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 60ul);
		}
		return obj;
	}

	internal unsafe static void delete(void* pointer, void* place, ow.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, ow.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, na.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, na.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, cw.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, cw.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// bflw destroys; a set bit 0 frees 76 bytes.
	/// </summary>
	internal unsafe static void* bbbs(CAttachedProduct* obj, uint flags)
	{
		bflw(obj);
		if ((flags & 1) != 0)
		{
			delete((void*)obj, 76ul);
		}
		return obj;
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, nc.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// Depth-first search that stops once finishNode.Hwnd is non-zero, so the caller starts with a
	/// node whose Hwnd is IntPtr.Zero. A match is a node whose upper-cased class contains "#32770"
	/// and which has exactly three children, each with "BUTTON" in its class and each with its own
	/// left edge. The match yields the second button from the left: lefts 300, 100 and 200 sort to
	/// 100, 200, 300 and pick 200.
	/// </summary>
	internal static void FindPickFinishBtn(WindowTreeNode inNode, ref WindowTreeNode finishNode)
	{
		if (finishNode.Hwnd == IntPtr.Zero)
		{
			string text = inNode.WindowClassName.ToUpper();
			if (inNode.Nodes.Count == 3 && text.Contains("#32770"))
			{
				bool flag = true;
				SortedList<int, WindowTreeNode> sortedList = new SortedList<int, WindowTreeNode>();
				List<WindowTreeNode>.Enumerator childEnumerator = inNode.Nodes.GetEnumerator();
				while (childEnumerator.MoveNext())
				{
					WindowTreeNode current = childEnumerator.Current;
					string text2 = current.WindowClassName.ToUpper();
					if (!text2.Contains("BUTTON"))
					{
						flag = false;
						break;
					}
					// Two buttons sharing a left edge would collide as keys in the SortedList, so
					// the node is rejected instead.
					if (sortedList.ContainsKey(current.WindowRec.left))
					{
						flag = false;
						break;
					}
					sortedList.Add(current.WindowRec.left, current);
				}
				if (flag)
				{
					int num = 0;
					IEnumerator<KeyValuePair<int, WindowTreeNode>> enumerator = sortedList.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, WindowTreeNode> current2 = enumerator.Current;
							num++;
							if (num == 2)
							{
								finishNode = current2.Value;
								break;
							}
						}
					}
					finally
					{
						enumerator?.Dispose();
					}
					// A qualifying node ends this branch without visiting its children.
					return;
				}
			}
			// Siblings visited after a match return at once on the Hwnd check.
			List<WindowTreeNode>.Enumerator enumerator4 = inNode.Nodes.GetEnumerator();
			while (enumerator4.MoveNext())
			{
				WindowTreeNode current3 = enumerator4.Current;
				FindPickFinishBtn(current3, ref finishNode);
			}
		}
	}

	/// <summary>
	/// Same search as FindPickFinishBtn, but it picks the third button from the left, which is the
	/// rightmost of the three: lefts 100, 200, 300 give 300.
	/// </summary>
	internal static void FindPickCancelBtn(WindowTreeNode inNode, ref WindowTreeNode cancelNode)
	{
		if (cancelNode.Hwnd == IntPtr.Zero)
		{
			string text = inNode.WindowClassName.ToUpper();
			if (inNode.Nodes.Count == 3 && text.Contains("#32770"))
			{
				bool flag = true;
				SortedList<int, WindowTreeNode> sortedList = new SortedList<int, WindowTreeNode>();
				List<WindowTreeNode>.Enumerator childEnumerator = inNode.Nodes.GetEnumerator();
				while (childEnumerator.MoveNext())
				{
					WindowTreeNode current = childEnumerator.Current;
					string text2 = current.WindowClassName.ToUpper();
					if (!text2.Contains("BUTTON"))
					{
						flag = false;
						break;
					}
					if (sortedList.ContainsKey(current.WindowRec.left))
					{
						flag = false;
						break;
					}
					sortedList.Add(current.WindowRec.left, current);
				}
				if (flag)
				{
					int num = 0;
					IEnumerator<KeyValuePair<int, WindowTreeNode>> enumerator = sortedList.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, WindowTreeNode> current2 = enumerator.Current;
							num++;
							if (num == 3)
							{
								cancelNode = current2.Value;
								break;
							}
						}
					}
					finally
					{
						enumerator?.Dispose();
					}
					return;
				}
			}
			List<WindowTreeNode>.Enumerator enumerator4 = inNode.Nodes.GetEnumerator();
			while (enumerator4.MoveNext())
			{
				WindowTreeNode current3 = enumerator4.Current;
				FindPickCancelBtn(current3, ref cancelNode);
			}
		}
	}

	internal unsafe static void delete(void* pointer, void* place, jo.__clr_placement_new_t tag)
	{
	}

	internal unsafe static void* @new(ulong __unnamed000, void* _Where, jo.__clr_placement_new_t __unnamed002)
	{
		return _Where;
	}

	/// <summary>
	/// Widens the int count to ulong and forwards to the other overload.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (ulong)count, destructor);
	}

	/// <summary>
	/// Throws with the failure that stopped loading and the one raised while cleaning up;
	/// nestedException may be null.
	/// </summary>
	internal static void bbbu(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void bbbv(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void bbbv(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to the module uninitializer's handler list.
	/// </summary>
	internal static void bbbw(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// False when the recorded reason is 0 or 1; any other value gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		uint num = __scrt_native_dllmain_reason;
		switch (num)
		{
			case 0:
			case 1:
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int bbca(void* cookie)
	{
		GC.KeepAlive(2147483647);
		return 0;
	}

	/// <summary>
	/// True when bbcb() is true and ayrr is false. Otherwise true only when bbcc() holds, ayrx is
	/// false and the startup state is still its default.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool bbcd()
	{
		int num;
		if (!bbcb() || ayrr)
		{
			num = ((bbcc() && !ayrx && __scrt_current_native_startup_state == default(__scrt_native_startup_state)) ? 1 : 0);
		}
		else
		{
			num = 1;
		}
		return num != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool bbce()
	{
		return ayrp;
	}

	/// <summary>
	/// The reset helpers below put a single static field back to zero, false or a default Progress.
	/// </summary>
	internal static void bbcg()
	{
		ayrt = 0;
	}

	internal static void bbch()
	{
		ayrk = 0;
	}

	internal static void bbci()
	{
		ayrv = false;
	}

	internal static void bbcj()
	{
		ayrw = default(Progress);
	}

	internal static void bbck()
	{
		ayrm = default(Progress);
	}

	internal static void bbcl()
	{
		ayry = default(Progress);
	}

	internal static void bbcm()
	{
		ayro = default(Progress);
	}

	/// <summary>
	/// Stores this text in the holder first, so a throw from bbcf can be reported with it through
	/// bbdc.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void bbco(LanguageSupport* languageSupport)
	{
		bbdd((alt*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		bbcf();
	}

	/// <summary>
	/// Sets its message, then registers bbcx with the module uninitializer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void bbcs(LanguageSupport* languageSupport)
	{
		bbdd((alt*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
		bbbw(bbcx);
	}

	[SecurityCritical]
	internal static void bbcu()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs _exit_callback and clears ayrr. Only when ayru is set does it also run _cexit, reset
	/// the startup state and clear ayru; ayrx is cleared in every case.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int bbcv(void* cookie)
	{
		_exit_callback();
		ayrr = false;
		if (ayru)
		{
			_cexit();
			__scrt_current_native_startup_state = default(__scrt_native_startup_state);
			ayru = false;
		}
		ayrx = false;
		return 0;
	}

	/// <summary>
	/// Does nothing unless ayrt is non-zero. Interlocked.Exchange on ayrk lets only the first call
	/// go on. That call decrements ayrs and runs bbcu, and runs bbcw only when the count reaches
	/// zero: with ayrs at 2 the count drops to 1 and bbcw is skipped.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void bbcx(object sender, EventArgs e)
	{
		if (ayrt != 0)
		{
			if (Interlocked.Exchange(ref ayrk, 1) == 0)
			{
				bool flag = Interlocked.Decrement(ref ayrs) == 0;
				bbcu();
				if (flag)
				{
					bbcw();
				}
			}
		}
	}

	/// <summary>
	/// Undoes the load count after a failed load. An exception during this cleanup is rethrown
	/// wrapped together with the original failure.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void bbcy(LanguageSupport* languageSupport, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref ayrs) == 0;
			bbcu();
			if (flag)
			{
				bbcw();
			}
		}
		catch (Exception nestedException)
		{
			bbbu(innerException, nestedException);
		}
		catch
		{
			bbbu(innerException, null);
		}
	}

	/// <summary>
	/// Initializes the message holder through bbdf and returns the same pointer.
	/// </summary>
	[SecurityCritical]
	internal unsafe static LanguageSupport* bbcz(LanguageSupport* languageSupport)
	{
		bbdf((alt*)languageSupport);
		return languageSupport;
	}

	[SecurityCritical]
	internal unsafe static void bbda(LanguageSupport* languageSupport)
	{
		bbde((alt*)languageSupport);
	}

	/// <summary>
	/// The increment sits in the finally of an empty try inside a constrained region, so it cannot
	/// be cut off part-way. The flag is set with it and tells the catch whether the count has to be
	/// undone.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void bbdb(LanguageSupport* languageSupport)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			bbdd((alt*)languageSupport, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref ayrs);
				flag = true;
			}
			bbct(languageSupport);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				bbcy(languageSupport, ex);
			}
			// Throws ModuleLoadException carrying the last message stored in the holder.
			bbbv(bbdc((alt*)languageSupport), ex);
		}
		catch
		{
			if (flag)
			{
				bbcy(languageSupport, null);
			}
			bbbv(bbdc((alt*)languageSupport), null);
		}
	}

	/// <summary>
	/// The holder's first 8 bytes hold a GCHandle as an IntPtr; the handle's target is read back as
	/// the message string.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string bbdc(alt* holder)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)holder);
		return (string)gCHandle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static alt* bbdd(alt* holder, string t)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)holder);
		gCHandle.Target = t;
		return holder;
	}

	/// <summary>
	/// Frees the handle and zeroes the stored value, so the holder no longer points at a released
	/// handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void bbde(alt* holder)
	{
		GCHandle gCHandle = (GCHandle)new IntPtr(*(long*)holder);
		gCHandle.Free();
		*(long*)holder = 0L;
	}
}
