/*
 * Holds the settings a split-segments window edits, as plain get/set properties over private
 * fields, so a caller can fill them, show the window and read them back. The settings form a
 * shared range and level selection, a chosen discipline, and three parallel groups for
 * ventilation, piping and electrical. Each group has coupling modes, lengths, a list of Series
 * entries and the selected entry. List properties copy what they are given into a fresh list, so
 * the caller's list and this object never share storage. The nested Series class carries display
 * texts, an image, cut lengths and a tag, and can tell bindings to refresh.
 */
using System;
using System.Collections.Generic;

using SysImage = System.Drawing.Image;

namespace Welvidor.BelviLix.GUI.Views
{
public class SplitSegmentsWindowData
{
    /// <summary>
    /// Scope of elements the split applies to; the constructor starts at CurrentView.
    /// </summary>
    public enum RangeType
    {
        Project, SelectObjects, CurrentView, SelectedObjects, Network, SelectedLevels
    }
    public enum Discipline
    {
        Ventilation, Piping, Electrical
    }
    /// <summary>
    /// How couplings are handled at a split; each discipline's coupling settings start at Insert.
    /// </summary>
    public enum SplitMode
    {
        Insert, Leave, Erase
    }
    /// <summary>
    /// One selectable series entry. Its property setters raise no change events, so a caller that
    /// edits an instance shown through data binding must call PropsChanged afterwards.
    /// </summary>
    public class Series : System.ComponentModel.INotifyPropertyChanged
    {
        public Series(string text1, string text2, System.Drawing.Image image, List<string> cutLengths, object tag)
        {
            Text1 = text1;
            Text2 = text2;
            Image = image;
            CutLengths = cutLengths;
            Tag = tag;
        }
        public string Text1 {get; set;}
        public string Text2 {get; set;}
        public SysImage Image {get; set;}
        /// <summary>
        /// Stores a copy of the given list, or an empty list for null, so the getter never returns
        /// null once set. The constructor goes through this setter, so a Series built with null cut
        /// lengths still has an empty list.
        /// </summary>
        public List<string> CutLengths { get { return cutLengths; } set
            {
                cutLengths = new List<string>();
                if (value != null)
                    cutLengths.AddRange(value);
              } }
        public object Tag {get; set;}
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void PropsChanged()
        {
            // An empty property name in PropertyChangedEventArgs signals that all properties
            // changed, so one call refreshes every binding on this entry.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
        }

        List<string> cutLengths;
    };

    /// <summary>
    /// Defaults are the current view range, the ventilation discipline and Insert couplings.
    /// Ventilation and piping get a tolerance of 50 before taps. All lengths start at zero,
    /// constant lengths are off, the series lists are empty and no series is selected. The two
    /// message strings keep their field initializers.
    /// </summary>
    public SplitSegmentsWindowData()
    {
        range = RangeType.CurrentView;
        availLevels = new List<string>();
        selLevels = new List<string>();
        selDiscipline = Discipline.Ventilation;
        ventRoundCouplings = SplitMode.Insert;
        ventRectCouplings = SplitMode.Insert;
        ventTolBeforeTap = 50;
        ventMinSplitLength = 0;
        ventUseConstLength = false;
        ventConstLength = 0;
        ventAdjustLastToStdLength = false;
        ventSeries = new List<Series>();
        ventSelSeries = null;
        ventCutLengths = new List<int>();
        pipeCouplings = SplitMode.Insert;
        pipeTolBeforeTap = 50;
        pipeMinSplitLength = 0;
        pipeUseConstLength = false;
        pipeConstLength = 0;
        pipeSeries = new List<Series>();
        pipeSelSeries = null;
        pipeCutLengths = new List<int>();
        eleCouplings = SplitMode.Insert;
        eleMinSplitLength = 0;
        eleUseConstLength = false;
        eleConstLength = 0;
        eleSeries = new List<Series>();
        eleSelSeries = null;
        eleCutLengths = new List<int>();
        assignCutLengths = null;
    }

    public RangeType Range { get { return range; } set { range = value; } }
    /// <summary>
    /// Setting copies the items into a new list, so later changes to the passed list leave this one
    /// alone, and null yields an empty list. Assigning this property's own list back still works,
    /// because value keeps pointing at the old list while the new one is filled. The getter returns
    /// the stored list itself, so edits through it change this object directly.
    /// </summary>
    public List<string> AvailLevels { get { return availLevels; } set {
            availLevels = new List<string>();
            if (value != null)
                availLevels.AddRange(value);
        } }
    public List<string> SelLevels { get { return selLevels; } set {
            selLevels = new List<string>();
            if (value != null)
                selLevels.AddRange(value);
        } }
    public Discipline SelDiscipline { get { return selDiscipline; } set { selDiscipline = value; } }
    public SplitMode VentRoundCouplings { get { return ventRoundCouplings; } set { ventRoundCouplings = value; } }
    public SplitMode VentRectCouplings { get { return ventRectCouplings; } set { ventRectCouplings = value; } }
    /// <summary>
    /// Ventilation and piping have a tolerance before taps; the electrical group has no such
    /// setting.
    /// </summary>
    public int VentToleranceBeforeTap { get { return ventTolBeforeTap; } set { ventTolBeforeTap = value; } }
    public int VentMinSplitLength { get { return ventMinSplitLength; } set { ventMinSplitLength = value; } }
    public bool VentUseConstLength { get { return ventUseConstLength; } set { ventUseConstLength = value; } }
    public int  VentConstLength { get { return ventConstLength; } set { ventConstLength = value; } }
    public bool VentAdjustLastToStdLength { get { return ventAdjustLastToStdLength; } set { ventAdjustLastToStdLength = value; } }
    public List<Series> VentSeries { get { return ventSeries; } set {
            ventSeries = new List<Series>();
            if (value != null)
                ventSeries.AddRange(value);
        } }
    /// <summary>
    /// Null means no ventilation series is selected, which is the constructor's starting state.
    /// Nothing here checks that the selection is one of the items in VentSeries.
    /// </summary>
    public Series VentSelSeries { get { return ventSelSeries; } set { ventSelSeries = value; } }
    public SplitMode PipeCouplings { get { return pipeCouplings; } set { pipeCouplings = value; } }
    public int PipeToleranceBeforeTap { get { return pipeTolBeforeTap; } set { pipeTolBeforeTap = value; } }
    public int PipeMinSplitLength { get { return pipeMinSplitLength; } set { pipeMinSplitLength = value; } }
    public bool PipeUseConstLength { get { return pipeUseConstLength; } set { pipeUseConstLength = value; } }
    public int PipeConstLength { get { return pipeConstLength; } set { pipeConstLength = value; } }
    public List<Series> PipeSeries { get { return pipeSeries; } set {
            pipeSeries = new List<Series>();
            if (value != null)
                pipeSeries.AddRange(value);
        } }
    public Series PipeSelSeries { get { return pipeSelSeries; } set { pipeSelSeries = value; } }
    public SplitMode EleCouplings { get { return eleCouplings; } set { eleCouplings = value; } }
    public int EleMinSplitLength { get { return eleMinSplitLength; } set { eleMinSplitLength = value; } }
    public bool EleUseConstLength { get { return eleUseConstLength; } set { eleUseConstLength = value; } }
    public int  EleConstLength { get { return eleConstLength; } set { eleConstLength = value; } }
    public List<Series> EleSeries { get { return eleSeries; } set {
            eleSeries = new List<Series>();
            if (value != null)
                eleSeries.AddRange(value);
        } }
    public Series EleSelSeries { get { return eleSelSeries; } set { eleSelSeries = value; } }
    /// <summary>
    /// Callback supplied by the caller and null by default; this class only stores it and never
    /// invokes it.
    /// </summary>
    public Action<object, List<double>> AssignCutLengths { get { return assignCutLengths; } set { assignCutLengths = value; } }
    /// <summary>
    /// Message texts with English defaults from the field initializers, which a caller can replace.
    /// </summary>
    public string MsgInvalidNumber { get { return msgInvalidNumber; } set { msgInvalidNumber = value; } }
    public string MsgInvalidCutLength { get { return msgInvalidCutLength; } set { msgInvalidCutLength = value; } }

    private RangeType range;
    private List<string> availLevels;
    private List<string> selLevels;

    private Discipline selDiscipline;

    private SplitMode ventRoundCouplings;
    private SplitMode ventRectCouplings;
    private int ventTolBeforeTap;
    private int ventMinSplitLength;
    private bool ventUseConstLength;
    private int ventConstLength;
    private bool ventAdjustLastToStdLength;
    private List<Series> ventSeries;
    private Series ventSelSeries;
    private List<int> ventCutLengths;

    private SplitMode pipeCouplings;
    private int pipeTolBeforeTap;
    private int pipeMinSplitLength;
    private bool pipeUseConstLength;
    private int pipeConstLength;
    private List<Series> pipeSeries;
    private Series pipeSelSeries;
    private List<int> pipeCutLengths;

    private SplitMode eleCouplings;
    private int eleMinSplitLength;
    private bool eleUseConstLength;
    private int eleConstLength;
    private List<Series> eleSeries;
    private Series eleSelSeries;
    private List<int> eleCutLengths;

    private Action<object, List<double>> assignCutLengths;

    private string msgInvalidNumber = "Invalid number.";
    private string msgInvalidCutLength = "Invalid cut length (must be at least 100 mm).";
}
}
