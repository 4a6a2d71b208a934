/*
 * Describes one IFC file listed in a header: its file name, an optional boxed date, a reference,
 * project and spatial structure identifiers, and an external flag. It only stores these values.
 * Its isValid accepts any state, so a header's check of its entries turns only on null entries.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfIfcFile
	{
		protected string m_fileName;
		/// <summary>
		/// Boxed date value, where null means no date is recorded.
		/// </summary>
		protected ValueType m_date;
		protected string m_reference;
		protected string m_ifcProject;
		protected string m_ifcSpatialStructureElement;
		protected bool m_isExternal;

		public CBcfIfcFile()
		{
			m_fileName = null;
			m_date = null;
			m_reference = null;
			m_ifcProject = null;
			m_ifcSpatialStructureElement = null;
			m_isExternal = false;
		}

		public string fileName
		{
			get
			{
				string retVal = m_fileName;
				return retVal;
			}
			set
			{
				m_fileName = value;
			}
		}

		public ValueType date
		{
			get
			{
				ValueType retVal = m_date;
				return retVal;
			}
			set
			{
				m_date = value;
			}
		}

		public string reference
		{
			get
			{
				string retVal = m_reference;
				return retVal;
			}
			set
			{
				m_reference = value;
			}
		}

		public string ifcProject
		{
			get
			{
				string retVal = m_ifcProject;
				return retVal;
			}
			set
			{
				m_ifcProject = value;
			}
		}

		public string ifcSpatialStructureElement
		{
			get
			{
				string retVal = m_ifcSpatialStructureElement;
				return retVal;
			}
			set
			{
				m_ifcSpatialStructureElement = value;
			}
		}

		/// <summary>
		/// The MarshalAs attributes pass the bool as a single byte across interop boundaries. They
		/// do not change how it behaves in managed code.
		/// </summary>
		public bool isExternal
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool retVal = m_isExternal;
				return retVal;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_isExternal = value;
			}
		}

		/// <summary>
		/// Returns true for every instance, including one whose fields are all still null from the
		/// constructor.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool result = true;
			return result;
		}
	}
}
