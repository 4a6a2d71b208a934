namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevCrossingBaseVM
    {
        /// <summary>
        /// Shows the crossing command's error in the dialog.
        /// </summary>
        public void setErrorMessage(string msg)
        {
            errorMsg = msg;
        }
    }
}
