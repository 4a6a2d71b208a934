// Stand-in for Autodesk.Revit.DB.MEPSystem of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>A system of connected elements; its members are the elements whose connectors name it.</summary>
public partial class MEPSystem : Element
{
	internal ElementId BaseEquipmentId { get; set; } = ElementId.InvalidElementId;

	public FamilyInstance BaseEquipment => Document?.GetElement(BaseEquipmentId) as FamilyInstance;

	private Connector baseEquipmentConnector;

	public Connector BaseEquipmentConnector
	{
		get => baseEquipmentConnector ?? BaseEquipment?.MEPModel?.ConnectorManager.connectors.FirstOrDefault(c => c.MEPSystem == this);
		set
		{
			baseEquipmentConnector = value;
			BaseEquipmentId = value?.Owner?.Id ?? ElementId.InvalidElementId;
		}
	}

	public ElementSet Elements
	{
		get
		{
			ElementSet set = new ElementSet();
			foreach (Element element in Document.elements.Values.Where(e => e.Id != BaseEquipmentId && ConnectorsOf(e).Any(c => c.MEPSystem == this)))
			{
				set.Insert(element);
			}
			return set;
		}
	}

	public bool IsEmpty => Elements.IsEmpty;

	/// <summary>Puts the connectors (and so their elements) into this system.</summary>
	public void Add(ConnectorSet connectors)
	{
		foreach (Connector connector in connectors)
		{
			connector.MEPSystem = this;
			Document?.ChangeLog.Add($"added {connector.Owner} #{connector.Id} to {this}");
		}
	}

	public void Remove(ConnectorSet connectors)
	{
		foreach (Connector connector in connectors)
		{
			if (connector.MEPSystem == this)
			{
				connector.MEPSystem = null;
				Document?.ChangeLog.Add($"removed {connector.Owner} #{connector.Id} from {this}");
			}
		}
	}

	internal static T Create<T>(Document document, ElementId typeId, string name, BuiltInCategory category) where T : MEPSystem, new()
	{
		T system = new T { TypeId = typeId, Category = document.GetCategory(category) };
		system.Name = name ?? string.Empty;
		return document.AddElement(system);
	}

	public ConnectorManager ConnectorManager { get; internal set; }

	/// <summary>
	/// This stub always reports true, while Revit's MEPSystem.IsValid tells whether the system is
	/// actually valid.
	/// </summary>
	public bool IsValid => true;

	internal static System.Collections.Generic.IEnumerable<Connector> ConnectorsOf(Element element) => element switch
	{
		MEPCurve curve => curve.ConnectorManager.connectors,
		FamilyInstance instance when instance.MEPModel != null => instance.MEPModel.ConnectorManager.connectors,
		_ => Enumerable.Empty<Connector>()
	};
}
