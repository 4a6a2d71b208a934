/*
 * Runs a WPF dialog that edits segment-splitting settings for three disciplines: ventilation,
 * piping and electrical. It reads and writes one settings object shared by every instance of the
 * window. When the window loads, DataToControls copies the settings into radio buttons, text
 * boxes, the level list and three series lists. On OK, ControlsToData copies them back and
 * AssignCutLengths handles the active tab; the window closes only if both succeed. Each discipline
 * has five cut-length boxes that edit the series selected in its list. A selection change saves
 * the boxes into the old series and loads the new one. The Assign buttons validate, sort and pass
 * the lengths on through Data.AssignCutLengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Welvidor.BelviLix.GUI.Views {
    /// <summary>
    /// Interaction logic for SplitSegmentsWindow.xaml
    /// </summary>
    public partial class SplitSegmentsWindow : Window {
        /// <summary>
        /// This field is static, so every window reads and writes the same settings object. Values
        /// left by one dialog are what the next one shows, unless the Data setter replaces the
        /// object.
        /// </summary>
        private static SplitSegmentsWindowData data = new SplitSegmentsWindowData();
        /// <summary>
        /// Index of the series whose cut lengths the vent boxes currently hold, or -1 for none.
        /// During SelectionChanged it still holds the previous index while the ListBox already
        /// reports the new one, which is how SeriesSelectionChanged knows where to save the old
        /// text.
        /// </summary>
        private int ventSeriesSelIdx;
        /// <summary>
        /// Same role as ventSeriesSelIdx, for the piping list and its boxes.
        /// </summary>
        private int pipeSeriesSelIdx;
        /// <summary>
        /// Same role as ventSeriesSelIdx, for the electrical list and its boxes.
        /// </summary>
        private int eleSeriesSelIdx;
        /// <summary>
        /// Five boxes per discipline, in display order; box i maps to a series' CutLengths[i] when
        /// lengths are loaded and saved.
        /// </summary>
        private TextBox[] ventCutLengths;
        private TextBox[] pipeCutLengths;
        private TextBox[] eleCutLengths;


        /// <summary>
        /// Builds the box arrays after InitializeComponent, because the named boxes exist only once
        /// it has run. No event handlers are attached here, so a window made with this constructor
        /// alone neither loads its settings nor reacts to OK or to selection changes.
        /// </summary>
        public SplitSegmentsWindow() {
            ventSeriesSelIdx = -1;
            pipeSeriesSelIdx = -1;
            eleSeriesSelIdx = -1;

            InitializeComponent();
            this.ventCutLengths = new TextBox[] { this.txtVentCutLength1, this.txtVentCutLength2,
                this.txtVentCutLength3, this.txtVentCutLength4, this.txtVentCutLength5 };
            this.pipeCutLengths = new TextBox[] { this.txtPipeCutLength1, this.txtPipeCutLength2,
                this.txtPipeCutLength3, this.txtPipeCutLength4, this.txtPipeCutLength5 };
            this.eleCutLengths = new TextBox[] { this.txtEleCutLength1, this.txtEleCutLength2,
                this.txtEleCutLength3, this.txtEleCutLength4, this.txtEleCutLength5 };
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the box arrays exist before handlers
        /// that use them are attached. A zero handle leaves the window without a native owner.
        /// </summary>
        public SplitSegmentsWindow(IntPtr wndOwner) : this() {
            if (wndOwner != IntPtr.Zero) {
                var helper = new WindowInteropHelper(this);
                helper.Owner = wndOwner;
            }
            // Loading waits for Loaded. The SelectionChanged handlers below are attached before
            // that, so when DataToControls sets SelectedIndex they fire and fill the cut-length
            // boxes.
            this.Loaded += this.OnLoaded;
            btnOK.Click += new RoutedEventHandler(this.OnOK);
            lboVentSeries.SelectionChanged += new SelectionChangedEventHandler(this.OnVentSeriesSelectionChanged);
            lboPipeSeries.SelectionChanged += new SelectionChangedEventHandler(this.OnPipeSeriesSelectionChanged);
            lboEleSeries.SelectionChanged += new SelectionChangedEventHandler(this.OnEleSeriesSelectionChanged);
            btnVentAssign.Click += new RoutedEventHandler(this.OnVentAssign);
            btnPipeAssign.Click += new RoutedEventHandler(this.OnPipeAssign);
            btnEleAssign.Click += new RoutedEventHandler(this.OnEleAssign);
        }

        public SplitSegmentsWindowData Data {
            get { return data; }
            set { data = value; }
        }

        private void OnLoaded(Object sender, RoutedEventArgs e) {
            this.DataToControls();
        }

        /// <summary>
        /// Settings are copied first, then the active discipline's cut lengths are validated and
        /// assigned. A false from either step keeps the dialog open, with focus on the offending
        /// box. Setting DialogResult closes a window opened with ShowDialog.
        /// </summary>
        private void OnOK(Object sender, RoutedEventArgs e) {
            if (!this.ControlsToData()) {
                return;
            }

            if (!AssignCutLengths()) {
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Records the newly selected vent series, or null when nothing valid is selected, as the
        /// one DataToControls restores the next time the dialog opens.
        /// </summary>
        private void OnVentSeriesSelectionChanged(object sender, SelectionChangedEventArgs e) {
            Data.VentSelSeries = SeriesSelectionChanged(ref this.ventSeriesSelIdx, Data.VentSeries, this.lboVentSeries, this.ventCutLengths);
        }

        private void OnPipeSeriesSelectionChanged(object sender, SelectionChangedEventArgs e) {
            Data.PipeSelSeries = SeriesSelectionChanged(ref this.pipeSeriesSelIdx, Data.PipeSeries, this.lboPipeSeries, this.pipeCutLengths);
        }

        private void OnEleSeriesSelectionChanged(object sender, SelectionChangedEventArgs e) {
            Data.EleSelSeries = SeriesSelectionChanged(ref this.eleSeriesSelIdx, Data.EleSeries, this.lboEleSeries, this.eleCutLengths);
        }

        /// <summary>
        /// Each Assign button validates and pushes the current boxes for its own discipline without
        /// closing the dialog; a failure only shows a message.
        /// </summary>
        private void OnVentAssign(object sender, RoutedEventArgs e) {
            AssignCutLengths(this.ventSeriesSelIdx, Data.VentSeries, this.lboVentSeries, this.ventCutLengths);
        }

        private void OnPipeAssign(object sender, RoutedEventArgs e) {
            AssignCutLengths(this.pipeSeriesSelIdx, Data.PipeSeries, this.lboPipeSeries, this.pipeCutLengths);
        }

        private void OnEleAssign(object sender, RoutedEventArgs e) {
            AssignCutLengths(this.eleSeriesSelIdx, Data.EleSeries, this.lboEleSeries, this.eleCutLengths);
        }

        /// <summary>
        /// Pushes every setting into the controls. An enum value that matches no case leaves its
        /// radio buttons or tab as they were.
        /// </summary>
        private void DataToControls() {
            switch (Data.Range) {
            case SplitSegmentsWindowData.RangeType.Project:
                this.rdoRangeProject.IsChecked = true;
                break;
            case SplitSegmentsWindowData.RangeType.SelectObjects:
                this.rdoRangeSelObjects.IsChecked = true;
                break;
            case SplitSegmentsWindowData.RangeType.CurrentView:
                this.rdoRangeCurView.IsChecked = true;
                break;
            case SplitSegmentsWindowData.RangeType.SelectedObjects:
                this.rdoRangeSeldObjects.IsChecked = true;
                break;
            case SplitSegmentsWindowData.RangeType.Network:
                this.rdoRangeNetwork.IsChecked = true;
                break;
            case SplitSegmentsWindowData.RangeType.SelectedLevels:
                this.rdoRangeSelLevels.IsChecked = true;
                break;
            }

            // Selected levels go into a set for quick lookup. Selected names missing from
            // AvailLevels never appear in the list, and ControlsToData later rebuilds SelLevels
            // from the list alone, so such names are dropped.
            HashSet<String> selLevelSet = new HashSet<String>();
            foreach (String level in Data.SelLevels) {
                selLevelSet.Add(level);
            }
            this.lboLevels.Items.Clear();
            foreach (String level in Data.AvailLevels) {
                this.lboLevels.Items.Add(level);
                if (selLevelSet.Contains(level)) {
                    this.lboLevels.SelectedItems.Add(level);
                }
            }

            switch (Data.SelDiscipline) {
            case SplitSegmentsWindowData.Discipline.Ventilation:
                this.tabDisciplines.SelectedIndex = 0;
                break;
            case SplitSegmentsWindowData.Discipline.Piping:
                this.tabDisciplines.SelectedIndex = 1;
                break;
            case SplitSegmentsWindowData.Discipline.Electrical:
                this.tabDisciplines.SelectedIndex = 2;
                break;
            }

            switch (Data.VentRoundCouplings) {
            case SplitSegmentsWindowData.SplitMode.Insert:
                this.rdoVentRoundCouplingsInsert.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Leave:
                this.rdoVentRoundCouplingsLeave.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Erase:
                this.rdoVentRoundCouplingsErase.IsChecked = true;
                break;
            }
            switch (Data.VentRectCouplings) {
            case SplitSegmentsWindowData.SplitMode.Insert:
                this.rdoVentRectCouplingsInsert.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Leave:
                this.rdoVentRectCouplingsLeave.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Erase:
                this.rdoVentRectCouplingsErase.IsChecked = true;
                break;
            }
            // Numbers are shown with plain ToString. A negative value shown here would fail the
            // digits-only check on OK if this tab is active.
            this.txtVentTolBeforeTap.Text = Data.VentToleranceBeforeTap.ToString();
            this.txtVentMinSplitLength.Text = Data.VentMinSplitLength.ToString();
            this.txtVentConstLength.Text = Data.VentConstLength.ToString();
            this.chkVentUseConstLength.IsChecked = Data.VentUseConstLength;
            this.chkVentAdjustLastToStdLength.IsChecked = Data.VentAdjustLastToStdLength;
            int ventSelIdx = -1;
            // ItemsSource is set before the search, so the index found refers to the list on
            // screen. Series are matched by Text2, not by reference, and the loop never breaks, so
            // the last match wins. With no match the list keeps no selection and the boxes stay
            // empty.
            this.lboVentSeries.ItemsSource = Data.VentSeries;
            for (int i = 0; i < Data.VentSeries.Count; i++) {
                SplitSegmentsWindowData.Series series = Data.VentSeries[i];
                if (Data.VentSelSeries != null && IsSameSeries(series, Data.VentSelSeries)) {
                    ventSelIdx = i;
                }
            }
            if (ventSelIdx != -1) {
                this.lboVentSeries.SelectedIndex = ventSelIdx;
            }

            switch (Data.PipeCouplings) {
            case SplitSegmentsWindowData.SplitMode.Insert:
                this.rdoPipeCouplingsInsert.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Leave:
                this.rdoPipeCouplingsLeave.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Erase:
                this.rdoPipeCouplingsErase.IsChecked = true;
                break;
            }
            this.txtPipeTolBeforeTap.Text = Data.PipeToleranceBeforeTap.ToString();
            this.txtPipeMinSplitLength.Text = Data.PipeMinSplitLength.ToString();
            this.txtPipeConstLength.Text = Data.PipeConstLength.ToString();
            this.chkPipeUseConstLength.IsChecked = Data.PipeUseConstLength;
            int pipeSelIdx = -1;
            // Same restore as for ventilation; setting SelectedIndex triggers
            // OnPipeSeriesSelectionChanged, which loads the pipe boxes.
            this.lboPipeSeries.ItemsSource = Data.PipeSeries;
            for (int i = 0; i < Data.PipeSeries.Count; i++) {
                SplitSegmentsWindowData.Series series = Data.PipeSeries[i];
                if (Data.PipeSelSeries != null && IsSameSeries(series, Data.PipeSelSeries)) {
                    pipeSelIdx = i;
                }
            }
            if (pipeSelIdx != -1) {
                this.lboPipeSeries.SelectedIndex = pipeSelIdx;
            }

            switch (Data.EleCouplings) {
            case SplitSegmentsWindowData.SplitMode.Insert:
                this.rdoEleCouplingsInsert.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Leave:
                this.rdoEleCouplingsLeave.IsChecked = true;
                break;
            case SplitSegmentsWindowData.SplitMode.Erase:
                this.rdoEleCouplingsErase.IsChecked = true;
                break;
            }
            this.txtEleMinSplitLength.Text = Data.EleMinSplitLength.ToString();
            this.txtEleConstLength.Text = Data.EleConstLength.ToString();
            this.chkEleUseConstLength.IsChecked = Data.EleUseConstLength;
            int eleSelIdx = -1;
            // Same restore again for electrical, driving OnEleSeriesSelectionChanged.
            this.lboEleSeries.ItemsSource = Data.EleSeries;
            for (int i = 0; i < Data.EleSeries.Count; i++) {
                SplitSegmentsWindowData.Series series = Data.EleSeries[i];
                if (Data.EleSelSeries != null && IsSameSeries(series, Data.EleSelSeries)) {
                    eleSelIdx = i;
                }
            }
            if (eleSelIdx != -1) {
                this.lboEleSeries.SelectedIndex = eleSelIdx;
            }
        }

        /// <summary>
        /// Copies the controls back into Data and returns false at the first invalid number on the
        /// active tab. Fields written before that point stay updated, so a failed OK still changes
        /// Data in part. If no radio in a group is checked, that setting keeps its previous value.
        /// </summary>
        private bool ControlsToData() {
            if (this.rdoRangeProject.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.Project;
            } else if (this.rdoRangeSelObjects.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.SelectObjects;
            } else if (this.rdoRangeCurView.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.CurrentView;
            } else if (this.rdoRangeSeldObjects.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.SelectedObjects;
            } else if (this.rdoRangeNetwork.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.Network;
            } else if (this.rdoRangeSelLevels.IsChecked.Value) {
                Data.Range = SplitSegmentsWindowData.RangeType.SelectedLevels;
            }
            {
                // SelLevels is replaced with a new list every time, even when the range is not
                // SelectedLevels.
                List<String> selLevels = new List<String>();
                foreach (String level in this.lboLevels.SelectedItems) {
                    selLevels.Add(level);
                }
                Data.SelLevels = selLevels;
            }

            // Only the discipline on the visible tab is validated; an unexpected tab index falls
            // back to ventilation.
            int discindex = this.tabDisciplines.SelectedIndex;
            bool validateVent = false;
            bool validatePipe = false;
            bool validateEle = false;

            switch (discindex) {
            case 0:
                Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Ventilation;
                validateVent = true;
                break;
            case 1:
                Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Piping;
                validatePipe = true;
                break;
            case 2:
                Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Electrical;
                validateEle = true;
                break;
            default:
                Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Ventilation;
                validateVent = true;
                break;
            }

            if (this.rdoVentRoundCouplingsInsert.IsChecked.Value) {
                Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            } else if (this.rdoVentRoundCouplingsLeave.IsChecked.Value) {
                Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            } else if (this.rdoVentRoundCouplingsErase.IsChecked.Value) {
                Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Erase;
            }
            if (this.rdoVentRectCouplingsInsert.IsChecked.Value) {
                Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            } else if (this.rdoVentRectCouplingsLeave.IsChecked.Value) {
                Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            } else if (this.rdoVentRectCouplingsErase.IsChecked.Value) {
                Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Erase;
            }
            {
                // Each number box follows one pattern. A valid value is stored. Invalid text on an
                // inactive tab is ignored and the old value is kept. Invalid text on the active
                // tab is reported, its box focused, and the copy aborted. For example, "12.5" in
                // the pipe minimum split length while ventilation is active leaves
                // PipeMinSplitLength unchanged.
                string txt = this.txtVentTolBeforeTap.Text.Trim();
                if (IsValidDecimal(txt)) {
                    Data.VentToleranceBeforeTap = int.Parse(txt);
                } else if (validateVent) {
                    ReportInvalidNumber(this.txtVentTolBeforeTap);
                    return false;
                }

                txt = this.txtVentMinSplitLength.Text.Trim();
                if (IsValidDecimal(txt)) {
                    Data.VentMinSplitLength = int.Parse(txt);
                } else if (validateVent) {
                    ReportInvalidNumber(this.txtVentMinSplitLength);
                    return false;
                }

                Data.VentUseConstLength = this.chkVentUseConstLength.IsChecked.Value;
                // Unchecking the option forces the constant length to 0 and discards whatever the
                // box holds; the box is read and validated only when the option is checked.
                if (Data.VentUseConstLength) {
                    txt = this.txtVentConstLength.Text.Trim();
                    if (IsValidDecimal(txt)) {
                        Data.VentConstLength = int.Parse(txt);
                    } else if (validateVent) {
                        ReportInvalidNumber(this.txtVentConstLength);
                        return false;
                    }
                } else {
                    Data.VentConstLength = 0;
                }

                Data.VentAdjustLastToStdLength = this.chkVentAdjustLastToStdLength.IsChecked.Value;
            }

            if (this.rdoPipeCouplingsInsert.IsChecked.Value) {
                Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            } else if (this.rdoPipeCouplingsLeave.IsChecked.Value) {
                Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            } else if (this.rdoPipeCouplingsErase.IsChecked.Value) {
                Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Erase;
            }
            {
                string txt = this.txtPipeTolBeforeTap.Text.Trim();
                if (IsValidDecimal(txt)) {
                    Data.PipeToleranceBeforeTap = int.Parse(txt);
                } else if (validatePipe) {
                    ReportInvalidNumber(this.txtPipeTolBeforeTap);
                    return false;
                }

                txt = this.txtPipeMinSplitLength.Text.Trim();
                if (IsValidDecimal(txt)) {
                    Data.PipeMinSplitLength = int.Parse(txt);
                } else if (validatePipe) {
                    ReportInvalidNumber(this.txtPipeMinSplitLength);
                    return false;
                }

                Data.PipeUseConstLength = this.chkPipeUseConstLength.IsChecked.Value;
                if (Data.PipeUseConstLength) {
                    txt = this.txtPipeConstLength.Text.Trim();
                    if (IsValidDecimal(txt)) {
                        Data.PipeConstLength = int.Parse(txt);
                    } else if (validatePipe) {
                        ReportInvalidNumber(this.txtPipeConstLength);
                        return false;
                    }
                } else {
                    Data.PipeConstLength = 0;
                }
            }

            if (this.rdoEleCouplingsInsert.IsChecked.Value) {
                Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            } else if (this.rdoEleCouplingsLeave.IsChecked.Value) {
                Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            } else if (this.rdoEleCouplingsErase.IsChecked.Value) {
                Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Erase;
            }
            {
                // The electrical tab has no tolerance-before-tap box, so only minimum split length
                // and constant length are read.
                string txt = this.txtEleMinSplitLength.Text.Trim();
                if (IsValidDecimal(txt)) {
                    Data.EleMinSplitLength = int.Parse(txt);
                } else if (validateEle) {
                    ReportInvalidNumber(this.txtEleMinSplitLength);
                    return false;
                }

                Data.EleUseConstLength = this.chkEleUseConstLength.IsChecked.Value;
                if (Data.EleUseConstLength) {
                    txt = this.txtEleConstLength.Text.Trim();
                    if (IsValidDecimal(txt)) {
                        Data.EleConstLength = int.Parse(txt);
                    } else if (validateEle) {
                        ReportInvalidNumber(this.txtEleConstLength);
                        return false;
                    }
                } else {
                    Data.EleConstLength = 0;
                }
            }

            // Series cut lengths are not touched here; OnOK handles them next through
            // AssignCutLengths.
            return true;
        }


        /// <summary>
        /// Moves the cut-length boxes from the previously edited series to the newly selected one.
        /// It returns the new series, or null if the list has no valid selection. The old text is
        /// saved untrimmed and unvalidated, empty boxes included, so bad input survives until
        /// Assign or OK checks it. Example: moving from index 0 to 2 stores the five texts in
        /// series 0, clears the boxes, fills them from series 2 and leaves selIdx at 2.
        /// </summary>
        private SplitSegmentsWindowData.Series SeriesSelectionChanged(ref int selIdx, List<SplitSegmentsWindowData.Series> seriesList, ListBox lboSeries, TextBox[] txtCutLength) {
            SplitSegmentsWindowData.Series ret = null;
            if (selIdx != -1 && selIdx >= 0 && selIdx < seriesList.Count) {
                List<String> selected = new List<String>();
                foreach (TextBox txtCtrl in txtCutLength) {
                    selected.Add(txtCtrl.Text);
                }
                SplitSegmentsWindowData.Series prevSeries = seriesList[selIdx];
                prevSeries.CutLengths = selected;
            }
            // Boxes are cleared first, so a series with fewer than five lengths shows no leftovers
            // from the previous one.
            foreach (TextBox txtCtrl in txtCutLength) {
                txtCtrl.Text = String.Empty;
            }
            selIdx = lboSeries.SelectedIndex;
            if (selIdx != -1 && selIdx >= 0 && selIdx < seriesList.Count) {
                SplitSegmentsWindowData.Series newSeries = seriesList[selIdx];
                // Only the first five stored lengths are shown; any further entries stay in the
                // series but cannot be edited here.
                int count = Math.Min(newSeries.CutLengths.Count, txtCutLength.Length);
                for (int i = 0; i < count; i++) {
                    txtCutLength[i].Text = newSeries.CutLengths[i];
                }
                ret = newSeries;
            }
            return ret;
        }

        /// <summary>
        /// Validates the five boxes for the series at selIdx, stores them, and hands the lengths to
        /// Data.AssignCutLengths keyed by the series Tag. No selection (-1) counts as success, so
        /// OK can go on; an out-of-range index fails without a message. Blank boxes are skipped.
        /// Any other text must be digits only and at least 100, otherwise a message is shown, the
        /// box is focused and nothing is stored.
        /// </summary>
        private bool AssignCutLengths(int selIdx, List<SplitSegmentsWindowData.Series> seriesList, ListBox lboSeries, TextBox[] txtCutLength) { 
            if (selIdx == -1) {
                return true;
            }
            if (selIdx < 0 || selIdx >= seriesList.Count) {
                return false;
            }
            List<String> selected = new List<String>();
            foreach (TextBox txtCtrl in txtCutLength) {
                var txt = txtCtrl.Text.Trim();
                if (!String.IsNullOrEmpty(txt)) {
                    if (!IsValidDecimal(txt)) {
                        ReportInvalidNumber(txtCtrl);
                        return false;
                    } else {
                        if (int.Parse(txt) < 100) { 
                            ReportInvalidCutLength(txtCtrl);
                            return false;
                        }
                    }
                }
                selected.Add(txt);
            }
            SplitSegmentsWindowData.Series series = seriesList[selIdx];
            series.CutLengths = selected;
            // Example: boxes "200", "", "1500", "300", "" give [200, 1500, 300]. Sorting gives
            // [200, 300, 1500] and reversing gives [1500, 300, 200].
            var lengths = new List<double>();
            foreach (var length in selected) {
                if (!String.IsNullOrEmpty(length)) {
                    int n = int.Parse(length);
                    lengths.Add(n);
                }
            }
            // larger lengths first because BelviLix tries to locate them preferentially
            lengths.Sort();
            lengths.Reverse();
            Data.AssignCutLengths(series.Tag, lengths);
            // update values from BelviLix back since it may have adjusted the values
            var newLengths = new List<String>();
            // The cast truncates any fractional value. Empty entries are already gone, so the
            // series ends up with only the non-blank lengths, in the order the list holds after
            // the call, before PropsChanged is called. The boxes themselves are not refilled here.
            foreach (var length in lengths) {
                newLengths.Add(((int)length).ToString());
            }
            series.CutLengths = newLengths;
            series.PropsChanged();
            return true;
        }

        /// <summary>
        /// Picks the series list and boxes that match SelDiscipline, which ControlsToData has just
        /// set from the tab; the other disciplines' boxes are not assigned on OK.
        /// </summary>
        private bool AssignCutLengths() {
            switch (Data.SelDiscipline) {
            case SplitSegmentsWindowData.Discipline.Ventilation:
                return AssignCutLengths(ventSeriesSelIdx, Data.VentSeries, lboVentSeries, ventCutLengths);
            case SplitSegmentsWindowData.Discipline.Piping:
                return AssignCutLengths(pipeSeriesSelIdx, Data.PipeSeries, lboPipeSeries, pipeCutLengths);
            case SplitSegmentsWindowData.Discipline.Electrical:
                return AssignCutLengths(eleSeriesSelIdx, Data.EleSeries, lboEleSeries, eleCutLengths);
            default:
                return false;
            }
        }

        /// <summary>
        /// A null on either side means no match. Text2 is compared with String.Compare, which is
        /// culture-sensitive and case-sensitive.
        /// </summary>
        private bool IsSameSeries(SplitSegmentsWindowData.Series s1, SplitSegmentsWindowData.Series s2) {
            if (s1 == null || s2 == null) {
                return false;
            }
            // Not comparing Tag here: Level element id may be difference even when Text2 (level nam) is the same.
            if (String.Compare(s1.Text2, s2.Text2) != 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts only non-empty strings of ASCII digits that fit in an int, so signs, spaces,
        /// separators and decimal points fail. "007" passes and parses as 7, while "3000000000"
        /// fails TryParse. Every int.Parse in this window runs only after this check has passed.
        /// </summary>
        private bool IsValidDecimal(string str) {
            int n;
            return !String.IsNullOrEmpty(str) && str.All(c => c >= '0' && c <= '9') && int.TryParse(str, out n);
        }

        /// <summary>
        /// Shows the message text held in the shared settings, then moves keyboard focus to the box
        /// so the user can correct it.
        /// </summary>
        private void ReportInvalidNumber(TextBox txtBox) {
            MessageBox.Show(data.MsgInvalidNumber);
            if (txtBox != null) {
                Keyboard.Focus(txtBox);
            }
        }

        /// <summary>
        /// Same as ReportInvalidNumber, but with the message for cut lengths below 100.
        /// </summary>
        private void ReportInvalidCutLength(TextBox txtBox) {
            MessageBox.Show(data.MsgInvalidCutLength);
            if (txtBox != null) {
                Keyboard.Focus(txtBox);
            }
        }
    }
}
