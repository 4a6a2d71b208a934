/*
 * Shows the settings dialog for a 3D section box and returns what the user entered. The
 * constructor keeps the document and wraps it in a UIDocument and UIApplication. requestSettings
 * fills a CRev3DSectionBoxDialogData with the document's 3D views and wraps it in a
 * CRev3DSectionBoxVM. It then shows a ThreeDSectionBoxWindow through WindowManager, and the dialog
 * writes its choices back into that same data object. The static constructor makes one view model
 * id, which every instance shares.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Runtime.InteropServices;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Windows.Point;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Views;

using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
	public partial class CRev3DSectionBox
	{
		private UIView m_selected3DUiView;
		private Document m_document;
		private UIDocument m_uiDocument;
		private UIApplication m_uiApplication;

		static private String m_VmId; //!< View model id

		// THE METHODS

		/**
		 * @brief Constructor.
		 * @param doc Reference to document.
		 */
		public CRev3DSectionBox( Document doc )
		{
			m_document   = doc;
			m_uiDocument = new UIDocument( doc );
			m_uiApplication = new UIApplication( doc.Application );

			GC.KeepAlive( this );
		}

		/**
		 * @brief Displays dialog to collect parameters.
		 */
		public CRev3DSectionBoxDialogData requestSettings()
		{
			CRev3DSectionBoxDialogData data = null;

			ThreeDSectionBoxWindow dlg = null;
			CRev3DSectionBoxVM m = null;

			dlg = null;

			data = new CRev3DSectionBoxDialogData( m_document );

			m = new CRev3DSectionBoxVM( data );

			dlg = new ThreeDSectionBoxWindow();

			// Every call passes the same m_VmId, so all dialogs opened from this class use one
			// view model id.
			bool ok = WindowManager.Instance.ShowWindow( dlg, m, m_VmId, true );

			if( ok == false )
			{
				GC.KeepAlive( this );
				// A null result means the window was not confirmed, and callers must check for it
				// before reading settings.
				return null;
			}

			return data;
		}

		/// <summary>
		/// This runs once, before the class is first used, so m_VmId holds one new Guid string for
		/// the life of the process.
		/// </summary>
		static CRev3DSectionBox()
		{
			Guid id;
			id = Guid.NewGuid();
			m_VmId = id.ToString();
		}
	}
}
