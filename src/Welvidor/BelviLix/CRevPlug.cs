/*
 * Models a duct plug product that keeps an end-of-duct placement flag and never allows grid
 * installation.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using System.Windows.Forms;
using System.Windows;

namespace Welvidor.BelviLix
{
	public class CRevPlug : CRevProduct
	{
		// Install to end of duct [-]
		protected bool m_installEndOfDuct;

		public CRevPlug()
		{
		}

		public bool installEndOfDuct
		{
			get { return m_installEndOfDuct; }
			set { m_installEndOfDuct = value;}
		}

		public override bool isGridInstallationAllowed
		{
			get
			{
				bool ret;
				ret = false;
				return ret;
			}
		}
	}
}
