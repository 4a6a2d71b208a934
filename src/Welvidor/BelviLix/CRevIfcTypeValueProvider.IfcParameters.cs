using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  public partial class CRevIfcTypeValueProvider
  {
    /// <summary>
    /// Builds the providers from the parameters the document's elements carry: the shared
    /// "IFC Export As"/"IFC Export Type" parameters first, the project parameters named
    /// IfcExportAs/IfcExportType as the secondary ones (as CRevIfcType.setIfcType writes them).
    /// </summary>
    private void init(Document doc)
    {
      IEnumerable<Element> elements = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements()
        .Concat(new FilteredElementCollector(doc).WhereElementIsElementType().ToElements());
      foreach (Element e in elements)
      {
        using (CElementParameters pars = new CElementParameters(e))
        {
          m_typeProvider = m_typeProvider ?? providerOf(pars.parameter(CSharedParamId.IfcExportAs));
          m_typeProvider_secondary = m_typeProvider_secondary ?? providerOf(pars.parameter("IfcExportAs"));
          m_subTypeProvider = m_subTypeProvider ?? providerOf(pars.parameter(CSharedParamId.IfcExportType));
          m_subTypeProvider_secondary = m_subTypeProvider_secondary ?? providerOf(pars.parameter("IfcExportType"));
        }
        if (m_typeProvider != null && m_typeProvider_secondary != null && m_subTypeProvider != null && m_subTypeProvider_secondary != null)
          break;
      }
      m_initDone = true;
    }

    private static ParameterValueProvider providerOf(CParameter parameter)
    {
      return parameter?.parameter == null ? null : new ParameterValueProvider(parameter.parameter.Id);
    }

    /// <summary>
    /// The element's IFC export class and type, each read from the instance or else from its type,
    /// the shared parameter before the project one; a value not set is empty.
    /// </summary>
    private CRevIfcType ifcType(Element e)
    {
      Element type = e.Document.GetElement(e.GetTypeId());
      string exportAs = read(e, type, m_typeProvider, m_typeProvider_secondary);
      string subType = read(e, type, m_subTypeProvider, m_subTypeProvider_secondary);
      return new CRevIfcType(exportAs, subType);
    }

    private static string read(Element e, Element type, ParameterValueProvider primary, ParameterValueProvider secondary)
    {
      foreach (ParameterValueProvider provider in new[] { primary, secondary })
      {
        if (provider == null)
          continue;
        foreach (Element source in new[] { e, type })
        {
          if (source != null && provider.IsStringValueSupported(source))
          {
            string value = provider.GetStringValue(source);
            if (!string.IsNullOrEmpty(value))
              return value;
          }
        }
      }
      return string.Empty;
    }
  }
}
