/*
 * Shows an error and warning list with a description panel in an expander, and resizes the window
 * as that panel opens or closes. SetExpanded grows or shrinks the window by the remembered list
 * height and saves what the next expand compares against. While the panel is open, each layout
 * pass runs UpdateExpanderHeight to keep the expander and list box matched to their grid row. A
 * resize while collapsed makes the next expand rebuild the panel from the stored height.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PmResources;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for ManageErrorsAndWarningsWindow.xaml
    /// </summary>
    public partial class ManageErrorsAndWarningsWindow : ModelessWindowBase, IRevWindowReady
    {
        /// <summary>
        /// Starts collapsed, so MinHeight and the expander begin at collapsed values before the
        /// layout handler is attached.
        /// </summary>
        public ManageErrorsAndWarningsWindow()
        {
            IsReady = false;
            sizeChanged = false;
            staticPartsHeight = 0;
            previousExpandingHeigh = 0;
            previousWindowActualHeigh = -1;
            InitializeComponent();
            SetExpanded(false);
            LayoutUpdated += OnLayoutChanged;
            ContentRendered += OnContentReady;
        }

        public bool IsReady { get; set; }

        private static readonly double WindowMinHeightCollapsed = 600.0;
        private static readonly double WindowMinHeightExpanded = 700.0;
        /// <summary>
        /// Smallest list height; with the 30-unit header the open expander minimum is 130.
        /// </summary>
        private static readonly double DefaultAndMinExpandingHeight = 100.0;
        private static readonly double ExpanderHeaderHeight = 30.0;
        private static readonly double GridSplitterHeight = 8.0;

        /// <summary>
        /// List height saved on collapse, reused at the next expand unless the window or data grid
        /// resized in between.
        /// </summary>
        private double previousExpandingHeigh;
        private double previousWindowActualHeigh;
        private double previousElemListHeigh;
        private double staticPartsHeight;
        /// <summary>
        /// Set by a resize while collapsed; each expand clears it.
        /// </summary>
        private bool sizeChanged;

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            LayoutUpdated -= OnLayoutChanged;
            base.OnClosing(e);
        }

        private void OnWarnDescrExpanded(object sender, RoutedEventArgs e)
        {
            SetExpanded(true);
        }

        private void OnWarnDescrCollapsed(object sender, RoutedEventArgs e)
        {
            SetExpanded(false);
        }

        private void OnWindowSizeChanged(object sender, EventArgs e)
        {
            if (!expander.IsExpanded)
            {
                sizeChanged = true;
            }
        }

        /// <summary>
        /// Runs once: it unsubscribes after marking the window ready.
        /// </summary>
        private void OnContentReady(object sender, EventArgs e)
        {
            IsReady = true;
            ContentRendered -= OnContentReady;
        }

        private void OnLayoutChanged(object sender, EventArgs e)
        {
            if (expander?.IsExpanded ?? false)
            {
                UpdateExpanderHeight();
            }
        }

        private void UpdateExpanderHeight()
        {
            // The constant terms alone sum to 164, so the rows are summed only on the first call.
            if (staticPartsHeight < 160.0)
            {
                staticPartsHeight = MainGridRow_Level.ActualHeight +
                                    MainGridRow_PcClass.ActualHeight +
                                    MainGridRow_SystemType.ActualHeight +
                                    MainGridRow_WarningFilter.ActualHeight +
                                    MainGridRow_ElemCount.ActualHeight +
                                    GridSplitterHeight +
                                    MainGridRow_Ok.ActualHeight +
                                    6 + 150.0;
            }

            if (expander.IsExpanded)
            {
                // Cap for the description row, e.g. grid 900 minus static parts 500 gives 400;
                // values are written only on a real change because each write in a layout handler
                // queues another layout pass.
                double expanderMaxHeigh = Math.Min(MainGrid.ActualHeight, MainGrid.MaxHeight) - staticPartsHeight;
                if (Math.Abs(expanderMaxHeigh - MainGridRow_WarningDescr.MaxHeight) > 0.001)
                {
                    MainGridRow_WarningDescr.MaxHeight = expanderMaxHeigh;
                }

                // Once the row is at least 130 high, the expander follows it and the list gets the
                // row height minus the header.
                if (MainGridRow_WarningDescr.ActualHeight >= DefaultAndMinExpandingHeight + ExpanderHeaderHeight &&
                        Math.Abs(expander.Height - MainGridRow_WarningDescr.ActualHeight) > 0.001)
                {
                    expander.Height = MainGridRow_WarningDescr.ActualHeight;
                    WarningDescrListBox.Height = expander.Height - ExpanderHeaderHeight;
                }
            }
        }

        private void SetExpanded(bool expanded)
        {
            if (expanded)
            {
                // Falls back to 100 when nothing was saved, or when since the collapse the window
                // height moved more than 1 or the data grid more than 10.
                if (double.IsNaN(previousExpandingHeigh) || previousExpandingHeigh < 1.0 ||
                        Math.Abs(ActualHeight - previousWindowActualHeigh) > 1.0 ||
                        Math.Abs(ElemsDatagrid.ActualHeight - previousElemListHeigh) > 10.0)
                {
                    previousExpandingHeigh = DefaultAndMinExpandingHeight;
                }

                if (WindowState != WindowState.Maximized)
                {
                    // Grows the window by the list height, e.g. 650 plus 100 gives 750, but 560
                    // plus 100 is raised to 700; a maximized window keeps its size.
                    double expWindowActualHeightExpanded = Height + previousExpandingHeigh;
                    MinHeight = WindowMinHeightExpanded;
                    Height = expWindowActualHeightExpanded > WindowMinHeightExpanded ? expWindowActualHeightExpanded : WindowMinHeightExpanded;
                }

                expander.MinHeight = DefaultAndMinExpandingHeight + ExpanderHeaderHeight;

                // Keeps the row's current height unless a resize happened while collapsed or the
                // row is under 130; in that case the row goes Auto and uses the stored height.
                if (!sizeChanged && MainGridRow_WarningDescr.ActualHeight >= expander.MinHeight)
                {
                    expander.Height = MainGridRow_WarningDescr.ActualHeight;
                    WarningDescrListBox.Height = expander.Height - ExpanderHeaderHeight;
                }
                else
                {
                    MainGridRow_WarningDescr.Height = GridLength.Auto;
                    expander.Height = previousExpandingHeigh + ExpanderHeaderHeight;
                    WarningDescrListBox.Height = previousExpandingHeigh;
                }
                sizeChanged = false;
            }
            else
            {
                // Saves the open list height, e.g. an expander of 230 stores 200.
                if (expander.ActualHeight > ExpanderHeaderHeight)
                {
                    previousExpandingHeigh = expander.ActualHeight - ExpanderHeaderHeight;
                }
                previousElemListHeigh = ElemsDatagrid.ActualHeight;

                if (WindowState != WindowState.Maximized)
                {
                    double expWindowActualHeightCollapsed = Height - previousExpandingHeigh;
                    MinHeight = WindowMinHeightCollapsed;
                    Height = expWindowActualHeightCollapsed > MinHeight ? expWindowActualHeightCollapsed : MinHeight;
                }

                expander.MinHeight = ExpanderHeaderHeight;

                expander.Height = ExpanderHeaderHeight;
                // Caps the row at the header so it gives up its space; the window height is kept
                // for comparison at the next expand.
                MainGridRow_WarningDescr.MaxHeight = ExpanderHeaderHeight;
                previousWindowActualHeigh = ActualHeight;
            }
        }
    }
}
