// Replaces the MouseKeyboardActivityMonitor library (not served by NuGet): the system-wide hook a listener is attached to.
namespace MouseKeyboardActivityMonitor.WinApi
{
    public partial class GlobalHooker
    {
    }
}
