/*
 * A Button subclass adding a string ImagePath dependency property; the constructor loads the
 * button's XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public partial class ImageButtonUC : Button
    {
        /// <summary>
        /// Defaults to an empty string; AffectsRender makes a changed path invalidate rendering so
        /// the button redraws.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty
            = DependencyProperty.Register("ImagePath", typeof(string), typeof(ImageButtonUC)
                ,new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public string ImagePath
        {
            get => (string)GetValue(ImagePathProperty);
            set => SetValue(ImagePathProperty, value);
        }

        public ImageButtonUC()
        {
            InitializeComponent();
        }
    }
}
