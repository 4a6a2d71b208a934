// Replaces Welvidor.WPFAPI's ModelessWindowBase (maker's WPF library): a WindowBase shown beside Revit with Show rather than ShowDialog.
namespace Welvidor.WPFAPI.Views.Utils
{
    public partial class ModelessWindowBase : WindowBase
    {
    }
}
