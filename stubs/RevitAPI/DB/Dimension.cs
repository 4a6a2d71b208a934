// Stand-in for Autodesk.Revit.DB.Dimension of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Dimension : Element
{
	public Curve Curve { get; internal set; }

	public ReferenceArray References { get; internal set; } = new ReferenceArray();

	/// <summary>The measured length: the length of the dimension line.</summary>
	public double? Value
	{
		get
		{
			if (Curve == null)
			{
				return null;
			}
			return Curve.Length;
		}
	}

	public string ValueString => Value?.ToString(System.Globalization.CultureInfo.InvariantCulture);

	private XYZ textPosition;

	public XYZ TextPosition
	{
		get => textPosition ?? Curve?.Evaluate(0.5, true);
		set => textPosition = value;
	}

	public DimensionType DimensionType => Document?.GetElement(GetTypeId()) as DimensionType;
}
