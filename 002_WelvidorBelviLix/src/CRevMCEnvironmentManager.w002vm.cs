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

		/// <summary>
		/// Keeps the Revit UI culture for restoreLanguage while the add-in's dialogs are open; the
		/// dialogs take their texts from the add-in's own string table.
		/// </summary>
		public void setLanguage()
		{
			m_RevitCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
		}
	}
}
