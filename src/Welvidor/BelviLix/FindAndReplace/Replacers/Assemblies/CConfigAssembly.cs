/*
 * A configuration placeholder whose isValid check returns true for every instance.
 */
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal class CConfigAssembly
	{
		public CConfigAssembly()
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isValid()
		{
			return true;
		}
	}
}
