/*
 * Holds state for a riser tool working on one reference curve: the constructor derives the UI
 * document, active view and level list from the curve's owner document. Both handlers send Escape
 * to Revit; one marks that the selection mode is changing and refocuses Revit, the other clears
 * that mark on close. getVmId picks one of four identifiers by the curve's kind, each a fresh GUID
 * made when the type is first initialized and shared by all instances.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	public partial class CRevRiserTool
	{
		public CRevRiserTool(CRevCurveElement referenceCurve)
		{
			m_uiDocument = new Autodesk.Revit.UI.UIDocument(referenceCurve.OwnerDocument);

			m_referenceCurve = referenceCurve;
			m_activeView = m_uiDocument.ActiveView;
			m_levels = getLevels(m_uiDocument.Document);
			GC.KeepAlive(this);
		}

		protected void onSelectionModeChange(object param)
		{
			m_selModeChange = true;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();

			GC.KeepAlive(this);
		}

		protected void onUserClose(object param)
		{
			m_selModeChange = false;
			CRevUtil.sendEscToRevit();

			GC.KeepAlive(this);
		}

		protected string getVmId()
		{
			if (m_referenceCurve.isDuct())
			{
				GC.KeepAlive(this);
				return m_ductVmId;
			}
			if (m_referenceCurve.isPipe())
			{
				GC.KeepAlive(this);
				return m_pipeVmId;
			}
			if (m_referenceCurve.isConduit())
			{
				GC.KeepAlive(this);
				return m_conduitVmId;
			}

			// Any curve that is not a duct, pipe or conduit falls through to the tray identifier.
			return m_trayVmId;
		}

		static CRevRiserTool()
		{
			Guid gidTray = System.Guid.NewGuid();
			Guid gidDuct = System.Guid.NewGuid();
			Guid gidPipe = System.Guid.NewGuid();
			Guid gidConduit = System.Guid.NewGuid();
			m_trayVmId = gidTray.ToString();
			m_ductVmId = gidDuct.ToString();
			m_pipeVmId = gidPipe.ToString();
			m_conduitVmId = gidConduit.ToString();
		}

		protected static string m_ductVmId;
		protected static string m_pipeVmId;
		protected static string m_conduitVmId;
		protected static string m_trayVmId;

		protected UIDocument m_uiDocument;
		protected CRevCurveElement m_referenceCurve;
		protected List<Level> m_levels;
		protected View m_activeView;
		protected bool m_selModeChange;
	}
}
