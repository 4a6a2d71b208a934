using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Interfaces
{
    /// <summary>
    /// A window that shows a user control handed to it (e.g. a preview) in a place of its own.
    /// </summary>
    public interface IRevUserControlHost
    {
        void SetUserControl(UserControl userControl);
    }
}
