namespace Welvidor.BelviLix.Install
{
    /// <summary>
    /// Names of the services the install toolbar offers.
    /// </summary>
    public static class ServiceNames
    {
        public const string SuggestInstallArrayLayout = "SuggestInstallArrayLayout";
    }
}
