using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Start element type for calculation network handling
	/// </summary>
	public class CRevNetworkStartElements
	{
		/// <summary>
		/// Maps a type key to its start elements; each key may hold only one list.
		/// </summary>
		private Dictionary<int, List<Element>> m_elemLists;
		/// <summary>
		/// Constructor for the CStart element class
		/// </summary>
		public CRevNetworkStartElements()
		{
			m_elemLists = new Dictionary<int, List<Element>>();
		}
		/// <summary>
		/// Returns the number of types in start elements
		/// </summary>
		public int count
		{
			
			get
			{
				int iRet = m_elemLists.Count;
				GC.KeepAlive(this);
				return iRet;
			}
		}
		/// <summary>
		/// Add start elements to type list
		/// </summary>
		/// <param name="elemList"></param>
		/// <param name="key"></param>
		public void add(List<Element> elemList, int key)
		{
			// Null or empty lists are ignored without error; a second list for the same key
			// throws.
			if (elemList != null && elemList.Count > 0)
			{
				if (!m_elemLists.ContainsKey(key))
				{
					m_elemLists.Add(key, elemList);
				}
				else
				{
					throw new ArgumentException("Only elem list for one type allowed");
				}
			}
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Add start elements to type list
		/// </summary>
		public void add(List<Element> elemList)
		{
			// Key 1 is the default when only one type of start element is used.
			this.add(elemList, 1);
		}
		/// <summary>
		/// Returns the stored elements
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public List<Element> elements(int key)
		{
			// A missing key returns a new empty list, never null; a found key returns the stored
			// list itself.
			List<Element> elems = new List<Element>();
			if (m_elemLists != null && m_elemLists.Count > 0)
			{
				List<Element> found;
				if (m_elemLists.TryGetValue(key, out found))
					elems = found;
			}
			GC.KeepAlive(this);
			return elems;
		}
		/// <summary>
		/// Returns the stored elements
		/// </summary>
		/// <returns></returns>
		public List<Element> elements()
		{
			List<Element> elems = new List<Element>();
			if (m_elemLists.Count > 0)
			{
				// Returns the first stored list. Dictionary order is not guaranteed, so use this
				// only when a single key has been added.
				elems = m_elemLists.Values.First();
			}
			GC.KeepAlive(this);
			return elems;
		}
	}
}
