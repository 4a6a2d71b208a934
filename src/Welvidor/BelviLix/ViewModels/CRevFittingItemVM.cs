/*
 * Builds a picker item for one MEP element type. The first text is the type's WINDOW_TYPE_ID
 * parameter, and the second joins the type name with its type comments. It also sets a 60 by 60
 * preview image, the type id and up to four optional description strings.
 */
using System.Drawing;
using System;
using System.Reflection;

using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public class CRevFittingItemVM : CRevImageItemVM
  {
    public CRevFittingItemVM(MepElementType type)
    {
      string local;
      string local_2 = null;
      local = null;
      local_2 = String.Empty;
      // Both strings start empty, so a missing parameter leaves an empty text.
      CElementParameters.tryGetValue<string>(type.TypeElement, Autodesk.Revit.DB.BuiltInParameter.WINDOW_TYPE_ID, ref local_2);
      local = String.Empty;
      CElementParameters.tryGetValue<string>(type.TypeElement, Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, ref local);
      Text1 = local_2;
      // When the type has no comments this still yields the name followed by "- ".
      Text2 = type.TypeElement.Name + "- " + local;
      Size local_3 = new Size(60, 60);
      Image = type.TypeElement.GetPreviewImage(local_3);
      Id = ElemId.GetValue(type.TypeElement.Id);
      // Empty descriptions are stored as null, so an empty string and a missing value look the
      // same to bindings.
      if (!String.IsNullOrEmpty(type.ConnectionTypeDesc))
      {
        connectionTypeDesc = type.ConnectionTypeDesc;
      }
      else
      {
        connectionTypeDesc = null;
      }
      if (!String.IsNullOrEmpty(type.LengthDesc))
      {
        lengthDesc = type.LengthDesc;
      }
      else
      {
        lengthDesc = null;
      }
      if (!String.IsNullOrEmpty(type.ShapeDesc))
      {
        shapeDesc = type.ShapeDesc;
      }
      else
      {
        shapeDesc = null;
      }
      if (!String.IsNullOrEmpty(type.AlignmentDesc))
      {
        alignmentDesc = type.AlignmentDesc;
      }
      else
      {
        alignmentDesc = null;
      }
    }

    public virtual string connectionTypeDesc
    {
      get
      {
        string local = base.PropertyValue<string>("connectionTypeDesc");
        return local;
      }
      set
      {
        base.SetPropertyValue<string>("connectionTypeDesc", value);
      }
    }

    public virtual string lengthDesc
    {
      get
      {
        string local = base.PropertyValue<string>("lengthDesc");
        return local;
      }
      set
      {
        base.SetPropertyValue<string>("lengthDesc", value);
      }
    }

    public virtual string shapeDesc
    {
      get
      {
        string local = base.PropertyValue<string>("shapeDesc");
        return local;
      }
      set
      {
        base.SetPropertyValue<string>("shapeDesc", value);
      }
    }

    public virtual string alignmentDesc
    {
      get
      {
        string local = base.PropertyValue<string>("alignmentDesc");
        return local;
      }
      set
      {
        base.SetPropertyValue<string>("alignmentDesc", value);
      }
    }
  }
}
