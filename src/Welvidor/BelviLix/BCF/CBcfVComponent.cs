/*
 * Describes one model component in a visualization: the system and authoring tool it came from,
 * its IFC GUID as a string, whether it is selected and visible, and an optional boxed color. A new
 * component starts selected and visible, so code that builds a hidden or unselected one must clear
 * those flags itself. isValid accepts any state, so a viewpoint's component check fails only on
 * null entries.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfvComponent
	{
		protected string m_originatingSystem;
		protected string m_authoringToolId;
		protected string m_ifcGuid;
		protected bool m_selected;
		protected bool m_visible;
		/// <summary>
		/// Boxed color where null means no color was set. The boxed type is not constrained.
		/// </summary>
		protected ValueType m_color;

		public CBcfvComponent()
		{
			m_originatingSystem = null;
			m_authoringToolId = null;
			m_ifcGuid = null;
			m_selected = true;
			m_visible = true;
			m_color = null;
		}

		public string originatingSystem
		{
			get
			{
				string retVal = m_originatingSystem;
				return retVal;
			}
			set
			{
				m_originatingSystem = value;
			}
		}

		public string authoringToolId
		{
			get
			{
				string retVal = m_authoringToolId;
				return retVal;
			}
			set
			{
				m_authoringToolId = value;
			}
		}

		public string ifcGuid
		{
			get
			{
				string retVal = m_ifcGuid;
				return retVal;
			}
			set
			{
				m_ifcGuid = value;
			}
		}

		public bool selected
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool retVal = m_selected;
				return retVal;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_selected = value;
			}
		}

		public bool visible
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool retVal = m_visible;
				return retVal;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_visible = value;
			}
		}

		public ValueType color
		{
			get
			{
				ValueType retVal = m_color;
				return retVal;
			}
			set
			{
				m_color = value;
			}
		}

		/// <summary>
		/// Returns true for every instance. The IFC GUID string is not checked for presence or
		/// format.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool result = true;
			return result;
		}
	}
}
