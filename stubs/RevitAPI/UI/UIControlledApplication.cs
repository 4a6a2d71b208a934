// Stand-in for the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI;

/// <summary>What Revit hands an add-in at start; the ribbon calls are recorded so that the host can print them.</summary>
public partial class UIControlledApplication
{
	private readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();

	public UIControlledApplication(ControlledApplication controlledApplication)
	{
		ControlledApplication = controlledApplication;
	}

	public ControlledApplication ControlledApplication { get; }

	/// <summary>The tabs created so far, in order ("Add-Ins" holds the panels made without a tab).</summary>
	public IEnumerable<string> TabNames => tabs.Keys;

	public void CreateRibbonTab(string tabName)
	{
		if (tabs.ContainsKey(tabName))
		{
			throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " already exists.");
		}
		tabs[tabName] = new List<RibbonPanel>();
		Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
	}

	public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);

	public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
	{
		if (!tabs.TryGetValue(tabName, out var panels))
		{
			if (tabName != "Add-Ins")
			{
				throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " does not exist.");
			}
			tabs[tabName] = panels = new List<RibbonPanel>();
		}
		RibbonPanel panel = new RibbonPanel(panelName);
		panels.Add(panel);
		Autodesk.Windows.RibbonTab tab = Autodesk.Windows.ComponentManager.Ribbon.FindTab(tabName);
		if (tab == null)
		{
			Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(tab = new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
		}
		tab.Panels.Add(panel.Mirror);
		return panel;
	}

	public List<RibbonPanel> GetRibbonPanels(string tabName) => tabs.TryGetValue(tabName, out var panels) ? panels.ToList() : new List<RibbonPanel>();

	public event System.EventHandler<Autodesk.Revit.UI.Events.ApplicationClosingEventArgs> ApplicationClosing;

	public void RaiseApplicationClosing() => ApplicationClosing?.Invoke(this, new Autodesk.Revit.UI.Events.ApplicationClosingEventArgs());
}
