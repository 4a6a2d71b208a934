namespace Welvidor.BelviLix.GUI.Interfaces
{
    /// <summary>Marks the provider of a user interface's texts; TTexts names the texts it supplies.</summary>
    public interface IRevTextLocalization<TTexts>
    {
    }
}
