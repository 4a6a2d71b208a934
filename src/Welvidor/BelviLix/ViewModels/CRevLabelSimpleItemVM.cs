/*
 * A label list item that keeps the label text it was created with, a status and a new-item flag
 * beside the inherited fields. Equality and hashing use OriginalLabel and IsNew, not the displayed
 * text, and Clone copies these three values through CloneTo.
 */
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
  public class CRevLabelSimpleItemVM : SimpleItemVM
  {
    #region Constructor
    public CRevLabelSimpleItemVM()
        : base()
    {
      OriginalStatus = LabelStatus.None;
      OriginalLabel = string.Empty;
      IsNew = false;
    }

    public CRevLabelSimpleItemVM(string labelText)
        : base(labelText)
    {
            IsActive = false;
            Role = 0;
            OriginalStatus = LabelStatus.None;
      OriginalLabel = labelText;
      IsNew = false;
    }

    public CRevLabelSimpleItemVM(string labelText, bool isNew)
      : this(labelText)
    {
      IsNew = isNew;
    }
    #endregion

    #region Properties
    public string OriginalLabel { get; set; }
    public LabelStatus OriginalStatus { get; set; }
    public bool IsNew { get; set; }
    #endregion

    #region Methods
    public override object Clone()
    {
      var cloned = new CRevLabelSimpleItemVM();
      CloneTo(cloned);
      return cloned;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is CRevLabelSimpleItemVM item))
        return base.Equals(obj);

      return Equals(item);
    }

    public override bool Equals(SimpleItemVM otherItem)
    {
      if (!(otherItem is CRevLabelSimpleItemVM item))
        return base.Equals(otherItem);

      // Two label items match only when OriginalLabel and IsNew both match; other item types fall
      // back to the base comparison.
      return OriginalLabel.Equals(item.OriginalLabel) && IsNew == item.IsNew;
    }

    public override int GetHashCode()
    {
      string item = OriginalLabel;
      // The ";" prefix gives a new label its own hash: for "Red", a new item hashes ";Red" and an
      // existing one "Red", the same split Equals makes.
      if (IsNew)
        item = ";" + OriginalLabel;
      if (!string.IsNullOrEmpty(item))
        return item.GetHashCode();

      // Reached only for an item that is not new with an empty OriginalLabel, such as one built by
      // the parameterless constructor.
      return base.GetHashCode();
    }

    protected override void CloneTo(SimpleItemVM targetItem)
    {
      base.CloneTo(targetItem);
      var item = targetItem as CRevLabelSimpleItemVM;
      // An empty label is not copied, so the target keeps its own value.
      if (!string.IsNullOrEmpty(OriginalLabel))
        item.OriginalLabel = OriginalLabel.Clone() as string;
      item.OriginalStatus = OriginalStatus;
      item.IsNew = IsNew;
    }
    #endregion
  }
}
