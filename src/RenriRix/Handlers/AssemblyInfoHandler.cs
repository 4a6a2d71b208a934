namespace RenriRix.Handlers
{
    /// <summary>
    /// The controller's own version, as reports carry it.
    /// </summary>
    public static class AssemblyInfoHandler
    {
        public static string AssemblyVersion => typeof(AssemblyInfoHandler).Assembly.GetName().Version.ToString();
    }
}
