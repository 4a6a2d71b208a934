/*
 * Maps each provision type to the fixed names of its default family, its single default type and
 * the template that family is built from. It also resolves the template's full path under the
 * install folder's Design subfolder. Two static collections persist across calls until their clear
 * methods run: a symbol cache keyed by the provision type's integer value, and a set of family ids
 * that this class only ever clears.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV
{
  internal static class CFamily
  {
    /// <summary>
    /// Holds at most one symbol per provision type, keyed by the enum value cast to int.
    /// </summary>
    private static Dictionary<int, FamilySymbol> sm_symbols = new Dictionary<int, FamilySymbol>();
    /// <summary>
    /// No code here adds to this set; clearFamUpdateCache empties it.
    /// </summary>
    private static HashSet<Int32> sm_famsUpdated = new HashSet<Int32>();

    internal static void clearSymbolCache()
    {
      sm_symbols.Clear();
    }

    /// <summary>
    /// Null means the type is not cached, since addSymbolToCache never stores a null symbol.
    /// </summary>
    internal static FamilySymbol findSymbolInCache(CProvisionType.PovType povType)
    {
      FamilySymbol symbol = null;
      if (!sm_symbols.TryGetValue((int)povType, out symbol))
      {
        return null;
      }
      else
      {
        return symbol;
      }
    }

    /// <summary>
    /// A null symbol is ignored, so an existing entry for the type is kept; removeSymbolFromCache
    /// is the way to drop it. A non-null symbol replaces any earlier entry.
    /// </summary>
    internal static void addSymbolToCache(CProvisionType.PovType povType, FamilySymbol symbol)
    {
      if (symbol == null)
      {
        return;
      }
      sm_symbols[(int)povType] = symbol;
    }

    internal static void removeSymbolFromCache(CProvisionType.PovType povType)
    {
      // Removing a type that is not cached has no effect.
      sm_symbols.Remove((int)povType);
    }

    /// <summary>
    /// Returns null for any type not listed, so callers can detect unsupported types.
    /// </summary>
    internal static string getDefaultFamilyName(CProvisionType.PovType povType)
    {
      if (povType == CProvisionType.PovType.ROUND_HORIZONTAL)
      {
        return "MC Void Provision Round Horizontal";
      }
      else if (povType == CProvisionType.PovType.RECT_HORIZONTAL)
      {
        return "MC Void Provision Rectangular Horizontal";
      }
      else if (povType == CProvisionType.PovType.ROUND_VERTICAL)
      {
        return "MC Void Provision Round Vertical";
      }
      else if (povType == CProvisionType.PovType.RECT_VERTICAL)
      {
        return "MC Void Provision Rectangular Vertical";
      }
      else if (povType == CProvisionType.PovType.ROUND_HORIZONTAL_RECESS)
      {
        return "MC Void Provision Round Horizontal Recess";
      }
      else if (povType == CProvisionType.PovType.RECT_HORIZONTAL_RECESS)
      {
        return "MC Void Provision Rectangular Horizontal Recess";
      }
      else if (povType == CProvisionType.PovType.ROUND_VERTICAL_RECESS)
      {
        return "MC Void Provision Round Vertical Recess";
      }
      else if (povType == CProvisionType.PovType.RECT_VERTICAL_RECESS)
      {
        return "MC Void Provision Rectangular Vertical Recess";
      }
      return null;
    }

    internal static string getDefaultFamilySymbolName(CProvisionType.PovType povType)
    {
      // Just one default symbol (type) per family.
      if (povType == CProvisionType.PovType.ROUND_HORIZONTAL)
      {
        return "Round Horizontal";
      }
      else if (povType == CProvisionType.PovType.RECT_HORIZONTAL)
      {
        return "Rectangular Horizontal";
      }
      else if (povType == CProvisionType.PovType.ROUND_VERTICAL)
      {
        return "Round Vertical";
      }
      else if (povType == CProvisionType.PovType.RECT_VERTICAL)
      {
        return "Rectangular Vertical";
      }
      else if (povType == CProvisionType.PovType.ROUND_HORIZONTAL_RECESS)
      {
        return "Round Horizontal Recess";
      }
      else if (povType == CProvisionType.PovType.RECT_HORIZONTAL_RECESS)
      {
        return "Rectangular Horizontal Recess";
      }
      else if (povType == CProvisionType.PovType.ROUND_VERTICAL_RECESS)
      {
        return "Round Vertical Recess";
      }
      else if (povType == CProvisionType.PovType.RECT_VERTICAL_RECESS)
      {
        return "Rectangular Vertical Recess";
      }
      return null;
    }

    /// <summary>
    /// Recess and non-recess variants of the same shape and orientation share one template, so the
    /// eight provision types map to four templates.
    /// </summary>
    internal static string getFamilyTemplateName(CProvisionType.PovType povType)
    {
      if (povType == CProvisionType.PovType.ROUND_HORIZONTAL || povType == CProvisionType.PovType.ROUND_HORIZONTAL_RECESS)
      {
        return "MC Void Provision Round Horizontal Template";
      }
      else if (povType == CProvisionType.PovType.RECT_HORIZONTAL || povType == CProvisionType.PovType.RECT_HORIZONTAL_RECESS)
      {
        return "MC Void Provision Rectangular Horizontal Template";
      }
      else if (povType == CProvisionType.PovType.ROUND_VERTICAL || povType == CProvisionType.PovType.ROUND_VERTICAL_RECESS)
      {
        return "MC Void Provision Round Vertical Template";
      }
      else if (povType == CProvisionType.PovType.RECT_VERTICAL || povType == CProvisionType.PovType.RECT_VERTICAL_RECESS)
      {
        return "MC Void Provision Rectangular Vertical Template";
      }
      return null;
    }

    /// <summary>
    /// For example, ROUND_VERTICAL gives "&lt;install folder&gt;\Design\MC Void Provision Round
    /// Vertical Template.rfa". Returns null when the type has no template.
    /// </summary>
    internal static string getFamilyTemplateFileName(CProvisionType.PovType povType)
    {
      string returnValue = null;
      string filename;
      string templateFile;

      returnValue = getFamilyTemplateName(povType);
      if (String.IsNullOrEmpty(returnValue))
      {
        return null;
      }

      filename = returnValue + ".rfa";
      templateFile = System.IO.Path.Combine(CUtils.belviLixInstallFolder, "Design", filename);
      return templateFile;
    }

    /// <summary>
    /// Name of the family parameter that holds the 2D symbol for each view pair; null for any other
    /// symbol type.
    /// </summary>
    internal static string get2DSymbolParameterName(CPovFamily.SymbolType symbolType)
    {
      if (symbolType == CPovFamily.SymbolType.TOP_BOTTOM)
      {
        return "Family_Top_Bottom_Symbol";
      }
      else if (symbolType == CPovFamily.SymbolType.FRONT_BACK)
      {
        return "Family_Front_Back_Symbol";
      }
      else if (symbolType == CPovFamily.SymbolType.LEFT_RIGHT)
      {
        return "Family_Left_Right_Symbol";
      }
      else
      {
        return null;
      }
    }

    internal static void clearFamUpdateCache()
    {
      sm_famsUpdated.Clear();
    }
  }  // class CFamily
}  // namespace Welvidor.BelviLix.POV
