/*
 * Builds oriented line segments on planes. A static helper projects a line's endpoints onto a
 * plane and rebuilds them as a CLine. CLine derives length, unit direction, unit normal and a face
 * vector from two points and a normal, rejecting degenerate input with ArgumentException.
 */
using System;
using System.Security.Policy;

namespace Welvidor.BelviLix.CablePacketRoute
{
	public class COffsetLines
	{
		//------------------------------------------------------------------------------
		//------------------------------------------------------------------------------
		//--- P rotected methods
		//------------------------------------------------------------------------------
		//------------------------------------------------------------------------------
		//--------------------------------------------------------------------------
		// project world coordinates line on a plane defined by planeOrigin and planeNormal
		protected static CLine projectLineOnPlane(CLine line, Autodesk.Revit.DB.XYZ planeOrigin, Autodesk.Revit.DB.XYZ planeNormal)
		{
			Autodesk.Revit.DB.XYZ vector = null;
			Autodesk.Revit.DB.XYZ projection1 = null;
			Autodesk.Revit.DB.XYZ projection2 = null;
			
			if (line == null)
			{
				throw new ArgumentException("line is null");
			}
			
			if (planeOrigin == null)
			{
				throw new ArgumentException("planeOrigin is null");
			}
			
			if (!Module1.azch(planeNormal))
			{
				throw new ArgumentException("planeNormal is null or invalid");
			}
			
			projection1 = Module1.azcn(line.startPoint, planeOrigin, planeNormal);
			projection2 = Module1.azcn(line.endPoint, planeOrigin, planeNormal);
			
			if (projection1 == null || projection2 == null)
			{
				return null;
			}
			
			vector = projection2 - projection1;
			
			if (!Module1.azch(vector))
			{
				return null;
			}
			
			/**
			* create new line
			*/
			CLine offsetLine = new CLine(projection1, projection2, planeNormal, line.context);
			
			return offsetLine;
		}

		//===============================================================================
		//===============================================================================
		//=== Classifier
		//===============================================================================
		//===============================================================================
		// upper border line class

		public class CLine
		{
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--- P rotected
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--------------------------------------------------------------------------
			protected Autodesk.Revit.DB.XYZ m_startPoint;
			protected Autodesk.Revit.DB.XYZ m_endPoint;
			protected Autodesk.Revit.DB.XYZ m_dir;
			/// <summary>
			/// Unit vector perpendicular to both m_dir and m_normal, computed as -(dir × normal),
			/// which equals normal × dir.
			/// </summary>
			protected Autodesk.Revit.DB.XYZ m_face;
			protected Autodesk.Revit.DB.XYZ m_normal;

			protected double m_length;

			/// <summary>
			/// Caller value carried through unchanged, including into lines built by
			/// projectLineOnPlane.
			/// </summary>
			protected object m_context;

			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--- C onstructors and destructor
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--------------------------------------------------------------------------
			public CLine(Autodesk.Revit.DB.XYZ startPoint, Autodesk.Revit.DB.XYZ endPoint, Autodesk.Revit.DB.XYZ normal, object context)
			{
				Autodesk.Revit.DB.XYZ dir = null;

				m_startPoint = startPoint;
				m_endPoint = endPoint;

				m_dir = null;
				m_face = null;
				m_normal = null;
				m_length = 0.0;
				m_context = context;

				// Checks run in this order: null points, a normal that Module1.azch rejects, a
				// direction that Module1.azch rejects, then perpendicularity and the face vector.
				// Each failure throws ArgumentException with its own message.
				if (startPoint == null)
				{
					throw new ArgumentException("startPoint is null");
				}

				if (endPoint == null)
				{
					throw new ArgumentException("endPoint is null");
				}

				if (!Module1.azch(normal))
				{
					throw new ArgumentException("normal is null or invalid");
				}

				// The length must be taken from this unnormalized difference before it is replaced
				// by its unit vector.
				dir = endPoint - startPoint;

				if (!Module1.azch(dir))
				{
					throw new ArgumentException("Start and end points are too close");
				}

				// length of line
				m_length = dir.GetLength();

				// line direction vector
				m_dir = dir.Normalize();

				// normalize vector
				m_normal = normal.Normalize();


				// check if normal is in right direction
				if (Math.Abs(m_dir.DotProduct(m_normal)) > 0.001)
				{
					// Both vectors are unit length here, so the dot product is the cosine of their
					// angle. A normal (0.01, 0, 1) against direction (1, 0, 0) gives about 0.01
					// and is rejected.
					throw new ArgumentException("normal is in invalid direction");
				}

				// With direction (1, 0, 0) and normal (0, 0, 1), dir × normal is (0, -1, 0), so
				// the face vector is (0, 1, 0).
				m_face = m_dir.CrossProduct(m_normal).Negate().Normalize();

				if (!Module1.azch(m_face))
				{
					throw new ArgumentException("startPoint, endPoint and normal result in invalid face vector");
				}

				System.GC.KeepAlive(this);
			}

			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--- P ublic methods
			//------------------------------------------------------------------------------
			//------------------------------------------------------------------------------
			//--------------------------------------------------------------------------
			public Autodesk.Revit.DB.XYZ startPoint
			{
				get
				{
					Autodesk.Revit.DB.XYZ disposable_ReturnValue = m_startPoint;
					return disposable_ReturnValue;
				}
			}
			public Autodesk.Revit.DB.XYZ endPoint
			{
				get
				{
					Autodesk.Revit.DB.XYZ disposable_ReturnValue = m_endPoint;
					return disposable_ReturnValue;
				}
			}
			/// <summary>
			/// dir, normal and face are unit vectors computed in the constructor, while startPoint
			/// and endPoint are the values passed in.
			/// </summary>
			public Autodesk.Revit.DB.XYZ dir
			{
				get
				{
					Autodesk.Revit.DB.XYZ disposable_ReturnValue = m_dir;
					return disposable_ReturnValue;
				}
			}
			public Autodesk.Revit.DB.XYZ face
			{
				get
				{
					Autodesk.Revit.DB.XYZ disposable_ReturnValue = m_face;
					return disposable_ReturnValue;
				}
			}
			public Autodesk.Revit.DB.XYZ normal
			{
				get
				{
					Autodesk.Revit.DB.XYZ disposable_ReturnValue = m_normal;
					return disposable_ReturnValue;
				}
			}

			/// <summary>
			/// Distance between the endpoints, measured before the direction was normalized.
			/// </summary>
			public double length
			{
				get
				{
					double disposable_ReturnValue = m_length;
					return disposable_ReturnValue;
				}
			}

			public object context
			{
				get
				{
					object disposable_ReturnValue = m_context;
					return disposable_ReturnValue;
				}
			}
		}
	}
}
