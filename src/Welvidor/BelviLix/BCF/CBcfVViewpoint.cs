/*
 * Gathers the visual state of a viewpoint: component entries, an orthogonal and a perspective
 * camera, and lists of lines, clipping planes and bitmaps. The four lists are created in the
 * constructor and have no setters, so callers add to them in place. isValid asks each part for its
 * own isValid and fails at the first null entry or invalid part.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.BCF
{
	public class CBcfvViewpoint
	{
		protected List<CBcfvComponent> m_components;
		/// <summary>
		/// Both cameras may be set at once or both left null. isValid checks each one only when it
		/// is present and does not require either.
		/// </summary>
		protected CBcfvOrthogonalCamera m_orthogonalCamera;
		protected CBcfvPerspectiveCamera m_perspectiveCamera;
		protected List<CBcfvLine> m_lines;
		protected List<CBcfvClippingPlane> m_clippingPlanes;
		protected List<CBcfvBitmap> m_bitmaps;

		public CBcfvViewpoint()
		{
			m_components = new List<CBcfvComponent>();
			m_orthogonalCamera = null;
			m_perspectiveCamera = null;
			m_lines = new List<CBcfvLine>();
			m_clippingPlanes = new List<CBcfvClippingPlane>();
			m_bitmaps = new List<CBcfvBitmap>();
		}

		public IList<CBcfvComponent> components
		{
			get
			{
				IList<CBcfvComponent> retVal = m_components;
				return retVal;
			}
		}

		public CBcfvOrthogonalCamera orthogonalCamera
		{
			get
			{
				CBcfvOrthogonalCamera retVal = m_orthogonalCamera;
				return retVal;
			}
			set
			{
				m_orthogonalCamera = value;
			}
		}

		public CBcfvPerspectiveCamera perspectiveCamera
		{
			get
			{
				CBcfvPerspectiveCamera retVal = m_perspectiveCamera;
				return retVal;
			}
			set
			{
				m_perspectiveCamera = value;
			}
		}

		public IList<CBcfvLine> lines
		{
			get
			{
				IList<CBcfvLine> retVal = m_lines;
				return retVal;
			}
		}

		public IList<CBcfvClippingPlane> clippingPlanes
		{
			get
			{
				IList<CBcfvClippingPlane> retVal = m_clippingPlanes;
				return retVal;
			}
		}

		public IList<CBcfvBitmap> bitmaps
		{
			get
			{
				IList<CBcfvBitmap> retVal = m_bitmaps;
				return retVal;
			}
		}

		/// <summary>
		/// Checks components first, then the two cameras, then lines, clipping planes and bitmaps.
		/// A viewpoint with no cameras and empty lists returns true. For example, a null component
		/// returns false before any camera is examined, while an orthogonal camera with no up
		/// vector fails at the camera check.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool isValid()
		{
			bool retVal;
			if (components != null)
			{
				foreach (CBcfvComponent component in components)
				{
					if (component == null || !component.isValid())
					{
						GC.KeepAlive(this);
						return false;
					}
				}
			}
			if (orthogonalCamera != null && !orthogonalCamera.isValid())
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else if (perspectiveCamera != null && !perspectiveCamera.isValid())
			{
				GC.KeepAlive(this);
				retVal = false;
			}
			else
			{
				if (lines != null)
				{
					foreach (CBcfvLine line in lines)
					{
						if (line == null || !line.isValid())
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				if (clippingPlanes != null)
				{
					foreach (CBcfvClippingPlane clippingPlane in clippingPlanes)
					{
						if (clippingPlane == null || !clippingPlane.isValid())
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				if (bitmaps != null)
				{
					foreach (CBcfvBitmap bitmap in bitmaps)
					{
						if (bitmap == null || !bitmap.isValid())
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
				GC.KeepAlive(this);
				retVal = true;
			}
			return retVal;
		}
	}
}
