namespace Welvidor.BelviLix.GUI.Interfaces.Markers
{
    /// <summary>Marks a dialog view model; CRevUI picks the dialog's view by it.</summary>
    public interface IRevMapImportParamConfsDlgVM
    {
    }
}
