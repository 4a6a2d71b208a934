namespace DalneNex.Connect.Common.Interfaces
{
    /// <summary>
    /// Marks a command class that is not a feature, so that a module's feature list leaves it out.
    /// </summary>
    public interface IIgnoreFeature
    {
    }
}
