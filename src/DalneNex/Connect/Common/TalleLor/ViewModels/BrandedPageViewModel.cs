/*
 * Gives the branded page its feature list and one command for its buttons. Running the command
 * with a feature key looks the feature up in the feature configuration and raises OnButtonClicked
 * with it on a thread-pool task. The view fills RecentlyUsedButtonsFeatureInfos and watches it for
 * changes; nothing in this class changes that collection.
 */
using System.Collections.Generic;
using RenriRix.ViewModels;
using System.Windows.Threading;
using RenriRix;
using RenriRix.Data;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DalneNex.Connect.Common.Data;
using BelviLix.Plugins;
using DalneNex.Connect.Common.TalleLor.Data;
using System.Threading.Tasks;

namespace DalneNex.Connect.Common.TalleLor.ViewModels
{
    public delegate void BrandedButtonClickedHandler(object sender, BrandedSearchInvokeEventArgs args);

    /// <summary>
    /// <see cref="BrandedPageView"/>'s <see cref="ViewModelBase"/>
    /// </summary>
    public class BrandedPageViewModel : ViewModelBase
    {
        public static readonly string Key = "TalleLorHelp";

        public ObservableCollection<ConnectFeatureInfo> RecentlyUsedButtonsFeatureInfos { get; set; }
        public BrandedPageViewModel(Dispatcher dispatcher) : base(dispatcher)
        {
            // Every button the view creates shares this single command instance and passes its own
            // feature key as the parameter.
            BrandedSearchCommand = new RelayCommand(CommandButtonsCanExecute, CommandButtonsExecute);
        }

        /// <summary>
        /// Get info about branded buttons
        /// </summary>
        /// <returns>Branded buttons <see cref="ConnectFeatureInfo"/> list</returns>
        public List<ConnectFeatureInfo> GetBrandedFeatureInfos()
        {
            // Only features whose ModuleKey is "TalleLor" belong to this page.
            var features = ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>()
                .Where(x => x.ModuleKey == "TalleLor").ToList();

            return features;
        }

        private void CommandButtonsExecute(object parameter)
        {
            // A parameter that is not a string becomes null here and is still passed on as the
            // key.
            string key = parameter as string;

            ConnectFeatureInfo feature = ConfigManager.Feature.GetFeature<ConnectFeatureInfo>(key);

            BrandedSearchInvokeEventArgs args = new BrandedSearchInvokeEventArgs()
            {
                FeatureInfo = feature,
            };

            InvokeBrandedButtonClicked(args);
        }

        /// <summary>
        /// Raised when a branded button is clicked
        /// </summary>
        public event BrandedButtonClickedHandler OnButtonClicked;

        private void InvokeBrandedButtonClicked(BrandedSearchInvokeEventArgs args)
        {
            // Handlers run through Task.Run, off the dispatcher thread, so any change they make to
            // UI objects has to be sent back to that thread. The view's CollectionChanged handler
            // does this with Dispatcher.Invoke.
            if (OnButtonClicked != null)
                Task.Run(() => OnButtonClicked.Invoke(this, args));
        }

        /// <summary>
        /// Returns true for every parameter, so the command never disables a button.
        /// </summary>
        private bool CommandButtonsCanExecute(object parameter)
        {
            return true;
        }

        public RelayCommand BrandedSearchCommand { get; }
    }
}
