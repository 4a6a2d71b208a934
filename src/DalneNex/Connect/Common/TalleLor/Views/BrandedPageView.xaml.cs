/*
 * Builds a page of image buttons for the branded features: every visible, enabled feature sorted
 * by name, plus up to five recently used features restored from a saved setting. Each button keeps
 * its icon, name and border state in its own Resources, and its template is rebuilt from those
 * values as XAML text whenever they change. Clicks go to the view model's shared command. The page
 * then copies additions, moves and removals in RecentlyUsedButtonsFeatureInfos into the recently
 * used panel on the UI thread. Typing in the search box collapses the feature buttons whose text
 * does not match.
 */
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.TalleLor.ViewModels;
using RenriRix;
using RenriRix.Data;
using RenriRix.Enums;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using DalneNex.Connect.Common.TalleLor.Controls;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using System.Windows.Input;
using RenriRix.ViewModels;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Collections.ObjectModel;
using BelviLix.Plugins;
using System;
using Path = System.IO.Path;
using System.Collections.Specialized;

namespace DalneNex.Connect.Common.TalleLor.Views
{
    using Button = System.Windows.Controls.Button;

    /// <summary>
    /// DalneNex Help page user control
    /// </summary>
    public partial class BrandedPageView : Page
    {
        public BrandedPageViewModel BrandedPageVM { get; set; }
        public BrandedPageView()
        {
            this.InitializeComponent();
            // The view model needs this page's dispatcher. It must exist before CreateButton runs,
            // because every button binds to its command.
            this.BrandedPageVM = new BrandedPageViewModel(this.Dispatcher);
            BrandedPageTitle.Content = DalneNex.Connect.Common.Resources.BrandedPageTitle;
            BrandedSearchRecentlyUsedLabel.Content = DalneNex.Connect.Common.Resources.BrandedPageRecentlyUsedLabel + ":";
            BrandedPageSearchLabel.Content = DalneNex.Connect.Common.Resources.BrandedPageSearchLabel + ":";

            var brandedFeatures = BrandedPageVM.GetBrandedFeatureInfos();
            // Sorting by FeatureName sets the order of the buttons in the panel.
            brandedFeatures = brandedFeatures.OrderBy(x => x.FeatureName).ToList();

            for (var i = 0; i < brandedFeatures.Count; i++)
            {
                // Hidden or disabled features get no button.
                if (!brandedFeatures[i].IsVisible || !brandedFeatures[i].IsEnabled)
                    continue;

                BrandedButtonWrapPanel.Children.Add(CreateButton(brandedFeatures[i]));
            }

            // The setting holds a serialized collection of features. When the setting is missing
            // or empty, the collection stays null here and is created empty further down.
            if (SettingsManager.TryGetSetting(Setting.BrandedRecentlyUsed, out var recentlyUsed))
            {
                if (!string.IsNullOrEmpty(recentlyUsed))
                {
                    BrandedPageVM.RecentlyUsedButtonsFeatureInfos = recentlyUsed.DeserializeObject<ObservableCollection<ConnectFeatureInfo>>();
                    
                    if (BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Count > 0)
                    {
                        var shownRecentlyUsed = new List<ConnectFeatureInfo>();
                        // Only the first five saved entries are considered, so an entry skipped
                        // among them is not replaced by a sixth. For example, with seven saved
                        // entries where entry 2 is disabled, buttons are made only for entries 0,
                        // 1, 3 and 4.
                        for (int i = 0; i < BrandedPageVM.RecentlyUsedButtonsFeatureInfos.Count && i < 5; i++)
                        {
                            if (!BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].IsVisible || !BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].IsEnabled)
                                continue;

                            //Skip recently used features that are no longer available
                            if(brandedFeatures.Count(x => x.Key == BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i].Key) <= 0)
                                continue;

                            BrandedRecentlyUsedButtonWrapPanel.Children.Add(CreateButton(BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i]));
                            shownRecentlyUsed.Add(BrandedPageVM.RecentlyUsedButtonsFeatureInfos[i]);
                            // The grid is shown and row 0 gets automatic height as soon as any
                            // entry passes the checks.
                            BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Visible;
                            BrandedPageGrid.RowDefinitions[0].Height = GridLength.Auto;                            
                        }
                        // Keeps the collection in step with the buttons actually shown.
                        BrandedPageVM.RecentlyUsedButtonsFeatureInfos = new ObservableCollection<ConnectFeatureInfo>(shownRecentlyUsed);
                    }
                    else
                    {
                        // A saved list that is empty collapses the recently used row to zero
                        // height.
                        BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Collapsed;
                        BrandedPageGrid.RowDefinitions[0].Height = new GridLength(0);
                    }
                }
            }
            
            if (BrandedPageVM.RecentlyUsedButtonsFeatureInfos == null)
            {
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos = new ObservableCollection<ConnectFeatureInfo>();
            }

            // The handler is attached only after the collection has been replaced above, so it
            // watches the collection that is kept. Attaching it earlier would leave it on the
            // discarded collection. Each change goes through Dispatcher.Invoke because
            // OnButtonClicked handlers run on a thread-pool task and may change the collection
            // from there.
            BrandedPageVM.RecentlyUsedButtonsFeatureInfos.CollectionChanged += (sender, args) =>
            {
                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        Dispatcher.Invoke(() => AddToRecentlyUsed(BrandedPageVM.RecentlyUsedButtonsFeatureInfos[args.NewStartingIndex]));
                        break;
                    case NotifyCollectionChangedAction.Move:
                        // Only the old index is passed; the moved button is always put first.
                        Dispatcher.Invoke(() => MoveInRecentlyUsed(args.OldStartingIndex));
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        Dispatcher.Invoke(() => RemoveFromRecentlyUsed(args.OldStartingIndex));
                        break;
                }
            };
        }

        /// <summary>
        /// Always inserts the new button first, whatever index the item was added at, then trims
        /// both the panel and the collection back to five. Removing index 5 from the collection
        /// raises a Remove event that reaches RemoveFromRecentlyUsed with index 5. By then the
        /// panel already has only five children, so the bounds check there skips the call and no
        /// second button is removed.
        /// </summary>
        private void AddToRecentlyUsed(ConnectFeatureInfo feature)
        {
            BrandedRecentlyUsedButtonWrapPanel.Children.Insert(0, CreateButton(feature));

            if (BrandedRecentlyUsedButtonWrapPanel.Children.Count > 5)
            {
                BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(5);
                BrandedPageVM.RecentlyUsedButtonsFeatureInfos.RemoveAt(5);
            }

            BrandedSearchRecentlyUsedGrid.Visibility = Visibility.Visible;
            BrandedPageGrid.RowDefinitions[0].Height = GridLength.Auto;
        }

        /// <summary>
        /// Takes the button at the given index out of the panel and puts it first.
        /// </summary>
        private void MoveInRecentlyUsed(int index)
        {
            var element = BrandedRecentlyUsedButtonWrapPanel.Children[index];

            BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(index);
            BrandedRecentlyUsedButtonWrapPanel.Children.Insert(0, element);
        }

        /// <summary>
        /// Indexes out of range are ignored. This covers the Remove event raised by the trimming in
        /// AddToRecentlyUsed.
        /// </summary>
        private void RemoveFromRecentlyUsed(int index)
        {
            if (index >= 0 && index < BrandedRecentlyUsedButtonWrapPanel.Children.Count)
                BrandedRecentlyUsedButtonWrapPanel.Children.RemoveAt(index);
        }

        /// <summary>
        /// Name and CommandParameter both take the feature key, and the command looks the feature
        /// up again by that key on click. ButtonTemplate reads the values stored in Resources; no
        /// binding does. Changing them therefore has no visible effect until the template is
        /// rebuilt.
        /// </summary>
        private Button CreateButton(ConnectFeatureInfo feature)
        {
            Button newButton = new Button()
            {
                Content = feature.FeatureName ?? "",
                Name = feature.Key ?? "",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Command = BrandedPageVM.BrandedSearchCommand,
                CommandParameter = feature.Key ?? "",
                Padding = new Thickness(3),
            };

            newButton.Resources.Add("IconUrl", feature.IconUrl ?? "");
            newButton.Resources.Add("FeatureName", feature.FeatureName ?? "");

            //Button border properties
            newButton.Resources.Add("BorderColor", "Transparent");
            // BorderX and BorderY become the gradient origin of the border brush, as fractions of
            // the button's size.
            newButton.Resources.Add("BorderX", "0.9");
            newButton.Resources.Add("BorderY", "0.9");

            // The custom template is first built on Loaded, so the button uses the default
            // template until then.
            newButton.Loaded += Button_Loaded;
            newButton.MouseEnter += OnMouseEnterHandler;
            newButton.MouseLeave += OnMouseLeaveHandler;
            
            return newButton;
        }

        /// <summary>
        /// Puts the button's IconUrl, BorderColor, BorderX and BorderY resources into XAML text and
        /// parses that text into a new template. The result depends only on those values at the
        /// moment of the call. With the starting values 0.9 and 0.9, the brush origin sits near the
        /// bottom-right corner, where the 0 0 1 1 border thickness draws the right and bottom
        /// edges.
        /// </summary>
        private static ControlTemplate ButtonTemplate(Button button)
        {
            string buttonTemplateString = "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType ='Button'>" +
                                          "<Border Name='border1' Margin='10' BorderThickness='0 0 1 1'>" +
                                          "<Border.BorderBrush>" +
                                          $"<RadialGradientBrush RadiusX='5' RadiusY='5' GradientOrigin='{button.Resources[$"BorderX"]},{button.Resources[$"BorderY"]}'>" +
                                          $"<GradientStop Color='{button.Resources[$"BorderColor"]}' Offset='0'></GradientStop>" +
                                          "<GradientStop Color='Transparent' Offset='0.2'></GradientStop>" +
                                          "</RadialGradientBrush>" +
                                          "</Border.BorderBrush>" +
                                          "<Grid Height='140' Width='200' Background='WhiteSmoke'>" +
                                          "<Grid.RowDefinitions>" +
                                          "<RowDefinition Height='*'></RowDefinition>" +
                                          "</Grid.RowDefinitions>" +
                                          $"<Image Source='{button.Resources[$"IconUrl"]}' Height='100' Width='180'/>" +
                                          "<TextBlock Height='160' Width='200' Background='Transparent'/>" +
                                          "</Grid></Border></ControlTemplate>";

            // A bare ampersand, such as one in a URL query string, is not allowed in XML text, so
            // it is escaped before parsing.
            buttonTemplateString = buttonTemplateString.Replace("&", "&amp;");

            return (ControlTemplate)System.Windows.Markup
                        .XamlReader.Parse(buttonTemplateString);
        }

        private void Button_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button))
                return;

            button.Template = ButtonTemplate(button);
            // ApplyTemplate builds the visual tree from the new template straight away instead of
            // waiting for the next layout pass.
            button.ApplyTemplate();
        }

        private void OnMouseEnterHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is Button button))
                return;

            //Change border color
            button.Resources["BorderColor"] = "Gray";
            // The colour is fixed inside the parsed text, so only a new template makes the change
            // appear.
            button.Template = ButtonTemplate(button);
        }

        private void OnMouseLeaveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is Button button))
                return;

            //Change border color
            button.Resources["BorderColor"] = "Transparent";
            button.Template = ButtonTemplate(button);
        }

        /// <summary>
        /// Turns the pointer position into fractions of the button's width and height and stores
        /// them as BorderX and BorderY. It does not rebuild the template, so the new values appear
        /// only at the next rebuild, such as on mouse leave.
        /// </summary>
        private void OnMouseMoveHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is Button button))
                return;

            // Get the mouse position relative to the element
            var position = e.GetPosition(button);
            double x = position.X;
            double y = position.Y;

            // Convert the mouse position relative to the element, so its between <0 - 1>
            double xPercentage = x / button.ActualWidth;
            double yPercentage = y / button.ActualHeight;

            // Control the border radial offset
            string xPosition = xPercentage.ToString(CultureInfo.InvariantCulture);
            // Keeps only the fraction digits. For example, 0.4567 goes to ".4567", then "0.4567",
            // then is cut to four characters as "0.45"; 1.25 ends as "0.25".
            xPosition = xPosition.Remove(0, xPosition.IndexOf('.'));
            xPosition = xPosition.Insert(0, "0");
            if (xPosition.Length > 4)
                xPosition = xPosition.Remove(4);
            string yPosition = yPercentage.ToString(CultureInfo.InvariantCulture);
            yPosition = yPosition.Remove(0, yPosition.IndexOf('.'));
            yPosition = yPosition.Insert(0, "0");
            if (yPosition.Length > 4)
                yPosition = yPosition.Remove(4);

            button.Resources["BorderX"] = xPosition;
            button.Resources["BorderY"] = yPosition;

            button.UpdateLayout();
        }

        private void BrandedPageView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {

            if (!(sender is BrandedPageView page))
                return;

            // Each wrap panel wraps against its own width, so both are set to follow the page's
            // width.
            BrandedButtonWrapPanel.Width = page.ActualWidth;
            BrandedRecentlyUsedButtonWrapPanel.Width = page.ActualWidth;
        }

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;

            // Matching is a case-insensitive substring test on the button's text. Buttons that do
            // not match are collapsed, and an empty search text matches every button.
            BrandedButtonWrapPanel.Children
                .OfType<Button>()
                .Except(BrandedButtonWrapPanel.Children.OfType<Button>()
                    .Where(x => x.Content.ToString().ToLower()
                        .Contains(textBox.Text.ToLower())).ToList())
                .ToList().ForEach(b => b.Visibility = Visibility.Collapsed);

            // Matching buttons are made visible again, so clearing the search brings back every
            // button.
            BrandedButtonWrapPanel.Children
                .OfType<Button>()
                .Where(x => x.Content.ToString().ToLower()
                    .Contains(textBox.Text.ToLower()))
                .ToList().ForEach(b => b.Visibility = Visibility.Visible);
        }
    }
}
