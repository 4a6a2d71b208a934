/*
 * Orders Revit levels by ascending project elevation, lowest first when sorting; both arguments
 * must be non-null.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevLevelHeightComparer : IComparer<Autodesk.Revit.DB.Level>
	{
		public virtual int Compare(Autodesk.Revit.DB.Level a, Autodesk.Revit.DB.Level b)
		{
			int cmp;
			cmp = a.ProjectElevation.CompareTo(b.ProjectElevation);

			GC.KeepAlive(this);
			return cmp;
		}
	}
}
