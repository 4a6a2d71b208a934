namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Single value input dialog for a whole number (SingleValueInputUC).</summary>
    public class CRevIntInputDlgVM : CRevNumberInputDlgVM
    {
    }
}
