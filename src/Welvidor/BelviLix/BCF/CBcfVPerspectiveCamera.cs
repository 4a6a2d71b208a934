/*
 * Holds a perspective camera as three Revit XYZ vectors (position, view direction and up vector)
 * plus a field of view. isValid checks only that all three vectors are set.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfvPerspectiveCamera
	{
		protected XYZ m_viewpoint;
		protected XYZ m_direction;
		protected XYZ m_upVector;
		/// <summary>
		/// Starts at 0.0 and is not checked by isValid, so callers decide its unit and range.
		/// </summary>
		protected double m_fieldOfView;

		public CBcfvPerspectiveCamera()
		{
			m_viewpoint = null;
			m_direction = null;
			m_upVector = null;
			m_fieldOfView = 0.0;
		}

		public XYZ viewpoint
		{
			get
			{
				XYZ retVal = m_viewpoint;
				return retVal;
			}
			set
			{
				m_viewpoint = value;
			}
		}

		public XYZ direction
		{
			get
			{
				XYZ retVal = m_direction;
				return retVal;
			}
			set
			{
				m_direction = value;
			}
		}

		public XYZ upVector
		{
			get
			{
				XYZ retVal = m_upVector;
				return retVal;
			}
			set
			{
				m_upVector = value;
			}
		}

		public double fieldOfView
		{
			get
			{
				double retVal = m_fieldOfView;
				return retVal;
			}
			set
			{
				m_fieldOfView = value;
			}
		}

		/// <summary>
		/// Requires only that all three vectors are non-null. Zero-length vectors, or a direction
		/// parallel to the up vector, still pass.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool retVal;
			if (viewpoint == null)
			{
				retVal = false;
			}
			else if (direction == null)
			{
				retVal = false;
			}
			else if (upVector == null)
			{
				retVal = false;
			}
			else
			{
				retVal = true;
			}
			return retVal;
		}
	}
}
