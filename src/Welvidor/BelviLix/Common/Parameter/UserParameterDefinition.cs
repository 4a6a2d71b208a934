namespace Welvidor.BelviLix.Common.Parameter
{
    /// <summary>
    /// Definition of one user parameter offered by an IUserParameterSource.
    /// </summary>
    public class UserParameterDefinition
    {
    }
}
