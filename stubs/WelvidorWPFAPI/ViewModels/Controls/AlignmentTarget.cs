// Replaces Welvidor.WPFAPI's AlignmentTarget (maker's WPF library): what an edge alignment value is measured from.
namespace Welvidor.WPFAPI.ViewModels.Controls
{
    public enum AlignmentTarget
    {
        Absolute,
    }
}
