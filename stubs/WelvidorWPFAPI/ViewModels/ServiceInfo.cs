// Replaces Welvidor.WPFAPI's ServiceInfo (maker's WPF library): a named service a window's view model offers.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class ServiceInfo
    {
        public ServiceInfo(string name, object service)
        {
            Name = name;
            Service = service;
        }

        public string Name { get; }

        public object Service { get; }
    }
}
