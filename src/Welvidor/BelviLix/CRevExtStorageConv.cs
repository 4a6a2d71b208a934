/*
 * Moves a project's stored IFC data to a newer version. convertTo rejects a target that the
 * version check flags and accepts only 2013, version 11, which it passes to convertTo2013_11. That
 * method loads the IFC data, writes it into the document settings under the IFC storeys key and
 * saves the settings. On success the target version is recorded through copyToInfo.
 */
using Autodesk.Revit.DB;
using System;
using System.Runtime.InteropServices;
using System.Linq;

namespace Welvidor.BelviLix
{
	public partial class CRevExtStorageConv : CRevConvertableBase 
	{
		public CRevExtStorageConv( global::Autodesk.Revit.DB.Document projectDocument ) : base( projectDocument )
		{
		}

		//----------------------------------------------------------------------
		// This method converts then necessary ifc data to the specified version 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool convertTo( CMrvVersionInfo* toVersion )
		{
			// set status
			m_status = CRevConversionError.Success;

			// check version
			if ( CMrvVersionUtil0.versionBINARYCOMPAT_T( m_version, toVersion ) )
			{
				// When versionBINARYCOMPAT_T returns true for this pair, the target counts as a
				// version error and no conversion runs.
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// convert to actual version
			bool retVal = false;
			// Any other year and version pair leaves retVal false and the status ErrVersion, so
			// the method returns false and the version info is not copied.
			if ( CMrvVersionUtil0.getYear( toVersion ) == 2013 && CMrvVersionUtil0.getVersion( toVersion ) == 11 )
				retVal = convertTo2013_11();
			else
				m_status = CRevConversionError.ErrVersion;

			// convert version info
			if ( retVal )
			{
				CMrvVersionUtil0.copyToInfo( m_version, toVersion );
				System.GC.KeepAlive( this );
				return true;
			}

			return false;
		}

		//----------------------------------------------------------------------
		// This method converts from 2012/11 to 2013/11 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		private bool convertTo2013_11()
		{
			// get 
			string ifcData = null;
			ifcData = loadIfcData();

			// set
			CRevDocument.get( m_rDocument ).settings.setValue( CRevDocumentUtil.IFC_STOREYS_SETTING, ifcData );

			// store
			CRevDocument.get( m_rDocument ).settings.save( "IFC Extensible storage to 2013.11" );
			System.GC.KeepAlive( this );

			// Nothing here reports failure, so this method returns true unless loading or saving
			// throws.
			return true;
		}
	}
}
