/*
 * Three line drawing dialog view models share one abstract base. The base holds the OK command,
 * the chosen family symbol, a type item list and the Revit document. It exposes line families,
 * line types and a title through the base property store. Each subclass adds the same three
 * restorable properties: masking and the selected line family and type names. The OK command is
 * allowed only when the lineTypes view has a current item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
  [System.Reflection.DefaultMember("Item")]
  internal abstract class CRevLineDrawingVM : WindowVM
  {
    private RelayCommand m_okButtonClickedCmd;
    /// <summary>
    /// Chosen symbol, kept in a plain field outside the property store used by the list properties.
    /// </summary>
    private FamilySymbol m_selectedFamilySymbol;

    protected List <SimpleItemVM> m_typeItems;

    protected Document m_document;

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

    public virtual ListCollectionView lineFamilies
    {
      get { return PropertyValue<ListCollectionView> (); }
      set { SetPropertyValue (value); }
    }
    public virtual ListCollectionView lineTypes
    {
      get { return PropertyValue<ListCollectionView> (); }
      set { SetPropertyValue (value); }
    }
    /// <summary>
    /// Name kept as spelled. It is read and written through the property store like the list
    /// properties.
    /// </summary>
    public virtual string Tittle
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public FamilySymbol selectedFamilySymbol
    {
      get { return m_selectedFamilySymbol; }
      set { m_selectedFamilySymbol = value; }
    }

    /// <summary>
    /// While not in use, the command is allowed. In use, it depends only on lineTypes.CurrentItem,
    /// so an empty view or one with no current item disables OK.
    /// </summary>
    protected virtual bool canOkClickedExecute (object dmy)
    {
      if (InUse == false) { return true; }

      if (lineTypes.CurrentItem == null)
      {
        GC.KeepAlive (this);
        return false;
      }

      return true;
    }
  }

  /// <summary>
  /// Duct variant that adds masking and the selected line family and type names, each marked
  /// RestorableProperty.
  /// </summary>
  [System.Reflection.DefaultMember("Item")]
  internal class CRevDuctLineDrawingVM : CRevLineDrawingVM
  {
    [RestorableProperty ()]
    public virtual bool useMasking
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }

    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineFamily
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineType
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
  }
  /// <summary>
  /// Pipe variant with the same three restorable properties as the duct variant.
  /// </summary>
  [System.Reflection.DefaultMember ("Item")]
  internal class CRevPipeLineDrawingVM : CRevLineDrawingVM
  {

    [RestorableProperty ()]
    public virtual bool useMasking
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }

    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineFamily
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineType
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
  }
  /// <summary>
  /// Wire variant with the same three restorable properties as the other two.
  /// </summary>
  [System.Reflection.DefaultMember("Item")]
  internal class CRevWireLineDrawingVM : CRevLineDrawingVM
  {
    [RestorableProperty ()]
    public virtual bool useMasking
    {
      get { return PropertyValue<bool> (); }
      set { SetPropertyValue (value); }
    }

    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineFamily
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
    ///<summary>  Получить выбранную линию.
    ///</summary>
    [RestorableProperty ()]
    public virtual string selectedLineType
    {
      get { return PropertyValue<string> (); }
      set { SetPropertyValue (value); }
    }
  }
}
