/*
 * A two-text list item whose validation keeps both texts numeric. When either text changes, any
 * text that parses neither in the current culture nor in the invariant culture is replaced with a
 * default. Validation then reports no error for these two properties.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  internal class CRevSimpleItemSpecificHeatVM : SimpleItemVM
  {

    public CRevSimpleItemSpecificHeatVM(string text1, string text2)
    {
      this.Text1 = text1;
      this.Text2 = text2;
    }

    public override string OnValidate(string propertyName)
    {
      if (propertyName == "Text1" || propertyName == "Text2")
      {
        double Kvalue = 0.0;
        // Each text is parsed with the current culture first and with the invariant culture as a
        // fallback. Text that fails both, such as "abc", becomes "0" for Text1 and "3" for Text2.
        if (!double.TryParse(Text1, out Kvalue))
        {
          if (!double.TryParse(Text1, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out Kvalue))
          {
            Text1 = "0";
          }
        }
        double Ivalue = 0.0;
        if (!double.TryParse(Text2, out Ivalue))
        {
          if (!double.TryParse(Text2, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out Ivalue))
          {
            Text2 = "3";
          }
        }
        return string.Empty;
      }
      else
      {
        return base.OnValidate(propertyName);
      }
    }
  }
}
