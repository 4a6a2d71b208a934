/*
 * Models a running index item with up to four value slots. riAmount sets how many slots count, and
 * the base Role marks normal, gap, empty or multi items. riValue joins the counted slots into
 * display text, and riValues lists only the filled ones. riValuesFilled passes the display text to
 * CIndexSet when a counted slot is blank. CRevRIGapVM derives from it to stand for a gap tied to a
 * source item and records the gap's bounds.
 */
using System;
using System.Collections.Generic;
using Welvidor.BelviLix.RunningIndex;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  [System.Reflection.DefaultMember("Item")]
  public class CRevRIItemVM : SimpleItemVM
  {
    #region Fields

    /// <summary>
    /// Number of slots in use. The getters test only thresholds 1 to 4, so 0 uses none and anything
    /// above 4 acts like 4.
    /// </summary>
    private int m_riAmount;
    private CRevDetailedElement m_element;
    private CRevRIFormatITemVM m_ownerFormatNode;
    private bool m_isDuplicate;
    /// <summary>
    /// Backs levelId and is separate from the string level property. m_space likewise backs
    /// spaceId.
    /// </summary>
    private long m_level;
    private long m_space;
    private List<string> m_systemList;
    private List<string> m_systemTypeList;

    #endregion

    #region Properties

    public virtual string group
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string format
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string riValue1
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string riValue2
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string riValue3
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string riValue4
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string partType
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string level
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string space
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string system
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    public virtual string systemType
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    /// <summary>
    /// An empty item yields an empty string. Otherwise the counted slots are joined with "; " and a
    /// blank slot shows as "-". Example: riAmount 3 with values "1", null and "5" gives "1; -; 5".
    /// </summary>
    public string riValue
    {
      get
      {
        if (isEmpty == true) { return String.Empty; }
        System.Text.StringBuilder s = new System.Text.StringBuilder (15);

        if (riAmount >= 1) 
        { 
          string str = String.IsNullOrEmpty (riValue1) ? "-" : riValue1;
          s.Append (str); 
        }

        if (riAmount >= 2) 
        { 
          s.Append ("; "); 
          string str = String.IsNullOrEmpty (riValue2) ? "-" : riValue2;
          s.Append (str);
        }
        if (riAmount >= 3)
        {
          s.Append ("; ");
          string str = String.IsNullOrEmpty (riValue3) ? "-" : riValue3;
          s.Append (str);
        }
        if (riAmount >= 4)
        {
          s.Append ("; ");
          string str = String.IsNullOrEmpty (riValue4) ? "-" : riValue4;
          s.Append (str);
        }
        string tmpStr = s.ToString ();
        GC.KeepAlive (this);
        return tmpStr;
      }
    }
    /// <summary>
    /// Builds a new list on each call. For the same example it holds only "1" and "5", so its count
    /// falls below riAmount.
    /// </summary>
    public List<string> riValues
    {
      get
      {
        List<string> values = null;
        values = new List<string> ();

        if (riAmount >= 1 &&  !String.IsNullOrEmpty (riValue1)) { values.Add (riValue1); }
        if (riAmount >= 2 && !String.IsNullOrEmpty (riValue2)) { values.Add (riValue2); }
        if (riAmount >= 3 && !String.IsNullOrEmpty (riValue3)) { values.Add (riValue3); }
        if (riAmount >= 4 && !String.IsNullOrEmpty (riValue4)) { values.Add (riValue4); }
        GC.KeepAlive (this);
        return values;
      }
      // Null throws. A shorter list leaves the remaining slots as they were, entries past the
      // fourth are ignored, and riAmount is not changed.
      set
      {
        if (value == null) { throw new ArgumentNullException ("riList"); }

        if (value.Count >= 1) { riValue1 = value[0]; }
        if (value.Count >= 2) { riValue2 = value[1]; }
        if (value.Count >= 3) { riValue3 = value[2]; }
        if (value.Count >= 4) { riValue4 = value[3]; }
        GC.KeepAlive (this);
      }
    }
    public List<string> riValuesFilled
    {
      get
      {
        char[] sep;
        List<string> values = riValues;
        List<string> filledList = null;
        sep = null;

        // With every counted slot filled, or for an empty item, the filled list is returned
        // directly.
        if (values.Count == riAmount || isEmpty == true) { return values; }
        sep = new char[] { ';' };

        // The display text is split on ';', so pieces keep their leading space and "-"
        // placeholders, as in "1", " -", " 5". CIndexSet builds the result from those pieces.
        List<string> tmpValues = new List<string> (riValue.Split (sep));
        CIndexSet valueSet = new CIndexSet (tmpValues);
        filledList = new List<string> (valueSet.indexesStr);
        GC.KeepAlive (this);
        return filledList;
      }
    }

    public int riValueHighInt
    {
      get
      {
        CIndexSet valueSet = null;
        // The highest value comes from a CIndexSet over the filled slots only.
        valueSet = new CIndexSet (riValues);
        int o = valueSet.max;
        GC.KeepAlive (this);
        return o;
      }
    }

    public int riAmount
    {
      get { return m_riAmount; }
      set { m_riAmount = value; }
    }

    public CRevDetailedElement element
    {
      get { return m_element; }
      set { m_element = value; }
    }

    public CRevRIFormatITemVM ownerFormatNode
    {
      get { return m_ownerFormatNode; }
      set { m_ownerFormatNode = value; }
    }

    public bool isGap
    {
      get { return Role == (int) RIItemRoles.GapItem; }
    }

    public bool isDuplicate
    {
      get { return m_isDuplicate; }
      set { m_isDuplicate = value; }
    }
    public bool isEmpty
    {
      get { return Role == (int)RIItemRoles.EmptyItem; }
    }
    public long levelId
    {
      get { return m_level; }
      set { m_level = value; }
    }
    public long spaceId
    {
      get { return m_space; }
      set { m_space = value; }
    }
    public List<string> systemList
    {
      get { return m_systemList; }
      set { m_systemList = value; }
    }
    public List<string> systemTypeList
    {
      get { return m_systemTypeList; }
      set { m_systemTypeList = value; }
    }

    #endregion
    #region Methods
    /// <summary>
    /// IndexOf and LastIndexOf differ only when val occurs at least twice. An absent val gives -1
    /// for both, and so false.
    /// </summary>
    public static bool hasDuplicates (List<int> values, int val)
    {
      int index = values.IndexOf (val);
      int lastIndex = values.LastIndexOf (val);

      return (index != lastIndex);
    }

    /// <summary>
    /// types picks this item's systemTypeList or systemList. The first of its entries found more
    /// than once in systems returns true. systemTypeList stays null until assigned, so it must be
    /// set before a call with types true.
    /// </summary>
    public bool hasSystemDuplicates (List<string> systems, bool types)
    {
      string val = null;
      List<string> systemsToCheck;

      if (types)
      {
        systemsToCheck = systemTypeList;
      }
      else
      {
        systemsToCheck = systemList;
      }

      foreach (string s in systemsToCheck)
      {
        val = s;
        int index = systems.IndexOf (val);
        int lastIndex = systems.LastIndexOf (val);

        if (index != lastIndex)
        {
          GC.KeepAlive(this);
          return true;
        }
      }

      return false;
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Protected, so instances come only from derived classes. Only systemList is created here.
    /// </summary>
    protected CRevRIItemVM () : base ()
    {
      isDuplicate = false;
      systemList = new List <string> ();
    }
    #endregion

    /// <summary>
    /// Role holds these as integers, which isGap and isEmpty compare against.
    /// </summary>
    public enum RIItemRoles
    {
      NormalRIItem = 1,
      GapItem = 2,
      EmptyItem = 3,
      MultiRIItem = 4
    }
  }

  /// <summary>
  /// Gap entry tied to the item it was made from, holding the gap's bounds both as text and as a
  /// difference.
  /// </summary>
  [System.Reflection.DefaultMember("Item")]
  public class CRevRIGapVM : CRevRIItemVM
  {
    private int m_range;
    private CRevRIItemVM m_relatedItem;

    #region Methods
    // For creating Gap in RevRiItemVM
    public static CRevRIGapVM create (CRevRIItemVM rii, string startIndex, string endIndex)
    {
      // Copies group, format and ownerFormatNode from the source and puts startIndex in the first
      // slot. Example: "3" and "7" give rangeStr "3...7" and range 4, while "5" and "5" give "5"
      // and range 0.
      CRevRIGapVM gapItem = null;
      System.Text.StringBuilder gapNote = null;
      gapItem = new CRevRIGapVM (rii);

      gapItem.group = rii.group;
      gapItem.format = rii.format;
      gapItem.riValue1 = startIndex;
      gapItem.ownerFormatNode = rii.ownerFormatNode;

      gapNote = new System.Text.StringBuilder (startIndex.Length * 2 + 4);
      gapNote.Append (startIndex);
      if (startIndex != endIndex)
      {
        gapNote.Append ("...");
        gapNote.Append (endIndex);
      }
      gapItem.rangeStr = gapNote.ToString ();
      // Both bounds must parse as integers or int.Parse throws, and by then rangeStr is already
      // set on the new item.
      int start = int.Parse (startIndex);
      int end = int.Parse (endIndex);
      gapItem.range = end - start;
      return gapItem;
    }
    #endregion

    #region Properties

    public int range
    {
      get { return m_range; }
      set { m_range = value; }
    }

    public virtual string rangeStr
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    /// <summary>
    /// Read-only; the constructor sets it once to the source item.
    /// </summary>
    public CRevRIItemVM relatedItem
    {
      get { return m_relatedItem; }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// A null source throws. Setting Role to GapItem makes isGap true for the new item.
    /// </summary>
    protected CRevRIGapVM (CRevRIItemVM rii)
    {
      if (rii == null) { throw new ArgumentNullException (); }
      m_relatedItem = rii;
      Role = (int)RIItemRoles.GapItem;
    }
    #endregion
  }
}
