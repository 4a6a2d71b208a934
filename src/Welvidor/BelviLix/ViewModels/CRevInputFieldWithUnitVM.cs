/*
 * An input field for a double whose Value stays in an internal unit while the text shown and typed
 * uses the display unit of a Revit Units object. One stateful CRevUnitValueConverter does the
 * conversions: setting its internalValue and reading uiValue goes one way, and the reverse goes
 * the other. ConvertToString, ConvertFromString and the uiValue property all work this way.
 * Constructors taking min and max also install a range validation rule, and every constructor ends
 * with init.
 */
using System.Windows;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// input field to handle value given in u
  /// </summary>
  public class CRevInputFieldWithUnitVM : InputFieldVM<double>
  {
    /// <summary>
    /// The converter keeps the last value set on it, so every use sets one side before reading the
    /// other.
    /// </summary>
    protected CRevUnitValueConverter m_unitConverter;

    public double uiValue
    {
      get
      {
        // Loads the current Value so the converter returns it in display units.
        m_unitConverter.internalValue = Value;
        return m_unitConverter.uiValue;
      }
      set
      {
        m_unitConverter.uiValue = value;
        // Assigns through the Value setter, so the base field's handling of Value changes applies.
        Value = m_unitConverter.internalValue;
      }
    }
    
    private bool m_useOnlySupportedUnits;
    public bool useOnlySupportedUnits
    {
      get
      {
        return m_useOnlySupportedUnits;
      }
      set
      {
        m_useOnlySupportedUnits = value;
        // Passes the flag to the converter when one exists; init sets it to true for every
        // instance.
        if (m_unitConverter != null)
        {
          m_unitConverter.useOnlySupportedUnit = value;
        }
      }
    }

    Autodesk.Revit.DB.Units m_units;

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units,
        Autodesk.Revit.DB.ForgeTypeId spec, double min, double max)
        : base(inputFormatError) 
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, 0.0, units, min, max);
      ValidationRule = new CRevUnitValueValidationRule(min, max, units, spec);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units,
      ValidationDelegate valDelegate, Autodesk.Revit.DB.ForgeTypeId spec, double min, double max) : base(inputFormatError, valDelegate)
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, 0.0, units, min, max);
      ValidationRule = new CRevUnitValueValidationRule(min, max, units, spec);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, 
      ValidationDelegate valDelegate, Autodesk.Revit.DB.ForgeTypeId spec) : base( inputFormatError, valDelegate )
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, 0.0, units);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, Autodesk.Revit.DB.ForgeTypeId spec) : base(inputFormatError)
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, 0.0, units);
      init();
    }

    /// <summary>
    /// Overloads with internalUnit fix the unit of Value explicitly. The coil model uses them with
    /// null units and, for example, Watts for power.
    /// </summary>
    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internalUnit, double min, double max) : base( inputFormatError )
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, internalUnit, 0.0, units, min, max);
      ValidationRule = new CRevUnitValueValidationRule(min, max, units, spec);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, ValidationDelegate valDelegate, Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internalUnit, double min, double max) : base( inputFormatError, valDelegate )
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, internalUnit, 0.0, units, min, max);
      ValidationRule = new CRevUnitValueValidationRule(min, max, units, spec);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, ValidationDelegate valDelegate, Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internalUnit) : base( inputFormatError, valDelegate )
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, internalUnit, 0.0, units);
      init();
    }

    public CRevInputFieldWithUnitVM(string inputFormatError, Autodesk.Revit.DB.Units units, Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internalUnit) : base(inputFormatError)
    {
      m_units = units;
      m_unitConverter = new CRevUnitValueConverter(spec, internalUnit, 0.0, units);
      init();
    }

    public override object Clone() 
    {
      CRevInputFieldWithUnitVM clone = null;
      // The clone keeps units, validation delegate, spec and internal unit, but this constructor
      // sets no min/max ValidationRule.
      clone = new CRevInputFieldWithUnitVM( FormatErrorMessage.Clone().ToString(), m_units,
          ValueValidation, m_unitConverter.specTypeId, m_unitConverter.internalUnit );
      // Value is set through SetPropertyValue by name, after which UpdateValueString rebuilds the
      // clone's text.
      clone.SetPropertyValue<double>("Value", Value);
      if (StringRepresentationFormat != null) 
      {
        clone.StringRepresentationFormat = StringRepresentationFormat.Clone().ToString();
      }
      clone.UpdateValueString();
      return clone;
    }

    public void refreshUnits()
    {
      // Swaps in the converter's updated Units. init then refreshes the unit label, and the text
      // is re-rendered while the internal Value stays the same.
      m_units = (Autodesk.Revit.DB.Units)m_unitConverter.updateUnits(null);
      init();
      UpdateValueString();
    }

    /// <summary>
    /// convert given into string represenatio with format string
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    protected override string ConvertToString(double val)
    {
      if (m_unitConverter != null)
      {
        m_unitConverter.internalValue = val;
        return m_unitConverter.uiValueStr;
      }
      return base.ConvertToString(val);
    }
    
    protected override double ConvertFromString(string valStr)
    {
      // The base parses the number, which is taken as display units and converted back. If the
      // display unit were kW and the internal unit Watts, "2" would store 2000.
      double d = base.ConvertFromString(valStr);
      if (m_unitConverter != null)
      {
        m_unitConverter.uiValue = d;
        return m_unitConverter.internalValue;
      }
      return d;
    }

    private void init()
    {
      StringRepresentationFormat = string.Empty;
      // The label shows the converter's unit symbol, so it changes whenever init runs again after
      // a unit change.
      LabelString = m_unitConverter.unitSymbolLabel;
      useOnlySupportedUnits = true;
    }
  }
}
