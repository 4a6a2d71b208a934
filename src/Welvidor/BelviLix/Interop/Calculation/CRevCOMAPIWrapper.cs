namespace Welvidor.BelviLix.Interop.Calculation
{
	/// <summary>
	/// Reads and sets the calculation engine's network data for the managed calculations:
	/// branches by id, their segments and connection ports, and the network's standard.
	/// </summary>
	public static unsafe class CRevCOMAPIWrapper
	{
		/// <summary>The duct branch of the given calculation id, null when there is none.</summary>
		public static CMrvDwp* dwpByBranchId(CMrvDwpNetwork* network, long id)
		{
			return network == null ? null : (CMrvDwp*)network->xnet.find(id);
		}

		public static int dwpCount(CMrvDwp* dwp)
		{
			return dwp->m_segmentCount;
		}

		public static CMrvDwpSegment* dwpSegment(CMrvDwp* dwp, int index)
		{
			return index >= 0 && index < dwp->m_segmentCount ? dwp->m_segments[index] : null;
		}

		public static bool dwpSegmentIsBranchEnd(CMrvDwpSegment* segment)
		{
			return segment->m_isBranchEnd;
		}

		public static bool dwpSegmentIsBranchConnection(CMrvDwpSegment* segment)
		{
			return segment->m_isBranchConnection;
		}

		/// <summary>The calculation id of the element the segment stands for, 0 for none.</summary>
		public static long dwpSegmentUserData(CMrvDwpSegment* segment)
		{
			return segment->m_userData;
		}

		public static void dwpCalculationNetworkSetCalculationStdId(CMrvDwpNetwork* network, CMrvDwpNetwork.dpCalculationStdId stdId)
		{
			network->m_calculationStdId = stdId;
		}

		/// <summary>The piping branch of the given calculation id, null when there is none.</summary>
		public static CMrvPwp* pwpByBranchId(CMrvPwpNetwork* network, long id)
		{
			return network == null ? null : (CMrvPwp*)network->xnet.find(id);
		}

		public static int pwpCount(CMrvPwp* pwp)
		{
			return pwp->m_segmentCount;
		}

		public static CMrvPwpSegment* pwpSegment(CMrvPwp* pwp, int index)
		{
			return index >= 0 && index < pwp->m_segmentCount ? pwp->m_segments[index] : null;
		}

		public static CMrvPwpConnectionPort* pwpConnectionPort(CMrvPwp* pwp, int index)
		{
			return index >= 0 && index < pwp->m_segmentCount ? pwp->m_ports[index] : null;
		}

		/// <summary>The id of the Revit connector the port stands for.</summary>
		public static int pwpConnectionPortElementId(CMrvPwpConnectionPort* port)
		{
			return port->m_elementId;
		}

		public static CMrvPwpSegment* pwpConnectionPortSegment(CMrvPwpConnectionPort* port)
		{
			return port->m_segment;
		}

		public static bool pwpSegmentIsBranchEnd(CMrvPwpSegment* segment)
		{
			return segment->m_isBranchEnd;
		}

		public static bool pwpSegmentIsBranchConnection(CMrvPwpSegment* segment)
		{
			return segment->m_isBranchConnection;
		}

		/// <summary>The calculation id of the element the segment stands for, 0 for none.</summary>
		public static long pwpSegmentUserData(CMrvPwpSegment* segment)
		{
			return segment->m_userData;
		}

		public static void pwpCalculationNetworkSetCalculationStdId(CMrvPwpNetwork* network, CMrvPwpNetwork.dpCalculationStdId stdId)
		{
			network->m_calculationStdId = stdId;
		}
	}
}
