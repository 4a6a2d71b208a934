/*
 * Window that takes pane margins, a dock position and a target Guid in its constructor and keeps
 * them in private fields, whose defaults of 1 and Bottom are overwritten before
 * InitializeComponent runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using System;
using System.Windows;


namespace BelviLix.Plugins.Clash.UI.Views;
/// <summary>
/// Interaction logic for ClearanceReportUI.xaml
/// </summary>
public partial class ClearanceReportUI : Window
{
    public ClearanceReportUI(int left, int right, int top, int bottom, DockPosition position, Guid targetGuid)
    {
		m_left = left;
		m_right = right;
		m_top = top;
		m_bottom = bottom;
		m_position = position;
		m_targetGuid = targetGuid;
        InitializeComponent();
    }
    private DockPosition m_position = DockPosition.Bottom;
	private int m_left = 1, m_right = 1, m_top = 1, m_bottom = 1;
	private Guid m_targetGuid;
}
