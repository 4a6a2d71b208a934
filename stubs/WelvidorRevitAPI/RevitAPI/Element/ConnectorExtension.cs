// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): the system classification a connector is for.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public static partial class ConnectorExtension
{
	/// <summary>The classification of the connector's system, else the one its piping or duct system type stands for.</summary>
	public static MEPSystemClassification SystemClassification(this Connector connector)
	{
		if (connector.MEPSystem?.Document?.GetElement(connector.MEPSystem.GetTypeId()) is MEPSystemType type)
			return type.SystemClassification;
		if (connector.Domain == Domain.DomainPiping)
			return (MEPSystemClassification)(int)connector.PipeSystemType;
		if (connector.Domain == Domain.DomainHvac)
			return (MEPSystemClassification)(int)connector.DuctSystemType;
		return MEPSystemClassification.UndefinedSystemClassification;
	}
}
