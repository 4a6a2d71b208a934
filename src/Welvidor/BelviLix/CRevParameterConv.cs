/*
 * Upgrades project parameters for three target versions. convertTo checks the target and picks a
 * conversion by year and version. For 2011/11, lighting-fixture types get their magi2DFilename
 * value moved into magi_symbolId. For 2012/11, a sprinkler instance's second overlap diameter is
 * filled from the first while it is still zero. For 2019/0, convertTo2019 is called. Each shown
 * conversion runs in its own transaction, refuses family documents and reports a failed commit as
 * ErrTransaction. On success the target is recorded through copyToInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	public partial class CRevParameterConv : CRevConvertableBase 
	{
		public CRevParameterConv( global::Autodesk.Revit.DB.Document projectDocument ) : base( projectDocument )
		{
		}

		//----------------------------------------------------------------------
		// This method converts then necessary parameters to the specified version 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool convertTo( CMrvVersionInfo* toVersion )
		{
			// set status
			m_status = CRevConversionError.Success;

			// check version
			if ( CMrvVersionUtil0.versionBINARYCOMPAT_T( m_version, toVersion ) )
			{
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// convert to actual version
			bool retVal = false;
			// Year and version must both match.
			if ( CMrvVersionUtil0.getYear( toVersion ) == 2011 && CMrvVersionUtil0.getVersion( toVersion ) == 11 )
				retVal = convertTo2011_11();
			else if ( CMrvVersionUtil0.getYear( toVersion ) == 2012 && CMrvVersionUtil0.getVersion( toVersion ) == 11 )
				retVal = convertTo2012_11();
			else if ( CMrvVersionUtil0.getYear( toVersion ) == 2019 && CMrvVersionUtil0.getVersion( toVersion ) == 0 )
				retVal = convertTo2019();
			else
				m_status = CRevConversionError.ErrVersion;

			// convert version info
			if ( retVal )
			{
				// This is reached only when the chosen conversion returned true. An unmatched pair
				// never gets here and keeps ErrVersion.
				CMrvVersionUtil0.copyToInfo( m_version, toVersion );
				System.GC.KeepAlive( this );
				return true;
			}

			return false;
		}

		//----------------------------------------------------------------------
		// This method converts from 2008/6 to 2011/11
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		private bool convertTo2011_11()
		{
			using ( Transaction tr = new Transaction( m_rDocument, "Parameter conversion to 2011.11" ) )
			{
				tr.Start();
				// The check runs after Start, so returning here disposes an uncommitted
				// transaction that holds no changes yet.
				if ( m_rDocument.IsFamilyDocument )
				{
					m_status = CRevConversionError.ErrFamilyDocument;
					return false;
				}

				List<FamilySymbol> symbolsLst = ElementIterGeneric.ElementTypes<FamilySymbol>( m_rDocument, BuiltInCategory.OST_LightingFixtures );
				foreach ( FamilySymbol symbol in symbolsLst )
				{
					// Types without magi2DFilename are left unchanged.
					Parameter par = symbol.LookupParameter( "magi2DFilename" );
					
					if ( par  != null)
					{
						Parameter symbolPar = symbol.LookupParameter( "magi_symbolId" );
						// A type without magi_symbolId is skipped and keeps its filename.
						if (String.IsNullOrEmpty( par.AsString()) || symbolPar == null)
						{
							continue;
						}
						// The value is moved, not copied. For example, magi2DFilename lamp01
						// becomes magi_symbolId lamp01 and magi2DFilename becomes empty, so a
						// second run finds the empty string and skips the type.
						symbolPar.Set( par.AsString() );
						par.Set( "" );
					}
				}

				if ( tr.Commit() != TransactionStatus.Committed )
				{
					m_status = CRevConversionError.ErrTransaction;
					return false;
				}
			}

			return true;
		}

		//----------------------------------------------------------------------
		// This method converts from 2008/11 to 2012/11 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		private bool convertTo2012_11()
		{
			using ( Transaction tr = new Transaction( m_rDocument, "Parameter conversion to 2012.11" ) )
			{
				tr.Start();

				// convert only for project document
				if ( m_rDocument.IsFamilyDocument )
				{
					m_status = CRevConversionError.ErrFamilyDocument;
					return false;
				}

				List<Element> symbolsLst = ElementIter.ElementInstances( m_rDocument, BuiltInCategory.OST_Sprinklers );
				foreach ( Element symbol in symbolsLst )
				{
					// An instance lacking either overlap diameter parameter is skipped. A non-zero
					// second diameter counts as already set. For example, a first diameter of 0.5
					// with a second of 0 gives a second of 0.5, while a second of 0.3 stays 0.3.
					using ( CElementParameters prmCollection = new CElementParameters( symbol ) )
					{
						if ( !prmCollection.paramExists( CRevDocumentUtil.OVERLAPDIAMETER_PRM_ID_T ) )
							continue;
						if ( !prmCollection.paramExists( CRevDocumentUtil.OVERLAPDIAMETER2_PRM_ID_T ) )
							continue;

						// value set already, skip
						if ( prmCollection.parameter( CRevDocumentUtil.OVERLAPDIAMETER2_PRM_ID_T ).asDouble() != 0 )
							continue;

						// copy
						prmCollection.setValue( CRevDocumentUtil.OVERLAPDIAMETER2_PRM_ID_T, prmCollection.parameter( CRevDocumentUtil.OVERLAPDIAMETER_PRM_ID_T ).asDouble() );
					}
				}

				// A commit that does not end as Committed is reported as ErrTransaction.
				if ( tr.Commit() != TransactionStatus.Committed )
				{
					m_status = CRevConversionError.ErrTransaction;
					return false;
				}
			}
			
			return true;
		}
	}
}
