/*
 * Custom sort for a ListCollectionView that reads each item's sort member path, possibly dotted,
 * passes the values to the supplied comparer and negates the result for descending order.
 */
using NorroVan.ViewModels.ViewManager;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
	public class DataGridSortComparer : IComparer
	{
		private IComparer comparer;
		private ListSortDirection sortDirection;
		private string propertyName;
		/// <summary>
		/// Resolved and cached on the first compared item, then reused as it is for every later
		/// pair.
		/// </summary>
		private PropertyInfo property;

		public DataGridSortComparer(IComparer comparer, ListSortDirection sortDirection, string propertyName)
		{
			this.comparer = comparer;
			this.sortDirection = sortDirection;
			this.propertyName = propertyName;
		}

		public int Compare(object x, object y)
		{
			if (string.IsNullOrEmpty(propertyName))
				return 0;

			var xx = x;
			var yy = y;
			if (property == null || propertyName.Contains("."))
			{
				bool setProperty = property == null;
				if (propertyName.Contains("."))
				{
					// For "A.B" the loop ends with xx and yy holding each item's A value and dummy
					// holding B on A's type, with empty segments skipped, and this walk runs again
					// on every call.
					string[] reference = propertyName.Split('.');
					var type = x.GetType();
					PropertyInfo dummy = null;
					for (int i = 0; i < reference.Length; ++i)
					{
						string currentProperty = reference[i];
						if (!string.IsNullOrEmpty(currentProperty)) {
							if (dummy != null)
							{
								type = dummy.PropertyType;
								xx = xx == null ? null : dummy.GetValue(xx);
								yy = yy == null ? null : dummy.GetValue(yy);
							}
							dummy = type.GetProperty(currentProperty);
						}
					}
					if (setProperty)
						property = dummy;
				}
				else
				{
					property = x.GetType().GetProperty(propertyName);
				}
			}

			var prop = property;

			// A missing property or a null along the path makes the pair compare as equal.
			if (xx == null || prop == null || yy == null)
				return 0;

			var xValue = prop.GetValue(xx);
			var yValue = prop.GetValue(yy);

			int result;
			// For these two paths the comparer gets the whole items, not the property values.
			if (propertyName == "Name" || propertyName == "Dependency")
			{
				result = comparer.Compare(x, y);
			}
			else
			{
				result = comparer.Compare(xValue, yValue);
				if (result == 0)
				{
					// Ties on the property value are broken by FloorPlanComparer on the whole
					// items.
					result = new FloorPlanComparer().Compare(x, y);
				}
			}

			return sortDirection == ListSortDirection.Ascending ? result : -result;
		}
	}
}
