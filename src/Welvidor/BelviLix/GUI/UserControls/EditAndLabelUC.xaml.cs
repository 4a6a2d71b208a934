/*
 * Wraps a label and a text box so that their caption, width, length limit, allowed characters,
 * enabled state, highlight and text colour can be set through dependency properties. Each
 * property-changed callback casts the owner and copies the new value onto the inner label or
 * textBox, so these values flow one way, from this control into its children. The typed text is
 * published only by SetCommittedText, which copies textBox.Text into CommittedText; the
 * constructor binds that property OneWayToSource to CommitValueString on the DataContext. The
 * highlight callback switches between two brushes that the constructor prepares after
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.UserControls
{
    ///<summary>
    ///Interaction logic for EditAndLabelUC.xaml
    ///</summary>
    public partial class EditAndLabelUC : UserControl
    {
        /// <summary>
        /// Values of zero or less, including the default 0.0, are never passed to the text box, so
        /// it keeps whatever width it already has.
        /// </summary>
        public static readonly DependencyProperty EditWidthProperty =
            DependencyProperty.Register("EditWidth",
            typeof(double),
            typeof(EditAndLabelUC),
            new PropertyMetadata(0.0, OnEditWidthChanged));

        /// <summary>
        /// Copied into label.Text when it changes; the callback fires only on a change, so the
        /// default empty string is never pushed.
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty =
       DependencyProperty.Register("LabelText",
       typeof(string),
       typeof(EditAndLabelUC),
       new PropertyMetadata(string.Empty, OnLabelTextChanged));

        /// <summary>
        /// maximum characters allowd
        /// </summary>
        public static readonly DependencyProperty MaxCharactersProperty =
        DependencyProperty.Register("MaxCharacters",
        typeof(int),
        typeof(EditAndLabelUC),
        new PropertyMetadata(0, OnMaxCharactersChanged));

        /// <summary>
        /// specifies the characters that will be permitted in the textbox
        /// </summary>
        public static readonly DependencyProperty RestrictionCharsProperty =
            DependencyProperty.Register("RestrictionChars",
            typeof(string),
            typeof(EditAndLabelUC),
            new PropertyMetadata(string.Empty, OnRestrictionCharsChanged));

        /// <summary>
        /// specifies if the text box is read only or editable
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly",
            typeof(bool),
            typeof(EditAndLabelUC),
            new PropertyMetadata(false, OnReadOnlyChanged));

        /// <summary>
        /// HigLight property for the edit and label user 
        /// control
        /// </summary>
        public static readonly DependencyProperty HighLightProperty =
             DependencyProperty.Register("HighLight",
           typeof(bool),
           typeof(EditAndLabelUC),
           new PropertyMetadata(false, OnHighlightChanged));

        //property that will be set once the focus is lost
        //from the edit box 
        public static readonly DependencyProperty CommittedTextProperty =
             DependencyProperty.Register("CommittedText",
           typeof(string),
           typeof(EditAndLabelUC),
           new PropertyMetadata(string.Empty));

        //Text Color
        public static readonly DependencyProperty TextColorProperty =
            DependencyProperty.Register("TextColor",
          typeof(Brush),
          typeof(EditAndLabelUC),
          new PropertyMetadata(null, OnTextColorChanged));

        //highlight brushes
        private Brush normalBrush;
        /// <summary>
        /// A faint tint shown while HighLight is true; normalBrush holds the background to return
        /// to when it turns false.
        /// </summary>
        private Brush highLightBrush;

        public EditAndLabelUC()
        {
            // Must run before the brush capture below, because textBox is only assigned by
            // InitializeComponent.
            InitializeComponent();

            //initialize the brushes
            normalBrush = textBox.Background;
            // With alpha 0x10 out of 0xFF, this brush is almost transparent, so it only lightly
            // tints the text box.
            highLightBrush = new SolidColorBrush(
                    Color.FromArgb(0x10, 0x00, 0xD9, 0xFF));


            //bind committed text to the text itself so updates
            //anything binded to the committed text is updated once the focus is lost
            Binding bindingObj = new Binding()
            {
                Path = new PropertyPath("CommitValueString"),
                Mode = BindingMode.OneWayToSource
            };
            // The binding has no Source, so CommitValueString is resolved against this control's
            // DataContext; because it is OneWayToSource, each new CommittedText value is written
            // to that property and nothing is read back.
            SetBinding(EditAndLabelUC.CommittedTextProperty, bindingObj);
        }

        public string CommittedText
        {
            get
            {
                return (string)GetValue(CommittedTextProperty);
            }
            set
            {
                SetValue(CommittedTextProperty, value);
            }
        }

        public double EditWidth
        {
            get { return (double)GetValue(EditWidthProperty); }
            set { SetValue(EditWidthProperty, value); }
        }

        public bool HighLight
        {
            get
            {
                return (bool)GetValue(HighLightProperty);
            }
            set
            {
                SetValue(HighLightProperty, value);
            }
        }
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public int MaxCharacters
        {
            get { return (int)GetValue(MaxCharactersProperty); }
            set { SetValue(MaxCharactersProperty, value); }
        }

        public Brush TextColor
        {
            get { return (Brush)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public string RestrictionChars
        {
            get { return (string)GetValue(RestrictionCharsProperty); }
            set { SetValue(RestrictionCharsProperty, value); }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        private static void OnLabelTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditAndLabelUC editAndLabel = d as EditAndLabelUC;
            if (editAndLabel == null)
                return;

            // A value that is not a string becomes null through the as cast.
            editAndLabel.label.Text = e.NewValue as string;
        }

        private static void OnEditWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue.Equals(e.NewValue))
                return;

            EditAndLabelUC editAndLabel = d as EditAndLabelUC;
            if (editAndLabel == null)
                return;

            double width = 0;
            // NewValue is already a double; it is passed through ToString and TryParse and then
            // filtered by width > 0, so 120 sets Width to 120 while 0 or -5 leaves the current
            // width untouched.
            if (double.TryParse(e.NewValue.ToString(), out width) && width > 0)
                editAndLabel.textBox.Width = width;
        }
        private static void OnRestrictionCharsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string restrictionChars = e.NewValue as string;
            // A null or empty value returns without touching the text box, so clearing
            // RestrictionChars leaves the last value on textBox in place.
            if (string.IsNullOrEmpty(restrictionChars) == false)
            {
                EditAndLabelUC editAndLabel = d as EditAndLabelUC;
                // Stored as the TextBoxRestriction attached property on the inner textBox, so any
                // filtering of input comes from that class's handling of the property.
                if (editAndLabel != null)
                    editAndLabel.textBox.SetValue(TextBoxRestriction.RestrictValidCharsProperty, restrictionChars);
            }
        }
        private static void OnMaxCharactersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue.Equals(e.NewValue))
                return;

            EditAndLabelUC editAndLabel = d as EditAndLabelUC;
            if (editAndLabel == null)
                return;

            int characters = 0;
            // Any int parses, so the value goes straight to MaxLength: 20 caps input at 20
            // characters, and 0 means no limit for a WPF TextBox.
            if (int.TryParse(e.NewValue.ToString(), out characters))
                editAndLabel.textBox.MaxLength = characters;
        }

        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditAndLabelUC editAndLabel = (EditAndLabelUC)d;
            bool readOnly = (bool)e.NewValue;

            // ReadOnly is applied by disabling the whole text box, so true also keeps it from
            // taking focus or selecting text.
            editAndLabel.textBox.IsEnabled = !readOnly;
        }

        private static void OnHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditAndLabelUC edit = d as EditAndLabelUC;
            if (edit != null)
            {
                bool highLight = (bool)e.NewValue;
                if (highLight == true)
                {
                    // Every highlighted state uses the single highLightBrush instance created in
                    // the constructor.
                    edit.textBox.Background = edit.highLightBrush;
                }
                else
                {
                    // Restores the brush captured in the constructor, so a Background assigned to
                    // textBox after construction is replaced once HighLight goes false.
                    edit.textBox.Background = edit.normalBrush;
                }
            }
        }

        private static void OnTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditAndLabelUC edit = d as EditAndLabelUC;
            // A null TextColor is ignored, so resetting it to null leaves the last foreground in
            // place.
            if (edit != null && e.NewValue != null)
            {
                edit.textBox.Foreground = (Brush)e.NewValue;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Uses OriginalSource rather than sender, so the selection happens in whichever
            // TextBox raised the routed event, and events from other elements are ignored.
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                // Marking the event handled stops it from routing further once the text is
                // selected.
                e.Handled = true;
            }
        }

        /// <summary>
        /// handle the lost focus event
        /// and set the committed value property to the new entered value
        /// So that the binding value can be used to handle the 
        /// updated value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetCommittedText(object sender, KeyboardFocusChangedEventArgs e)
        {
           // Takes the text at the moment of the focus change; through the binding set up in the
           // constructor, this writes CommitValueString, so the bound source receives edits when
           // focus changes rather than on each keystroke.
           CommittedText = textBox.Text;
        }
    }
}
