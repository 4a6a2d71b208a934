using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// The multi-insert dialog: the products under way and the token that stops their downloads,
    /// finalization and inserts.
    /// </summary>
    public class MultiInsertViewModel : ViewModelBase, INotifyPropertyChanged
    {
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        private List<MultiInsertProduct> products;

        public MultiInsertViewModel(Dispatcher dispatcher) : base(dispatcher)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<MultiInsertProduct> Products
        {
            get => products;
            set
            {
                products = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Products)));
            }
        }

        /// <summary>
        /// The view model serves every multi-insert of the session: once cancelled, the next
        /// multi-insert gets a fresh token.
        /// </summary>
        public CancellationToken CancelToken
        {
            get
            {
                if (cancelTokenSource.IsCancellationRequested)
                {
                    cancelTokenSource = new CancellationTokenSource();
                }
                return cancelTokenSource.Token;
            }
        }

        public void Cancel()
        {
            cancelTokenSource.Cancel();
        }
    }
}
