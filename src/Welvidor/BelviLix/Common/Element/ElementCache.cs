using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Element
{
	/// <summary>
	/// In-memory element set keyed by ElementId; adding an id already present keeps the first
	/// element.
	/// </summary>
	public class ElementCache : IElementProvider
	{
		/// <summary>
		/// Keyed only by ElementId, so elements with the same id from different documents collide
		/// and the later one is dropped.
		/// </summary>
		private readonly Dictionary<ElementId, Autodesk.Revit.DB.Element> elemDict;

		public ElementCache()
		{
			elemDict = new Dictionary<ElementId, Autodesk.Revit.DB.Element>();
		}

		public ElementCache(IElementProvider ep) : this()
		{
			AddElements(ep);
		}

		/// <summary>
		/// Get list of elements in cache
		/// </summary>
		public IEnumerable<Autodesk.Revit.DB.Element> Elements => elemDict.Values;

		/// <summary>
		/// Add elements to cache
		/// </summary>
		/// <param name="ep">Element provider</param>
		public void AddElements(IElementProvider ep)
		{
			if (ep == null)
			{
				throw new ArgumentNullException(nameof(ep));
			}

			foreach (var elem in ep.Elements)
			{
				AddElement(elem);
			}
		}

		/// <summary>
		/// Add element to cache
		/// </summary>
		/// <param name="e"></param>
		public void AddElement(Autodesk.Revit.DB.Element e)
		{
			if (e is null)
			{
				throw new ArgumentNullException(nameof(e));
			}

			if (!HasElement(e))
			{
				elemDict.Add(e.Id, e);
			}
		}

		/// <summary>
		/// Clears all elements from cache
		/// </summary>
		public void ClearElements()
		{
			elemDict.Clear();
		}

		/// <summary>
		/// Returns list of elements that match given filter
		/// </summary>
		/// <param name="filter">Element filter to determine match</param>
		/// <returns></returns>
		public List<Autodesk.Revit.DB.Element> ElementsByFilter(IElementFilter filter)
		{
			// Runs lazily over the live values and is copied to a list here, so callers may change
			// the cache afterwards.
			IEnumerable<Autodesk.Revit.DB.Element> filterIter = from e in Elements
																where filter.AllowsElement(e)
																select e;

			return filterIter.ToList();
		}

		/// <summary>
		/// Returns true if cache has element by element id
		/// </summary>
		/// <param name="eid"></param>
		/// <returns></returns>
		public bool HasElement(ElementId eid)
		{
			return elemDict.ContainsKey(eid);
		}

		/// <summary>
		/// Returns true if cache has element
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool HasElement(Autodesk.Revit.DB.Element e)
		{
			return elemDict.ContainsKey(e.Id);
		}

		/// <summary>
		/// Removes element from cache
		/// </summary>
		/// <param name="eid"></param>
		/// <returns></returns>
		public bool RemoveElement(ElementId eid)
		{
			// Returns false when the id is not cached, without changing anything.
			if (HasElement(eid))
			{
				elemDict.Remove(eid);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes element from cache
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public bool RemoveElement(Autodesk.Revit.DB.Element e)
		{
			return RemoveElement(e.Id);
		}
	}
}
