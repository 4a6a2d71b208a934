/*
 * Builds a column entry for a view. The name is the localized name of the view's type, or else the
 * model type name read from the view's type element. The view's ViewType is stored alongside it,
 * and index is left for callers to set.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class CRevSheetColumn
	{
		private string m_name;

		private ViewType m_viewType;

		private int m_index;

		public CRevSheetColumn(View view)
		{
			string text = null;
			text = CRevView.getLocalizedViewTypeName(view.ViewType);
			// The fallback runs only when no localized name comes back. It wraps the view and then
			// its type element, each in a using block, so both wrappers are disposed once the
			// parameter has been read.
			if (text == null)
			{
				using (CRevElement cRevElement = new CRevElement((Element)view))
				{
					using (CRevElement cRevElement2 = new CRevElement(cRevElement.TypeElement))
					{
						// The value is reset to empty before the ref lookup, so it is no longer
						// null going into that call.
						text = string.Empty;
						cRevElement2.Parameters.tryGetValue(BuiltInParameter.ALL_MODEL_TYPE_NAME, ref text);
					}
				}
			}
			name = text;
			viewType = view.ViewType;
			GC.KeepAlive(this);
		}

		public string name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public ViewType viewType
		{
			get
			{
				return m_viewType;
			}
			set
			{
				m_viewType = value;
			}
		}

		public int index
		{
			get
			{
				return m_index;
			}
			set
			{
				m_index = value;
			}
		}
	}
}
