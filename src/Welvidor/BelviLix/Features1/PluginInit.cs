/*
 * Connects a Revit UI application to the shared modify helpers. It records the application, stores
 * the result of contentFolder() as MagiProgramDataTag, then builds the segment-connect and
 * vertical-offset helpers and puts them on the ModifyInterfaceManager singleton.
 */
namespace Welvidor.BelviLix.Features1
{
	public class PluginInit
	{
		private static Autodesk.Revit.UI.UIApplication CurRevitApp;

		public static bool Init(Autodesk.Revit.UI.UIApplication revit)
		{
			// A second call with the same application object returns at once, so the helpers are
			// not rebuilt. A different application replaces both helpers.
			if (CurRevitApp == revit)
				return true;

			CurRevitApp = revit;
			global::BelviLix.Plugins.Common.PluginSetting.MagiProgramDataTag = Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder();
			Welvidor.BelviLix.Modify.SegmentConnectInterfaceUtils segmentConnect = new Welvidor.BelviLix.Modify.SegmentConnectInterfaceUtils(revit, global::BelviLix.Plugins.Common.PluginSetting.MagiProgramDataTag);
			Welvidor.BelviLix.Modify.OffsetInterfaceUtils verticalOffset = new Welvidor.BelviLix.Modify.OffsetInterfaceUtils(revit);
			Welvidor.BelviLix.Modify.ModifyInterfaceManager.GetInstance().SegmentConnect = segmentConnect;
			Welvidor.BelviLix.Modify.ModifyInterfaceManager.GetInstance().VerticalOffset = verticalOffset;
			return true;
		}
	}
}
