namespace Welvidor.BelviLix.Common.Data.Parameters
{
    /// <summary>
    /// Specifies the kind of relationship between data items.
    /// </summary>
    public enum RelationshipType
    {
        /// <summary>
        /// None is zero, so an unset relationship field means no relationship.
        /// </summary>
        None = 0,
        DataOverride = 1,
        DefaultDataOverride = 2,
        InstallationMethodUpdate = 3,
        ProductSelection = 4,
        OneToMaxOne = 5,
        OneToMany = 6,
    };
}
