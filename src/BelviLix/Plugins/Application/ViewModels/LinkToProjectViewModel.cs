using System.ComponentModel;

namespace BelviLix.Plugins.Application.ViewModels
{
    /// <summary>The selection tool login and the name of the linked project.</summary>
    public class LinkToProjectViewModel : INotifyPropertyChanged
    {
        private string username;
        private string projectName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Username
        {
            get { return username; }
            set { username = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Username))); }
        }

        /// <summary>Set from the password box, which cannot be bound.</summary>
        public string SecurePassword { get; set; }

        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectName))); }
        }
    }
}
