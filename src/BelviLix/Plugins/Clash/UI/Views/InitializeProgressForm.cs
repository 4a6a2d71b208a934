/*
 * Modeless WinForms progress window with an abort button, shown over the current process's main
 * window as soon as it is built. The caller does its work on the same thread, calling Increment
 * after each step and checking getAbortFlag, and every update calls DoEvents so the bar repaints
 * and an abort click is handled between steps.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


namespace BelviLix.Plugins.Clash.UI.Views;
public class InitializeProgressForm : Form
{
    private readonly string _format;

    private bool _bAbortFlag = false;
    private bool _bUsingPercent = false;

    private IContainer components = null;
    private Label label;
    private ProgressBar progressBar;
    private Button btnAbort;

    public InitializeProgressForm(string caption, string format, int max)
    {
        _format = format;

        InitializeComponent();

        // initialize display
        Text = caption;
        // With no format the label shows the caption; otherwise the format is filled with 0 here,
        // so it must take one argument.
        label.Text = format == null ? caption : string.Format(format, 0);
        progressBar.Minimum = 0;
        progressBar.Maximum = max;
        progressBar.Value = 0;

        // make sure form is drawn before we start working on other stuff
        nint mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
        Show(new THvacWindowHandle(mainWindowHandle));
        System.Windows.Forms.Application.DoEvents();
    }

    public void Increment(int idx)
    {
        // The running total must stay between 0 and the max given to the constructor, since
        // ProgressBar throws when Value leaves that range.
        int i = progressBar.Value + idx;

        // increment the value + manipulate to get the graphics to update
        progressBar.Value = i;
        if (i > 0) {
            progressBar.Value = i - 1;
            progressBar.Value = i;
        }

        if (_format != null)
        {
            if (_bUsingPercent)
            {
                // Percent mode passes a fraction: 30 of 120 gives 0.25, and a Maximum of 0 gives
                // NaN.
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
        this.progressBar = new ProgressBar();
        this.label = new Label();
        this.btnAbort = new Button();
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
        // InitializeProgressForm
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(560, 110);
        this.ControlBox = false;
        this.Controls.Add(this.label);
        this.Controls.Add(this.progressBar);
        this.Controls.Add(this.btnAbort);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new Size(0, 110);
        this.Name = "InitializeProgressForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Text = "Working...";
        this.TopMost = true;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
