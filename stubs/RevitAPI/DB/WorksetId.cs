// Stand-in for Autodesk.Revit.DB.WorksetId of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class WorksetId
{
	public static readonly WorksetId InvalidWorksetId = new WorksetId(-1);

	public WorksetId(int id)
	{
		IntegerValue = id;
	}

	public int IntegerValue { get; }

	public override bool Equals(object obj) => obj is WorksetId other && other.IntegerValue == IntegerValue;

	public override int GetHashCode() => IntegerValue;

	public static bool operator ==(WorksetId a, WorksetId b) => a is null ? b is null : a.Equals(b);

	public static bool operator !=(WorksetId a, WorksetId b) => !(a == b);

	public override string ToString() => IntegerValue.ToString();
}
