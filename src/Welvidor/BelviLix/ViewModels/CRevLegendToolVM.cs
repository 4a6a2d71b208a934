/*
 * Backs the legend tool dialog. Its lists and selections live in the base property store through
 * PropertyValue and SetPropertyValue, and several are marked RestorableProperty. init must hand
 * over the dialog data before OnWindowLoaded runs. Loading builds the level list from that data,
 * reconciles the restored search range with the data's default range, and replaces a restored
 * template name that no longer exists. canOkClickedExecute gates the OK command, and setting
 * splitOption switches which split input fields are enabled.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Data;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  [System.Reflection.DefaultMember("Item")]
  public class CRevLegendToolVM : WindowVM
  {
    private RelayCommand m_okButtonClickedCmd;

    /// <summary>
    /// Dialog data handed over by init. It stays null until then, and both OnWindowLoaded and
    /// createLevelList dereference it.
    /// </summary>
    protected CRevLegendToolDialogData m_legendToolDialogData;


    public RelayCommand okButtonClickedCmd
    {
      get
      {
        return m_okButtonClickedCmd;
      }

      set
      {
        m_okButtonClickedCmd = value;
      }
    }

    /// <summary>
    ///  Получить список видов легенд.
    /// </summary>
    public virtual ListCollectionView legendViews
    {
      get { return PropertyValue<ListCollectionView> ();}
    }
    /// <summary>
    /// The pattern rejects names containing any of : { } [ ] ; &lt; &gt; ? ' ~ or a backslash. It
    /// also matches the empty string, which canOkClickedExecute rejects on its own.
    /// </summary>
    [RegularExpression(@"^[^:{}\[\];<>?'~\\]*$")]
    public virtual string selectedLegendView
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }

    ///<summary>  Получить список уровней 
    ///</summary>
    public virtual ListCollectionView levels
    {
      get { return PropertyValue<ListCollectionView> (); }
    }
    [RestorableProperty ()]
    public virtual CRevSimpleItemContainerVM levelItems
    {
      get { return PropertyValue<CRevSimpleItemContainerVM> (); }
      set { SetPropertyValue (value); }
    }

    ///<summary>  Получить список категорий 
    ///</summary>
    public virtual TreeVM categoriesTree
    {
      get { return PropertyValue<TreeVM> (); }
      set { SetPropertyValue (value); }
    }

    public virtual ListCollectionView scales
    {
      get { return PropertyValue<ListCollectionView> (); }
    }
    public virtual ListCollectionView textStyles
    {
      get { return PropertyValue<ListCollectionView> (); }
    }
    [RestorableProperty ()]
    public virtual string saveSelectedTextStyle
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
    public virtual ListCollectionView textAlignments
    {
      get { return PropertyValue<ListCollectionView> (); }
    }
    [RestorableProperty()]
    public virtual string selectedTextAlignment
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }


    /// <summary>
    /// Has no setter. OnWindowLoaded writes it through SetPropertyValue with the literal name
    /// "saveSelectedTemplate", so renaming the property means changing that string too.
    /// </summary>
    [RestorableProperty ()]
    public string saveSelectedTemplate
    {
      get { return PropertyValue<string> (); }
    }
    [Range (1, 99999999)]
    [RestorableProperty ()]
    public virtual string selectedScale
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
    /// <summary>
    /// Использовать параметры из шаблона 
    /// </summary>
    [RestorableProperty ()]
    public virtual bool useTemplateCategories
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }
    public virtual bool useTempCatEnabled
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }
    /// <summary>
    /// Диапазон поиска элементов
    /// </summary>
    [RestorableProperty ()]
    public virtual int parameterRange
    {
      get { return PropertyValue<int> (); }
      set { SetPropertyValue (value); }
    }
    public virtual bool selectionRangeEnabled
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }

    public virtual ListCollectionView legendTemplates
    {
      get { return PropertyValue<ListCollectionView> (); }
    }

    [RestorableProperty ()]
    public virtual int splitOption
    {
      get { return PropertyValue<int> (); }
      // The value is stored first because splitOptionChanged reads splitOption back.
      set
      {
        SetPropertyValue (value);
        splitOptionChanged();
      }
    }
    [RestorableProperty ()]
    public virtual InputFieldVM<int> splitAtRow
    {
      get { return PropertyValue<InputFieldVM<int>> (); }
      set { SetPropertyValue (value); }
    }
    [RestorableProperty ()]
    public virtual InputFieldVM<int> offsetBetweenLegends
    {
      get { return PropertyValue<InputFieldVM<int>> (); }
      set { SetPropertyValue (value); }
    }

    /// <summary>
    /// Called when window is loaded. Add extra initialization here.
    /// </summary>
    public override void OnWindowLoaded()
    {
      base.OnWindowLoaded ();

      SetPropertyValue<ListCollectionView> ("levels", createLevelList ());
      // The restored parameterRange is replaced by the data's default range when that default is
      // selectedObjects or when the restored value is 3. For example, a restored 3 always becomes
      // the default's integer value, while a restored 1 with a default other than selectedObjects
      // is kept.
      if ((m_legendToolDialogData.defaultRange == CRevLegendToolDialogData.Range.selectedObjects) || (3 == parameterRange))
      {
        parameterRange = (int)(m_legendToolDialogData.defaultRange);
      }

      // If no legend template's Text1 exactly equals the restored name, the first template's name
      // is stored instead. With no templates, the restored name stays as it is.
      if (!String.IsNullOrEmpty (saveSelectedTemplate))
      {
        SimpleItemVM firstItem = null;
        bool templateItemExist = false;
        foreach (var i in legendTemplates)
        {
          SimpleItemVM item = (SimpleItemVM)i;
          if (null == firstItem)
          {
            firstItem = item;
          }

          if (item.Text1.Equals (saveSelectedTemplate) == true)
          {
            templateItemExist = true;
            break;
          }
        }

        if ((templateItemExist == false) && (null != firstItem))
        {
          SetPropertyValue<string> ("saveSelectedTemplate", firstItem.Text1);
        }
      }
      GC.KeepAlive(this);
    }



    /// <summary>
    /// The levels of the dialog data, by name, with the level id as item id.
    /// </summary>
    protected ListCollectionView createLevelList()
    {
      // Builds one item per level, in the order the dialog data lists them, with the element id
      // turned into a plain value by ElemId.GetValue.
      var items = new System.Collections.Generic.List<SimpleItemVM>();
      foreach (Level level in m_legendToolDialogData.levels)
      {
        items.Add(new SimpleItemVM(level.Name, Welvidor.RevitAPI.Element.ElemId.GetValue(level.Id)));
      }
      return new ListCollectionView(items);
    }

    /// <summary>
    /// Only stores the reference, so it must run before the window loads.
    /// </summary>
    public void init (CRevLegendToolDialogData data)
    {
      m_legendToolDialogData = data;
    }

    /// <summary>
    /// When not in use, the command is always allowed. Otherwise it needs a legend view, a template
    /// and a scale. It also needs a checked category unless template categories are used, plus
    /// valid offset and split fields. Last, it needs a passing ValidateProperties, and it stops at
    /// the first failure.
    /// </summary>
    protected virtual bool canOkClickedExecute (object dmy)
    {
      if (InUse == false) { return true; }

      if (String.IsNullOrEmpty (selectedLegendView))
      {
        GC.KeepAlive(this);
        return false;
      }

      if (String.IsNullOrEmpty (saveSelectedTemplate))
      {
        GC.KeepAlive(this);
        return false;
      }

      if (String.IsNullOrEmpty (selectedScale))
      {
        GC.KeepAlive(this);
        return false;
      }

      if (useTemplateCategories == false)
      {
        bool checkedItems = false;

        // Only each category's Nodes are inspected, and a node counts only when IsChecked is
        // exactly true. The break leaves just the inner loop, so later categories are still walked
        // but cannot change the result.
        foreach (TreeItemVM category in categoriesTree.Items)
        {
          foreach (TreeItemVM i in category.Nodes)
          {
            if (i.IsChecked == true)
            {
              checkedItems = true;
              break;
            }
          }
        }

        if (!checkedItems)
        {
          GC.KeepAlive(this);
          return false;
        }
      }

      if (!offsetBetweenLegends.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!splitAtRow.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }

      return ValidateProperties ();
    }
    /// <summary>
    /// Bounds are inclusive: 1 and 9999 pass and clear err, while 0 or 10000 fail with a localized
    /// range message.
    /// </summary>
    protected bool checkSplitAtRow (int val, ref string err)
    {
      if ((val >= 1) && (val <= 9999))
      {
        err = "";
        return true;
      }
      err = CRevString.localStr (Module1.appr, "1 ... 9999");
      GC.KeepAlive(this);
      return false;
    }
    /// <summary>
    /// Same check with an upper bound of 99999, so 99999 passes and 100000 fails.
    /// </summary>
    protected bool checkOffsetBetweenLegends (int val, ref string err)
    {
      if ((val >= 1) && (val <= 99999))
      {
        err = "";
        return true;
      }
      err = CRevString.localStr (Module1.appr, "1 ... 99999");
      GC.KeepAlive(this);
      return false;
    }
    /// <summary>
    /// Option 1 disables both fields, 2 enables both, and 3 enables only splitAtRow. Any other
    /// value leaves them unchanged. Both input fields must already be assigned when splitOption is
    /// set.
    /// </summary>
    protected void splitOptionChanged()
    {
      if (1 == splitOption)
      {
        splitAtRow.IsEnabled = false;
        offsetBetweenLegends.IsEnabled = false;
      }
      else if (2 == splitOption)
      {
        splitAtRow.IsEnabled = true;
        offsetBetweenLegends.IsEnabled = true;
      }
      else if (3 == splitOption)
      {
        splitAtRow.IsEnabled = true;
        offsetBetweenLegends.IsEnabled = false;

      }
      GC.KeepAlive(this);
    }
  }
}
