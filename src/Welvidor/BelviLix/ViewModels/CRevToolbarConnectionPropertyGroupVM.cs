/*
 * Builds and maintains a toolbar property group for one product connection: a system item and its
 * system type, an optional paired system, and optional VAV, flow and pressure-drop items, all
 * collected into the group's item list. Minimum, normal and boost flow values are cross-checked
 * through validation delegates that chain forward, so checking the minimum also rechecks normal,
 * and checking normal also rechecks boost. The VAV checkbox drives the boost label and whether
 * minimum and normal flow are shown and enabled. For multi-element editing, one group can fill its
 * zero flow and pressure-drop values from another group.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.WPFAPI.ViewModels;



namespace Welvidor.BelviLix.ViewModels
{
  internal class CRevToolbarConnectionPropertyGroupVM : CRevToolbarPropertyGroupVM
  {
    /// <summary>
    /// Connection this group was built from; the constructor reads groups, systems and optional
    /// parameters from it.
    /// </summary>
    CRevProductConnection m_con                 = null;
    bool                  m_validationSelfChange  = false;

    // Protected constructor
    protected CRevToolbarConnectionPropertyGroupVM() { }

    // Public connection group constructor
    public CRevToolbarConnectionPropertyGroupVM( CRevProductConnection  con)
    {
      m_con  = con;
      // Each optional item below is added only when the connection supplies its parameter, so the
      // list's length and order vary per connection.
      m_items = new List<CRevToolbarSimplePropertyItemVM>();

      name    = con.groupName;
      // The system type item takes the system item so the two are linked; the type item is listed
      // before its system.
      system  = new CRevToolbarSystemItemVM( con.system, con.groupName, con.system.defaultSystemId);
      var st  = new CRevToolbarSystemTypeItemVM( con.groupName, system, con.system.defaultSystemTypeId);
      m_items.Add( st);
      m_items.Add( system);

      if (con.isPaired)
      {
        systemPair = new CRevToolbarSystemItemVM(con.systemPair, con.groupName, con.systemPair.defaultSystemId);
        var pst    = new CRevToolbarSystemTypeItemVM(con.groupName, systemPair, con.systemPair.defaultSystemTypeId);
        m_items.Add(pst);
        m_items.Add(systemPair);
      }

      // The checkbox reports its changes through vavDeviceChanged, which relabels the boost flow
      // and shows or hides minimum and normal flow.
      if ( con.isVavDevice != null)
      { 
        isVavDevice = new CRevToolbarSimplePropertyItemVM( con.document, con.isVavDevice);
        isVavDevice.groupName = con.groupName;
        isVavDevice.onValueChanged = vavDeviceChanged;
        m_items.Add( isVavDevice);
      }

      if ( con.minimumFlow != null)
      { 
        minimumFlow = new CRevToolbarSimplePropertyItemVM( con.document, con.minimumFlow);
        minimumFlow.groupName = con.groupName;
        // Validation failures from these delegates are written back into the items through
        // updateValidationStatus.
        minimumFlow.doubleValue.ValueValidation    = validateMinimumFlow;
        minimumFlow.doubleValue.InformFormatError  = true;
        m_items.Add( minimumFlow);
      }
      

      if ( con.normalFlow != null)
      { 
        normalFlow = new CRevToolbarSimplePropertyItemVM( con.document, con.normalFlow);
        normalFlow.groupName  = con.groupName;
        normalFlow.doubleValue.ValueValidation     = validateNormalFlow;
        normalFlow.doubleValue.InformFormatError   = true;
      m_items.Add( normalFlow);
      }



      if ( con.boostFlow != null)
      { 
        boostFlow = new CRevToolbarSimplePropertyItemVM( con.document, con.boostFlow);
        boostFlow.groupName = con.groupName;
        boostFlow.doubleValue.ValueValidation    = validateBoostFlow;
        boostFlow.doubleValue.InformFormatError  = true;
        m_items.Add( boostFlow);
      }

      // Called only after all three flow items exist, because vavDeviceChanged does nothing unless
      // the checkbox and all three flow items are present; this applies the initial checkbox
      // state.
      vavDeviceChanged( isVavDevice);

      if ( con.mappedPressureDrop != null)
      { 
        mappedPressureDrop = new CRevToolbarSimplePropertyItemVM( con.document, con.mappedPressureDrop);
        mappedPressureDrop.groupName = con.groupName;
        m_items.Add( mappedPressureDrop);
      }

      GC.KeepAlive( this);
    }


    // Connection groups
    public override bool      isConnectionGroup        { get { return true; } }
    /// <summary>
    /// Each property is held in the base class's named value store, so the string key must stay
    /// identical to the property name.
    /// </summary>
    public virtual CRevToolbarSimplePropertyItemVM  systemType                      { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "systemType"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "systemType", value); } }
    public virtual CRevToolbarSystemItemVM   system                          { get { return PropertyValue<CRevToolbarSystemItemVM>( "system"); } set { SetPropertyValue<CRevToolbarSystemItemVM>( "system", value); } }
    public virtual CRevToolbarSystemItemVM   systemPair                      { get { return PropertyValue<CRevToolbarSystemItemVM>( "systemPair"); } set { SetPropertyValue<CRevToolbarSystemItemVM>( "systemPair", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  flow                            { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "flow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "flow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  isVavDevice                     { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "isVavDevice"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "isVavDevice", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  minimumFlow                     { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "minimumFlow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "minimumFlow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  normalFlow                  { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "normalFlow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "normalFlow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  boostFlow                           { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "boostFlow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "boostFlow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  hotFlow                         { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "hotFlow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "hotFlow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  coldFlow                        { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "coldFlow"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "coldFlow", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  mappedPressureDrop        { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "mappedPressureDrop"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "mappedPressureDrop", value); } }
    public virtual CRevToolbarSimplePropertyItemVM  dTByDevice                          { get { return PropertyValue<CRevToolbarSimplePropertyItemVM>( "dTByDevice"); } set { SetPropertyValue<CRevToolbarSimplePropertyItemVM>( "dTByDevice", value); } }


    /// <summary>
    /// Attempts to update blank connection (for flow) values when doing multi-element edit.
    /// </summary>
    /// <param name="group2"></param>
    public virtual void mergeProperties( CRevToolbarConnectionPropertyGroupVM group2)
    {
      // A value counts as blank only when it is exactly 0.0, so a non-zero value is never
      // overwritten; for example 0.0 here and 120 in group2 gives 120, while 80 here stays 80.
      if ( flow != null)
      { 
        if ( group2.flow != null)
          if ( flow.doubleValue.Value == 0.0)
            flow.copyValues( group2.flow);
  
      }

      // Pressure drop follows the same rule as flow, and the merge runs only when both groups have
      // the item.
      if ( mappedPressureDrop != null)
      { 
        if ( group2.mappedPressureDrop != null)
          if ( mappedPressureDrop.doubleValue.Value == 0.0)
            mappedPressureDrop.copyValues( group2.mappedPressureDrop);
      }

      GC.KeepAlive( this);
    }

    /// <summary>
    /// Updates boost flow name. boost flow depends on VAV device value.
    /// </summary>
    /// <param name="vm"> VAV device checkbox property item </param>
    public virtual void vavDeviceChanged( CRevToolbarSimplePropertyItemVM vm)
    { 
      // Any missing item turns the call into a no-op, which also covers a connection without a VAV
      // parameter.
      if ( vm == null || boostFlow == null || normalFlow == null || minimumFlow == null)
        return;

      if ( vm.booleanValue)
        boostFlow.name = CRevString.localStr( 62835, "Boost flow");
      else
        boostFlow.name = CRevString.localStr( 63314, "Flow");

      // With VAV off, minimum and normal flow are hidden and disabled, and the boost item is
      // relabelled as plain flow.
      minimumFlow.IsEnabled = vm.booleanValue;
      normalFlow.IsEnabled = vm.booleanValue;

      minimumFlow.IsVisible = vm.booleanValue;
      normalFlow.IsVisible = vm.booleanValue;

      // Revalidation runs in both directions because the VAV-only checks depend on the checkbox;
      // minimum validation cascades to normal and then to boost.
      minimumFlow.doubleValue.ForceValidation();
      normalFlow.doubleValue.ForceValidation();

      GC.KeepAlive( this);
    }


    /// <summary>
    /// Validates minimum flow value.
    /// </summary>
    /// <param name="val"> 
    /// Value to be validated. 
    /// Not used here but delegates require the same signature.
    /// Validation is handled separately for minimum, normal and boost flows.
    /// </param >
    /// <param name="err">
    /// Returns validation error message.
    /// </param>
    /// <returns></returns>
    public virtual bool validateMinimumFlow( double val, ref string err)
    { 
      if ( minimumFlow != null)
      { 
        // A non-empty incoming error (for example from a format error) is shown on the item and
        // ends validation at once, without cascading to normal flow.
        if ( !string.IsNullOrEmpty( err))
        { 
          minimumFlow.updateValidationStatus( err);
          GC.KeepAlive( this);
          return false;
        }

        double minVal = minimumFlow.doubleValue.Value;

        // The non-negative rule applies only for VAV devices; with VAV off a negative minimum
        // passes.
        if ( isVavDevice.booleanValue && minVal < 0.0)
          err = CRevString.localStr( 63484, "Value should be zero or greater than zero");
        

        minimumFlow.updateValidationStatus( err);
      }

      // Rechecks normal flow, since its rule compares against the minimum just validated; this in
      // turn rechecks boost.
      normalFlow.doubleValue.ForceValidation();
      
      // The result depends only on the final error text, whether it was set here or passed in.
      bool res = string.IsNullOrEmpty( err);
      GC.KeepAlive( this);
      return res;
    }

    public virtual bool validateNormalFlow( double val, ref string err)
    {
      if ( minimumFlow != null)
      { 
        if ( normalFlow != null)
        { 
          // An incoming error is shown on both the minimum and the normal item, and boost is not
          // revalidated in that case.
          if ( !string.IsNullOrEmpty( err))
          { 
            minimumFlow.updateValidationStatus( err);
            normalFlow.updateValidationStatus( err);
            GC.KeepAlive( this);
            return false;
          }

          double minVal = minimumFlow.doubleValue.Value;
          double m = normalFlow.doubleValue.Value;

          // VAV only: a negative value is reported first; otherwise normal must be at least the
          // minimum, and equal values pass (minimum 50, normal 50 is valid; normal 40 fails).
          if ( isVavDevice.booleanValue && m < 0.0)
            err = CRevString.localStr( 63484, "Value should be zero or greater than zero");
          else 
          if ( isVavDevice.booleanValue && m < minVal)
            err = CRevString.localStr( 62830, "Normal flow must be bigger than minimum flow.");

          normalFlow.updateValidationStatus( err);
        }
      } 

      // Boost is compared against normal flow, so it must be rechecked after normal changes.
      boostFlow.doubleValue.ForceValidation();
      
      bool res = string.IsNullOrEmpty( err);
      GC.KeepAlive( this);
      return res;
    }


    public virtual bool validateBoostFlow( double val, ref string err)
    {
      if ( normalFlow != null)
      { 
        if ( boostFlow != null)
        { 
          // An incoming error is shown on both the normal and the boost item; boost validation
          // ends the cascade and triggers no further checks.
          if ( !string.IsNullOrEmpty( err))
          { 
            normalFlow.updateValidationStatus( err);
            boostFlow.updateValidationStatus( err);
            GC.KeepAlive( this);
            return false;
          }

          double m  = normalFlow.doubleValue.Value;
          double b = boostFlow.doubleValue.Value;

          // Boost must never be negative, whatever the VAV state; only VAV devices also need boost
          // at least normal. For example, with VAV off, normal 100 and boost 30 pass.
          if ( b < 0.0)
            err = CRevString.localStr( 63484, "Value should be zero or greater than zero");
          else
          if ( isVavDevice.booleanValue && b < m)
            err = CRevString.localStr( 62831, "Boost flow must be bigger than normal flow.");

          boostFlow.updateValidationStatus( err);
        }
      }

      bool res = string.IsNullOrEmpty( err);
      GC.KeepAlive( this);
      return res;
    }

  }
}
