using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Keeps a precomputed set of guide line shapes around the origin and redraws them as detail
	/// curves in the active plan view at a given point. The drawn curves and the two line styles
	/// are kept so they can be removed again.
	/// </summary>
	class CRevGuideLines : IDisposable
	{
		public CRevGuideLines( Document document )
		{
			m_document = document;
			m_guideLines = new List<DetailCurve>();
			m_tempLines = new List<Curve>();
			m_initOK = false;
			// Task 98674: Changed since on Viewport AutoCAD blocks can't be exploded to
			// single detail line. With different subcategory for each, the line
			// can be resetted.
			m_guideLineName = "magi_guide_" + m_document.Application.Username;
			m_guideLineHighlightName = "magi_guide_highlight_" + m_document.Application.Username;
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Builds the unplaced line shapes in feet, centered on the origin. Sizes in millimetres
		/// are converted with 0.0032808399 feet per mm, so a 1000 mm grid length gives 3.28 feet.
		/// </summary>
		public void init( bool gridEnabled, bool angleEnabled, double gridLength_mm, double gridSpacing_mm, double angleSpacing_deg )
		{
			m_tempLines.Clear();

			// 32.808399 (magic number) is a guess for the length in feets. Not sure how
			// it is calculated but it will go through the visible area in every direction.
			double length = 32.808399;
			// The two axis lines are shared by both modes and are added only once.
			if( gridEnabled || angleEnabled )
			{
				Curve newLine = Line.CreateBound( new XYZ( 0.0, -length, 0.0 ), new XYZ( 0.0, length, 0.0 ) );
				m_tempLines.Add( newLine );
				newLine = Line.CreateBound( new XYZ( -length, 0.0, 0.0 ), new XYZ( length, 0.0, 0.0 ) );
				m_tempLines.Add( newLine );
			}

			if( angleEnabled )
			{
				// Approx. 89 degrees in radians
				double piOver2 = 1.553343;
				// Convert to radians
				double angleSpacing = angleSpacing_deg * ( System.Math.PI / 180.0 );
				// The sweep stops just below 90 degrees so the vertical axis, which is already
				// added, is not drawn twice. Each angle gives a line and its mirror, so a 15
				// degree spacing gives 5 angles and 10 lines. A zero or negative spacing never
				// ends this loop.
				for( double theta = angleSpacing; theta < piOver2; theta += angleSpacing )
				{
					double coeffX = System.Math.Cos( theta ) * length;
					double coeffY = System.Math.Sin( theta ) * length;

					Curve newLine = Line.CreateBound( new XYZ( -coeffX, -coeffY, 0.0 ), new XYZ( coeffX, coeffY, 0.0 ) );
					m_tempLines.Add( newLine );

					newLine = Line.CreateBound( new XYZ( -coeffX, coeffY, 0.0 ), new XYZ( coeffX, -coeffY, 0.0 ) );
					m_tempLines.Add( newLine );
				}
			}

			if( gridEnabled )
			{
				// From here on, length holds the grid half-length. Angle lines above keep the
				// fixed length.
				length = gridLength_mm * 0.0032808399;
				double spacing = gridSpacing_mm * 0.0032808399;

				// Each step adds four lines, at plus and minus x in both directions, so 1000 mm
				// length with 250 mm spacing gives 4 steps and 16 lines. A spacing of zero never
				// ends this loop.
				for( double x = spacing; x <= length; x += spacing )
				{
					Curve newLine = Line.CreateBound( new XYZ( x, length, 0.0 ), new XYZ( x, -length, 0.0 ) );
					m_tempLines.Add( newLine );

					newLine = Line.CreateBound( new XYZ( -x, length, 0.0 ), new XYZ( -x, -length, 0.0 ) );
					m_tempLines.Add( newLine );

					newLine = Line.CreateBound( new XYZ( -length, x, 0.0 ), new XYZ( length, x, 0.0 ) );
					m_tempLines.Add( newLine );

					newLine = Line.CreateBound( new XYZ( -length, -x, 0.0 ), new XYZ( length, -x, 0.0 ) );
					m_tempLines.Add( newLine );
				}
			}

			m_initOK = true;
		}

		/// <summary>
		/// Deletes the drawn curves and this user's two line subcategories, then requires init()
		/// again before anything is drawn.
		/// </summary>
		public void reset()
		{
			// Nothing has been drawn or created, so no transaction is opened.
			if( m_guideLineStyle == null && m_guideLines.Count == 0 )
			{
				return;
			}

            // Task 86735: CAD normal auto-layout
			Transaction t = new Transaction( m_document, "Reset guide lines" );
			try
			{
				t.Start();

				foreach( DetailCurve curve in m_guideLines )
				{
					// Curves the user has already deleted are no longer valid and would make
					// Delete fail.
					if( curve.IsValidObject )
					{
						m_document.Delete( curve.Id );
					}
				}

				if( m_guideLineStyle != null )
				{
					// Task 98674: Changed since on Viewport AutoCAD blocks can't be exploded to
					// single detail line. With different subcategory for each, the line
					// can be resetted.
					Category gCategory = m_document.Settings.Categories.get_Item( BuiltInCategory.OST_Lines );
					CategoryNameMap subCategories = gCategory.SubCategories;
					foreach( Category subCategory in subCategories )
					{
						if( subCategory.Name.Equals( m_guideLineName ) || subCategory.Name.Equals( m_guideLineHighlightName ) )
						{
							m_document.Delete( subCategory.Id );
						}
					}
				}

				t.Commit();
				// Lists and state are cleared only after a successful commit. On failure the
				// exception propagates and the stored references are kept.
				m_guideLines.Clear();
				m_tempLines.Clear();

				m_guideLineStyle = null;

				m_initOK = false;
			}
			catch
			{
				t.Dispose();
				throw;
			}
			t.Dispose();
		}

		/// <summary>
		/// Does nothing until init() has run, and only acts in floor and ceiling plans.
		/// </summary>
		public void drawGuideLines( XYZ point )
		{
			// Create guide lines to be shown in the active view.
			// The guide initial state that the current property are shown in active view.
			if( m_initOK == false )
			{
				return;
			}

			if( ( m_document.ActiveView.ViewType != ViewType.FloorPlan && m_document.ActiveView.ViewType != ViewType.CeilingPlan ) )
			{
				GC.KeepAlive( this );
				return;
			}

			Transaction t = new Transaction( m_document, "Draw guide lines" );
			try
			{
				t.Start();
				// Styles are created inside the transaction because they change the document.
				createGuideLineStyles();

				// Task 86735: CAD normal auto-layout
				// Remove previous lines
				foreach( DetailCurve curve in m_guideLines )
				{
					// Curves the user has already deleted are no longer valid, as in reset().
					if( curve.IsValidObject )
					{
						m_document.Delete( curve.Id );
					}
				}

				m_guideLines.Clear();

                // Task 86735: CAD normal auto-layout
                // This is maybe unnecessary
				m_document.Regenerate();

				foreach( Curve curve in m_tempLines )
				{
					// Task 68401 removed maximize view visibility
					// Task 63209 so that the lines at x=0 and y=0 can be seen better
					bool bHighLight = false;
					// Only the axis lines start on x=0 or y=0. Grid and angle lines start off the
					// axes, so exactly the axes get the dark highlight style.
					if( curve.GetEndPoint( 0 ).X == 0.0 || curve.GetEndPoint( 0 ).Y == 0.0 )
					{
						bHighLight = true;
					}

					// The detail curve is always drawn in XY plane, so locate it correctly in 3D.
					Transform transform = Transform.CreateTranslation( point );
					// The shapes are built in the view's own XY plane and are moved to the point
					// after undoing the view rotation, so the grid lines up with a rotated plan.
					transform = transform.Multiply( CRevView.rotatedViewTransform( m_document.ActiveView ).Inverse );
					Curve transformedCurve = curve.CreateTransformed( transform );
					DetailCurve detailCurve = m_document.Create.NewDetailCurve( m_document.ActiveView, transformedCurve );

					// A null curve is skipped and is not tracked, so it is never deleted later.
					if( detailCurve != null )
					{
						if( bHighLight )
						{
							detailCurve.LineStyle = m_guideLineStyleHighlight;
						}
						else
						{
							detailCurve.LineStyle = m_guideLineStyle;
						}
						m_guideLines.Add( detailCurve );
					}
				}

				t.Commit();
			}
			catch
			{
				t.Dispose();
				throw;
			}
			t.Dispose();
			GC.KeepAlive( this );
		}

		public void deleteGuideLines()
		{
			// Without curves no transaction is needed. This keeps the line styles, unlike reset().
			if( m_guideLines.Count == 0 )
			{
				GC.KeepAlive( this );
				return;
			}

            // Task 86735: CAD normal auto-layout
			Transaction t = new Transaction( m_document, "Delete guide lines" );
			try
			{
				t.Start();

				foreach( DetailCurve curve in m_guideLines )
				{
					if( curve.IsValidObject )
					{
						m_document.Delete( curve.Id );
					}
				}

				t.Commit();
				m_guideLines.Clear();
			}
			catch
			{
				t.Dispose();
				throw;
			}
			t.Dispose();
			GC.KeepAlive( this );
		}

		private void createGuideLineStyles()
		{
			// Task 98674: Changed since on Viewport AutoCAD blocks can't be exploded to
			// single detail line. With different subcategory for each, the line
			// can be resetted.
			Color guideLineColor = new Color( (byte)230, (byte)230, (byte)230 );
			m_guideLineStyle = LineStyleUtils.CreateGraphicsStyle( m_document, BuiltInCategory.OST_Lines, m_guideLineName, guideLineColor, GraphicsStyleType.Projection );

			Color guideLineColorHigh = new Color( (byte)0, (byte)0, (byte)0 );
			m_guideLineStyleHighlight = LineStyleUtils.CreateGraphicsStyle( m_document, BuiltInCategory.OST_Lines, m_guideLineHighlightName, guideLineColorHigh, GraphicsStyleType.Projection );
			GC.KeepAlive( this );
		}

		private List<DetailCurve> m_guideLines;
		private List<Curve>			m_tempLines;
		private GraphicsStyle		m_guideLineStyle;
		private GraphicsStyle		m_guideLineStyleHighlight;
		private Document			m_document;
		private bool				m_initOK;
		private string				m_guideLineName;
		private string				m_guideLineHighlightName;

		#region IDisposable Members

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		#endregion
	}
}
