/*
 * Builds the dialog's lists of 3D views and view templates as items holding each view's name and
 * id value; OK copies the chosen view, template, offset and options back into the dialog data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class CRev3DSectionBoxVM
	{
		/// <summary>
		/// Lists the model's 3D views and view templates; OK writes the choices into the data.
		/// </summary>
		public CRev3DSectionBoxVM( CRev3DSectionBoxDialogData data )
		{
			m_modelData = data;
			okButtonClickedCmd = new RelayCommand( okButtonClicked, canOkClickedExecute );
			SetPropertyValue( "views", createViewList( data.views ) );
			SetPropertyValue( "templateViews", createViewList( data.templateViews ) );
			// Each change of the current view in the views list refreshes the new view settings.
			views.CurrentChanged += ( sender, e ) => updateNewViewSettings();
		}

		private static ListCollectionView createViewList( List<View> views )
		{
			List<SimpleItemVM> items = new List<SimpleItemVM>();
			foreach( View view in views )
			{
				items.Add( new SimpleItemVM( view.Name, ElemId.GetValue( view.Id ) ) );
			}
			return new ListCollectionView( items );
		}

		private void okButtonClicked( object dmy )
		{
			// The choice is matched by view name, so with duplicate names the first listed view is
			// taken; no match leaves the data's earlier selection in place.
			SimpleItemVM view = views.Cast<SimpleItemVM>().FirstOrDefault( item => item.Text1 == selectedView );
			if( view != null )
			{
				m_modelData.setSelectedView( view.Id );
			}
			SimpleItemVM template = templateViews.Cast<SimpleItemVM>().FirstOrDefault( item => item.Text1 == selectedTemplateView );
			if( template != null )
			{
				m_modelData.setSelectedTemplateView( template.Id );
			}
			int offset;
			if( int.TryParse( selectedOffset, out offset ) )
			{
				m_modelData.selectedOffset = offset;
			}
			m_modelData.isTileViewsChecked = isTileViewsChecked;
			m_modelData.isCreateNewViewChecked = isCreateNewViewChecked;
			m_modelData.newViewName = newViewName;
		}
	}
}
