using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevMiscellaneousConv : CRevConvertableBase
	{
		public CRevMiscellaneousConv( global::Autodesk.Revit.DB.Document projectDocument ) : base( projectDocument )
		{
		}

		//----------------------------------------------------------------------
		// This method converts then necessary data to the specified version 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool convertTo( CMrvVersionInfo* toVersion )
		{
			// set status
			m_status = CRevConversionError.Success;

			// check version
			if ( CMrvVersionUtil0.versionBINARYCOMPAT_T( m_version, toVersion ) )
			{
				// A binary-compatible target is treated as an error, so no miscellaneous
				// conversion runs.
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// Only year 2013, version 4 has a conversion here; any other target is a version error.
			if ( CMrvVersionUtil0.getYear( toVersion ) != 2013 || CMrvVersionUtil0.getVersion( toVersion ) != 4 )
			{
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// convert to actual version
			if ( convertTo2013_4() )
			{
				CMrvVersionUtil0.copyToInfo( m_version, toVersion );
				System.GC.KeepAlive( this );
				return true;
			}

			return false;
		}
	}
}
