/*
 * Modeless progress window for a clash run that pairs a bar, a status label and an abort button
 * with running counts of hard and soft clashes, and shows itself over the process's main window
 * when built. Work runs on the caller's thread: it calls Increment per step, IncrementHardClash or
 * IncrementSoftClash per clash found, and polls getAbortFlag, while each update calls DoEvents so
 * the form repaints and the abort click is processed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


namespace BelviLix.Plugins.Clash.UI.Views;
public class ProgressForm : Form
{
    private readonly string _format;
    private bool _bAbortFlag = false;
    private bool _bUsingPercent = false;

    /// <summary>
    /// Counts since construction; each increment rewrites its label, and nothing resets them.
    /// </summary>
    private int _numSoftClash = 0;
    private int _numHardClash = 0;

    private IContainer components = null;
    private Label label;
    private ProgressBar progressBar;
    private Button btnAbort;
    private GroupBox groupBox;
    private Label softLabel;
    private Label softLabelCount;
    private Label hardLabel;
    private Label hardLabelCount;
    private TableLayoutPanel tableLayoutPanel;

    public ProgressForm(string caption, string format, int max)
    {
        _format = format;

        InitializeComponent();

        // initialize display
        Text = caption;
        // A non-null format is filled with 0 here and later with the count or fraction, so it must
        // take one argument.
        label.Text = format == null ? caption : string.Format(format, 0);
        progressBar.Minimum = 0;
        progressBar.Maximum = max;
        progressBar.Value = 0;
        hardLabelCount.Text = "0";
        softLabelCount.Text = "0";

        // make sure form is drawn before we start working on other stuff
        IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
        Show(new THvacWindowHandle(mainWindowHandle));
        System.Windows.Forms.Application.DoEvents();
    }

    public void Increment(int idx)
    {
        // idx is added to the current value, and the sum must stay between 0 and max or
        // ProgressBar throws.
        int i = progressBar.Value + idx;

        // increment the value + manipulate to get the graphics to update
        progressBar.Value = i;
        if (i > 0)
        {
            progressBar.Value = i - 1;
            progressBar.Value = i;
        }

        if (_format != null)
        {
            if (_bUsingPercent)
            {
                // Percent mode passes Value divided by Maximum: 30 of 120 gives 0.25, and a
                // Maximum of 0 gives NaN.
                label.Text = string.Format(_format, (1.0 * progressBar.Value) / progressBar.Maximum);
            }
            else
            {
                label.Text = string.Format(_format, progressBar.Value);
            }
        }

        System.Windows.Forms.Application.DoEvents();
    }

    public void IncrementToEnd()
    {
        progressBar.Value = progressBar.Maximum;
        System.Windows.Forms.Application.DoEvents();
    }

    private void btnAbort_Click(object sender, EventArgs e)
    {
        // This only sets the flag and closes the form; the caller must check getAbortFlag to stop
        // its work.
        _bAbortFlag = true;
        Close();
    }

    public bool getAbortFlag()
    {
        return _bAbortFlag;
    }

    public void SetUsingPercent(bool bvalue)
    {
        _bUsingPercent = bvalue;
    }

    public void IncrementHardClash()
    {
        _numHardClash++;
        hardLabelCount.Text = _numHardClash.ToString();

        System.Windows.Forms.Application.DoEvents();
    }
    public void IncrementSoftClash()
    {
        _numSoftClash++;
        softLabelCount.Text = _numSoftClash.ToString();

        System.Windows.Forms.Application.DoEvents();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressForm));
        this.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular);
        this.progressBar = new ProgressBar();
        this.btnAbort = new Button();
        this.label = new Label();
        this.groupBox = new GroupBox();
        this.hardLabel = new Label();
        this.softLabel = new Label();
        this.hardLabelCount = new Label();
        this.softLabelCount = new Label();
        this.tableLayoutPanel = new TableLayoutPanel();
        this.tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        //
        // label
        //
        this.label.AutoSize = true;
        this.label.Location = new Point(11, 7);
        this.label.Name = "label";
        this.label.Size = new Size(68, 13);
        this.label.Text = "Processing...";
        //
        // progressBar
        //
        this.progressBar.Location = new Point(11, 35);
        this.progressBar.Name = "progressBar";
        this.progressBar.Size = new Size(455, 23);
        //
        // btnAbort
        //
        this.btnAbort.Location = new Point(470, 35);
        resources.ApplyResources(this.btnAbort, "btnAbort");
        this.btnAbort.Name = "btnAbort";
        this.btnAbort.Size = new Size(75, 23);
        this.btnAbort.TabIndex = 2;
        this.btnAbort.UseVisualStyleBackColor = true;
        this.btnAbort.Click += new EventHandler(this.btnAbort_Click);
        //
        // groupBox
        //
        this.groupBox.Location = new Point(11, 65);
        resources.ApplyResources(this.groupBox, "groupBox");
        this.groupBox.Name = "groupBox";
        this.groupBox.Size = new Size(455, 70);
        //
        // tableLayoutPanel
        //
        this.tableLayoutPanel.AutoSize = true;
        this.tableLayoutPanel.ColumnCount = 2;
        this.tableLayoutPanel.RowCount = 2;
        this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
        this.tableLayoutPanel.Controls.Add(this.hardLabel, 0, 0);
        this.tableLayoutPanel.Controls.Add(this.softLabel, 0, 1);
        this.tableLayoutPanel.Controls.Add(this.hardLabelCount, 1, 0);
        this.tableLayoutPanel.Controls.Add(this.softLabelCount, 1, 1);
        this.tableLayoutPanel.Location = new Point(20, 85);
        this.tableLayoutPanel.Name = "tableLayoutPanel";
        this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableLayoutPanel.Size = new Size(440, 45);
        //
        // hardLabel
        //
        this.hardLabel.AutoSize = true;
        this.hardLabel.Location = new Point(20, 85);
        resources.ApplyResources(this.hardLabel, "hardLabel");
        this.hardLabel.Name = "hardLabel";
        this.hardLabel.Size = new Size(125, 13);
        this.hardLabel.TextAlign = ContentAlignment.MiddleLeft;
        //
        // hardLabelCount
        //
        this.hardLabelCount.AutoSize = true;
        this.hardLabelCount.Location = new Point(146, 85);
        this.hardLabelCount.Name = "hardLabelCount";
        this.hardLabelCount.Size = new Size(50, 13);
        this.hardLabelCount.TextAlign = ContentAlignment.MiddleLeft;
        this.hardLabelCount.Text = "0";
        //
        // softLabel
        //
        this.softLabel.AutoSize = true;
        this.softLabel.Location = new Point(20, 105);
        resources.ApplyResources(this.softLabel, "softLabel");
        this.softLabel.Name = "softLabel";
        this.softLabel.Size = new Size(125, 13);
        this.softLabel.TextAlign = ContentAlignment.MiddleLeft;
        //
        // softLabelCount
        //
        this.softLabelCount.AutoSize = true;
        this.softLabelCount.Location = new Point(146, 105);
        this.softLabelCount.Name = "softLabelCount";
        this.softLabelCount.Size = new Size(50, 13);
        this.softLabelCount.TextAlign = ContentAlignment.MiddleLeft;
        this.softLabelCount.Text = "0";
        //
        // ProgressForm
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.None;
        this.ClientSize = new Size(560, 150);
        this.ControlBox = false;
        this.Controls.Add(this.label);
        this.Controls.Add(this.progressBar);
        this.Controls.Add(this.btnAbort);
        this.Controls.Add(this.tableLayoutPanel);
        this.Controls.Add(this.groupBox);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new Size(0, 150);
        this.Name = "ProgressForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Text = "Working...";
        this.TopMost = true;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.tableLayoutPanel.ResumeLayout(false);
        this.tableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
