/*
 * Air distribution box product that only changes one base rule: it never allows grid installation.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
	public class CRevDistributionBox : CRevProduct
	{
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
