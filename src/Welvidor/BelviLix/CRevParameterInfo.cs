/*
 * Bundles a Revit parameter with the built-in category and element it belongs to. The fields are
 * set only in the constructor and read through getters, and toParameter matches the Converter
 * signature for mapping these back to bare parameters.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;


namespace Welvidor.BelviLix
{
	public class CRevParameterInfo
	{
		/// <summary>
		/// Parameter and element must be non-null; the category is an enum, so any value is stored
		/// as given.
		/// </summary>
		public CRevParameterInfo(Autodesk.Revit.DB.Parameter p, Autodesk.Revit.DB.BuiltInCategory c, Autodesk.Revit.DB.Element e) 
		{
			if (p == null || e == null)
			{
				throw new ArgumentNullException("Mandatory argument(s) were null");
			}
			m_parameter = p;
			m_category = c;
			m_element = e;
		}

		public Autodesk.Revit.DB.Parameter parameter
		{
			get
			{
				return m_parameter;
			}
		}
		public Autodesk.Revit.DB.BuiltInCategory category
		{
			get
			{
				return m_category;
			}
		}
		public Autodesk.Revit.DB.Element element
		{
			get
			{
				return m_element;
			}
		}

        public static Autodesk.Revit.DB.Parameter toParameter(CRevParameterInfo pi)
        {
            return pi.parameter;
        }

        private Autodesk.Revit.DB.Parameter m_parameter;
		private Autodesk.Revit.DB.BuiltInCategory m_category;
		private Autodesk.Revit.DB.Element m_element;
	}
}
