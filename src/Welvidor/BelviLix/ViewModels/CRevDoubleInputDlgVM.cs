namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Single value input dialog for a decimal number (SingleValueInputUC).</summary>
    public class CRevDoubleInputDlgVM : CRevNumberInputDlgVM
    {
    }
}
