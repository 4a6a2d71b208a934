/*
 * Shows a modeless WinForms progress window for long clearance work that runs on the UI thread.
 * The constructor shows the form owned by the process main window. The caller then calls Increment
 * as work advances, polls getAbortFlag to stop after Abort is pressed, and may call IncrementToEnd
 * at the finish. Every update calls Application.DoEvents so the window repaints and the Abort
 * click is handled while the caller's loop still holds the thread.
 */
using System;
using System.Windows.Forms;

namespace BelviLix.Plugins.Clash.UI.Views
{
    public partial class ClearanceProgressForm : Form
    {
        private string _format;               // 格式
        private bool _bAbortFlag;             // 用户已中断操作标志
        private bool _bUsingPercent;          // 是否用百分比显示
        private int _numSoftClash;            // 软碰撞数量
        private int _numHardClash;            // 硬碰撞数量

        /// <summary>
        /// 进度条窗体
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="format"></param>
        /// <param name="max"></param>
        public ClearanceProgressForm(string caption, string format, int max)
        {
            _format = format;
            InitializeComponent();

            Text = caption;
            // With a format, the label starts as that format applied to 0; for example, "{0} done"
            // gives "0 done".
            label.Text = (format == null) ? caption : String.Format(format, 0);

            progressBar.Minimum = 0;
            progressBar.Maximum = max;
            progressBar.Value = 0;

            IntPtr hd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            THvacWindowHandle hvacHandle = new THvacWindowHandle(hd);
            Show(hvacHandle);
            //像Revit传消息
            System.Windows.Forms.Application.DoEvents();
        }

        // 进度条增加一定的数量
        public void Increment(int idx)
        {
            // The ProgressBar Value setter throws when the sum falls outside 0 to Maximum, so
            // callers must keep the running total within max.
            int i = progressBar.Value + idx;
            progressBar.Value = i;

            // The guard keeps i - 1 from dropping below the Minimum of 0.
            if (i > 0)
            {
                // 使进度条前进避免卡顿
                progressBar.Value = i - 1;
                progressBar.Value = i;
            }

            if (_format != null)
            {
                if (_bUsingPercent)
                {
                    // Percent mode passes a fraction: a value of 25 with a maximum of 200 gives
                    // 0.125, which a format such as "{0:P1}" shows as 12.5%.
                    label.Text = String.Format(_format, (1.0 * progressBar.Value / progressBar.Maximum));
                }
                else
                {
                    label.Text = String.Format(_format, progressBar.Value);
                }
            }

            System.Windows.Forms.Application.DoEvents();//像Revit传消息
        }

        // 直接将进度条达到最大
        public void IncrementToEnd()
        {
            progressBar.Value = progressBar.Maximum;
            System.Windows.Forms.Application.DoEvents();
        }

        // 按钮单击：中断
        private void btnAbort_Click(object sender, EventArgs e)
        {
            _bAbortFlag = true;
            Close();
        }

        // 返回中断标识
        public bool getAbortFlag()
        {
            return _bAbortFlag;
        }

        // 设置是否用百分比显示
        public void SetUsingPercent(bool bvalue)
        {
            _bUsingPercent = bvalue;
        }

        // 硬碰撞处理
        public void IncrementHardClash()
        {
            _numHardClash++;
            System.Windows.Forms.Application.DoEvents();
        }

        // 软碰撞处理
        public void IncrementSoftClash()
        {
            _numSoftClash++;
            System.Windows.Forms.Application.DoEvents();
        }

    }
}
