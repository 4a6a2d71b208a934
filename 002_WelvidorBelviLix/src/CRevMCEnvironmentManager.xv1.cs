using System.Globalization;
using System.Threading;

namespace Welvidor.BelviLix
{
	public partial class CRevMCEnvironmentManager
	{
		/// <summary>
		/// Keeps Revit's UI culture for restoreLanguage and switches the thread to the engine's UI
		/// language (the first it offers) for the operation's texts.
		/// </summary>
		public void setLanguage()
		{
			m_RevitCulture = Thread.CurrentThread.CurrentUICulture;
			short[] ids = null;
			QpdSrv.getAvailableUILanguageIds(ref ids);
			if (ids != null && ids.Length > 0)
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(ids[0]);
		}
	}
}
