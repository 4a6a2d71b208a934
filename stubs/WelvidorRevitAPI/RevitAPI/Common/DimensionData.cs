// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Common): the size of a round or rectangular profile.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Common;

/// <summary>A round size (diameter) or a rectangular or oval one (width x height), in the caller's unit.</summary>
public partial class DimensionData : IEquatable<DimensionData>, IComparable<DimensionData>
{
	public static DimensionData ZeroDimension => new DimensionData(0.0);

	public DimensionData(double diameter)
	{
		Diameter = diameter;
		Shape = ConnectorProfileType.Round;
	}

	public DimensionData(double width, double height)
	{
		Width = width;
		Height = height;
		Shape = ConnectorProfileType.Rectangular;
	}

	public DimensionData(DimensionData other)
	{
		Width = other.Width;
		Height = other.Height;
		Diameter = other.Diameter;
		Shape = other.Shape;
	}

	public double Width { get; set; }

	public double Height { get; set; }

	public double Diameter { get; set; }

	public ConnectorProfileType Shape { get; set; }

	public bool IsRound() => Shape == ConnectorProfileType.Round;

	public bool IsZero => IsRound() ? Diameter == 0.0 : Width == 0.0 && Height == 0.0;

	/// <summary>The cross-section area.</summary>
	public double Area() => IsRound() ? Math.PI * Diameter * Diameter / 4.0 : Width * Height;

	/// <summary>Width and height change places.</summary>
	public void Swap()
	{
		double w = Width;
		Width = Height;
		Height = w;
	}

	/// <summary>True when the other size is this one turned by a quarter (width and height swapped, not square).</summary>
	public bool IsSwapped(DimensionData other)
	{
		return other != null && !IsRound() && !other.IsRound() && Width != Height && Width == other.Height && Height == other.Width;
	}

	/// <summary>True when this size is bigger than the other one in area.</summary>
	public bool IsBiggerThan(DimensionData other)
	{
		return other == null || Area() > other.Area();
	}

	/// <summary>Orders by area, then width.</summary>
	public int CompareTo(DimensionData other) => new DimensionDataComparer().Compare(this, other);

	public bool Equals(DimensionData other)
	{
		if (other is null)
			return false;
		return Shape == other.Shape && (IsRound() ? Diameter == other.Diameter : Width == other.Width && Height == other.Height);
	}

	public override bool Equals(object obj) => Equals(obj as DimensionData);

	public override int GetHashCode() => IsRound() ? Diameter.GetHashCode() : Width.GetHashCode() * 31 + Height.GetHashCode();

	public override string ToString() => IsRound() ? $"{Diameter}" : $"{Width}x{Height}";
}
