/*
 * Drives the product selection window. It filters a ListCollectionView of product items by the
 * active part type, allowed categories, a device-type rule and a free-text filter, and enables its
 * commands from the current item and part class. Most state sits in the base class property bag
 * under string names. Several setters start follow-up work after storing: activePartType,
 * activeSource, productOptions and FilterCondition, plus the water device and fire hydrant
 * toggles, which exclude each other. Handlers attached to the sort view, the product view and the
 * static options Calculated event are removed in Dispose. The product view also detaches the
 * outgoing item's size selector events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Utils;
using CQpd;
using System.ComponentModel;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels.Utils;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
/// <summary>
/// Main MVVM class for select product window.
/// </summary>
[DefaultMember("Item")]
internal partial class CRevSelectProductVM : WindowVM, IFilterableVM<string>, IRevDisciplineVM, System.IDisposable
{
    #region overrides
    public override void OnWindowClosed(bool result)
    {
        // This runs whatever the window result is, so option view models are uninitialized on both
        // accept and cancel.
        CRevProductOptionVMFactory.uninitializeOptionVms();
    }
    #endregion

    #region methods

    /// <summary>
    /// Calculates system flow using given values.
    /// </summary>
    /// <returns>System flow in [m3/h].</returns>
    /// <remarks>More information can be found from BelviLix HVAC help.</remarks>
    private float calculateSystemFlow(float power, float deltaT, float waterDensity, float waterSpecificHeatCapacity)
    {
        //Help: HVAC - Installing hydronic radiators and unit heaters
        if (0 == waterDensity)
        {
            // A zero density or heat capacity counts as not given and is replaced by the Module1
            // value before the calculation is delegated to Module1.bccb.
            waterDensity = (float)Module1.azjp();
        }
        if (0 == waterSpecificHeatCapacity)
        {
            waterSpecificHeatCapacity = (float)Module1.azjo();
        }
        float ret = (float)Module1.bccb(power, deltaT, waterDensity, waterSpecificHeatCapacity);
        return ret;
    }

    private ListCollectionView createSortCriterias()
    {
        List<SimpleItemVM> collection = new List<SimpleItemVM>();

        // Each entry pairs a localized caption (with fallback text) with a key string.
        // detachEventHandlers unsubscribes OnSortCurrentChanged from this view's CurrentChanged.
        collection.Add(new SimpleItemVM(CRevString.localStr(41102, "User code"), "usercode"));
        collection.Add(new SimpleItemVM(CRevString.localStr(41104, "Product code"), "productCode"));
        collection.Add(new SimpleItemVM(CRevString.localStr(41106, "Manufacturer"), "manufacturer"));

        ListCollectionView view = new ListCollectionView(collection);

        return view;
    }

    /// <summary>
    /// Gets current classification for current discipline.
    /// </summary>
    /// <returns>Current classification instance.</returns>
    private CRevProductClassification currentClassification()
    {
        // The classification is rebuilt on each call from activePartType, cast to partClassId, and
        // activeDeviceType, so it always reflects the current property values.
        CRevProductClassification ret = CRevProductClassification.create((partClassId)activePartType, activeDeviceType);
        return ret;
    }

    private void onCurrentProductChanging(object sender, CurrentChangingEventArgs e)
    {
        // Before the current item changes, the outgoing item's size selector loses its size and
        // dimension handlers, so it no longer calls back into this view model once another item is
        // current.
        if (null != productItems)
        {
            if (null != productItems.CurrentItem)
            {
                CRevProductItemVM item = (CRevProductItemVM)productItems.CurrentItem;
                if (null != item.sizeSelVm)
                {
                    item.sizeSelVm.SizeSelected -= onSizeSelectionChanged;
                    item.sizeSelVm.DimensionSelected -= onDimensionSelectionChanged;
                }
            }
        }
    }

    private void OnOptionsCalculated(object sender, EventArgs e)
    {
        // Options calculations are passed on as productUpdated, with this view model as sender.
        raise_productUpdated(this, EventArgs.Empty);
    }

    #region IFilterableVM

    /// <summary>
    /// Checks if given item is visible with current dataset source and current filter.
    /// </summary>
    /// <param name="item">Product item instance to check.</param>
    /// <returns>True if visible, false otherwise.</returns>
    private bool isItemVisible(object item)
    {
        // The cast assumes every item in the view is a CRevProductItemVM; any other item type
        // throws here.
        CRevProductItemVM productItem = (CRevProductItemVM)item;

        // Item must always have same role and dataset.
        if (productItem.Role != activePartType)
        {
            return false;
        }

        //hide all products that are in defined in installationParameters.xml (<allowedCategories>)
        if (null!= m_productManager.installationOptions)
        {
            if (null != m_productManager.installationOptions.allowedCategories)
            {
                if (m_productManager.installationOptions.allowedCategories.Count > 0)
                {
                    if (false == m_productManager.installationOptions.allowedCategories.Contains(productItem.model.classification.category))
                    {
                        return false;
                    }
                }
            }
        }

        // With "!F" only items whose device type is exactly "F" pass. With plain "F", items of
        // type "F" are rejected and all others pass. String.Equals is the static overload, so a
        // null device type just fails the match.
        if (!String.IsNullOrEmpty(excludeDeviceType))
        {
            //the prefix '!' means that we want to filter out all other except the product with the given device type
            if (excludeDeviceType.StartsWith("!"))
            {
                String devType = excludeDeviceType.Substring(1);
                if (false == String.Equals(devType, productItem.model.classification.deviceType))
                {
                    return false;
                }
            }
            //default
            else if (String.Equals(excludeDeviceType, productItem.model.classification.deviceType))
            {
                return false;
            }
        }

        // Check every user code property against current filter.
        String itemFilter = FilterCondition; 
        bool isItemVisible = false;
        // The text filter never removes an item from the view. It only sets IsVisible, and an
        // empty filter makes every remaining item visible.
        if (String.IsNullOrEmpty(itemFilter)) // show everything
        {
            isItemVisible = true;
        }
        else
        {
            isItemVisible = productItem.containsText(itemFilter);
        }

        ((SimpleItemVM)productItem).IsVisible = isItemVisible;

        // Reaching this point means the item passed the role, category and device-type checks, so
        // it stays in the view whatever its IsVisible value.
        return true;   
    }
    #endregion //IFilterableVM
    
    private void setStartingDiscipline(ViewDiscipline startDiscipline)
    {
        // Only one flag is set to true here and none are cleared. Any discipline other than
        // Mechanical, Plumbing or Electrical starts on ventilation.
        if (ViewDiscipline.Mechanical == startDiscipline)
        {
            ventilationActive = true;
        }
        else if (ViewDiscipline.Plumbing == startDiscipline)
        {
            pipingActive = true;
        }
        else if (ViewDiscipline.Electrical == startDiscipline)
        {
            electricalActive = true;
        }
        else
        {
            ventilationActive = true;
        }
    }

    private void setProductInfoAvailability()
    {
        CRevProductItemVM productVM = null;

        // The flag is reset first, so a null view or a view with no product items leaves it false.
        productInfoAvailable = false;
        if (null == productItems)
        {
            return;
        }

        foreach (object o in productItems)
        {
            productVM = o as CRevProductItemVM;
            if (null != productVM)
            {
                // Only the first product item the view enumerates decides availability; the loop
                // stops after it.
                productInfoAvailable = (null != productVM.infoProperties && productVM.infoProperties.Count > 0);
                break;
            }
        }

        return;
    }

    /// <summary>
    /// Handles UI interactions when value of waterDeviceActive property changes.
    /// </summary>
    private void onWaterDeviceActivated()
    {
        // Only activation matters; switching the toggle off changes nothing.
        if (false == waterDeviceActive)
            return;

        // SetPropertyValue is called directly rather than the fireHydrantActive setter, so
        // onFireHydrantActivated does not run in response.
        SetPropertyValue<bool>("fireHydrantActive", false);
        // m_currentPartType is reset before activePartType is assigned, because that setter runs
        // onActivePartTypeChanged right away.
        m_currentPartType = -1;

        // Water devices and fire hydrants share pcW_Device. "F" hides the items of device type "F"
        // here, while onFireHydrantActivated uses "!F" to show only them.
        excludeDeviceType = "F";
        activePartType = (int)partClassId.pcW_Device;
    }

    /// <summary>
    /// Handles UI interactions when value of fireHydrantActive property changes.
    /// </summary>
    private void onFireHydrantActivated()
    {
        if (false == fireHydrantActive)
            return;

        // The direct SetPropertyValue call avoids running onWaterDeviceActivated, which would
        // reset the filter back to "F".
        SetPropertyValue<bool>("waterDeviceActive", false);
        m_currentPartType = -1;

        excludeDeviceType = "!F";
        activePartType = (int)partClassId.pcW_Device;
    }
    #endregion //methods

    #region commands
    private bool canProductSourceCmdExecute(Object param)
    {
        // Any non-null parameter enables the command; its value is not checked.
        if(param==null)
        {
            return false;
        }

        return true;
    }

    private void datasetPropertiesNewCmdExecute(Object param)
    {
        CRevProductListAction newAction = null;

        // The request always asks for a new product of the active part type and never starts from
        // the current item.
        newAction = new CRevProductListAction();
        newAction.createNew = true;

        newAction.partType = activePartType;
        newAction.useActiveItem = false;        

        //for example for Fire hydrant we don't want to use the active item if the user creates a new product
        //for waterDevice discipline the excludeDeviceType = '!F', fireHydrant = 'F'
        if (!String.IsNullOrEmpty(excludeDeviceType) && excludeDeviceType.StartsWith("!"))
        {
            String devType = excludeDeviceType.Substring(1);
            newAction.deviceType = devType;            
        }
        
        onDatasetPropertyRequest(newAction);
        
    }

    private void datasetPropertiesOnDoubleCmdExecute(Object param)
    {
        CRevProductItemVM item = null;

        if (null != param)
        {
            // A double-click is forwarded to the item's own dataset properties command with the
            // same parameter. A non-null parameter of another type throws on the cast.
            item = (CRevProductItemVM)param;
            item.datasetPropertiesCmd.Execute(param);            
        }
    }

    private bool canDatasetPropertiesOnDoubleCmdExecute(Object param)
    {
        // The view model must be in use, and the parameter must be a product item whose own
        // command can run; anything else disables the double-click.
        if (false == InUse)
        {
            return false;
        }

        if (null != param)
        {
            CRevProductItemVM itemVM = param as CRevProductItemVM;
            if (null != itemVM)
            {
                return itemVM.datasetPropertiesCmd.CanExecute(param);
            }
        }

        return false;
    }

    private void okCmdExecute(Object param)
    {
    }

    private bool canOkCmdExecute(Object param)
    {   
        // OK needs a current item. An item whose "dummyproduct" property equals Boolean.TrueString
        // exactly is rejected; otherwise the item's model must have an active size variant.
        if (null != productItems)
        {
            if (null != productItems.CurrentItem)
            {
                CRevProductItemVM item = (CRevProductItemVM)productItems.CurrentItem;
                // The model is cast both to IRevPropertyObject and to IRevProductFamily, so each
                // item model must implement both interfaces.
                IRevPropertyObject itemPropObj = (IRevPropertyObject)item.model;
                if (itemPropObj.dataProperties.hasProperty("dummyproduct") &&
                    itemPropObj.dataProperties.propertyValue("dummyproduct").Equals(Boolean.TrueString))
                {
                    return false;
                }
                IRevProductFamily family = (IRevProductFamily)item.model;
                return (null != family.sizeData.activeVariant);
            }
        }

        return false;
    }
    
    private bool canRadSpaceParamCmdExecute(Object param)
    {
        if (false == InUse)
        {
            return false;
        }
        // This needs no current item, only the active part class. A part class with no options
        // type gives null and disables the command.
        ProductOptions? option = CRevProductItemVM.optionsTypeByPartClass((partClassId)activePartType);
        return ProductOptions.Fan == option || ProductOptions.DampConlyAirVentUnit == option;
    }

    private bool canRadSelectionCmdExecute(Object param)
    {
        if (false == InUse)
        {
            return false;
        }
        if (null != productItems)
        {
            if (null != productItems.CurrentItem)
            {
                // Unlike canRadSpaceParamCmdExecute, this also needs a current item with an active
                // size variant, and only the Fan options type passes.
                CRevProductItemVM item = (CRevProductItemVM)productItems.CurrentItem;
                IRevProductFamily family = (IRevProductFamily)item.model;
                if (null == family.sizeData.activeVariant)
                {
                    return false;
                }
                ProductOptions? option = CRevProductItemVM.optionsTypeByPartClass((partClassId)activePartType);
                return ProductOptions.Fan == option;
            }
        }

        return false;
    }

    private bool canInstallToSpaceCmdExecute(Object param)
    {
        // Only ventilation devices and components can be installed to a space; for them the OK
        // rules apply unchanged.
        if (activePartType == (int)partClassId.pcV_Device || 
            activePartType == (int)partClassId.pcV_Component)
        {
            return canOkCmdExecute(param);
        }
        return false;
    }

    #endregion
#region IVMBase
    protected virtual void Dispose(bool disposing)
    {
        // Handlers are only detached on an explicit Dispose call; a call with disposing false does
        // nothing.
        if (false == disposing)
        {
            return;
        }

        detachEventHandlers();
    }

    private void detachEventHandlers()
    {
        sortCriterias.CurrentChanged -= OnSortCurrentChanged;
        // Calculated is subscribed through the type name, so it is a static event. Without this
        // line the static subscription would keep this view model reachable after the window is
        // gone.
        CRevProductOptionsVM.Calculated -= OnOptionsCalculated;
        if (null != productItems)
        {
            productItems.CurrentChanging -= onCurrentProductChanging;
            productItems.CurrentChanged -= onCurrentProductChanged;
        }
    }

    /// <summary>
    /// Sealed, so subclasses take part in disposal only by overriding Dispose(bool); finalization
    /// is suppressed after the handlers are removed.
    /// </summary>
    public sealed override void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
#endregion //IVMBase

#region Event


    #region productSelected
    public event EventHandler productSelected;
    protected void raise_productSelected(object value0, System.EventArgs value1)
    { 
        // The delegate is copied to a local first, so an unsubscribe between the null check and
        // the call cannot leave a null to invoke.
        EventHandler temp = productSelected; 
        if((object)temp != null) 
            temp(value0, value1); 
    }     
    #endregion 

    

    #region productUpdated
    public event EventHandler productUpdated;
    protected void raise_productUpdated(object value0, System.EventArgs value1)
    { 
        EventHandler temp = productUpdated; 
        if((object)temp != null) 
            temp(value0, value1); 
    }     
    #endregion    

#endregion    
#region inpc
     public Dictionary<int, bool> partTypeEnableStatus
    {
        // Every bound property below is stored in the base class property bag under its string
        // name, so the getter and setter must use the same string.
        get { return PropertyValue<Dictionary<int, bool>>("partTypeEnableStatus"); }
        set { SetPropertyValue<Dictionary<int, bool>>("partTypeEnableStatus", value); }
    }

     public virtual System.Windows.Data.ListCollectionView productItems
    {
        get { return PropertyValue<ListCollectionView>("productItems"); }
        set { SetPropertyValue<ListCollectionView>("productItems", value); }
    }

     public virtual System.Windows.Data.ListCollectionView sortCriterias
    {
        get { return PropertyValue<ListCollectionView>("sortCriterias");  }
        set { SetPropertyValue<ListCollectionView>("sortCriterias", value); }
    }

     [RestorableProperty]
     public virtual CRevDisciplineInfoVM disciplineInfo
     {
         get { return PropertyValue<CRevDisciplineInfoVM>("disciplineInfo"); }
         set { SetPropertyValue<CRevDisciplineInfoVM>("disciplineInfo", value); }
     }

     public virtual System.Collections.Generic.List<String> productSources
     {
         get { return PropertyValue<System.Collections.Generic.List<String>>("productSources"); }
         set { SetPropertyValue<System.Collections.Generic.List<String>>("productSources", value); }
     }

     public virtual int activePartType
    {
        get { return PropertyValue<int>("activePartType"); }
        set 
        { 
            // The new value is stored before onActivePartTypeChanged runs, so the handler sees it.
            // The handler runs on every assignment, even when the value is unchanged.
            SetPropertyValue<int>("activePartType", value);
            onActivePartTypeChanged();
        }
    }

     public virtual string activeDeviceType
     {
         get 
         {
             String retValue = PropertyValue<string>("activeDeviceType");
             return retValue;
         }
         set { SetPropertyValue<string>("activeDeviceType", value); }
     }

     public virtual String excludeDeviceType
     {
         get { return PropertyValue<string>("excludeDeviceType"); }
         set { SetPropertyValue<string>("excludeDeviceType", value);  }
     }

     [RestorableProperty]
     public virtual String activeSource
     {
         get { return PropertyValue<String>("activeSource");  }
         set
         {
             // onSourceChanged runs after the new source is stored and on every assignment.
             SetPropertyValue<String>("activeSource", value);
             onSourceChanged();
         }
     }
     public virtual CRevProductOptionsVM productOptions
     {
         get { return PropertyValue<CRevProductOptionsVM>("productOptions"); }
         set 
         { 
             // onOptionsSet runs after the new options object is stored, including when it is
             // null.
             SetPropertyValue<CRevProductOptionsVM>("productOptions", value);
             onOptionsSet();
         }
     }

     //For Filter
     public virtual string FilterCondition    
    {
        get {  return PropertyValue<string>("FilterCondition");}
        // Each assignment re-runs the filter, so isItemVisible recomputes IsVisible for the text
        // just set.
        set { SetPropertyValue<string>("FilterCondition", value); refreshFilter();}
    }   

     public virtual Boolean showExternalDialog
     {
         get { return PropertyValue<Boolean>("showExternalDialog"); }
         set { SetPropertyValue<Boolean>("showExternalDialog", value); }
     }

     public virtual Boolean productInfoAvailable
     {
        get { return PropertyValue<Boolean>("productInfoAvailable"); }
        set { SetPropertyValue<Boolean>("productInfoAvailable", value); }
     }

     public virtual int externalDialogResult
     {
         get
         {
             return PropertyValue<int>("externalDialogResult");
         }
         set
         {
             SetPropertyValue<int>("externalDialogResult", value);
         }
     }

     public virtual CRevProductAction externalDialogAction
     {
         get
         {
             return PropertyValue<CRevProductAction>("externalDialogAction");
         }
         set
         {
             SetPropertyValue<CRevProductAction>("externalDialogAction", value);
         }
     }

     public virtual Boolean ventilationActive
     {
         get { return PropertyValue<Boolean>("ventilationActive"); }
         set { SetPropertyValue<Boolean>("ventilationActive", value); }
     }

     public virtual Boolean pipingActive
     {
         get { return PropertyValue<Boolean>("pipingActive"); }
         set { SetPropertyValue<Boolean>("pipingActive", value); }
     }
    
     public virtual Boolean electricalActive
     {
         get { return PropertyValue<Boolean>("electricalActive"); }
         set { SetPropertyValue<Boolean>("electricalActive", value); }
     }

     public virtual Boolean ventilationVisible
     {
         get { return PropertyValue<Boolean>("ventilationVisible"); }
         set { SetPropertyValue<Boolean>("ventilationVisible", value); }
     }

     public virtual Boolean pipingVisible
     {
         get { return PropertyValue<Boolean>("pipingVisible"); }
         set { SetPropertyValue<Boolean>("pipingVisible", value); }
     }

     public virtual Boolean electricalVisible
     {
         get { return PropertyValue<Boolean>("electricalVisible"); }
         set { SetPropertyValue<Boolean>("electricalVisible", value); }
     }

     public virtual Boolean waterDeviceActive
     {
         get { return PropertyValue<Boolean>("waterDeviceActive"); }
         set 
         { 
             // Storing the value first lets onWaterDeviceActivated read the new state through the
             // getter.
             SetPropertyValue<Boolean>("waterDeviceActive", value);
             onWaterDeviceActivated();
         }
     }

     public virtual Boolean fireHydrantActive
     {
         get { return PropertyValue<Boolean>("fireHydrantActive"); }
         set
         {
             // Storing the value first lets onFireHydrantActivated read the new state through the
             // getter.
             SetPropertyValue<Boolean>("fireHydrantActive", value);
             onFireHydrantActivated();
         }
     }

#endregion

#region commands

    private RelayCommand _activeSourceCmd;
    /// <summary>
    /// The command is exposed as productSourceCmd but backed by _activeSourceCmd.
    /// </summary>
    public RelayCommand productSourceCmd
    {
        get { return _activeSourceCmd; }
        set { _activeSourceCmd = value; }
    }

    private RelayCommand _datasetPropertiesNewCmd;
    public RelayCommand datasetPropertiesNewCmd
    {
        get { return _datasetPropertiesNewCmd; }
        set { _datasetPropertiesNewCmd = value; }
    }

    private RelayCommand _datasetPropertiesOnDoubleCmd;
    public RelayCommand datasetPropertiesOnDoubleCmd
    {
        get { return _datasetPropertiesOnDoubleCmd; }
        set { _datasetPropertiesOnDoubleCmd = value; }
    }    
    
    private RelayCommand _okCmd;
    public RelayCommand okCmd
    {
        get { return _okCmd; }
        set { _okCmd = value; }
    }

    private RelayCommand _radSpaceParamCmd;
    public RelayCommand radSpaceParamCmd
    {
        get { return _radSpaceParamCmd; }
        set { _radSpaceParamCmd = value; }
    }

    private RelayCommand _radSelectionCmd;
    public RelayCommand radSelectionCmd
    {
        get { return _radSelectionCmd; }
        set { _radSelectionCmd = value; }
    }

    private RelayCommand _installToSpaceCmd;
    public RelayCommand installToSpaceCmd
    {
        get { return _installToSpaceCmd; }
        set { _installToSpaceCmd = value; }
    }
#endregion

#region non public fields
    private CRevProductManager m_productManager;
    /// <summary>
    /// This field and m_gotPartClasses are readonly, so only a constructor can assign them.
    /// </summary>
    private readonly Dictionary<String, List<CRevProductItemVM>> m_sourceItems;
    private readonly HashSet<String> m_gotPartClasses; // part classes that are cached in source items
    private IRevProduct m_predefinedSelection;
    /// <summary>
    /// Both device toggles reset this to -1 before they change activePartType.
    /// </summary>
    private int m_currentPartType; 
#endregion

} //CRevSelectProductVM
} //Welvidor.BelviLix.ViewModels
