using System;
using System.Collections.Generic;
using MrvWinInt = Welmefen.BelviLix.Lib.WindowsInterop;

namespace Welvidor.BelviLix.RevitInternals
{
	public partial class CRevProcessStateInfo
	{
		public partial class CCandidateElement
		{
			internal CCandidateElement(long elementId, Autodesk.Revit.DB.XYZ point_ft)
			{
				m_elemId = elementId;
				m_point_ft = point_ft;
			}
		}

		/// <summary>
		/// The elements Revit offers as pick candidates, as the message window hook has seen
		/// them; null without a live hook window.
		/// </summary>
		private unsafe IDictionary<long, CCandidateElement> getCandidates()
		{
			if (m_msgWndHook == null)
				return null;
			MrvWinInt.CHookWindow* window = (MrvWinInt.CHookWindow*)m_msgWndHook;
			if (!MrvWinInt.CHookWindowInterop.windowExists(window))
				return null;

			Dictionary<long, CCandidateElement> candidates = new Dictionary<long, CCandidateElement>();
			foreach (Tuple<long, double, double, double> candidate in MrvWinInt.CHookWindowInterop.candidates(window))
				candidates[candidate.Item1] = new CCandidateElement(candidate.Item1, new Autodesk.Revit.DB.XYZ(candidate.Item2, candidate.Item3, candidate.Item4));
			return candidates;
		}
	}
}
