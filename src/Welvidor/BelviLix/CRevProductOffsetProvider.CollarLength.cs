using System;

namespace Welvidor.BelviLix
{
	public partial class CRevProductOffsetProvider
	{
		/// <summary>
		/// Sets the collar length within its limits. The collar adjustment point and the points on
		/// its side of the collar stay; the points on the other side move with the length change.
		/// A length out of the limits changes nothing and returns the reachable range.
		/// </summary>
		public string updateCollarLength( double collarLength )
		{
			if( collarLength < collarLengthMin || collarLength > collarLengthMax )
			{
				return errorString( collarAdjustmentPoint );
			}

			double change = collarLength - m_activeCollarLength;
			double move = collarStrecthUpwards() ? change : -change;
			bool fixedSide = movesWithCollar.Contains( (int)collarAdjustmentPoint );
			if( movesWithCollar.Contains( (int)CRevCollarAdjustmentPoint.Installation ) != fixedSide )
			{
				m_offsetInst += move;
			}
			if( movesWithCollar.Contains( (int)CRevCollarAdjustmentPoint.Top ) != fixedSide )
			{
				m_offsetTop += move;
			}
			if( movesWithCollar.Contains( (int)CRevCollarAdjustmentPoint.Bottom ) != fixedSide )
			{
				m_offsetBottom += move;
			}
			if( movesWithCollar.Contains( (int)CRevCollarAdjustmentPoint.Connection ) != fixedSide )
			{
				m_offsetConn += move;
			}
			m_activeCollarLength = collarLength;

			GC.KeepAlive( this );
			return String.Empty;
		}
	}
}
