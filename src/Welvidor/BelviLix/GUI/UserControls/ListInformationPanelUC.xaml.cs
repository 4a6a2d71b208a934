/*
 * Hosts a list with a header area and lets a parent supply the list's item template and the
 * header's content template as dependency properties. Each property has a change callback that
 * copies the new template onto a named element from the XAML: ItemsList for items and contCtrl for
 * the header. Both default to null, and a callback runs only when the value changes, so an unset
 * property leaves those elements as the XAML defines them.
 */
using Welvidor.BelviLix.GUI;
using System.Windows;
using System.Windows.Controls;


namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Interaction logic for ListInformationPanelUC.xaml
    /// </summary>
    public partial class ListInformationPanelUC : UserControl
    {
        public ListInformationPanelUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning a template here fires OnHeaderTemplateChanged, which pushes it into
        /// contCtrl.ContentTemplate.
        /// </summary>
        public static readonly DependencyProperty HeaderContentTemplateProperty =
            DependencyProperty.Register("HeaderContentTemplate", typeof(DataTemplate), typeof(ListInformationPanelUC),
                new UIPropertyMetadata(null, new PropertyChangedCallback(OnHeaderTemplateChanged)));

        /// <summary>
        /// Assigning a template here fires OnItemTemplateChanged, which pushes it into
        /// ItemsList.ItemTemplate.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ListInformationPanelUC),
                new UIPropertyMetadata(null, new PropertyChangedCallback(OnItemTemplateChanged)));


        public System.Windows.DataTemplate ItemTemplate
        {
            get { return (System.Windows.DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public System.Windows.DataTemplate HeaderContentTemplate
        {
            get { return (System.Windows.DataTemplate)GetValue(HeaderContentTemplateProperty); }
            set { SetValue(HeaderContentTemplateProperty, value); }
        }

        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListInformationPanelUC control = d as ListInformationPanelUC;
            if (control == null) return;
            // The template is applied in code instead of by binding, so ItemsList must already
            // exist; the constructor's InitializeComponent creates it before any property can be
            // set.
            control.ItemsList.ItemTemplate = control.ItemTemplate;
        }

        private static void OnHeaderTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListInformationPanelUC control = d as ListInformationPanelUC;
            if (control == null) return;
            // The value is read back through the wrapper property, which at this point returns the
            // value just assigned.
            control.contCtrl.ContentTemplate = control.HeaderContentTemplate;
        }
    }
}
