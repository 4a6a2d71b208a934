/*
 * Shows an error report dialog, built entirely in code as a WPF window. The constructor lays out a
 * message, an optional details toggle and the action buttons, then adds a hidden read-only text
 * box holding the text from getDetailsText. Save sets DialogResult to true and Close sets it to
 * false, which ends a modal ShowDialog; OnDetails switches the text box between collapsed and
 * visible. Parts appear only when they have content: the Save button needs a report file path, and
 * the details controls need non-empty details text.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.ExceptionReports
{
    internal class CReportWindow : Window
    {
        /// <summary>
        /// Null when there is no details text; OnDetails checks for this.
        /// </summary>
        protected TextBox m_details;
        /// <summary>
        /// Toggle button whose Marlett character OnDetails switches between 5 and 6.
        /// </summary>
        protected Button m_showDetails;

        public enum Result
        {
            Close = 0,
            Save = 1
        }

        protected CReportWindow(CRevReportData data, string reportFile)
        {
            Grid grid = null;
            StackPanel spanelActions = null;
            Button btnDetails = null;
            Label lblDetails = null;
            StackPanel spanelDetails = null;
            Button btnSave = null;
            Button btnClose = null;
            TextBox tbDetails = null;

            grid = null;
            spanelActions = null;
            btnDetails = null;
            lblDetails = null;
            spanelDetails = null;
            btnSave = null;
            btnClose = null;
            tbDetails = null;

            // Each visible string comes from CRevString.localStr, with a numeric id and an English
            // fallback.
            this.Title = CRevString.localStr(65502, "Oops...");
            this.ShowInTaskbar = false;
            setWindowSizeAndLocation();
            this.ResizeMode = ResizeMode.NoResize;
            // The height follows the content, so the window grows when the details box is shown
            // and shrinks when it is collapsed. The width stays as setWindowSizeAndLocation set
            // it.
            this.SizeToContent = SizeToContent.Height;

            // Converts the System.Drawing control colour into a WPF brush, so the window uses the
            // system dialog background.
            this.Background = new SolidColorBrush(
                        System.Windows.Media.Color.FromArgb(
                            System.Drawing.SystemColors.Control.A,
                            System.Drawing.SystemColors.Control.R,
                            System.Drawing.SystemColors.Control.G,
                            System.Drawing.SystemColors.Control.B));

            StackPanel mainPanel = new StackPanel();
            mainPanel.Orientation = Orientation.Vertical;
            this.Content = mainPanel;

            Label crashMsg = new Label();
            crashMsg.Margin = new Thickness(10);
            crashMsg.Content = CRevString.localStr(65504, "An unexpected error occurred during BelviLix command execution.");

            mainPanel.Children.Add(crashMsg);

            string detailsText = getDetailsText(data, reportFile);

            // Three columns in one row: the details toggle on the left, a star-sized column that
            // takes the spare width, and the buttons on the right, which keeps the buttons
            // right-aligned.
            grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions[0].Width = GridLength.Auto;
            grid.ColumnDefinitions[1].Width = new GridLength(50, GridUnitType.Star);
            grid.ColumnDefinitions[2].Width = GridLength.Auto;
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions[0].Height = GridLength.Auto;

            mainPanel.Children.Add(grid);

            if (!string.IsNullOrEmpty(detailsText))
            {
                spanelDetails = new StackPanel();
                spanelDetails.Orientation = Orientation.Horizontal;
                grid.Children.Add(spanelDetails);
                Grid.SetRow(spanelDetails, 0);
                Grid.SetColumn(spanelDetails, 0);

                btnDetails = new Button();
                btnDetails.Width = 25;
                btnDetails.Height = 25;
                btnDetails.Margin = new Thickness(10);
                // In the Marlett symbol font the character 6 draws a symbol rather than a digit;
                // OnDetails swaps it for 5 while the details are shown.
                btnDetails.FontFamily = new FontFamily("Marlett");
                btnDetails.Content = "6";
                btnDetails.Click += new RoutedEventHandler(OnDetails);

                spanelDetails.Children.Add(btnDetails);
                m_showDetails = btnDetails;

                lblDetails = new Label();
                lblDetails.Margin = new Thickness(0, 10, 10, 10);
                lblDetails.Content = CRevString.localStr(65506, "Details");

                spanelDetails.Children.Add(lblDetails);
            }

            // Actions
            spanelActions = new StackPanel();
            spanelActions.Orientation = Orientation.Horizontal;
            grid.Children.Add(spanelActions);
            Grid.SetRow(spanelActions, 0);
            Grid.SetColumn(spanelActions, 2);


            // Without a report file there is nothing to save, so only Close is offered.
            if (!string.IsNullOrEmpty(reportFile))
            {
                btnSave = new Button();
                btnSave.MinWidth = 100;
                btnSave.Height = 25;
                btnSave.Margin = new Thickness(10);

                btnSave.Content = CRevString.localStr(65508, "Save report...");
                btnSave.Click += new RoutedEventHandler(OnSave);

                spanelActions.Children.Add(btnSave);
            }

            btnClose = new Button();
            btnClose.MinWidth = 100;
            btnClose.Height = 25;
            btnClose.Margin = new Thickness(10);
            btnClose.Content = CRevString.localStr(65510, "Close");
            btnClose.Click += new RoutedEventHandler(OnClose);

            spanelActions.Children.Add(btnClose);

            if (!string.IsNullOrEmpty(detailsText))
            {
                tbDetails = new TextBox();
                tbDetails.Margin = new Thickness(10);
                Rect area = System.Windows.SystemParameters.WorkArea;
                // The details box takes 40% of the work area height, e.g. 432 on a 1080-high work
                // area, and scrolls beyond that.
                tbDetails.Height = 0.4 * area.Height;
                tbDetails.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                tbDetails.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                tbDetails.Text = getDetailsText(data, reportFile);
                tbDetails.TextWrapping = TextWrapping.Wrap;
                tbDetails.IsReadOnly = true;
                // Starts collapsed so the dialog opens compact; the toggle reveals it.
                tbDetails.Visibility = Visibility.Collapsed;
                mainPanel.Children.Add(tbDetails);
                m_details = tbDetails;
            }
        }

        /// <summary>
        /// Centres the window horizontally: a left edge at 36% plus a width of 28% leaves 36% free
        /// on each side. Example: on a 1920-wide work area, Left is 691.2 and Width is 537.6. Top
        /// is 20% of the height.
        /// </summary>
        protected void setWindowSizeAndLocation()
        {
            Rect area = System.Windows.SystemParameters.WorkArea;
            this.Left = 0.36 * area.Width;
            this.Width = 0.28 * area.Width; // Auto width does not look nice as long lines expands window too much
            this.Top = 0.2 * area.Height;
            GC.KeepAlive(this);
        }

        protected void OnSave(object sender, RoutedEventArgs args)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
            GC.KeepAlive(this);
        }

        protected void OnClose(object sender, RoutedEventArgs args)
        {
            this.DialogResult = false;
            GC.KeepAlive(this);
        }

        protected void OnDetails(object sender, RoutedEventArgs args)
        {
            if (m_details != null)
            {
                if (System.Windows.Visibility.Collapsed == (System.Windows.Visibility)m_details.Visibility)
                {
                    m_details.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_details.Visibility = System.Windows.Visibility.Collapsed;
                }
                // The character is chosen from the visibility after the switch, so it always
                // matches the box.
                m_showDetails.Content = ((System.Windows.Visibility.Visible == (System.Windows.Visibility)m_details.Visibility) ? "5" : "6");
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds up to two sections: the report file heading, a blank line and the path; then the
        /// exception heading, a blank line and the exception text. A blank line separates the two
        /// sections only when the first exists. The result is empty when there is neither a report
        /// file nor exception info, and then no details controls are created.
        /// </summary>
        protected string getDetailsText(CRevReportData data, string reportFile)
        {
            StringBuilder sb = null;

            sb = new StringBuilder();

            if (!string.IsNullOrEmpty(reportFile))
            {
                sb.Append(CRevString.localStr(65512, "Report file:"));
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                sb.Append(reportFile);
            }

            // exceptionInfo returns an empty string for an unset value, so this empty check also
            // covers a value that was never set.
            if (data != null && !string.IsNullOrEmpty(data.exceptionInfo))
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(Environment.NewLine);
                }

                sb.Append(CRevString.localStr(65514, "Exception information:"));
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
                sb.Append(data.exceptionInfo);
            }

            string res = sb.ToString();
            GC.KeepAlive(this);
            return res;
        }
    }
}
