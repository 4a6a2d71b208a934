/*
 * Holds an orthogonal camera as three Revit XYZ vectors (position, view direction and up vector)
 * plus a view-to-world scale. isValid checks only that all three vectors are set.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfvOrthogonalCamera
	{
		protected XYZ m_viewpoint;
		protected XYZ m_direction;
		protected XYZ m_upVector;
		/// <summary>
		/// Starts at 0.0 and is not checked by isValid, so a camera with a zero scale still counts
		/// as valid.
		/// </summary>
		protected double m_viewToWorldScale;

		public CBcfvOrthogonalCamera()
		{
			m_viewpoint = null;
			m_direction = null;
			m_upVector = null;
			m_viewToWorldScale = 0.0;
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

		public double viewToWorldScale
		{
			get
			{
				double retVal = m_viewToWorldScale;
				return retVal;
			}
			set
			{
				m_viewToWorldScale = value;
			}
		}

		/// <summary>
		/// Returns false as soon as viewpoint, direction or upVector is null. The length and
		/// direction of the vectors are not checked.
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
