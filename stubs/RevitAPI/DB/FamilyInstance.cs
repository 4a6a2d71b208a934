// Stand-in for Autodesk.Revit.DB.FamilyInstance of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB;

/// <summary>A placed family type: a point location turned about Z, its MEP connectors, host and sub-components.</summary>
public partial class FamilyInstance : Instance
{
	internal readonly List<ElementId> subComponentIds = new List<ElementId>();

	public FamilySymbol Symbol
	{
		get => Document?.GetElement(GetTypeId()) as FamilySymbol;
		set => ChangeTypeId(value.Id);
	}

	public MEPModel MEPModel { get; internal set; }

	public Element Host { get; internal set; }

	public Element SuperComponent { get; internal set; }

	public bool HandFlipped { get; internal set; }

	public bool FacingFlipped { get; internal set; }

	public bool Mirrored { get; internal set; }

	public bool CanFlipHand => true;

	public bool CanFlipFacing => true;

	public XYZ HandOrientation => GetTransform().BasisX * (HandFlipped ? -1 : 1);

	public XYZ FacingOrientation => GetTransform().BasisY * (FacingFlipped ? -1 : 1);

	public Space Space => Document?.elements.Values.OfType<Space>().FirstOrDefault(s => Location is LocationPoint p && s.IsPointInSpace(p.Point));

	public Room Room => Document?.elements.Values.OfType<Room>().FirstOrDefault(r => Location is LocationPoint p && r.IsPointInRoom(p.Point));

	public bool flipHand()
	{
		HandFlipped = !HandFlipped;
		return true;
	}

	public bool flipFacing()
	{
		FacingFlipped = !FacingFlipped;
		return true;
	}

	public ICollection<ElementId> GetSubComponentIds() => subComponentIds.ToList();

	public Space TryGetSpace(XYZ point) => Document?.elements.Values.OfType<Space>().FirstOrDefault(s => s.IsPointInSpace(point));

	public Room TryGetRoom(XYZ point) => Document?.elements.Values.OfType<Room>().FirstOrDefault(r => r.IsPointInRoom(point));

	public Transform GetTotalTransform() => GetTransform();

	/// <summary>Geometry only a renderer could fill: an empty geometry element.</summary>
	public GeometryElement GetOriginalGeometry(Options options) => new GeometryElement();
}
