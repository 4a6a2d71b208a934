// Stand-in for Autodesk.Revit.DB.UpdaterRegistry of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>Records the updaters registered and their triggers (the stand-in runs none of them by itself).</summary>
public partial class UpdaterRegistry
{
	private static readonly Dictionary<UpdaterId, IUpdater> Updaters = new Dictionary<UpdaterId, IUpdater>();

	private static readonly Dictionary<UpdaterId, List<(ElementFilter Filter, ChangeType Change)>> Triggers = new Dictionary<UpdaterId, List<(ElementFilter, ChangeType)>>();

	/// <summary>The updaters registered now.</summary>
	public static IList<IUpdater> Registered => Updaters.Values.ToList();

	/// <summary>
	/// Registering again silently replaces the updater, and the other overloads drop their
	/// arguments; Revit throws for an updater already registered.
	/// </summary>
	public static void RegisterUpdater(IUpdater updater) => Updaters[updater.GetUpdaterId()] = updater;

	public static void RegisterUpdater(IUpdater updater, bool isOptional) => RegisterUpdater(updater);

	public static void RegisterUpdater(IUpdater updater, Document document) => RegisterUpdater(updater);

	public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional) => RegisterUpdater(updater);

	public static bool IsUpdaterRegistered(UpdaterId id) => Updaters.ContainsKey(id);

	public static bool IsUpdaterRegistered(UpdaterId id, Document document) => IsUpdaterRegistered(id);

	public static void UnregisterUpdater(UpdaterId id)
	{
		Updaters.Remove(id);
		Triggers.Remove(id);
	}

	public static void UnregisterUpdater(UpdaterId id, Document document) => UnregisterUpdater(id);

	public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
	{
		if (!Triggers.TryGetValue(id, out var list))
		{
			Triggers[id] = list = new List<(ElementFilter, ChangeType)>();
		}
		list.Add((filter, change));
	}

	public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => AddTrigger(id, filter, change);

	public static void RemoveAllTriggers(UpdaterId id) => Triggers.Remove(id);

	/// <summary>
	/// Empty, so enabling or disabling changes nothing.
	/// </summary>
	public static void EnableUpdater(UpdaterId id)
	{
	}

	public static void DisableUpdater(UpdaterId id)
	{
	}
}
