/*
 * Dialog that asks whether selection happens in the current active Revit document or in a linked
 * one. The constructor seeds the show-again checkbox and flag and keeps OK disabled. Each radio
 * button handler records its choice in DocumentSelection and enables OK. OK closes the dialog with
 * DialogResult.OK, after which the caller reads DocumentSelection and ShowDialogAgain.
 */
using DalneNex.Connect.Common;
using System;
using System.Windows.Forms;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public partial class DocumentSelectionForm : Form
    {
        public DocumentSelectionForm(string appName, bool showDialogAgain)
        {
            InitializeComponent();
            AppName = appName;
            infoLabel.Text = "Select the Revit document where the selection will be done." + Environment.NewLine;
            infoLabel.Text += "Current active or linked Revit document can be used for selection.";
            showAgainCheckBox.Checked = showDialogAgain;
            // Copied explicitly because assigning an unchanged value to Checked raises no
            // CheckedChanged, so the checkbox handler would not run.
            ShowDialogAgain = showAgainCheckBox.Checked;
            // OK stays disabled until a radio button raises CheckedChanged, so a source must be
            // chosen before confirming.
            okButton.Enabled = false;
        }

        public string AppName { get; set; }

        public bool ShowDialogAgain { get; set; }

        /// <summary>
        /// Stays Current if the dialog closes before either radio button changes.
        /// </summary>
        public DocumentSelection DocumentSelection { get; set; } = DocumentSelection.Current;

        private void LinkedDocumentForm_Load(object sender, EventArgs e)
        {
            // The title is set on Load rather than in the constructor, using AppName as it stands
            // when the form is shown.
            Text = AppName + " - Document source selection";
        }

        private void CurrentActiveDocRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            DocumentSelection = DocumentSelection.Current;
        }

        private void LinkedRevitDocRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            DocumentSelection = DocumentSelection.Linked;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it and returns this value from
            // ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void ShowAgainCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the flag in step with every later toggle of the checkbox.
            ShowDialogAgain = showAgainCheckBox.Checked;
        }
    }
}
