// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Communication): a task that runs an action with a value on the active document.
using System;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication;

public partial class GenericTask<T> : ExternalTask
{
	private readonly T m_value;
	private readonly Action<UIDocument, T> m_action;

	public GenericTask(T value, Action<UIDocument, T> action)
	{
		m_value = value;
		m_action = action;
	}

	public override void Execute(UIDocument uiDocument) => m_action(uiDocument, m_value);
}
