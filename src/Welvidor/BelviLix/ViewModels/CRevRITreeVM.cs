/*
 * Tree of running-index nodes whose hideUnused switch is read by each node's ApplyFilter.
 */
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.RunningIndex;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevRITreeVM : TreeVM
	{
		/// <summary>
		/// Setting the switch re-runs the tree filter with the current FilterCondition, treated as
		/// empty when null, so inactive nodes hide or reappear immediately.
		/// </summary>
		public bool hideUnused
		{
			get => PropertyValue<Boolean>("hideUnused");
			set
			{
				SetPropertyValue<Boolean>("hideUnused", value);
				String text = String.IsNullOrEmpty(FilterCondition) ? string.Empty : FilterCondition;
				base.ApplyFilter(text);
			}
		}
		
		private readonly Dictionary<String, CRevRIGroupitemVM> groupDict = new Dictionary<String, CRevRIGroupitemVM>();

		public CRevRITreeVM()
		{
		}
	}
}
