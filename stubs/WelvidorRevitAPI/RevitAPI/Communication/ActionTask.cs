// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Communication): a task that runs an action on the active document.
using System;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication;

public partial class ActionTask : ExternalTask
{
	private readonly Action<UIDocument> m_action;

	public ActionTask(Action<UIDocument> action)
	{
		m_action = action;
	}

	public override void Execute(UIDocument uiDocument) => m_action(uiDocument);
}
