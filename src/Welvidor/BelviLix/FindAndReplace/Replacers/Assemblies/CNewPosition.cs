/*
 * Wraps a settable CPosition; isValid reports false until a position is assigned, since the
 * constructor leaves it null.
 */
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal class CNewPosition
	{
		protected CPosition                             m_position;

		public CNewPosition()
		{
			m_position = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isValid()
		{
			if (m_position == null)
				return false;

			return true;
		}

		public CPosition position { get { return m_position; } set { m_position = value; } }
	}
}
