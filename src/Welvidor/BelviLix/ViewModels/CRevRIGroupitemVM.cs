/*
 * Groups format nodes in the running-index tree. A group counts as active when any of its child
 * formats is active, formats can be looked up by name, and disposing the group disposes every
 * child that implements IDisposable.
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
	public class CRevRIGroupitemVM : CRevRIITemBaseVM, IDisposable
	{
		private readonly Dictionary<String, CRevRIFormatITemVM> formatDict;

		private void disposeNodes()
		{
			if (Nodes == null)
				return;
			foreach (var node in Nodes)
			{
				if (node is IDisposable)
				{
					((IDisposable)node).Dispose();
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// A group with no children is inactive. Every child is cast to CRevRIFormatITemVM, and the
		/// loop stops at the first active one.
		/// </summary>
		public override bool IsActive
		{
			get
			{
				if (Nodes == null)
					return false;
				bool result = false;
				foreach (CRevRIFormatITemVM format in Nodes)
				{
					if (format.IsActive)
					{
						result = true;
						break;
					}
				}
				GC.KeepAlive(this);
				return result;
			}
		}
		
		/// <summary>
		/// Returns null for a name that is not a key in formatDict, rather than throwing.
		/// </summary>
		public CRevRIFormatITemVM findFormat(String formatName)
		{
			if (formatDict.ContainsKey(formatName))
			{
				CRevRIFormatITemVM result = formatDict[formatName];
				GC.KeepAlive(this);
				return result;
			}
			GC.KeepAlive(this);
			return null;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				disposeNodes();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
