/*
 * View model for a single numeric property editor. It holds a double value, a caption, a unit and
 * a read-only flag in the base property store. It implements IConvertible by converting editValue,
 * so the object can be passed to code that converts an IConvertible to another type. Every
 * conversion ignores the format provider it is given.
 */
using System;
using System.Reflection;
using System.Windows.Controls;

using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMemberAttribute("Item")]
  public class CRevPropertyEditVM: VMBase, IConvertible
  {
    /// <summary>
    /// A new editor starts at 0 and is editable.
    /// </summary>
    public CRevPropertyEditVM(string caption, string unit)
    {
      editValue = 0;
      this.caption = caption;
      this.unit = unit;
      isReadOnly = false;
    }

    public double editValue {
      get { double result = PropertyValue<double>("editValue"); return result; }
      set { SetPropertyValue<double>("editValue", value); }
    }
    public string caption {
      get { string result = PropertyValue<string>("caption"); return result; }
      set { SetPropertyValue<string>("caption", value); }
    }
    public string unit {
      get { string result = PropertyValue<string>("unit"); return result; }
      set { SetPropertyValue<string>("unit", value); }
    }
    public bool isReadOnly {
      get { bool result = PropertyValue<bool>("isReadOnly"); return result; }
      set { SetPropertyValue<bool>("isReadOnly", value); }
    }

    public virtual TypeCode GetTypeCode()
    {
      // Reports TypeCode.Object rather than Double, even though every conversion starts from a
      // double.
      TypeCode retValue = TypeCode.Object;
      return retValue;
    }

    public virtual bool ToBoolean(IFormatProvider provider)
    {
      int nonZero;
      // Any nonzero value converts to true, including NaN because NaN != 0 is true; 0 and -0 give
      // false.
      if (editValue != 0) { nonZero = 1; } else { nonZero = 0; }
      bool retValue = nonZero != 0;
      return retValue;
    }

    public virtual byte ToByte(IFormatProvider provider)
    {
      // System.Convert rounds to the nearest integer, with halves going to the even neighbour,
      // before the range check. So 2.5 gives 2, 3.5 gives 4, and a value outside 0..255 throws
      // OverflowException.
      byte retValue = System.Convert.ToByte(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual char ToChar(IFormatProvider provider)
    {
      char retValue = System.Convert.ToChar(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual DateTime ToDateTime(IFormatProvider provider)
    {
      DateTime retValue = System.Convert.ToDateTime(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual decimal ToDecimal(IFormatProvider provider)
    {
      decimal retValue = System.Convert.ToDecimal(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual double ToDouble(IFormatProvider provider)
    {
      // The only conversion that returns the stored value unchanged.
      double retValue = editValue;
      return retValue;
    }

    public virtual short ToInt16(IFormatProvider provider)
    {
      short retValue = System.Convert.ToInt16(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual int ToInt32(IFormatProvider provider)
    {
      // Uses the same rounding as ToByte; values beyond the int range throw OverflowException.
      int retValue = System.Convert.ToInt32(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual long ToInt64(IFormatProvider provider)
    {
      long retValue = System.Convert.ToInt64(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual sbyte ToSByte(IFormatProvider provider)
    {
      sbyte retValue = System.Convert.ToSByte(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual float ToSingle(IFormatProvider provider)
    {
      // Narrows to float, so precision beyond about seven significant digits is lost.
      float retValue = System.Convert.ToSingle(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual string ToString(IFormatProvider provider)
    {
      double currentValue = editValue;
      // Formatted with the current culture because the provider argument is not used, so 1.5 may
      // appear as "1,5".
      string retValue = currentValue.ToString();
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual object ToType(Type conversionType, IFormatProvider provider)
    {
      // Convert.ChangeType is called without the provider, so any culture-sensitive conversion
      // uses the current culture.
      object retValue = System.Convert.ChangeType(editValue, conversionType);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual ushort ToUInt16(IFormatProvider provider)
    {
      ushort retValue = System.Convert.ToUInt16(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual uint ToUInt32(IFormatProvider provider)
    {
      uint retValue = System.Convert.ToUInt32(editValue);
      GC.KeepAlive(this);
      return retValue;
    }

    public virtual ulong ToUInt64(IFormatProvider provider)
    {
      // Values that round to a negative number throw OverflowException; -0.4 rounds to 0 and
      // converts.
      ulong retValue = System.Convert.ToUInt64(editValue);
      GC.KeepAlive(this);
      return retValue;
    }
  }
}
