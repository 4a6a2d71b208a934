namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// The panels of the electrical calculation window's tool bar.
    /// </summary>
    internal enum ToolPanelType
    {
        Project,
        Network,
        Export
    }
}
