/*
 * Pairs a Revit level with a second set of name, GUID and X/Y/Z values, stored as XML attributes
 * for XmlSerializer. It can refresh the platform-side name and elevation from the document's
 * levels by matching platformGuid against Level.UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

using Welvidor;
using Welvidor.BelviLix;

using Autodesk.Revit.DB;
using XmlAttributeAttribute = System.Xml.Serialization.XmlAttributeAttribute;

namespace Welvidor.BelviLix
{
	public partial class CRevIFCStoreyMapping
	{
		string m_platformName;
		string m_ifcName;
		string m_platformGuid;
		string m_ifcGuid;
		double m_platformPosX;
		double m_platformPosY;
		double m_platformPosZ;
		double m_ifcPosX;
		double m_ifcPosY;
		double m_ifcPosZ;

		[XmlAttribute(AttributeName = "PlatformName")]
		public string platformName { set { m_platformName = value; } get { return m_platformName; } }

		[XmlAttribute(AttributeName = "IfcName")]
		public string ifcName { set { m_ifcName = value; } get { return m_ifcName; } }

		[XmlAttribute(AttributeName = "PlatformGuid")]
		public string platformGuid { set { m_platformGuid = value; } get { return m_platformGuid; } }

		[XmlAttribute(AttributeName = "IfcGuid")]
		public string ifcGuid { set { m_ifcGuid = value; } get { return m_ifcGuid; } }

		[XmlAttribute(AttributeName = "PlatformPosX")]
		public double platformPosX { set { m_platformPosX = value; } get { return m_platformPosX; } }

		[XmlAttribute(AttributeName = "PlatformPosY")]
		public double platformPosY { set { m_platformPosY = value; } get { return m_platformPosY; } }

		[XmlAttribute(AttributeName = "PlatformPosZ")]
		public double platformPosZ { set { m_platformPosZ = value; } get { return m_platformPosZ; } }

		[XmlAttribute(AttributeName = "IfcPosX")]
		public double ifcPosX { set { m_ifcPosX = value; } get { return m_ifcPosX; } }

		[XmlAttribute(AttributeName = "IfcPosY")]
		public double ifcPosY { set { m_ifcPosY = value; } get { return m_ifcPosY; } }

		[XmlAttribute(AttributeName = "IfcPosZ")]
		public double ifcPosZ { set { m_ifcPosZ = value; } get { return m_ifcPosZ; } }

		public CRevIFCStoreyMapping()
		{

		}

		/// <summary>
		/// Serves as the predicate for List.Find; String.Equals is ordinal and case-sensitive, so
		/// the GUID strings must match exactly.
		/// </summary>
		public bool cmpStoreyId(Level l)
		{
			bool retVal = String.Equals(l.UniqueId, platformGuid);
			GC.KeepAlive(this);
			return retVal;
		}

		public bool updateData(List<Level> levels)
		{
			Level l = null;

			// Find returns the first matching level, or null when none matches.
			l = levels.Find(cmpStoreyId);				

			// Without a match, every stored value is left untouched.
			if (l == null)
			{
				GC.KeepAlive(this);
				return false;
			}				

			// ProjectElevation is in Revit's internal feet, and multiplying by 304.8 gives
			// millimetres rounded to two decimals. For example, 1.234567 ft gives 376.2960216,
			// which rounds to 376.3.
			platformPosZ = Math.Round(l.ProjectElevation * 304.8, 2);
			platformName = l.Name;
			GC.KeepAlive(this);
			return true;
		}
	}
}
