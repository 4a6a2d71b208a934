namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Roles of a pipe size mapping row (SimpleItemVM.Role): a row of role 2 can never be
    /// selected (CRevPipeSizeItemVM).
    /// </summary>
    public static class RoleType
    {
        public const int None = 0;
        public const int Any = 1;
        public const int Unchangeable = 2;
        public const int Automatic = 3;
    }
}
