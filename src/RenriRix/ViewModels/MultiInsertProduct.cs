using System;
using System.ComponentModel;
using RenriRix.Data;
using RenriRix.Enums;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// One row of the multi-insert dialog: a product, the content it is inserted from and its state.
    /// </summary>
    public class MultiInsertProduct : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ProductData ProductData { get; set; }

        public ContentType InsertType { get; set; }

        public InsertState InsertState => ProductData.InsertState;

        /// <summary>
        /// Follows the product's state changes (raised on the worker threads); the content type is
        /// known once the download has finished.
        /// </summary>
        public void OnInsertStateChangingHandler(object sender, EventArgs args)
        {
            InsertType = ProductData.InsertType;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsertType)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InsertState)));
        }
    }
}
