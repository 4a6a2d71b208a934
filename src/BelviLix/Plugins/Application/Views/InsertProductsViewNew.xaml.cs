/*
 * A window where the user reviews product models before insertion. On opening it selects the first
 * model, grows its height by product count, and hides the power and symbol groups when they do not
 * apply. A list selection change is copied into every model's IsSelected flag before the view
 * model reloads values for the selection, and symbol previews appear only for a single selection.
 * Insert validates every product and closes with a true dialog result, while cancel closes with
 * false. On close, files listed in symbolImageTempPaths are deleted.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BelviLix.Plugins.Application.Properties;
using BelviLix.Plugins.Application.ViewModels;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Extensions;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>
    ///     Interaction logic for InsertProductsViewNew.xaml
    /// </summary>
    public partial class InsertProductsViewNew
    {
        private readonly InsertProductsViewModelNew vm;

        private readonly Dictionary<int, string> symbolGroups = new Dictionary<int, string>();
        /// <summary>
        /// Window_Closed deletes each path in this list whose file still exists.
        /// </summary>
        private readonly List<string> symbolImageTempPaths = new List<string>();

        public InsertProductsViewNew(InsertProductsViewModelNew viewModel)
        {
            DataContext = viewModel;

            // The first model is flagged before the list exists; setting SelectedIndex to 0 below
            // then raises the selection handler, which resets all flags and loads the first
            // model's values.
            if (viewModel.ProductModels.Count > 0)
            {
                viewModel.ProductModels[0].IsSelected = true;
            }

            this.vm = viewModel;

            InitializeComponent();

            // More than one product gives the plural title; one product gives the plain insert
            // text.
            var title = viewModel.Products.Count > 1 ? Properties.Resources.InsertProductsViewTitleText : Properties.Resources.InsertText;
            var version = CustomerData.CustomerSpecificData.PluginAppVersion;
            // With no version the middle part is empty, so the title becomes the application name,
            // two spaces, a dash and the title.
            var versionStr = version == null
                ? string.Empty
                : version.ToStringType(".", 1);
            Title = $"{CustomerData.CustomerSpecificData.ApplicationName} {versionStr} - {title}";

            ProductList.ItemsSource = viewModel.ProductModels;
            if (viewModel.ProductModels.Count > 0)
            {
                ProductList.SelectedIndex = 0;
            }

            // Two to five products add 140 to the height and six or more add 280; in both cases
            // the select-all button is shown. A single product keeps the designed height and no
            // button.
            if (viewModel.ProductModels.Count > 1 && viewModel.ProductModels.Count <= 5)
            {
                Height += 140;
                SelectAllButton.Visibility = Visibility.Visible;
            }
            else if (viewModel.ProductModels.Count > 5)
            {
                Height += 280;
                SelectAllButton.Visibility = Visibility.Visible;
            }

            // The power group stays visible only if at least one product has the cooling beam or
            // fancoil unit class.
            if (!viewModel.Products.Exists(prod => prod.Class == "CoolingBeamType" || prod.Class == "FancoilUnitType"))
            {
                PowerGroup.Visibility = Visibility.Collapsed;
            }

            if (!viewModel.ViewConfig.ShowSymbolSelection)
            {
                SymbolsGroup.Visibility = Visibility.Collapsed;

                // The further 150 is taken off only when both groups are hidden. For example,
                // three products with no cooling types and symbol selection off give 140 minus
                // 150, a net change of minus 10 to the height.
                if (PowerGroup.Visibility == Visibility.Collapsed)
                {
                    Height -= 150;
                }
            }

            // MinHeight grows by 175 whenever either group remains visible.
            if (SymbolsGroup.Visibility == Visibility.Visible ||
                PowerGroup.Visibility == Visibility.Visible)
            {
                MinHeight += 175;
            }
        }

        private void ProductList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All flags are cleared first so deselected items drop out; afterwards only the list's
            // current selection is flagged, and the view model loads values from that state.
            vm.ProductModels.ForEach(
                (ProductModelNew model) => model.IsSelected = false
            );

            foreach (ProductModelNew product in ProductList.SelectedItems)
            {
                product.IsSelected = true;
            }

            vm.LoadSelectedProductModelValues();

            // it makes no sense to try to show image if multiple products are selected.
            if (ProductList.SelectedItems.Count == 1)
            {
                ProductModelNew product = (ProductModelNew)ProductList.SelectedItems[0];
                SymbolImage.Source = product.SymbolImage;
                ArrowImage.Source = product.AdditionalSymbolImage;
            }
            else
            {
                SymbolImage.Source = null;
                ArrowImage.Source = null;
            }
        }

        private void SelectAllButton_OnClick(object sender, RoutedEventArgs e)
        {
            ProductList.SelectAll();
        }

        private void OpenSymbolSelectionView(bool additionalSymbol)
        {
        }

        private void SetSymbolParametersToProductModels(int selectedGroupId, string modelRfaName, string seriesId, string symbolId,
            BitmapImage imageSource, byte[] nodeData, string description)
        {
        }

        /// <summary>
        /// The file is copied into a memory stream so the file stream can close at the end of the
        /// using block while the bitmap keeps reading from memory. Position is rewound because
        /// CopyTo leaves it at the end, where the bitmap would find no data.
        /// </summary>
        private void SetImageSource(string pngFilePath, Image symbolImage)
        {
            try
            {
                var memoryBitmap = new MemoryStream();
                using (var stream = new FileStream(pngFilePath, FileMode.Open, FileAccess.Read))
                {
                    stream.CopyTo(memoryBitmap);
                    memoryBitmap.Position = 0;
                    var bitMap = new BitmapImage();
                    bitMap.BeginInit();
                    bitMap.StreamSource = memoryBitmap;
                    bitMap.EndInit();
                    symbolImage.Source = bitMap;
                }
            }
            catch (Exception ex)
            {
                // On failure the image keeps its previous source and the exception text is shown.
                MessageBox.Show(ex.Message, CustomerData.CustomerSpecificData.ApplicationName);
            }
        }

        private void DeleteTempPngFiles()
        {
            try
            {
                // An exception on one file ends the loop, so later paths stay undeleted; that
                // message box has no caption.
                foreach (var imageTempPath in symbolImageTempPaths)
                {
                    if (File.Exists(imageTempPath))
                    {
                        File.Delete(imageTempPath);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Button2DSymbol_OnClick(object sender, RoutedEventArgs e)
        {
            OpenSymbolSelectionView(false);
        }

        private void ButtonArrowSymbol_OnClick(object sender, RoutedEventArgs e)
        {
            OpenSymbolSelectionView(true);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            DeleteTempPngFiles();
        }

        private void InsertButton_OnClick(object sender, RoutedEventArgs e)
        {
            // On failed validation the window stays open, because ValidateUserInputs has already
            // shown its own message.
            if (!ValidateUserInputs())
            {
                return;
            }

            DialogResult = true;
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Checks every product model, selected or not, in list order, and returns false at the
        /// first failure after showing a single message; true means all products passed.
        /// </summary>
        private bool ValidateUserInputs()
        {
            foreach (var productModel in vm.ProductModels)
            {
                // In the AutoCAD branch the user code is required, a ventilation system is
                // required only when the model enables systems, and cooling or heating systems are
                // required according to the device's functions.
                if (vm.IsAutoCad)
                {
                    if (string.IsNullOrEmpty(productModel.UserCode))
                    {
                        MessageBox.Show("User code must be set for all products.", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }

                    if (productModel.SelectedSystem == null && productModel.EnableVentilationSystems())
                    {
                        MessageBox.Show("Ventilation system must be selected for all products.", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }

                    if (productModel.IsCoolingDevice && productModel.SelectedCoolingSystem == null)
                    {
                        MessageBox.Show("Cooling system must be selected for climate beams with cooling function.", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }

                    if (productModel.IsHeatingDevice && productModel.SelectedHeatingSystem == null)
                    {
                        MessageBox.Show("Heating system must be selected for climate beams with heating function..", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }
                }
                else // check system's combinations for inlets and outlets
                {
                    // With the null-conditional operators a missing supply or return system makes
                    // the comparison false, so the check passes. Cooling supply 16 with return 19
                    // passes, while 19 with 16 is rejected; heating supply 60 with return 40
                    // passes.
                    if (productModel.IsCoolingDevice && productModel.SelectedCoolingSystem?.Temp1 >= productModel.SelectedCoolingRetSystem?.Temp1)
                    {
                        MessageBox.Show("Cooling supply system temperature must be smaller than return system temperature.", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }
                    if (productModel.IsHeatingDevice && productModel.SelectedHeatingSystem?.Temp1 <= productModel.SelectedHeatingRetSystem?.Temp1)
                    {
                        MessageBox.Show("Heating supply system temperature must be higher than return system temperature.", CustomerData.CustomerSpecificData.ApplicationName);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
