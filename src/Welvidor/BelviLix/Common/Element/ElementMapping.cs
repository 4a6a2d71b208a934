/*
 * Keeps a two-way map between caller keys and the document-specific ObjectIds of elements, so a
 * key can be found from an element or an element from a key. A third index, keyed by
 * "ProjectId-ElementId" text, finds ObjectIds from plain element ids. Element lookups are resolved
 * through an element provider and filtered by a criteria object that can be replaced. The
 * automatic-key subclass makes a new key the first time an element is asked about.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Common.Element
{
	public class MappingElementCriteria<TElem> where TElem : IElementBased
	{
		public MappingElementCriteria()
		{
		}

		/// <summary>
		/// The base criteria accepts every element. Subclasses override it to limit which elements
		/// Element(map) may return.
		/// </summary>
		public virtual bool AcceptElement(TElem elem)
		{
			return true;
		}
	}

	public class MappingElementDocumentCriteria<TElem> : MappingElementCriteria<TElem> where TElem : IElementBased
	{
		public Document Doc { get; set; }

		public MappingElementDocumentCriteria()
		{
			Doc = null;
		}

		public MappingElementDocumentCriteria(Document doc)
		{
			Doc = doc;
		}

		/// <summary>
		/// When Doc is set, an element passes only if its Revit document equals Doc, so a null
		/// element or null document fails. When Doc is null, every element passes.
		/// </summary>
		public override bool AcceptElement(TElem elem)
		{
			if (Doc != null)
			{
				return Doc.Equals(elem?.ApiElement?.Document);
			}
			return true;
		}
	}

	/// <summary>
	/// Generates map "on fly" for given element and saves it to map.
	/// </summary>
	/// <typeparam name="TElem">Class for the element</typeparam>
	/// <typeparam name="TMap">Type of the key object</typeparam>
	public abstract class ElementMappingAutomaticKey<TElem, TMap> : ElementMapping<TElem, TMap> where TElem : IElementBased
	{
		protected abstract TMap NewKey(TElem elem);

		public ElementMappingAutomaticKey(IElementProviderGeneric<TElem> provider) : base(provider)
		{ }

		/// <summary>
		/// Looks the element up in Reversed by its document-specific ObjectId. If it is not found
		/// and createNew is true, NewKey builds a key and AddMapping stores it. The new key is
		/// still returned even if AddMapping refuses it, for example when another element already
		/// holds that key. A null element gives default(TMap).
		/// </summary>
		public virtual TMap Mapping(TElem elem, bool createNew)
		{
			TMap map = default(TMap);

			if (elem != null)
			{
				ObjectId objId = elem.ApiElement.GetObjectId(ObjectIdScope.TERM_DOC_SPECIFIC);
				if (!Reversed.TryGetValue(objId, out map) && createNew)
				{
					map = NewKey(elem);
					AddMapping(map, elem);
				}
			}

			return map;
		}

		/// <summary>
		/// The one-argument form always creates a missing key.
		/// </summary>
		public override TMap Mapping(TElem elem)
		{
			return Mapping(elem, true);
		}
	}

	/// <summary>
	/// Mappings and Reversed are kept in step by AddMapping and RemoveMapping, so each key has one
	/// ObjectId and each ObjectId has one key.
	/// </summary>
	public class ElementMapping<TElem, TMap> where TElem : IElementBased
	{
		protected IElementProviderGeneric<TElem> ElemProvider { get; set; }
		protected Dictionary<TMap, ObjectId> Mappings { get; set; }
		protected Dictionary<ObjectId, TMap> Reversed { get; set; }
		protected Dictionary<string, ObjectId> ObjectIds { get; set; }
		protected MappingElementCriteria<TElem> ElementCriteria { get; set; }

		public ElementMapping(IElementProviderGeneric<TElem> provider)
		{
			ElemProvider = provider;
			Mappings = new Dictionary<TMap, ObjectId>();
			Reversed = new Dictionary<ObjectId, TMap>();
			ObjectIds = new Dictionary<string, ObjectId>();
			ElementCriteria = new MappingElementCriteria<TElem>();
		}

		/// <summary>
		/// Get map for given element
		/// </summary>
		/// <param name="elem"></param>
		/// <returns></returns>
		public virtual TMap Mapping(TElem elem)
		{
			TMap map = default(TMap);

			if (elem != null)
			{
				ObjectId objId = elem.ApiElement.GetObjectId(ObjectIdScope.TERM_DOC_SPECIFIC);
				// Gives default(TMap) when the element has no mapping.
				Reversed.TryGetValue(objId, out map);
			}

			return map;
		}

		/// <summary>
		/// Get map for given ObjectId
		/// </summary>
		/// <param name="objId"></param>
		/// <returns></returns>
		public TMap Mapping(ObjectId objId)
		{
			TMap map = default(TMap);
			Reversed.TryGetValue(objId, out map);
			return map;
		}

		/// <summary>
		/// Get map by element id and document
		/// </summary>
		/// <param name="elemId"></param>
		/// <param name="doc"></param>
		/// <returns></returns>
		public TMap Mapping(ElementId elemId, Document doc)
		{
			TMap map = default(TMap);

			if (elemId.IsValidId())
			{
				ObjectId objId;
				// This key is built from the document hash code and the element id.
				string key = doc.GetHashCode().ToString() + "-" + elemId.ToString();

				if (ObjectIds.TryGetValue(key, out objId))
				{
					// An empty ObjectId is skipped, and the result stays default(TMap).
					if (!objId.IsEmpty)
					{
						map = Reversed[objId];
					}
				}
			}

			return map;
		}

		/// <summary>
		/// Get element for given map
		/// </summary>
		/// <param name="map"></param>
		/// <returns></returns>
		public TElem Element(TMap map)
		{
			ObjectId objId;
			TElem elem = default(TElem);

			if (Mappings.TryGetValue(map, out objId))
			{
				TElem elemFromProvider = default(TElem);

				if (ElemProvider.ElementsWithObjectId.ContainsKey(objId))
				{
					elemFromProvider = ElemProvider.ElementsWithObjectId[objId];
				}

				// The provider's element is returned only if it is still valid, its default-scope
				// ObjectId equals the stored one, and the criteria accept it. A missing element is
				// traced, but a rejected one silently gives default(TElem).
				if (elemFromProvider != null && ObjectIdMatchesElem(objId, elemFromProvider) && ElementCriteria.AcceptElement(elemFromProvider))
				{
					elem = elemFromProvider;
				}
				else if (elemFromProvider == null)
				{
					MTrace.WriteLine(MTrace.Note,$"ElementMappings/Element: Element not found for mapping {map.ToString()} obj id {objId.ProjectId}-{objId.ElementId.GetValue()}-{objId.UniqueId}");
				}
			}

			return elem;
		}

		/// <summary>
		/// Get element id for given map
		/// </summary>
		/// <param name="map"></param>
		/// <returns></returns>
		public ElementId ElemId(TMap map)
		{
			ObjectId objId;
			ElementId id = ElementId.InvalidElementId;

			// The element id stored in the ObjectId is used first. If it is invalid, the id is
			// taken from Element(map), so a rejected or stale element leaves InvalidElementId.
			if (Mappings.TryGetValue(map, out objId))
			{
				// from cache
				if (objId.ElementId.IsValidId())
				{
					id = objId.ElementId;
				}
				else
				{
					// from element
					TElem elem = Element(map);
					if (elem?.ApiElement != null)
					{
						id = elem?.ApiElement?.Id;
					}
				}
			}

			return id;
		}

		/// <summary>
		/// A null element adds nothing and gives false.
		/// </summary>
		public bool AddMapping(TMap key, TElem elem)
		{
			if (elem != null)
			{
				ObjectId objId = elem.ApiElement.GetObjectId(ObjectIdScope.TERM_DOC_SPECIFIC);
				return AddMapping(key, objId);
			}
			return false;
		}

		/// <summary>
		/// Remove key-element pair
		/// </summary>
		/// <param name="key">Mapping key</param>
		/// <returns>True if removed</returns>
		public bool RemoveMapping(TMap key)
		{
			ObjectId objId = new ObjectId();
			// A key that is not mapped counts as a success. Otherwise the result is true only if
			// all three removals succeed.
			bool ret = true;

			if (Mappings.TryGetValue(key, out objId))
			{
				// remove main mapping
				ret = Mappings.Remove(key);

				string strKey = objId.ProjectId + "-" + objId.ElementId.ToString();

				// remove additional
				ret &= ObjectIds.Remove(strKey);
				ret &= Reversed.Remove(objId);
			}

			return ret;
		}

		public void SetElementCriteria(MappingElementCriteria<TElem> criteria)
		{
			// Passing null restores the accept-all criteria.
			if (criteria != null)
			{
				ElementCriteria = criteria;
			}
			else
			{
				ElementCriteria = new MappingElementCriteria<TElem>();
			}
		}

		private bool AddMapping(TMap key, ObjectId objId)
		{
			bool ret = false;

			// Empty ObjectIds are refused, and so is a key or ObjectId that is already mapped.
			// This keeps the map one-to-one: mapping key A to obj1 and then key B to obj1 makes
			// the second call return false.
			if (!objId.IsEmpty && !Mappings.ContainsKey(key) && !Reversed.ContainsKey(objId))
			{
				try
				{
					Mappings.Add(key, objId);
					Reversed.Add(objId, key);

					string strKey = objId.ProjectId + "-" + objId.ElementId.ToString();

					// The first ObjectId stored for a "ProjectId-ElementId" text wins, and later
					// ones do not replace it.
					if (!ObjectIds.ContainsKey(strKey))
					{
						ObjectIds.Add(strKey, objId);
					}

					ret = true;
				}
				catch (ArgumentException)
				{
					// A failed add is reported as false instead of throwing.
					ret = false;
				}
			}
			return ret;
		}

		private bool ObjectIdMatchesElem(ObjectId objId, TElem elem)
		{
			// An element that is null or no longer valid never matches.
			return (elem?.ApiElement?.IsValidObject ?? false) && objId.Equals(elem.ApiElement.GetObjectId());
		}
	}
}
