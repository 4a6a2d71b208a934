// Part of the stand-in for the Autodesk Revit API (the host program, which is not rebuilt): what a transaction restores on RollBack.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>The elements, their names, types, parameter values, entities, locations and connections, and the change log length, at one moment.</summary>
internal partial class DocumentSnapshot
{
	private readonly Document document;

	private readonly List<Element> elements;

	private readonly Dictionary<Parameter, object> values;

	private readonly Dictionary<Element, (string Name, ElementId TypeId)> names;

	private readonly int changeCount;

	private readonly Dictionary<Element, Dictionary<System.Guid, ExtensibleStorage.Entity>> entities;

	private readonly Dictionary<Element, (Location Location, XYZ Point, double Rotation, Curve Curve)> locations;

	private readonly Dictionary<Connector, List<Connector>> connections;

	public DocumentSnapshot(Document document)
	{
		this.document = document;
		elements = document.elements.Values.ToList();
		values = elements.SelectMany(e => e.parameterList).ToDictionary(p => p, p => p.Value);
		names = elements.ToDictionary(e => e, e => (e.Name, e.TypeId));
		changeCount = document.ChangeLog.Count;
		entities = elements.ToDictionary(e => e, e => new Dictionary<System.Guid, ExtensibleStorage.Entity>(e.entities));
		connections = elements.SelectMany(MEPSystem.ConnectorsOf).ToDictionary(c => c, c => c.refs.ToList());
		locations = elements.ToDictionary(e => e, e => (e.Location, (e.Location as LocationPoint)?.Point, (e.Location as LocationPoint)?.Rotation ?? 0, (e.Location as LocationCurve)?.Curve));
	}

	/// <summary>What changed since the snapshot: elements added, modified (a parameter or the name changed), deleted.</summary>
	public Autodesk.Revit.DB.Events.DocumentChangedEventArgs Changes(Autodesk.Revit.DB.Events.UndoOperation operation)
	{
		HashSet<Element> before = new HashSet<Element>(elements);
		List<Element> now = document.elements.Values.ToList();
		List<ElementId> added = now.Where(e => !before.Contains(e)).Select(e => e.Id).ToList();
		List<ElementId> deleted = elements.Where(e => !document.elements.ContainsKey(e.Id.Value)).Select(e => e.Id).ToList();
		List<ElementId> modified = now.Where(e => before.Contains(e) && (names[e].Name != e.Name || e.parameterList.Any(p => !values.TryGetValue(p, out object v) || !Equals(v, p.Value)))).Select(e => e.Id).ToList();
		return new Autodesk.Revit.DB.Events.DocumentChangedEventArgs(document, operation, added, modified, deleted);
	}

	/// <summary>
	/// Restore puts back only what the constructor recorded, unlike a Revit rollback, which reverts
	/// every change made in the transaction: for example, a DirectShape's shape set after the
	/// snapshot stays, and a parameter removed from an element's list is not added back.
	/// </summary>
	public void Restore()
	{
		document.elements.Clear();
		foreach (Element element in elements)
		{
			document.elements[element.Id.Value] = element;
			element.parameterList.RemoveAll(p => !values.ContainsKey(p));
			element.TypeId = names[element].TypeId;
			var place = locations[element];
			element.Location = place.Location;
			if (place.Location is LocationPoint point)
			{
				point.Point = place.Point;
				point.Rotation = place.Rotation;
			}
			else if (place.Location is LocationCurve curve)
			{
				curve.Curve = place.Curve;
			}
			element.entities.Clear();
			foreach (KeyValuePair<System.Guid, ExtensibleStorage.Entity> pair in entities[element])
			{
				element.entities[pair.Key] = pair.Value;
			}
		}
		foreach (KeyValuePair<Connector, List<Connector>> pair in connections)
		{
			pair.Key.refs.Clear();
			pair.Key.refs.AddRange(pair.Value);
		}
		foreach (KeyValuePair<Parameter, object> pair in values)
		{
			pair.Key.Value = pair.Value;
		}
		foreach (KeyValuePair<Element, (string Name, ElementId TypeId)> pair in names)
		{
			pair.Key.Name = pair.Value.Name;
		}
		document.ChangeLog.RemoveRange(changeCount, document.ChangeLog.Count - changeCount);
	}
}
