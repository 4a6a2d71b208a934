/*
 * Describes a mixing-valve pipe component. The constructor tags it with the mixing-valve part
 * class. installationProperties puts an identity group with installation and status codes ahead of
 * the groups returned by CRevPipeComponent. getConnectionProperties relabels a range of connection
 * points in MC mode.
 */
using System;
using System.Collections.Generic;

using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Represents the Mixing Valve.
	/// </summary>
	public class CRevMixingValve : CRevPipeComponent
	{
		/// <summary>
		/// Constructs CRevMixingValve objects.
		/// </summary>
		public CRevMixingValve() 
		{ 
			try
			{
				classification.partClassId = CQpd.partClassId.PCI_MIXING_VALVE;
				GC.KeepAlive(this);
			}

			catch
			{
				Dispose(true);
				throw;
			}
			
		}


		#region BelviLix methods ----------------------------------------------------

		public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
		{
			List<CRevProductPropertyGroup> p = null;
			List<CRevProductPropertyGroup> pbase;
			CRevProductPropertyGroup g = null;

			pbase = null;
			p = new List<CRevProductPropertyGroup>();

			g = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
			initInstallationCodeProperty(rdoc, ref g, CQpd.partClassId.PCI_CISFB_CODE, CMrvVariableData.groupFlag.DGF_INSTALLATION_CODE_PCI_CISFB);
			initStatusCodeProperty(rdoc, ref g);
			p.Add(g);

			pbase = base.installationProperties(rdoc);
			p.AddRange(pbase);
			GC.KeepAlive(this);
			return p;
		}

		public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
		{
			base.getConnectionProperties(con, prCon);
			int prEnum = con.connectionPointId;
			if (isMC)
			{
				// The range is inclusive, and the new label replaces the base group name rather
				// than prefixing it: point 450 becomes "Mixed Hot Water", while point 460 keeps
				// the name set by the base call.
				if (prEnum >= 442 && 
					prEnum <= 459)
				{
					prCon.groupName = CRevString.localStr(70906, "Mixed Hot Water");
				}
			}

			GC.KeepAlive(this);
		}
		#endregion // BelviLix methods ------------------------------------------------
	}
}
