// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): family template parameters read from the template XML of a category.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

/// <summary>
/// Reads FamilyTemplates\&lt;category&gt;.xml beside this library:
/// &lt;Template&gt;&lt;Parameter Name="..." Spec="..." Group="..." Instance="true" Formula="..." PartClass="0"/&gt;,
/// a PartClass of 0 (or none) meaning every part class. Without the file there are no parameters.
/// </summary>
public partial class CTemplateResourceReaderXML : ITemplateResourceReader
{
	private readonly string m_categoryName;
	private readonly int m_partClassId;

	public CTemplateResourceReaderXML(Application app, string categoryName, int partClassId, int resourceGroup, int resourceVariant, parameterValidity validity)
	{
		m_categoryName = categoryName;
		m_partClassId = partClassId;
	}

	public List<CTemplateParameter> parameters { get; } = new List<CTemplateParameter>();

	public void loadParametersToProperties()
	{
		parameters.Clear();
		string file = Path.Combine(Path.GetDirectoryName(typeof(CTemplateResourceReaderXML).Assembly.Location) ?? string.Empty, "FamilyTemplates", m_categoryName + ".xml");
		if (!File.Exists(file))
			return;
		foreach (XElement e in XDocument.Load(file).Root.Elements("Parameter"))
		{
			int partClass = (int?)e.Attribute("PartClass") ?? 0;
			if (partClass != 0 && partClass != m_partClassId)
				continue;
			parameters.Add(new CTemplateParameter
			{
				name = (string)e.Attribute("Name"),
				spec = new ForgeTypeId((string)e.Attribute("Spec") ?? "autodesk.spec:spec.string-2.0.0"),
				group = new ForgeTypeId((string)e.Attribute("Group") ?? "autodesk.parameter.group:general"),
				isInstance = string.Equals((string)e.Attribute("Instance"), "true", StringComparison.OrdinalIgnoreCase),
				formula = (string)e.Attribute("Formula") ?? string.Empty,
			});
		}
	}
}
