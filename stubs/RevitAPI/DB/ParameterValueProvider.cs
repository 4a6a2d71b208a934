// Stand-in for Autodesk.Revit.DB.ParameterValueProvider of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Finds, on an element, the parameter a filter rule tests.</summary>
public partial class ParameterValueProvider
{
	public ParameterValueProvider(ElementId parameter)
	{
		Parameter = parameter;
	}

	public ElementId Parameter { get; set; }

	public bool IsStringValueSupported(Element element) => Find(element)?.StorageType == StorageType.String;

	public string GetStringValue(Element element) => Find(element)?.AsString();

	public bool IsDoubleValueSupported(Element element) => Find(element)?.StorageType == StorageType.Double;

	public double GetDoubleValue(Element element) => Find(element)?.AsDouble() ?? 0;

	internal Parameter Find(Element element) => element.parameterList.FirstOrDefault(p => p.Id == Parameter);
}
