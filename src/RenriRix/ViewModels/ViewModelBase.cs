using System.Windows.Threading;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// Base of the controller's view models: each keeps the dispatcher of the view it serves.
    /// </summary>
    public abstract class ViewModelBase
    {
        protected ViewModelBase(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public Dispatcher Dispatcher { get; }
    }
}
