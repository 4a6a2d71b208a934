// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): adds a family template's parameters (and their formulas) to a family document.
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CFamilyDocument
{
	private readonly Document m_document;
	private readonly List<CTemplateParameter> m_parameters = new List<CTemplateParameter>();

	public CFamilyDocument(Application app, Document familyDocument)
	{
		m_document = familyDocument;
	}

	/// <summary>Set for a family made outside the maker's product data.</summary>
	public bool isNonMC { get; set; }

	/// <summary>Takes the parameters the reader has read.</summary>
	public void loadParameters(ITemplateResourceReader reader)
	{
		m_parameters.Clear();
		m_parameters.AddRange(reader.parameters);
	}

	/// <summary>Adds the loaded parameters the family lacks (inside the caller's transaction).</summary>
	public void addParameters(BuiltInCategory category, int partClassId)
	{
		FamilyManager manager = m_document.FamilyManager;
		foreach (CTemplateParameter p in m_parameters)
		{
			if (!string.IsNullOrEmpty(p.name) && manager.get_Parameter(p.name) == null)
				manager.AddParameter(p.name, p.group, p.spec, p.isInstance);
		}
	}

	/// <summary>Sets the formulas of the loaded parameters on the family's parameters of those names.</summary>
	public void addFormulaToFamilyParameters(BuiltInCategory category, int partClassId)
	{
		FamilyManager manager = m_document.FamilyManager;
		foreach (CTemplateParameter p in m_parameters)
		{
			FamilyParameter parameter = string.IsNullOrEmpty(p.formula) ? null : manager.get_Parameter(p.name);
			if (parameter != null)
				manager.SetFormula(parameter, p.formula);
		}
	}
}
