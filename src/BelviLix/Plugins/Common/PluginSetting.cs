namespace BelviLix.Plugins.Common
{
	/// <summary>
	/// Session-wide plug-in settings; PluginInit sets the content folder before building the tools.
	/// </summary>
	public static class PluginSetting
	{
		public static string MagiProgramDataTag { get; set; }
	}
}
