using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Linq.Expressions;
using System.Windows.Input;
namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// An interface defining the view model of the Edit and Browse button control.
    /// </summary>
    public interface IRevEditAndButtonVM
    {
        /// <summary>
        /// Raised after a browse result passes validation and has been copied into TextField.
        /// </summary>
        event EventHandler BrowseAccepted;

        /// <summary>
        /// Raised only when TextField's value actually changes.
        /// </summary>
        event EventHandler TextFieldModified;

        /// <summary>
        /// Returning false reopens the dialog.
        /// </summary>
        Func<string, bool> BrowseResultValidation { get; set; }

        /// <summary>
        /// Property indicating whether the button was clicked but the user canceled the action. Updated after the execution of the button command.
        /// </summary>
        bool BrowseCancelled { get; set; }

        /// <summary>
        /// The clicked button path. Set after the execution of the button command.
        /// </summary>
        string BrowseResult { get; set; }

        /// <summary>
        /// The button text.
        /// </summary>
        string ButtonText { get; set; }

        /// <summary>
        /// Title of the browse and button control.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// An optional button command. If not present, default one will be applied.
        /// </summary>
        ICommand ButtonCommand { get; set; }

        /// <summary>
        /// The button width.
        /// </summary>
        int? ButtonWidth { get; set; }

        /// <summary>
        /// The text field width.
        /// </summary>
        int? TextWidth { get; set; }

        /// <summary>
        /// The text field string value. Can be set programmatically or by editing the text field in the control itself.
        /// </summary>
        string TextField { get; set; }

        /// <summary>
        /// Indicates whether the text field is only for reading or can be edited by the user.
        /// Default value is true.
        /// </summary>
        bool TextFieldReadOnly { get; set; }

        /// <summary>
        /// Forces the execution of the button command.
        /// </summary>
        void ForceOpenBrowseEditWindow();
    }

    /// <summary>
    /// The Revit custom browse and edit text field and a button.
    /// </summary>
    public class CRevBrowseEditAndButtonVM : VMBase, IRevEditAndButtonVM, ICloneable
    {
        public CRevBrowseEditAndButtonVM(string buttonText) : this(buttonText, null)
        { }
        /// <summary>
        /// With a null command, the default one is used: it runs the browse loop and is always
        /// executable.
        /// </summary>
        public CRevBrowseEditAndButtonVM(string buttonText, RelayCommand buttonCommand)
        {
            OpenDialog = false;
            BrowseCancelled = false;
            TextFieldReadOnly = true;
            IsTextBoxTransparent = false;

            ButtonText = buttonText;

            ButtonCommand = buttonCommand != null
              ? buttonCommand
              : new RelayCommand(p => ExecuteButtonCommand(), p => CanExecuteButtonCommand());

        }

        public event EventHandler BrowseAccepted;
        public event EventHandler TextFieldModified;

        private Func<string, bool> browseResultValidation;
        public Func<string, bool> BrowseResultValidation
        {
            // A null validator is treated as accepting every result.
            get { return browseResultValidation ?? (res => true); }
            set { browseResultValidation = value; }
        }

        /// <summary>
        /// Property indicating whether the button was clicked but the user canceled the action. Updated after the execution of the button command.
        /// </summary>
        public bool BrowseCancelled
        {
            get { return PropertyValue(() => BrowseCancelled); }
            set { SetPropertyValue(() => BrowseCancelled, value); }
        }

        /// <summary>
        /// The clicked button path. Set after the execution of the button command.
        /// </summary>
        public string BrowseResult
        {
            get { return PropertyValue(() => BrowseResult); }
            set { SetPropertyValue(() => BrowseResult, value); }
        }

        /// <summary>
        /// The button text.
        /// </summary>
        public string ButtonText
        {
            get { return PropertyValue(() => ButtonText); }
            set { SetPropertyValue(() => ButtonText, value); }
        }

        public string FileFilter
        {
            get { return PropertyValue(() => FileFilter); }
            set { SetPropertyValue(() => FileFilter, value); }
        }
        /// <summary>
        /// Title of the browse and button control.
        /// </summary>
        public string Title
        {
            get { return PropertyValue(() => Title); }
            set { SetPropertyValue(() => Title, value); }
        }

        /// <summary>
        /// An optional button command. If not present, default one will be applied.
        /// </summary>
        public ICommand ButtonCommand { get; set; }

        /// <summary>
        /// The button width.
        /// </summary>
        public int? ButtonWidth
        {
            get { return PropertyValue(() => ButtonWidth); }
            set { SetPropertyValue(() => ButtonWidth, value); }
        }

        /// <summary>
        /// The text field width.
        /// </summary>
        public int? TextWidth
        {
            get { return PropertyValue(() => TextWidth); }
            set { SetPropertyValue(() => TextWidth, value); }
        }

        /// <summary>
        /// The text field string value. Can be set programmatically or by editing the text field in the control itself.
        /// </summary>
        public string TextField
        {
            get { return PropertyValue(() => TextField); }
            set
            {
                // The previous value is read before setting it, so setting the same value raises
                // no TextFieldModified.
                var prevValue = PropertyValue(() => TextField);
                bool isModified = prevValue != value;

                SetPropertyValue(() => TextField, value);

                if (isModified && TextFieldModified != null)
                    TextFieldModified(this, new EventArgs());
            }
        }

        /// <summary>
        /// Indicates whether the text field is only for reading or can be edited by the user.
        /// Default value is true.
        /// </summary>
        public bool TextFieldReadOnly
        {
            get { return PropertyValue(() => TextFieldReadOnly); }
            set { SetPropertyValue(() => TextFieldReadOnly, value); }
        }

        public bool OpenDialog
        {
            get { return PropertyValue(() => OpenDialog); }
            set { SetPropertyValue(() => OpenDialog, value); }
        }

        public bool IsTextBoxTransparent
        {
            get { return PropertyValue(() => IsTextBoxTransparent); }
            set { SetPropertyValue(() => IsTextBoxTransparent, value); }
        }

        /// <summary>
        /// Copies only the button text, text field and read-only flag. The clone gets the default
        /// command and no title, widths, filter, validator or event handlers.
        /// </summary>
        public virtual object Clone()
        {
            CRevBrowseEditAndButtonVM retVal = new CRevBrowseEditAndButtonVM((string)ButtonText.Clone());
            // A null or empty text field is left at the clone's default.
            if (!string.IsNullOrEmpty(TextField))
            {
                retVal.TextField = (string)TextField.Clone();
            }
            retVal.TextFieldReadOnly = TextFieldReadOnly;

            return retVal;
        }

        /// <summary>
        /// Forces the execution of the button command.
        /// </summary>
        public void ForceOpenBrowseEditWindow()
        {
            ExecuteButtonCommand();
        }

        #region Protected methods

        /// <summary>
        /// Toggling OpenDialog to true and back is the request to show the dialog. BrowseCancelled
        /// and BrowseResult are read right after the toggle, so whatever shows the dialog must set
        /// them before the setter returns. The loop ends only on cancel or on a validated result.
        /// </summary>
        protected virtual void ExecuteButtonCommand()
        {
            bool nextLoopIteration = true;

            while (nextLoopIteration)
            {
                OpenDialog = true;
                OpenDialog = false;

                if (BrowseCancelled)
                    break;

                // A failed validation leaves TextField unchanged and reopens the dialog.
                if (BrowseResultValidation(BrowseResult))
                {
                    // TextField is set before BrowseAccepted is raised, so handlers see the new
                    // value. TextFieldModified fires first if the value differs.
                    TextField = BrowseResult;

                    if (BrowseAccepted != null)
                        BrowseAccepted(this, new EventArgs());

                    nextLoopIteration = false;
                }
            }
        }

        protected virtual bool CanExecuteButtonCommand()
        {
            return true;
        }

        #endregion
    }
}
