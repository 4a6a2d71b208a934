/*
 * Image list item view-model for curve types. All its constructors forward to CRevImageItemVM, and
 * it adds only a read of the selection state and the building of branch items from family symbols.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevCurveImageListItemVM : CRevImageItemVM
	{
		public override bool IsSelected
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Reads the value stored under the "IsSelected" key in the base property store; no
				// setter is overridden here.
				bool num = base.PropertyValue<bool>("IsSelected");
				return num;
			}
		}

		public CRevCurveImageListItemVM(string imagePath, string text, long id)
			: base(imagePath, text, id)
		{
		}

		public CRevCurveImageListItemVM(Image image, string text, string text2, long id)
			: base(image, text, text2, id)
		{
		}

		public CRevCurveImageListItemVM(Image image, string text, long id)
			: base(image, text, id)
		{
		}

		public CRevCurveImageListItemVM(Image image, string text)
			: base(image, text)
		{
		}

		/// <summary>
		/// Returns null in this class; overriding types can supply a real lookup.
		/// </summary>
		public virtual Element elementById(ElementId id)
		{
			Element result = null;
			return result;
		}

		private CRevImageItemVM createBranchListItem(Element elem)
		{
			FamilySymbol familySymbol = null;
			CRevImageItemVM result = null;
			// This is a direct cast, so an element that is not a FamilySymbol throws
			// InvalidCastException.
			familySymbol = (FamilySymbol)elem;
			Size size = new Size(30, 30);
			// Builds an item with a 30×30 preview image, the family name as first text, the type
			// name as second text and the numeric element id.
			result = new CRevImageItemVM(((ElementType)familySymbol).GetPreviewImage(size), familySymbol.Family.Name, ((Element)familySymbol).Name, ((Element)familySymbol).Id.GetValue());
			GC.KeepAlive(this);
			return result;
		}
	}
}
