// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): one pipe connector of a family, as made from an engine connection point.
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils;

public partial class CRevFamilyConnector
{
	/// <summary>Number of the connection point, 1 for the first connector of the family.</summary>
	public int id { get; set; }

	/// <summary>Nominal connection size (mm); 0 leaves the connector's size as it is.</summary>
	public double diameter_mm { get; set; }

	/// <summary>Design flow through the connector (L/s).</summary>
	public double flow_lps { get; set; }

	/// <summary>In for a supply (inlet) connection point, Out for a return one.</summary>
	public FlowDirectionType direction { get; set; }
}
