using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.ClashInterop
{
  public partial class GetObjectStatuses
  {
    /// <summary>Object status of each element read last, by element unique id.</summary>
    public Dictionary<string, string> ObjectStatuses { get; } = new Dictionary<string, string>();

    /// <summary>Reads the object status of every element of the document that has one.</summary>
    public void GetAllObjectStatus(Document doc)
    {
      ObjectStatuses.Clear();
      foreach (Element elem in new FilteredElementCollector(doc).WhereElementIsNotElementType())
        read(elem);
    }

    /// <summary>Reads the object status of the element with the unique id (name).</summary>
    public void GetObjectStatus(Document doc, string name)
    {
      Element elem = doc.GetElement(name);
      if (elem != null)
        read(elem);
    }

    private void read(Element elem)
    {
      string status = null;
      if (CElementParameters.tryGetValue(elem, CSharedParamId.OBJECT_STATUS, ref status) && !string.IsNullOrEmpty(status))
        ObjectStatuses[elem.UniqueId] = status;
      else
        ObjectStatuses.Remove(elem.UniqueId);
    }
  }
}
