/*
 * Base class for running-index tree nodes. Each node records a role (group, format, single index
 * or range) and keeps its owning tree. Subclasses supply the index items, part types and
 * disciplines they cover.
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
	public abstract class CRevRIITemBaseVM : TreeItemVM
	{
		public enum RITreeItemRole
		{
			Group,
			Format,
			RI,
			RIRange,
			RIRangeSingle
		}

		private RITreeItemRole _role;
		public RITreeItemRole role 
		{
			get => _role; 
			set => _role = value; 
		}

		public CRevRIITemBaseVM(CRevRITreeVM owner, TreeItemVM parent, String text1, RITreeItemRole role) : base(owner, parent, text1) 
		{
			this.role = role;
			m_riTree = owner;
		}

		public abstract List<CRevRIItemVM> fetchRIItems();

		public abstract List<PartClassification> validPartTypes();

		public abstract List<int> validDisciplines();

		/// <summary>
		/// When the owning tree hides unused nodes, an inactive node is made invisible and reports
		/// 0 without checking the text. Otherwise the base filter decides.
		/// </summary>
		public override int ApplyFilter(String filterStr)
		{
			if ((m_riTree.hideUnused) && (!IsActive))
			{
				IsVisible = false;
				return 0;
			}
			return base.ApplyFilter(filterStr);
		}

		/// <summary>
		/// A node holds nothing of its own to release; nodes with native data override this.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		protected CRevRITreeVM m_riTree;
	}
}
