// Stand-in for Autodesk.Revit.DB.ElementTransformUtils of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Moves, turns and copies elements by changing their locations.</summary>
public static partial class ElementTransformUtils
{
	public static void MoveElement(Document document, ElementId elementId, XYZ translation)
	{
		Element element = document.GetElement(elementId);
		// A missing element, or one whose location does not move, is skipped here without an
		// error, where Revit throws an ArgumentException.
		if (element?.Location?.Move(translation) == true)
		{
			MoveConnectors(element, Transform.CreateTranslation(translation));
			document.ChangeLog.Add($"moved {element} by {translation}");
		}
	}

	public static void MoveElements(Document document, ICollection<ElementId> elementIds, XYZ translation)
	{
		foreach (ElementId id in elementIds)
		{
			MoveElement(document, id, translation);
		}
	}

	public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
	{
		Element element = document.GetElement(elementId);
		if (element?.Location?.Rotate(axis, angle) == true)
		{
			MoveConnectors(element, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
			document.ChangeLog.Add($"rotated {element} by {angle} rad");
		}
	}

	public static void RotateElements(Document document, ICollection<ElementId> elementIds, Line axis, double angle)
	{
		foreach (ElementId id in elementIds)
		{
			RotateElement(document, id, axis, angle);
		}
	}

	public static ICollection<ElementId> CopyElement(Document document, ElementId elementId, XYZ translation) => CopyElements(document, new List<ElementId> { elementId }, translation);

	public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementIds, XYZ translation) =>
		CopyElements(document, elementIds, document, Transform.CreateTranslation(translation), new CopyPasteOptions());

	public static ICollection<ElementId> CopyElements(View sourceView, ICollection<ElementId> elementsToCopy, View destinationView, Transform additionalTransform, CopyPasteOptions options)
	{
		ICollection<ElementId> copied = CopyElements(sourceView.Document, elementsToCopy, destinationView.Document, additionalTransform ?? Transform.Identity, options);
		foreach (ElementId id in copied)
		{
			destinationView.Document.GetElement(id).OwnerViewId = destinationView.Id;
		}
		return copied;
	}

	/// <summary>Copies of the elements (same class, name, category, type and parameter values) at transformed locations.</summary>
	public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementIds, Document destinationDocument, Transform transform, CopyPasteOptions options)
	{
		List<ElementId> copies = new List<ElementId>();
		foreach (Element source in elementIds.Select(sourceDocument.GetElement).Where(e => e != null))
		{
			Element copy = (Element)System.Activator.CreateInstance(source.GetType(), true);
			copy.Name = source.Name;
			copy.Category = source.Category == null ? null : destinationDocument.GetCategory(source.Category.BuiltInCategory);
			copy.TypeId = source.TypeId;
			copy.LevelId = source.LevelId;
			copy.Location = source.Location switch
			{
				LocationPoint p => new LocationPoint((transform ?? Transform.Identity).OfPoint(p.Point)) { Rotation = p.Rotation },
				LocationCurve c => new LocationCurve(c.Curve.CreateTransformed(transform ?? Transform.Identity)),
				_ => null
			};
			foreach (Parameter p in source.parameterList)
			{
				copy.AddParameter(p.Definition, p.Value, p.GUID, p.IsReadOnly);
			}
			copies.Add(destinationDocument.AddElement(copy).Id);
		}
		return copies;
	}

	/// <summary>An element's connectors go along when it moves or turns.</summary>
	private static void MoveConnectors(Element element, Transform transform)
	{
		foreach (Connector connector in MEPSystem.ConnectorsOf(element))
		{
			connector.CoordinateSystem = transform.Multiply(connector.CoordinateSystem);
		}
	}

	/// <summary>
	/// This is only the offset between the two view origins, with no rotation or scale, unlike
	/// Revit, which maps between the views' own coordinate systems.
	/// </summary>
	public static Transform GetTransformFromViewToView(View sourceView, View destinationView) => Transform.CreateTranslation(destinationView.Origin - sourceView.Origin);
}
