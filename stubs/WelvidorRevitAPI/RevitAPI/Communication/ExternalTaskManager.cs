// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Communication): queues tasks from modeless windows and
// runs them when Revit calls back through an external event.
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication;

public partial class ExternalTaskManager : IExternalEventHandler, IDisposable
{
	private readonly Queue<ExternalTask> m_tasks = new Queue<ExternalTask>();
	private readonly string m_name;
	private readonly ExternalEvent m_event;

	public ExternalTaskManager(string name)
	{
		m_name = name;
		m_event = ExternalEvent.Create(this);
	}

	/// <summary>Queues the task and asks Revit for a call back.</summary>
	public void ExecuteTask(ExternalTask task)
	{
		if (task == null)
			return;
		lock (m_tasks)
			m_tasks.Enqueue(task);
		m_event.Raise();
	}

	/// <summary>Revit's call back: runs the queued tasks on the active document.</summary>
	public void Execute(UIApplication app)
	{
		while (true)
		{
			ExternalTask task;
			lock (m_tasks)
			{
				if (m_tasks.Count == 0)
					return;
				task = m_tasks.Dequeue();
			}
			task.Execute(app.ActiveUIDocument);
		}
	}

	public string GetName() => m_name;

	public void Dispose() => m_event.Dispose();
}
