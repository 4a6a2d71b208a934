using System;

namespace Welvidor.BelviLix
{
	public partial class CRevMCEnvironmentManager
	{
		/// <summary>
		/// The versioned folder name of this installation, as under the local application data
		/// folder (Welvidor Oy\BelviLix-RS\&lt;version&gt;).
		/// </summary>
		public static unsafe string versionFolderName()
		{
			return new String(MrvApplication.GetAppid());
		}

	}
}
