// Stand-in for Autodesk.Revit.Creation.Document of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation;

/// <summary>Makes new elements in a document: family instances, fittings between connectors, detail curves, dimensions.</summary>
public partial class Document
{
	private readonly Autodesk.Revit.DB.Document document;

	internal Document(Autodesk.Revit.DB.Document document)
	{
		this.document = document;
	}

	/// <summary>
	/// In every overload here the structuralType argument is ignored. In Revit it decides whether
	/// the instance is placed as a structural beam, column, brace or footing. No overload here
	/// checks that the symbol is active, while Revit throws for an inactive symbol.
	/// </summary>
	public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) => Place(location, symbol, ElementId.InvalidElementId, null);

	public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => Place(location, symbol, level?.Id ?? ElementId.InvalidElementId, null);

	public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) => Place(location, symbol, host?.LevelId ?? ElementId.InvalidElementId, host);

	/// <summary>An instance on the referenced element (its host) at a point, its X axis turned to the reference direction.</summary>
	public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
	{
		Element host = document.GetElement(reference.ElementId);
		return Place(location, symbol, host?.LevelId ?? ElementId.InvalidElementId, host, System.Math.Atan2(referenceDirection.Y, referenceDirection.X));
	}

	public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, View specView)
	{
		FamilyInstance instance = Place(location, symbol, specView?.GenLevel?.Id ?? ElementId.InvalidElementId, null);
		instance.OwnerViewId = specView?.Id ?? ElementId.InvalidElementId;
		return instance;
	}

	/// <summary>A new instance of a type at a point; it gets a copy of the type's connectors and its family's instance parameters.</summary>
	internal FamilyInstance Place(XYZ location, FamilySymbol symbol, ElementId levelId, Element host, double rotation = 0)
	{
		FamilyInstance instance = new FamilyInstance { TypeId = symbol.Id, Category = symbol.Category, Location = new LocationPoint(location) { Rotation = rotation }, LevelId = levelId, Host = host };
		instance.Name = symbol.Name;
		symbol.Family?.AddInstanceParameters(instance);
		if (symbol.connectorTemplates.Count > 0 || symbol.partType != PartType.Undefined)
		{
			instance.MEPModel = MEPModel.For(instance, symbol.partType);
			CopyConnectors(instance, symbol);
		}
		return document.AddElement(instance);
	}

	/// <summary>Gives an instance a copy of its type's connectors, placed by the instance's transform.</summary>
	internal void CopyConnectors(FamilyInstance instance, FamilySymbol symbol)
	{
		Transform placement = instance.GetTransform();
		foreach (Connector template in symbol.connectorTemplates)
		{
			Connector c = instance.MEPModel.ConnectorManager.Add(template.Id);
			c.Domain = template.Domain;
			c.Shape = template.Shape;
			c.Radius = template.Radius;
			c.Width = template.Width;
			c.Height = template.Height;
			c.Flow = template.Flow;
			c.ConnectorType = template.ConnectorType;
			c.Direction = template.Direction;
			c.IsPrimary = template.IsPrimary;
			c.Description = template.Description;
			c.CoordinateSystem = placement.Multiply(template.CoordinateSystem);
		}
	}

	/// <summary>A fitting of the given kind at the first connector, joined to each of the connectors.</summary>
	private FamilyInstance NewFitting(PartType partType, RoutingPreferenceRuleGroupType group, params Connector[] connectors)
	{
		// Revit throws when it cannot make a fitting for the given connectors. This stub always
		// makes one, even when the curve type has no routing rule: the fitting then gets an
		// invalid type id and the part type as its name. The connected curves are never trimmed or
		// moved to meet it.
		Connector first = connectors[0];
		MEPCurveType curveType = document.GetElement(first.Owner.GetTypeId()) as MEPCurveType;
		RoutingPreferenceRule rule = curveType?.RoutingPreferenceManager.GetRule(group, 0);
		FamilySymbol symbol = rule == null ? null : document.GetElement(rule.MEPPartId) as FamilySymbol;
		BuiltInCategory category = first.Domain == Domain.DomainPiping ? BuiltInCategory.OST_PipeFitting
			: first.Domain == Domain.DomainCableTrayConduit ? (first.Owner.Category?.BuiltInCategory == BuiltInCategory.OST_Conduit ? BuiltInCategory.OST_ConduitFitting : BuiltInCategory.OST_CableTrayFitting)
			: BuiltInCategory.OST_DuctFitting;
		FamilyInstance fitting = new FamilyInstance
		{
			TypeId = symbol?.Id ?? ElementId.InvalidElementId,
			Category = document.GetCategory(category),
			Location = new LocationPoint(first.Origin),
			LevelId = first.Owner.LevelId
		};
		fitting.Name = symbol?.Name ?? partType.ToString();
		fitting.MEPModel = new MechanicalFitting(fitting, partType);
		document.AddElement(fitting);
		int id = 1;
		foreach (Connector other in connectors)
		{
			Connector c = fitting.MEPModel.ConnectorManager.Add(id++);
			c.Domain = other.Domain;
			c.Shape = other.Shape;
			c.Radius = other.Radius;
			c.Width = other.Width;
			c.Height = other.Height;
			Transform cs = new Transform(other.CoordinateSystem);
			cs.BasisZ = -other.CoordinateSystem.BasisZ;
			c.CoordinateSystem = cs;
			c.ConnectTo(other);
		}
		return fitting;
	}

	public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) => NewFitting(PartType.Elbow, RoutingPreferenceRuleGroupType.Elbows, connector1, connector2);

	public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3) => NewFitting(PartType.Tee, RoutingPreferenceRuleGroupType.Junctions, connector1, connector2, connector3);

	public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4) => NewFitting(PartType.Cross, RoutingPreferenceRuleGroupType.Crosses, connector1, connector2, connector3, connector4);

	public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2) => NewFitting(PartType.Transition, RoutingPreferenceRuleGroupType.Transitions, connector1, connector2);

	public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2) => NewFitting(PartType.Union, RoutingPreferenceRuleGroupType.Unions, connector1, connector2);

	/// <summary>A tap on a curve: a fitting joined to the connector, sitting on the curve.</summary>
	public FamilyInstance NewTakeoffFitting(Connector connector, MEPCurve curve)
	{
		FamilyInstance fitting = NewFitting(PartType.TapPerpendicular, RoutingPreferenceRuleGroupType.Junctions, connector);
		fitting.Host = curve;
		return fitting;
	}

	public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
	{
		DetailCurve curve = geometryCurve is Arc ? new DetailArc() : geometryCurve is Line ? new DetailLine() : new DetailCurve();
		curve.Location = new LocationCurve(geometryCurve);
		curve.OwnerViewId = view?.Id ?? ElementId.InvalidElementId;
		curve.Category = document.GetCategory(BuiltInCategory.OST_Lines);
		return document.AddElement(curve);
	}

	public Dimension NewDimension(View view, Line line, ReferenceArray references)
	{
		Dimension dimension = new Dimension { Curve = line, References = references };
		dimension.OwnerViewId = view?.Id ?? ElementId.InvalidElementId;
		return document.AddElement(dimension);
	}

	public Dimension NewDimension(View view, Line line, ReferenceArray references, DimensionType dimensionType)
	{
		Dimension dimension = NewDimension(view, line, references);
		dimension.TypeId = dimensionType.Id;
		return dimension;
	}
}
