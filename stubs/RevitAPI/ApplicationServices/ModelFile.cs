// Part of the stand-in for the Autodesk Revit API (the host program, which is not rebuilt): reads the plain XML model file
// that the stand-in opens in place of a Revit project (see README, "model file").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Autodesk.Revit.ApplicationServices;

/// <summary>
/// &lt;Model title=".."&gt; holding &lt;Element id class name category type level …&gt; with &lt;Parameter&gt;, &lt;Location&gt;,
/// &lt;Connector&gt; children, then &lt;Connection from="id:connector" to="id:connector"/&gt;, &lt;Selection ids=".."/&gt;,
/// &lt;ActiveView id=".."/&gt;. Lengths are feet, as Revit keeps them inside.
/// A Family's &lt;Parameter instance="true"&gt; is one that each of its instances has (the text is its default value).
/// A RevitLinkInstance's link="file" names the linked model file (relative to this one), read as the link's document;
/// the linked file's own &lt;Selection&gt; stands for the elements the user would pick in that link.
/// </summary>
internal static partial class ModelFile
{
	private static readonly Dictionary<string, BuiltInCategory> DefaultCategories = new Dictionary<string, BuiltInCategory>
	{
		["Duct"] = BuiltInCategory.OST_DuctCurves,
		["Pipe"] = BuiltInCategory.OST_PipeCurves,
		["CableTray"] = BuiltInCategory.OST_CableTray,
		["Conduit"] = BuiltInCategory.OST_Conduit,
		["Wire"] = BuiltInCategory.OST_Wire,
		["Level"] = BuiltInCategory.OST_Levels,
		["Room"] = BuiltInCategory.OST_Rooms,
		["Space"] = BuiltInCategory.OST_MEPSpaces,
		["MechanicalSystem"] = BuiltInCategory.OST_DuctSystem,
		["PipingSystem"] = BuiltInCategory.OST_PipingSystem,
		["ElectricalSystem"] = BuiltInCategory.OST_ElectricalCircuit,
		["View"] = BuiltInCategory.OST_Views,
		["ViewPlan"] = BuiltInCategory.OST_Views,
		["View3D"] = BuiltInCategory.OST_Views,
		["ViewSheet"] = BuiltInCategory.OST_Sheets
	};

	private static readonly string[] ElementNamespaces = { "Autodesk.Revit.DB", "Autodesk.Revit.DB.Mechanical", "Autodesk.Revit.DB.Plumbing", "Autodesk.Revit.DB.Electrical", "Autodesk.Revit.DB.Architecture", "Autodesk.Revit.DB.ExtensibleStorage" };

	/// <summary>
	/// Revit opens binary project files, but this stub reads only the XML layout described above,
	/// so XDocument.Load throws XmlException on any other content. A linked file named by a link
	/// attribute is read the same way, at once.
	/// </summary>
	public static Document Read(string path)
	{
		XElement root = XDocument.Load(path).Root;
		Document document = new Document { Title = (string)root.Attribute("title") ?? System.IO.Path.GetFileNameWithoutExtension(path), PathName = path };
		foreach (XElement e in root.Elements("Element"))
		{
			Element element = ReadElement(document, e);
			document.AddElement(element, false);
			if (element is RevitLinkInstance link && e.Attribute("link") != null)
			{
				link.linkDocument = Read(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)), (string)e.Attribute("link")));
				link.linkDocument.IsLinked = true;
			}
		}
		foreach (XElement e in root.Elements("Element"))
		{
			Element element = document.GetElement(new ElementId(long.Parse((string)e.Attribute("id"), CultureInfo.InvariantCulture)));
			ReadLinks(document, element, e);
		}
		foreach (XElement c in root.Elements("Connection"))
		{
			FindConnector(document, (string)c.Attribute("from"))?.ConnectTo(FindConnector(document, (string)c.Attribute("to")));
		}
		document.ChangeLog.Clear();
		// A Revit project file does not store the user's selection. Here the file supplies the ids
		// that stand for the current selection, and a missing Selection element gives an empty
		// list.
		document.ModelSelection = Ids((string)root.Element("Selection")?.Attribute("ids"));
		document.ActiveView = document.GetElement(Id((string)root.Element("ActiveView")?.Attribute("id"))) as View;
		return document;
	}

	private static Element ReadElement(Document document, XElement e)
	{
		string className = (string)e.Attribute("class") ?? "Element";
		Type type = ElementNamespaces.Select(ns => typeof(Element).Assembly.GetType(ns + "." + className)).FirstOrDefault(t => t != null && typeof(Element).IsAssignableFrom(t) && !t.IsAbstract)
			?? throw new FormatException("Unknown element class " + className);
		Element element = (Element)Activator.CreateInstance(type, true);
		element.Id = Id((string)e.Attribute("id"));
		element.UniqueId = (string)e.Attribute("uniqueId") ?? element.UniqueId;
		element.Name = (string)e.Attribute("name") ?? string.Empty;
		string category = (string)e.Attribute("category");
		if (category != null || DefaultCategories.ContainsKey(className))
		{
			element.Category = document.GetCategory(category != null ? (BuiltInCategory)System.Enum.Parse(typeof(BuiltInCategory), category) : DefaultCategories[className]);
		}
		element.TypeId = Id((string)e.Attribute("type"));
		element.LevelId = Id((string)e.Attribute("level"));
		element.OwnerViewId = Id((string)e.Attribute("view"));
		foreach (XElement p in e.Elements("Parameter"))
		{
			ReadParameter(element, p);
		}
		XElement location = e.Element("Location");
		if (location?.Attribute("point") != null)
		{
			element.Location = new LocationPoint(Xyz((string)location.Attribute("point"))) { Rotation = (double?)location.Attribute("rotation") ?? 0 };
		}
		else if (location?.Attribute("start") != null)
		{
			element.Location = new LocationCurve(Line.CreateBound(Xyz((string)location.Attribute("start")), Xyz((string)location.Attribute("end"))));
		}
		switch (element)
		{
			case Level level:
				level.Elevation = (double?)e.Attribute("elevation") ?? 0;
				break;
			case View view:
				view.ViewType = Enum<ViewType>(e, "viewType", view.ViewType);
				break;
			case ViewFamilyType viewFamilyType:
				viewFamilyType.ViewFamily = Enum<ViewFamily>(e, "viewFamily", viewFamilyType.ViewFamily);
				break;
			case SpatialElement spatial:
				spatial.Extent = new Outline(Xyz((string)e.Attribute("min") ?? "0,0,0"), Xyz((string)e.Attribute("max") ?? "0,0,0"));
				spatial.Number = (string)e.Attribute("number") ?? string.Empty;
				break;
			case FamilySymbol symbol:
				symbol.FamilyId = Id((string)e.Attribute("family"));
				symbol.partType = Enum<PartType>(e, "partType", PartType.Undefined);
				break;
			case MechanicalSystem mechanical:
				mechanical.SystemType = Enum<DuctSystemType>(e, "systemType", mechanical.SystemType);
				break;
			case PipingSystem piping:
				piping.SystemType = Enum<PipeSystemType>(e, "systemType", piping.SystemType);
				break;
			case ElectricalSystem electrical:
				electrical.SystemType = Enum<ElectricalSystemType>(e, "systemType", electrical.SystemType);
				break;
			case MEPSystemType systemType:
				systemType.SystemClassification = Enum<MEPSystemClassification>(e, "systemClassification", systemType.SystemClassification);
				break;
		}
		if (element is MEPSystem system)
		{
			system.BaseEquipmentId = Id((string)e.Attribute("baseEquipment"));
		}
		if (element is ElementType elementType)
		{
			elementType.familyName = (string)e.Attribute("familyName") ?? string.Empty;
		}
		return element;
	}

	private static void ReadParameter(Element element, XElement p)
	{
		BuiltInParameter builtIn = p.Attribute("builtIn") == null ? BuiltInParameter.INVALID : (BuiltInParameter)System.Enum.Parse(typeof(BuiltInParameter), (string)p.Attribute("builtIn"));
		StorageType storage = Enum<StorageType>(p, "type", StorageType.String);
		string text = p.Value;
		object value = storage switch
		{
			StorageType.Double => double.Parse(text, CultureInfo.InvariantCulture),
			StorageType.Integer => int.Parse(text, CultureInfo.InvariantCulture),
			StorageType.ElementId => Id(text),
			_ => text
		};
		Guid guid = p.Attribute("guid") == null ? Guid.Empty : Guid.Parse((string)p.Attribute("guid"));
		if (element is Family family && ((bool?)p.Attribute("instance") ?? false))
		{
			family.instanceParameters.Add(new Parameter(family, new InternalDefinition((string)p.Attribute("name") ?? builtIn.ToString(), storage, builtIn), value, guid) { IsReadOnly = (bool?)p.Attribute("readOnly") ?? false });
			return;
		}
		element.AddParameter(new InternalDefinition((string)p.Attribute("name") ?? builtIn.ToString(), storage, builtIn), value, guid, (bool?)p.Attribute("readOnly") ?? false);
	}

	/// <summary>Connectors, which may name systems and types: read once every element exists.</summary>
	private static void ReadLinks(Document document, Element element, XElement e)
	{
		ConnectorManager manager = null;
		switch (element)
		{
			case MEPCurve curve:
				manager = curve.ConnectorManager;
				if (!e.Elements("Connector").Any() && curve.Location is LocationCurve lc)
				{
					Domain domain = curve is Pipe ? Domain.DomainPiping : curve is Duct ? Domain.DomainHvac : curve is Wire ? Domain.DomainElectrical : Domain.DomainCableTrayConduit;
					MEPCurve.AddEnds(curve, lc.Curve.GetEndPoint(0), lc.Curve.GetEndPoint(1), domain);
				}
				break;
			case FamilyInstance instance:
				FamilySymbol symbol = document.GetElement(instance.TypeId) as FamilySymbol;
				PartType partType = symbol?.partType ?? PartType.Undefined;
				if (e.Elements("Connector").Any() || symbol?.connectorTemplates.Count > 0 || partType != PartType.Undefined)
				{
					instance.MEPModel = MEPModel.For(instance, partType);
					manager = instance.MEPModel.ConnectorManager;
				}
				symbol?.Family?.AddInstanceParameters(instance);
				instance.Host = document.GetElement(Id((string)e.Attribute("host")));
				instance.SuperComponent = document.GetElement(Id((string)e.Attribute("superComponent")));
				if (instance.SuperComponent is FamilyInstance parent)
				{
					parent.subComponentIds.Add(instance.Id);
				}
				if (!e.Elements("Connector").Any() && symbol != null && instance.MEPModel != null)
				{
					document.Create.CopyConnectors(instance, symbol);
				}
				break;
			case FamilySymbol familySymbol:
				foreach (XElement c in e.Elements("Connector"))
				{
					Connector template = new Connector(familySymbol, (int)c.Attribute("id"));
					ReadConnector(document, template, c);
					familySymbol.connectorTemplates.Add(template);
				}
				return;
		}
		if (manager != null)
		{
			foreach (XElement c in e.Elements("Connector"))
			{
				ReadConnector(document, manager.Lookup((int)c.Attribute("id")) ?? manager.Add((int)c.Attribute("id")), c);
			}
		}
	}

	private static void ReadConnector(Document document, Connector connector, XElement c)
	{
		Transform cs = Transform.Identity;
		cs.Origin = Xyz((string)c.Attribute("origin") ?? "0,0,0");
		if (c.Attribute("direction") != null)
		{
			Plane plane = Plane.CreateByNormalAndOrigin(Xyz((string)c.Attribute("direction")), cs.Origin);
			cs.BasisZ = plane.Normal;
			cs.BasisX = plane.XVec;
			cs.BasisY = plane.YVec;
		}
		connector.CoordinateSystem = cs;
		connector.Domain = Enum<Domain>(c, "domain", connector.Domain);
		connector.ConnectorType = Enum<ConnectorType>(c, "type", connector.ConnectorType);
		connector.Shape = Enum<ConnectorProfileType>(c, "shape", connector.Shape);
		connector.Direction = Enum<FlowDirectionType>(c, "flowDirection", connector.Direction);
		connector.Radius = (double?)c.Attribute("radius") ?? connector.Radius;
		connector.Width = (double?)c.Attribute("width") ?? connector.Width;
		connector.Height = (double?)c.Attribute("height") ?? connector.Height;
		connector.Flow = (double?)c.Attribute("flow") ?? connector.Flow;
		connector.IsPrimary = (bool?)c.Attribute("primary") ?? connector.IsPrimary;
		connector.Description = (string)c.Attribute("description") ?? connector.Description;
		connector.MEPSystem = document.GetElement(Id((string)c.Attribute("system"))) as MEPSystem;
	}

	private static Connector FindConnector(Document document, string reference)
	{
		string[] parts = reference.Split(':');
		Element element = document.GetElement(Id(parts[0]));
		return MEPSystem.ConnectorsOf(element).FirstOrDefault(c => c.Id == int.Parse(parts[1], CultureInfo.InvariantCulture));
	}

	private static T Enum<T>(XElement e, string attribute, T fallback) where T : struct => e.Attribute(attribute) == null ? fallback : (T)System.Enum.Parse(typeof(T), (string)e.Attribute(attribute));

	private static ElementId Id(string text) => string.IsNullOrEmpty(text) ? ElementId.InvalidElementId : new ElementId(long.Parse(text, CultureInfo.InvariantCulture));

	private static List<ElementId> Ids(string text) => (text ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Id).ToList();

	private static XYZ Xyz(string text)
	{
		double[] v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		return new XYZ(v[0], v[1], v[2]);
	}
}
