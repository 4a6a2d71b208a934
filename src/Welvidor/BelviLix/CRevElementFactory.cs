/*
 * Wraps Revit elements in interop objects chosen by each element's category, copies elements
 * within a document, and tests whether a wrapped element's category is supported.
 * createDetailedElement and isElementCategorySupported both read the element's 64-bit category and
 * compare it with BuiltInCategory values, but they check different category sets. A single shared
 * instance is exposed through the static instance field.
 */
#region Namespaces

using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

using Element = Autodesk.Revit.DB.Element;

#endregion Namespaces

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Singleton factory object for CRevElement interop objects
	/// </summary>
	public partial class CRevElementFactory : IDisposable
	{
		/// <summary>
		/// Protected, so other code uses the shared instance or a subclass rather than creating new
		/// factories.
		/// </summary>
		protected CRevElementFactory() { }

		/// <summary>
		/// Factory implementing singleton pattern
		/// </summary>
		public static readonly CRevElementFactory instance = new CRevElementFactory();

		/// <summary>
		/// Curve categories (duct, pipe, flex duct, flex pipe, cable tray, conduit) get
		/// CRevCurveElement, generic models get a plain CRevDetailedElement, MEP spaces and HVAC
		/// zones get CRevAnalyticalElement, and every other category, fittings included, gets
		/// CRevProductElement, so a result is always created.
		/// </summary>
		public CRevDetailedElement createDetailedElement(Element apiElement)
		{
			// The category is compared as a long against each enum value cast to long.
			long elementCat64 = ElementBase.CategoryOf64(apiElement);

			CRevDetailedElement result;
			if (elementCat64 == (long)BuiltInCategory.OST_DuctCurves               ||
				elementCat64 == (long)BuiltInCategory.OST_PipeCurves               ||
				elementCat64 == (long)BuiltInCategory.OST_FlexDuctCurves           ||
				elementCat64 == (long)BuiltInCategory.OST_FlexPipeCurves           ||
				elementCat64 == (long)BuiltInCategory.OST_CableTray                ||
				elementCat64 == (long)BuiltInCategory.OST_Conduit)
			{
				result = new CRevCurveElement(apiElement);
			}
			else if (elementCat64 == (long)BuiltInCategory.OST_GenericModel)
			{
				result = new CRevDetailedElement(apiElement);
			}
			else if (elementCat64 == (long)BuiltInCategory.OST_MEPSpaces ||
					 elementCat64 == (long)BuiltInCategory.OST_HVAC_Zones)
			{
				result = new CRevAnalyticalElement(apiElement);
			}
			else
			{
				result = new CRevProductElement(apiElement);
			}

			return result;
		}

		public CRevCalcResultData createElementData(CRevDetailedElement elem)
		{
			CRevCalcResultData result = new CRevCalcResultData(elem);
			return result;
		}

		/// <summary>
		/// Copies the element, moved by the given location
		/// returns <seealso cref="Autodesk.Revit.DB.Element"/>
		/// </summary>
		public Element createCopy(Document doc, Element apiElement, XYZ location)
		{
			// With no offset given, the copy is placed at the source element's position.
			if (location == null)
				location = new XYZ(0, 0, 0);

			var copiedIds = ElementTransformUtils.CopyElement(doc, apiElement.Id, location);
			if (copiedIds != null)
			{
				// Only the first copied id is used; when CopyElement returns no ids, the method
				// returns null.
				using (var iter = copiedIds.GetEnumerator())
				{
					if (iter.MoveNext())
					{
						var copiedId = (ElementId)iter.Current;

						var result = doc.GetElement(copiedId);
						GC.KeepAlive(this);
						return result;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The return value is marshalled as a one-byte boolean for interop callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool initElement(CRevDetailedElement elem)
		{
			bool result;

			if (!isElementCategorySupported(elem))
			{
				result = false;
			}
			else
			{
				result = true;
			}

			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool isElementCategorySupported(CRevDetailedElement element)
		{
			// The supported set covers MEP curves, fittings, accessories, terminals, equipment,
			// plumbing fixtures, sprinklers and assemblies; generic models, MEP spaces and HVAC
			// zones are not in it, so initElement returns false for them.
			BuiltInCategory cat = (BuiltInCategory)element.category64;

			bool result;
			if (cat == BuiltInCategory.OST_DuctCurves              ||
				cat == BuiltInCategory.OST_DuctFitting             ||
				cat == BuiltInCategory.OST_DuctAccessory           ||
				cat == BuiltInCategory.OST_DuctTerminal            ||
				cat == BuiltInCategory.OST_PipeCurves              ||
				cat == BuiltInCategory.OST_PipeFitting             ||
				cat == BuiltInCategory.OST_PipeAccessory           ||
				cat == BuiltInCategory.OST_MechanicalEquipment     ||
				cat == BuiltInCategory.OST_FlexDuctCurves          ||
				cat == BuiltInCategory.OST_FlexPipeCurves          ||
				cat == BuiltInCategory.OST_PlumbingFixtures        ||
				cat == BuiltInCategory.OST_CableTray               ||
				cat == BuiltInCategory.OST_CableTrayFitting        ||
				cat == BuiltInCategory.OST_Conduit                 ||
				cat == BuiltInCategory.OST_ConduitFitting          ||
				cat == BuiltInCategory.OST_Sprinklers              ||
				cat == BuiltInCategory.OST_Assemblies
				)
			{

				result = true;
			}
			else
			{

				result = false;
			}

			return result;
		}


		#region IDisposable Members

		/// <summary>
		/// Managed cleanup runs only when disposing is true, which is how the public Dispose()
		/// calls it.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				disposeManaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Finalisation is suppressed once disposal has run.
			GC.SuppressFinalize(this);
		}

		#endregion IDisposable Members

		private void disposeManaged()
		{
		}




	}
}
