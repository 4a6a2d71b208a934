using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRev3DSectionBoxDialogData
	{
		/// <summary>
		/// The document's orthogonal 3D views to box in, and its 3D view templates.
		/// </summary>
		public CRev3DSectionBoxDialogData( Document doc )
		{
			m_document = doc;
			m_views = new List<View>();
			m_templateViews = new List<View>();
			foreach( View3D view in new FilteredElementCollector( doc ).OfClass( typeof( View3D ) ).Cast<View3D>() )
			{
				if( view.IsTemplate )
				{
					m_templateViews.Add( view );
				}
				else if( !view.IsPerspective )
				{
					m_views.Add( view );
				}
			}
		}

		/// <summary>
		/// The error of a new view name: empty, or already a view's name; null when it is good.
		/// </summary>
		public string validateViewName( string viewName )
		{
			if( string.IsNullOrEmpty( viewName ) )
			{
				return CRevString.localStr_TODO_LOCALIZE( "Give a name for the new view" );
			}
			if( isViewNameExist( viewName ) )
			{
				return CRevString.localStr_TODO_LOCALIZE( "A view with this name already exists" );
			}
			return null;
		}

		/// <summary>
		/// The model view's name with the first free number after it, e.g. "{3D} 1".
		/// </summary>
		public string defaultViewName( string modelViewName )
		{
			string name = modelViewName + " 1";
			while( isViewNameExist( name ) )
			{
				name = CRevString.increaseNumberEndOfStr( name );
			}
			return name;
		}
	}
}
