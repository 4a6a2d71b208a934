namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Defines the help type to a button.
    /// </summary>
    public enum ButtonHelpType
    {
        /// <summary>
        /// Uses external url for help
        /// </summary>
        Url = 1,
        /// <summary>
        /// Shows message box with given message
        /// </summary>
        Message = 2,
        /// <summary>
        /// No defined help for the button
        /// </summary>
        None = 0
    }

    /// <summary>
    /// Help definition for a button.
    /// </summary>
    public class ButtonHelp
    {
        /// <summary>
        /// Gets or sets the help type of a button.
        /// </summary>
        public ButtonHelpType Type { get; set; }

        /// <summary>
        /// Gets or sets the path of the help source. This is "about:blank" when no help is defined.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Checks if button has a valid help definition: either no help with "about:blank", or a defined type with a path.
        /// </summary>
        public bool IsValid()
        {
            // "No help" is valid only when paired with the exact "about:blank" path. A typed help
            // is valid with any non-empty path, so None with an empty path is invalid.
            return (Type == ButtonHelpType.None && Path == "about:blank") ? true : (Type != ButtonHelpType.None && !string.IsNullOrEmpty(Path));
        }
    }
}
