// Replaces the maker's progress bar library (ProgressBar2): a modeless progress dialog with a cancel button over an owner window.
using System.Drawing;
using System.Windows.Forms;

namespace ProgressBar2
{
    public partial class CRevProgressBar
    {
        private readonly IWin32Window m_owner;
        private Form m_form;
        private ProgressBar m_bar;
        private Label m_text;
        private bool m_cancel;

        public CRevProgressBar(IWin32Window owner)
        {
            m_owner = owner;
        }

        public void Start(string headerText, string progressText, int minimum, int maximum, int value, bool cancelButtonEnabled)
        {
            show(headerText, progressText, cancelButtonEnabled);
            Update(minimum, maximum, value, progressText);
        }

        public void StartIndeterminate(string headerText, string progressText, bool cancelButtonEnabled)
        {
            show(headerText, progressText, cancelButtonEnabled);
            m_bar.Style = ProgressBarStyle.Marquee;
            pump();
        }

        public void Update(int minimum, int maximum, int value, string progressText)
        {
            if (m_bar == null)
                return;
            m_bar.Style = ProgressBarStyle.Continuous;
            m_bar.Minimum = minimum;
            m_bar.Maximum = System.Math.Max(minimum, maximum);
            Update(value, progressText);
        }

        public void Update(int value, string progressText)
        {
            if (m_text != null && progressText != null)
                m_text.Text = progressText;
            Update(value);
        }

        public void Update(int value)
        {
            if (m_bar != null && m_bar.Style != ProgressBarStyle.Marquee)
                m_bar.Value = System.Math.Min(m_bar.Maximum, System.Math.Max(m_bar.Minimum, value));
            pump();
        }

        public void Update(string progressText)
        {
            if (m_text != null && progressText != null)
                m_text.Text = progressText;
            pump();
        }

        public void Update()
        {
            pump();
        }

        /// <summary>True once the user has pressed Cancel.</summary>
        public bool IsCancel()
        {
            pump();
            return m_cancel;
        }

        public void Stop()
        {
            if (m_form != null)
            {
                m_form.Close();
                m_form.Dispose();
            }
            m_form = null;
            m_bar = null;
            m_text = null;
        }

        private void show(string headerText, string progressText, bool cancelButtonEnabled)
        {
            Stop();
            m_cancel = false;
            m_form = new Form
            {
                Text = headerText ?? string.Empty,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                ControlBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(360, 96),
            };
            m_text = new Label { Text = progressText ?? string.Empty, Location = new Point(10, 8), Size = new Size(340, 20) };
            m_bar = new ProgressBar { Location = new Point(10, 32), Size = new Size(340, 20) };
            Button cancel = new Button { Text = "Cancel", Location = new Point(275, 62), Enabled = cancelButtonEnabled };
            cancel.Click += (s, e) => m_cancel = true;
            m_form.Controls.Add(m_text);
            m_form.Controls.Add(m_bar);
            m_form.Controls.Add(cancel);
            m_form.Show(m_owner);
            pump();
        }

        private static void pump()
        {
            Application.DoEvents();
        }
    }
}
