// Replaces Welvidor.WPFAPI's about-box view model (maker's WPF library): what an about box shows.
namespace Welvidor.WPFAPI.ViewModels.AboutBox
{
    public partial class AboutBoxVM : VMBase
    {
        public AboutBoxVM(string title, string version)
        {
            Title = title;
            Version = version;
        }

        public string Title
        {
            get { return PropertyValue<string>("Title"); }
            set { SetPropertyValue("Title", value); }
        }

        public string Version
        {
            get { return PropertyValue<string>("Version"); }
            set { SetPropertyValue("Version", value); }
        }
    }
}
