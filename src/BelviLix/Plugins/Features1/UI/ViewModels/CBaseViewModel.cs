/*
 * Base view model that raises PropertyChanged by name and serves WPF validation through
 * IDataErrorInfo, whose per-property indexer calls the overridable OnValidate.
 */
using NorroVan.Utils;
using System;
using System.ComponentModel;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class CBaseViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public ExternalEventHelper ExternalEventHelper { get; set; }

        string IDataErrorInfo.Error
        {
            // Any read throws, so only per-property errors can be shown.
            get { throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead."); }
        }

        string IDataErrorInfo.this[string propertyName]
        {
            get { return OnValidate(propertyName); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers there is nothing to raise.
            if (this.PropertyChanged == null)
                return;

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// An empty string means no error; subclasses override this to return a message.
        /// </summary>
        protected virtual string OnValidate(string propertyName)
        {
            return string.Empty;
        }
    }
}
