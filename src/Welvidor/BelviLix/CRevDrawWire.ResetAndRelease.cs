using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevDrawWire
	{
		/// <summary>Back to waiting for a start point: the picks of the wire being drawn are dropped.</summary>
		void reset()
		{
			m_state = 0;
			m_firstElement = null;
			m_secondElement = null;
			m_firstPoint = null;
			m_secondPoint = null;
			m_updatePreview = true;
		}

		/// <summary>The end of the previous wire that is joined to nothing, null when there is none.</summary>
		CRevConnector getFreeEnd()
		{
			if (m_previousWire == null || m_previousWire.ApiElement == null || !m_previousWire.ApiElement.IsValidObject)
				return null;
			foreach (CRevConnector end in new[] { m_previousWire.startConnector, m_previousWire.endConnector })
			{
				if (end != null && end.connector != null && !end.connector.IsConnected)
					return end;
			}
			return null;
		}

		/// <summary>A mouse move asks for the preview to follow, unless the toolbar has the focus.</summary>
		void mouseMoveEventHandler_Hook(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!toolbarHasFocus())
				m_updatePreview = true;
		}

		/// <summary>Stops the hooks and timer and takes the preview, dimensions and highlight away.</summary>
		void releaseResources()
		{
			disableHooks();
			m_threadHook?.Dispose();
			m_threadHook = null;
			if (m_timer != null)
			{
				m_timer.Stop();
				m_timer.Dispose();
				m_timer = null;
			}
			if (m_document != null && m_document.IsValidObject)
			{
				deleteWirePreview();
				deleteTemporaryDimensions();
				ResetHighlightElement(true);
			}
		}
	}
}
