using System.Collections.Generic;
using System.IO;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Carries the dialog's choices between the window and the command. The selected views are
	/// Revit views looked up by element id in document.
	/// </summary>
	public partial class CRev3DSectionBoxDialogData
	{
		private Document         m_document;
		private View             m_selectedView;
		private View             m_selectedTemplateView;
		private int              m_selectedOffset;
		private bool             m_isTileViewsChecked;
		private bool             m_isCreateNewViewChecked;
		private string           m_newViewName;

		private List<View>        m_views;
		private List<View>        m_templateViews;

		/// <summary>
		/// Reads the document's 3D views: the ones that aren't templates into views, the 3D view
		/// templates into templateViews.
		/// </summary>
		public CRev3DSectionBoxDialogData( Document document )
		{
			m_document = document;
			m_views = new List<View>();
			m_templateViews = new List<View>();
			foreach( View3D view in new FilteredElementCollector( document ).OfClass( typeof( View3D ) ) )
			{
				if( view.IsTemplate )
					m_templateViews.Add( view );
				else
					m_views.Add( view );
			}
		}


		/// <summary>
		/// The comparison is exact and case-sensitive. Throws if views was never assigned, because
		/// m_views starts as null.
		/// </summary>
		/// <summary>
		/// Null for a name a new view can take; otherwise why it can't (empty, or taken by a view).
		/// </summary>
		public string validateViewName( string viewName )
		{
			if( string.IsNullOrWhiteSpace( viewName ) )
				return "The view name can't be empty.";
			if( isViewNameExist( viewName ) )
				return "A view with this name already exists.";
			return null;
		}

		/// <summary>
		/// A free name for the new section box view made from the view: "name Section Box",
		/// numbered when taken.
		/// </summary>
		public string defaultViewName( string baseViewName )
		{
			string name = baseViewName + " Section Box";
			for( int i = 2; isViewNameExist( name ); ++i )
				name = string.Format( "{0} Section Box ({1})", baseViewName, i );
			return name;
		}

		public bool isViewNameExist( string viewName ) //!< [UnmanagedType.U1]
		{
			View pView = null;
			foreach (var item in m_views) {
				pView = item;
				if (pView.Name == viewName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when the id has no element. The cast throws if the element exists but is
		/// not a View.
		/// </summary>
		public View view( long viewId )
		{
			Element        elem  = null;
			View           ret;

			View view = null;

			// document must be set before this call, or it throws.
			elem = document.GetElement( ElemId.Create( viewId ) );

			if( elem != null )
			{
				view = (View)elem;

				ret = view;
			}
			else
			{
				ret = null;
			}

			return ret;
		}

		public void setSelectedTemplateView( long viewId )
		{
			View view = null;

			// An invalid id is ignored and leaves the earlier selection in place, so the value can
			// be cleared only through the property.
			if( viewId != ElemId.GetValue( ElementId.InvalidElementId ) )
			{
				view = this.view( viewId );

				if( view != null )
				{
					selectedTemplateView = view;
				}
			}
		}

		public void setSelectedView( long viewId )
		{
			View view = null;

			// As with the template, an invalid or unknown id keeps the previous selection rather
			// than clearing it.
			if( viewId != ElemId.GetValue( ElementId.InvalidElementId ) )
			{
				view = this.view( viewId );

				if( view != null )
				{
					selectedView = view;
				}
			}
		}

		// propetries

		public Document document
		{
			get { return m_document; }
			set { m_document = value; }
		}

		/// @brief List of views. This contains Revit views not MCREV3DVIEWs
		public List<View> views
		{
			get {
				// Returns the stored list itself, so callers that change it change this object's
				// list.
				List<View> retPtr = m_views;
				return retPtr;
			}
			set { m_views = value; }
		}

		/// @brief List of template views. This contains Revit views not MCREV3DVIEWs
		public List<View> templateViews
		{
			get {
				List<View> retPtr = m_templateViews;
				return retPtr;
			}
			set { m_templateViews = value; }
		}

		/// @brief Current selection. Set in dialog
		public View selectedView
		{
			get { return m_selectedView; }
			set { m_selectedView = value; }
		}

		/// @brief Selected 3D view template. Set in dialog
		public View selectedTemplateView
		{
			get { return m_selectedTemplateView; }
			set { m_selectedTemplateView = value; }
		}

		/// @brief Selected offset. Set in dialog
		public int selectedOffset
		{
			get { return m_selectedOffset; }
			set { m_selectedOffset = value; }
		}

		/// @brief Arrange checked. Set in dialog
		public bool isTileViewsChecked
		{
			get { return m_isTileViewsChecked; }
			set { m_isTileViewsChecked = value; }
		}

		/// @brief Create new view checked. Set in dialog
		public bool isCreateNewViewChecked //!< [UnmanagedType.U1]
		{
			get { return m_isCreateNewViewChecked; }
			set { m_isCreateNewViewChecked = value; }
		}

		/// @brief New view name. Set in dialog
		public string newViewName
		{
			get { return m_newViewName; }
			set { m_newViewName = value; }
		}
	}
}
