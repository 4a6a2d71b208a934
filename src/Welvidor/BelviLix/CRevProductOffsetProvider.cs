using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
	// This class is a helper to calculate how much some properties has to be
	// changed when one key property has also been changed in Revit properties.
	//
	// For example in Revit property panel user can change size. By changing size
	// also offsets should be changed. With this helper class, one can calculate
	// what value the offsets should have.
	//
	// In bigger picture the offset has been changed only by the difference between
	// old size and offset. But there are two things to take into account.
	//
	// First, some products have an adjustable collar, so collar length
	// should be changed instead of all offsets. Collar length should be modified
	// at most by the offset difference depending to the choised adjustment point.
	//
	// Second, there is a group for multiplan air handling units, where
	// also some other parts may shared the same collar as air handling unit.
	// Collar length can be ajusted, but instead of air handling unit offset,
	// offsets for those other parts should be changed. For example connector
	// height should be changed together with the collar length, so it may be
	// that only collar length is not enough, but connector height should
	// be changed also when collar length is changed.
	//
	// There are also other special limitations. Some parts the the group should not be
	// moved and when collar is stretched to that direction we should return an error
	// message.
	//
	// Hot to use:
	// - After some new size/dimension of the element is entered, the offsetFace
	//   may need to be updated by calling the setter property before trying to
	//   update some offset.
	// - After that calling the setter is normal, for example updateOffsetInst()
	// - After all done modification calculations, if all inports successfully
	//   one can get the current value by getting the property, for example
	//   double offsetInst = inst.offsetInst;
	// - If update were unsuccessfull then setter returns a message. If circulare
	//   has been used, then correct range is returned in the message.

	// Usage example for Add-in:
	//
	// using( CRevProductOffsetProvider inst = CRevOffsetProviderBuilder.getInstance( this.mp_relems[0] ) )
	//  {
	//      inst.level = doc.LevelUtils.getLevel( doc, this.m_offsetLevel );
	//      inst.isAbsoluteHeightLevelsAllowed = true;
	//      inst.defaultCollarLength = this.m_defaultCollarLength;
	//      inst.offsetFace = dimData.m_mdataFaceOffset;
	//      inst.updateOffsetInst( convertedOffset );
	//  }

	public enum CRevCollarAdjustmentPoint
	{
		/// <summary>
		/// The values from Installation on are cast to int and compared with the movesWithCollar
		/// list.
		/// </summary>
		Undefined = 0, // Mathing starts from 1
		Installation,
		Top,
		Bottom,
		Connection,
	}

	public partial class CRevProductOffsetProvider : IDisposable
	{
		/// <summary>
		/// Frees the native model through its own deallocator. This only runs from Dispose(true).
		/// </summary>
		private unsafe void releaseQmodel()
		{
			if( m_qModel != null )
			{
				CQmodel* qmodelP = m_qModel;
				void* deleter = Module1.freeCQmodel( qmodelP );
				m_qModel = null;
			}
			GC.KeepAlive( this );
		}

		// These are the properties the get the result.
		// The controls are bounded by these, when the values are shown, so this is
		// why they are read only. They are set to the element by calling the
		// updateOffset functions.
		public double offsetInst { get { return m_offsetInst; } }
		public double offsetTop { get { return m_offsetTop; } }
		public double offsetBottom { get { return m_offsetBottom; } }
		/// <summary>
		/// With the center option set, the connection sits halfway between bottom and top. Bottom
		/// 100 and top 500 give 300, and the stored m_offsetConn is ignored.
		/// </summary>
		public double offsetConn
		{
			get
			{
				if( m_useCenterOffset == true )
				{
					return ( ( ( m_offsetTop - m_offsetBottom ) / 2 ) + m_offsetBottom );
				}
				else
				{
					return m_offsetConn;
				}
			}
		}
		public double activeCollarLength { get { return m_activeCollarLength; } }

		// This property is used to pass the latest calculated offset calue from
		// the user interface to provider class.
		public double offsetFace { get { return m_offsetFace; } set { m_offsetFace = value; } }

		// State info.
		public bool hasAdjustableCollar { get { return m_hasAdjustableCollar; } }
		public bool hasVerticalCollar { get { return m_hasVerticalCollar; } }

		// Setters
		public int collarLengthMax
		{
			set { m_collarLengthMax = value; }
			get { return m_collarLengthMax; }
		}

		public int collarLengthMin
		{
			set { m_collarLengthMin = value; }
			get { return m_collarLengthMin; }
		}

		public int defaultCollarLength
		{
			set { m_defaultCollarLength = value; }
			get { return m_defaultCollarLength; }
		}

		public double collarDiameter
		{
			set { m_collarDiameter = value; }
			get { return m_collarDiameter; }
		}

		public double collarWidth
		{
			set { m_collarWidth = value; }
			get { return m_collarWidth; }
		}

		public double collarHeight
		{
			set { m_collarHeight = value; }
			get { return m_collarHeight; }
		}

		public CRevCollarAdjustmentPoint collarAdjustmentPoint
		{
			set { m_collarAdjustmentPoint = value; }
			get { return m_collarAdjustmentPoint; }
		}

		public bool isAbsoluteHeightLevelsAllowed
		{
			set { m_isAbsoluteHeightLevelsAllowed = value; }
			get { return m_isAbsoluteHeightLevelsAllowed; }
		}

		public Level level
		{
			set { m_level = value; }
			get { return m_level; }
		}

		/// <summary>
		/// Either moves the whole product by the change, keeping all offsets the same distance
		/// apart, or turns the change into a collar length change. A non-empty return holds the
		/// allowed range as "low ... high".
		/// </summary>
		public string updateOffsetInst( double offset )
		{
			double delta = ( offset - m_offsetInst );
            string offsetReturn = null;

            // Adjust the collar only when all these conditions are valid
            // 1. The element has adjustable collar
            // 2. Collar is being adjusted, no need, because collar is now where
            //    collar should be
            // 3. The part is a part of the collar
            if ( shouldCollarBeStretched( CRevCollarAdjustmentPoint.Installation ) == false )
			{
				// Rigid move: a change from 1000 to 1200 shifts every offset by 200.
				m_offsetInst = offset;
				m_offsetBottom += delta;
				m_offsetTop += delta;
				m_offsetConn += delta;

				return String.Empty;
			}

			if( collarStrecthUpwards() == false )
			{
				// Collar strecth (or shrink) direction is opposite. This means
				// that moving instal connector down means increasing the collar length.
				delta = ( 0 - delta );
			}

            // Do not allow illegal values. If not possible return values range.
            offsetReturn = updateCollarLength( activeCollarLength + delta );
            if( offsetReturn != null && offsetReturn.Length > 0 )
            {
                GC.KeepAlive( this );
                return errorString( CRevCollarAdjustmentPoint.Installation );
            }

            return String.Empty;
		}

		public string updateOffsetTop( double offset )
		{
			double delta = ( offset - m_offsetTop );
            string offsetReturn = null;
            
            if ( shouldCollarBeStretched( CRevCollarAdjustmentPoint.Top ) == false )
			{
				m_offsetTop = offset;
				m_offsetInst += delta;
				m_offsetBottom += delta;
				m_offsetConn += delta;

				return String.Empty;
			}

			if( collarStrecthUpwards() == false )
			{
				delta = ( 0 - delta );
			}

            // Do not allow illegal values. If not possible return values range.
            offsetReturn = updateCollarLength( activeCollarLength + delta );
            if ( offsetReturn != null && offsetReturn.Length > 0 )
            {
                GC.KeepAlive( this );
                return errorString( CRevCollarAdjustmentPoint.Top );
            }

            return String.Empty;
		}

		public string updateOffsetBottom( double offset )
		{
			double delta = ( offset - m_offsetBottom );
            string offsetReturn = null;
            
            if ( shouldCollarBeStretched( CRevCollarAdjustmentPoint.Bottom ) == false )
			{
				m_offsetBottom = offset;
				m_offsetInst += delta;
				m_offsetTop += delta;
				m_offsetConn += delta;

				return String.Empty;
			}

			if( collarStrecthUpwards() == false )
			{
				delta = ( 0 - delta );
			}

            // Do not allow illegal values. If not possible return values range.
            offsetReturn = updateCollarLength( activeCollarLength + delta );
            if( offsetReturn != null && offsetReturn.Length > 0 )
            {
                GC.KeepAlive( this );
                return errorString( CRevCollarAdjustmentPoint.Bottom );
            }

            return String.Empty;
		}

		public string updateOffsetConn( double offset )
		{
			double delta = ( offset - offsetConn );
            string offsetReturn = null;
            
            if ( shouldCollarBeStretched( CRevCollarAdjustmentPoint.Connection ) == false )
			{
				m_offsetConn = offset;
				m_offsetInst += delta;
				m_offsetBottom += delta;
				m_offsetTop += delta;

				return String.Empty;
			}

			if( collarStrecthUpwards() == false )
			{
				delta = ( 0 - delta );
			}

            // Do not allow illegal values. If not possible return values range.
            offsetReturn = updateCollarLength( activeCollarLength + delta );
            if( offsetReturn != null && offsetReturn.Length > 0 )
            {
                GC.KeepAlive( this );
                return errorString( CRevCollarAdjustmentPoint.Connection );
            }
            return String.Empty;
		}

		/// <summary>
		/// Sets the height from bottom to top while keeping bottom fixed. The connection is scaled
		/// by the same ratio it had to top. With conn 300, top 500 and new top 800, conn becomes
		/// 480. A top offset of 0 gives a division by zero.
		/// </summary>
		public string updateHeight( double h )
		{
			double oldOffsetInst = offsetInst;

			//
			// Adjust connector height keeping the ratios between top and connector height the same.
			//

			double newOffsetTop = m_offsetBottom + h;

			double ratio = offsetConn / m_offsetTop;

			m_offsetConn = newOffsetTop * ratio;
			m_offsetTop = newOffsetTop;

			// Revit calculates height from instalation offset, so we need to update the instalation offset
			string offsetInstalResult = updateOffsetInst( oldOffsetInst );

			return offsetInstalResult;
		}

		// Internal helper methods

		// Note! Conversion is done in CRevOffsetProviderBuilder by
		// using vector. This way vector's memory allocation and
		// deallocation is used.
		private List<int> movesWithCollar
		{
			set { m_movesWithCollar = value; }
			get { return m_movesWithCollar; }
		}

		/// <summary>
		/// Stretching is needed only when the moved point and the adjustment point are on opposite
		/// sides of the collar, meaning exactly one of them moves with the collar. Points on the
		/// same side move rigidly.
		/// </summary>
		private bool shouldCollarBeStretched( CRevCollarAdjustmentPoint point )
		{
			// Some warranty first. CollarAdjustmentParent is the part which
			// is moved to accomodate the size change. One can call this
			// class functions also for other parts.
			if( m_hasAdjustableCollar == false )
			{
				return false;
			}

			if( collarAdjustmentPoint == CRevCollarAdjustmentPoint.Undefined )
			{
				return false;
			}

			if( collarAdjustmentPoint == point )
			{
				return false;
			}

			bool bothInGroup = ( movesWithCollar.Contains( (int)point )
					&& movesWithCollar.Contains( (int)collarAdjustmentPoint ) );
			bool bothOutsideGroup = ( ( !movesWithCollar.Contains( (int)point ) )
					&& ( !movesWithCollar.Contains( (int)collarAdjustmentPoint ) ) );
			if( bothInGroup || bothOutsideGroup )
			{
				GC.KeepAlive( this );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true when the collar grows in the same direction as the offsets, either for an
		/// upward collar whose adjustment point is outside the moving group, or for a downward
		/// collar whose adjustment point is inside it.
		/// </summary>
		private bool collarStrecthUpwards()
		{
			// Some warranty first
			bool upwards = true;
			if( m_hasUpwardCollar == upwards
					&& !movesWithCollar.Contains( (int)collarAdjustmentPoint ) )
			{
				// There is upward stretching collar in cad, so for example
				// connector moved point means collar shrink
				GC.KeepAlive( this );
				return true;
			}
			else if( m_hasUpwardCollar == false
					&& movesWithCollar.Contains( (int)collarAdjustmentPoint ) == upwards )
			{
				// There is downward stretching collar in cad, so for example
				// connector moved down also lower the collar. Direction of
				// this CRevProductOffsetProvider relative to Revit are the same.
				// This would be the normal case for AHU, air terminal and such.
				GC.KeepAlive( this );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Builds the range the point can reach within the collar limits. With offset 1000, length
		/// 300, min 100 and max 500 stretching upwards, the result is "800 ... 1200". Values are
		/// clamped to ±99999 and shown without decimals.
		/// </summary>
		private string errorString( CRevCollarAdjustmentPoint point )
		{
			double offsetAdjustmentPoint;
			if( point == CRevCollarAdjustmentPoint.Bottom )
			{
				offsetAdjustmentPoint = m_offsetBottom;
			}
			else if( point == CRevCollarAdjustmentPoint.Top )
			{
				offsetAdjustmentPoint = m_offsetTop;
			}
			else if( point == CRevCollarAdjustmentPoint.Connection )
			{
				offsetAdjustmentPoint = offsetConn;
			}
			else
			{
				offsetAdjustmentPoint = m_offsetInst;
			}

			double low;
			double high;

			if( collarStrecthUpwards() )
			{
				low = ( offsetAdjustmentPoint - ( m_activeCollarLength - collarLengthMin ) );
				high = ( offsetAdjustmentPoint + ( collarLengthMax - m_activeCollarLength ) );
			}
			else
			{
				low = ( offsetAdjustmentPoint - ( collarLengthMax - m_activeCollarLength ) );
				high = ( offsetAdjustmentPoint + ( m_activeCollarLength - collarLengthMin ) );
			}

			low = limitToRange( low, -99999.0, 99999.0 );
			high = limitToRange( high, -99999.0, 99999.0 );

			string offset;
            double lowTmp, highTmp;
            lowTmp = low; highTmp = high;
			offset = ( lowTmp.ToString( "F0" ) + " ... " + highTmp.ToString( "F0" ) );


			GC.KeepAlive( this );

			return offset;
		}

		private double limitToRange( double value, double min, double max )
		{
			if( value < min )
			{
				return min;
			}

			if( value > max )
			{
				return max;
			}

			return value;
		}

		private unsafe CQmodel* m_qModel;
		private double m_offsetInst;
		private double m_offsetTop;
		private double m_offsetBottom;
		private double m_offsetConn;
		private double m_activeCollarLength;
		private double m_offsetFace;
		private bool m_hasAdjustableCollar;
		private bool m_hasVerticalCollar;
		private bool m_hasUpwardCollar;
		private bool m_useCenterOffset;

		// Useful inputs to the adjustment engine.
		private int m_collarLengthMax;
		private int m_collarLengthMin;
		private int m_defaultCollarLength;
		private double m_collarDiameter;
		private double m_collarWidth;
		private double m_collarHeight;
		private CRevCollarAdjustmentPoint m_collarAdjustmentPoint;
		private bool m_isAbsoluteHeightLevelsAllowed;
		private Level m_level;
		private List<int> m_movesWithCollar;

		#region IDisposable Members
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if( disposing )
			{
				releaseQmodel();
			}
		}
		#endregion
	}
}
