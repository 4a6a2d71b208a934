// Stand-in for Autodesk.Revit.DB.Element of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>An element of the in-memory document: id, category, name, parameters, location.</summary>
public partial class Element
{
	internal List<Parameter> parameterList = new List<Parameter>();

	private string name = string.Empty;

	protected internal Element()
	{
	}

	public ElementId Id { get; internal set; } = ElementId.InvalidElementId;

	/// <summary>
	/// This is a bare new GUID string, while Revit's unique id is a GUID, a dash and the element id
	/// in hex.
	/// </summary>
	public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();

	public Document Document { get; internal set; }

	public virtual string Name
	{
		get => name;
		set
		{
			Document?.LogChange(this, "Name", name, value);
			name = value;
		}
	}

	public Category Category { get; internal set; }

	public ElementId LevelId { get; set; } = ElementId.InvalidElementId;

	public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;

	public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;

	public ElementId AssemblyInstanceId { get; internal set; } = ElementId.InvalidElementId;

	public WorksetId WorksetId { get; internal set; } = WorksetId.InvalidWorksetId;

	public Location Location { get; internal set; }

	public bool Pinned { get; set; }

	public bool IsValidObject => Document != null && Document.GetElement(Id) == this;

	internal ElementId TypeId { get; set; } = ElementId.InvalidElementId;

	public ParameterSet Parameters => new ParameterSet(parameterList);

	public IList<Parameter> GetOrderedParameters() => parameterList.ToList();

	public Parameter get_Parameter(BuiltInParameter parameterId) => parameterList.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == parameterId && parameterId != BuiltInParameter.INVALID);

	public Parameter get_Parameter(Guid guid) => parameterList.FirstOrDefault(p => p.GUID == guid && guid != Guid.Empty);

	public Parameter get_Parameter(Definition definition) => parameterList.FirstOrDefault(p => p.Definition == definition) ?? LookupParameter(definition?.Name);

	public Parameter LookupParameter(string parameterName) => parameterList.FirstOrDefault(p => p.Definition.Name == parameterName);

	public IList<Parameter> GetParameters(string parameterName) => parameterList.Where(p => p.Definition.Name == parameterName).ToList();

	public ElementId GetTypeId() => TypeId;

	public virtual ElementId ChangeTypeId(ElementId typeId)
	{
		Document?.LogChange(this, "Type", TypeId, typeId);
		TypeId = typeId;
		return typeId;
	}

	/// <summary>
	/// The view argument is ignored and the box comes only from the location. A point gives a
	/// zero-size box, and a curve gives the box of its two end points, so a bulge between them is
	/// not covered. Revit instead bounds the element's geometry, as seen in the given view if one
	/// is passed.
	/// </summary>
	public virtual BoundingBoxXYZ get_BoundingBox(View view)
	{
		switch (Location)
		{
			case LocationPoint point:
				return new BoundingBoxXYZ { Min = point.Point, Max = point.Point };
			case LocationCurve curve:
			{
				XYZ a = curve.Curve.GetEndPoint(0), b = curve.Curve.GetEndPoint(1);
				return new BoundingBoxXYZ
				{
					Min = new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z)),
					Max = new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z))
				};
			}
			default:
				return null;
		}
	}

	/// <summary>Geometry only a renderer could fill: an empty geometry element.</summary>
	public GeometryElement get_Geometry(Options options) => new GeometryElement();

	/// <summary>Adds a parameter to this element (model file reader and family/shared parameter binding).</summary>
	internal Parameter AddParameter(Definition definition, object value, Guid guid = default(Guid), bool isReadOnly = false)
	{
		Parameter parameter = new Parameter(this, definition, value, guid) { IsReadOnly = isReadOnly };
		parameterList.Add(parameter);
		return parameter;
	}

	public static ChangeType GetChangeTypeAny() => new ChangeType(ChangeKinds.Any);

	public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeKinds.Addition);

	public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeKinds.Deletion);

	public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeKinds.Geometry);

	public static ChangeType GetChangeTypeParameter(ElementId parameterId) => new ChangeType(ChangeKinds.Parameter, parameterId);

	public static ChangeType GetChangeTypeParameter(Parameter parameter) => new ChangeType(ChangeKinds.Parameter, parameter.Id);

	/// <summary>The elements that belong to this one (those naming it as host, super component, group or assembly).</summary>
	public IList<ElementId> GetDependentElements(ElementFilter filter) => Document.elements.Values
		.Where(e => (e is FamilyInstance fi && (fi.Host == this || fi.SuperComponent == this)) || e.GroupId == Id || e.AssemblyInstanceId == Id || (e is InsulationLiningBase i && i.HostElementId == Id))
		.Where(e => filter == null || filter.PassesFilter(e)).Select(e => e.Id).ToList();

	internal readonly Dictionary<System.Guid, Autodesk.Revit.DB.ExtensibleStorage.Entity> entities = new Dictionary<System.Guid, Autodesk.Revit.DB.ExtensibleStorage.Entity>();

	public Autodesk.Revit.DB.ExtensibleStorage.Entity GetEntity(Autodesk.Revit.DB.ExtensibleStorage.Schema schema) =>
		entities.TryGetValue(schema.GUID, out var entity) ? entity.Copy() : new Autodesk.Revit.DB.ExtensibleStorage.Entity();

	public void SetEntity(Autodesk.Revit.DB.ExtensibleStorage.Entity entity)
	{
		entities[entity.Schema.GUID] = entity.Copy();
		Document?.ChangeLog.Add($"changed {this}: entity of schema {entity.Schema.SchemaName}");
	}

	public bool DeleteEntity(Autodesk.Revit.DB.ExtensibleStorage.Schema schema) => entities.Remove(schema.GUID);

	public IList<System.Guid> GetEntitySchemaGuids() => entities.Keys.ToList();

	public override string ToString() => $"{GetType().Name} {Id} '{Name}'";
}
