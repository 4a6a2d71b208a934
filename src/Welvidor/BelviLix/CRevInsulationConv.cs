/*
 * Moves insulation data to the 2011/4 layout inside one Revit transaction. convertTo checks the
 * target, then convertTo2011_4 first binds the magiQPD parameter to the duct and pipe insulation
 * categories. It then turns the types of three named accessory families into insulation types, by
 * duplicating an existing insulation type and copying two parameter values, and deletes those
 * families. Last, it insulates duct, pipe and fitting instances that carry an insulation thickness
 * value. Bindings are updated first so that the insulation categories carry magiQPD before
 * copyParameters looks it up on the new types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Unit.ForgeSupport;

namespace Welvidor.BelviLix
{
	internal class CRevInsulationConv : CRevConvertableBase
	{
		public CRevInsulationConv( global::Autodesk.Revit.DB.Document projectDocument ) : base( projectDocument )
		{
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool convertTo( CMrvVersionInfo* toVersion )
		{
			// Set status
			m_status = CRevConversionError.Success;

			// check version
			if ( CMrvVersionUtil0.versionBINARYCOMPAT_T( m_version, toVersion ) )
			{
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// Only year 2011, version 4 has a conversion here; any other target is a version error.
			if ( CMrvVersionUtil0.getYear( toVersion ) != 2011 || CMrvVersionUtil0.getVersion( toVersion ) != 4 )
			{
				m_status = CRevConversionError.ErrVersion;
				return false;
			}

			// convert to actual version
			if ( convertTo2011_4() )
			{
				// m_version is updated only after the conversion has succeeded.
				CMrvVersionUtil0.copyToInfo( m_version, toVersion );
				System.GC.KeepAlive( this );
				return true;
			}

			return false;
		}

		//----------------------------------------------------------------------
		// This method converts insulation conversion to 2011/4 
		//----------------------------------------------------------------------
		[return: MarshalAs(UnmanagedType.U1)]
		private bool convertTo2011_4()
		{
			// All changes share one transaction. An early return, as for a family document,
			// disposes it without Commit, and Revit rolls back an uncommitted transaction when it
			// is disposed.
			using ( Transaction tr = new Transaction( m_rDocument, "Insulation conversion to 2011/4" ) )
			{
				tr.Start();

				// convert only for project document
				if ( m_rDocument.IsFamilyDocument )
				{
					m_status = CRevConversionError.ErrFamilyDocument;
					return false;
				}

				// update
				updateParameterBindings();
				convertByCategory( "BelviLix Duct Insulation Series", BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_DuctInsulations );
				// The pipe and sewer series both move from pipe accessories to pipe insulations.
				// Each call deletes its own family once its types are copied.
				convertByCategory( "BelviLix Pipe Insulation Series", BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_PipeInsulations );
				convertByCategory( "BelviLix Sewer Insulation Series", BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_PipeInsulations );
				updateInstances( BuiltInCategory.OST_DuctCurves );
				updateInstances( BuiltInCategory.OST_DuctFitting );
				updateInstances( BuiltInCategory.OST_PipeCurves );
				updateInstances( BuiltInCategory.OST_PipeFitting );

				// A commit that ends in any state other than Committed is reported as
				// ErrTransaction.
				if ( tr.Commit() != TransactionStatus.Committed )
				{
					m_status = CRevConversionError.ErrTransaction;
					return false;
				}
			}

			return true;
		}

		//----------------------------------------------------------------------
		// This method updates parameter bindings
		//----------------------------------------------------------------------
		private void updateParameterBindings()
		{
			// vars
			Definition definition = null;

			// get parameter bindings
            ElementBinding binding;
			// Walks the binding map until it finds the definition named magiQPD. For example, with
			// bindings A, magiQPD, B the loop stops at magiQPD. With only A and B, definition ends
			// as B and the name check below returns without changes.
			DefinitionBindingMapIterator iter = m_rDocument.ParameterBindings.ForwardIterator();
			Category ductInsulation = m_rDocument.Settings.Categories.get_Item( BuiltInCategory.OST_DuctInsulations );
			Category pipeInsulation = m_rDocument.Settings.Categories.get_Item( BuiltInCategory.OST_PipeInsulations );
			while ( iter.MoveNext() )
			{
				definition = iter.Key;
				if ( definition.Name.Equals( "magiQPD" ) )
					break;
			}
			if ( definition == null || !definition.Name.Equals( "magiQPD" ) )
				return;
            // The cast assumes the binding is an instance or type binding; both derive from
            // ElementBinding.
            binding = (ElementBinding)m_rDocument.ParameterBindings[definition];

			binding.Categories.Insert( ductInsulation );
			binding.Categories.Insert( pipeInsulation );
            // The added categories take effect only when the binding is reinserted, here under the
            // identity data group.
            ForgeCalls.BindingMap_ReInsert( m_rDocument.ParameterBindings, definition, binding, FBuiltInParameterGroup.GetId( "PG_IDENTITY_DATA" ) );
			System.GC.KeepAlive( this );
		}

		//----------------------------------------------------------------------
		// This method converts insulation by category 
		//----------------------------------------------------------------------
		private void convertByCategory( string familyName, BuiltInCategory category, BuiltInCategory categoryTo )
		{
			// get family and category
			FamilySymbol typeGet = null;
			ElementType typeNew = null;
			Element eltComponent = null, eltFamily = null;
			List<ElementType> typesLstGet = ElementIter.ElementTypes( m_rDocument, categoryTo );
			// With no insulation type in the target category there is nothing to duplicate, so the
			// accessory family is left in place.
			if ( typesLstGet.Count <= 0 )
				return;
			List<ElementType> typesLstOld = ElementIter.ElementTypes( m_rDocument, category );

			// update types only for this family
			List<Element> elements = new List<Element>();
			// Collects the types of familyName and remembers their family. The cast expects every
			// type in the accessory category to be a family type.
			for ( int i = 0; i < typesLstOld.Count; ++i )
			{
				typeGet = (FamilySymbol)typesLstOld[i];
				if ( ( (FamilySymbol)typeGet ).Family.Name.Equals( familyName ) )
				{
					elements.Add( typeGet );
					eltFamily = ( (FamilySymbol)typeGet ).Family;
				}
			}
			// Every new insulation type is a copy of the first existing insulation type and takes
			// the source type's name, so it inherits that type's other settings.
			ElementType typeInit = typesLstGet[0];

			// update each symbol
			for ( int i = 0; i < elements.Count; ++i )
			{
				// avoid creating "Empty"
				if ( elements[i].Name.Equals( "Empty" ) )
					continue;

				// skip names that an existing insulation type already uses
				bool nameExists = false;
				// A name already used by an insulation type is skipped, because Duplicate rejects
				// a name that is in use. For example, an existing insulation type named 50 mm
				// causes the source type 50 mm not to be converted.
				foreach ( ElementType existing in typesLstGet )
					if ( existing.Name.Equals( elements[i].Name ) )
						nameExists = true;
				if ( nameExists )
					continue;

				// create and copy values
				if ( category == BuiltInCategory.OST_DuctAccessory )
					typeNew = typeInit.Duplicate( elements[i].Name );
				else
					typeNew = typeInit.Duplicate( elements[i].Name );
				eltComponent = typeNew;
				copyParameters( elements[i], eltComponent );
			}

			// check family is null
			if ( eltFamily != null )
				m_rDocument.Delete( eltFamily.Id );
			System.GC.KeepAlive( this );
		}

		//----------------------------------------------------------------------
		// This method copies parameters
		//----------------------------------------------------------------------
		private void copyParameters( Element original, Element copy )
		{
			// init
			Parameter originalParameter = null, originalThickness = null;

			// copy MAGIQPD
			originalParameter = original.LookupParameter( "magiQPD" );
			// Values are copied as strings. If the source has no magiQPD, the new type keeps the
			// value it duplicated from typeInit.
			if ( originalParameter != null )
			{
				// Lookup is case-sensitive; source and target are both named "magiQPD", and the
				// target parameter is assumed to exist.
				copy.LookupParameter( "magiQPD" ).Set( originalParameter.AsString() );
			}

			// copy THICKNESS
			originalThickness = original.get_Parameter( BuiltInParameter.ALL_MODEL_TYPE_COMMENTS );
			// The value handled here as thickness is carried in the type comments parameter.
			if ( originalThickness != null )
			{
				copy.get_Parameter( BuiltInParameter.ALL_MODEL_TYPE_COMMENTS ).Set( originalThickness.AsString() );
			}
			System.GC.KeepAlive( this );
		}

		//----------------------------------------------------------------------
		// This method updates insulation instances
		//----------------------------------------------------------------------
		private void updateInstances( BuiltInCategory category )
		{
			Element element = null;
			CElementParameters prmCollection = default;
			string insulationThickness = null;
			List<Element> elements = new List<Element>();

			// get insulated elements
			elements = ElementIter.ElementInstances( m_rDocument, category );
			double diameter = 0.0;
			foreach ( Element iElement in elements )
			{
				element = iElement;

				// init values
				diameter = 0.0;
				// The thickness is reset for each element in case tryGetValue leaves its ref
				// argument unchanged, so a value from the previous element cannot carry over.
				insulationThickness = "";

				// get insulation thickness
				using ( prmCollection = new CElementParameters( element ) )
				{
					prmCollection.tryGetValue( CRevDocumentUtil.INSULATIONTHICKNESS_PRM_ID_T, ref insulationThickness );
				}

				// create insulations
				if ( !String.IsNullOrEmpty( insulationThickness ) )
				{
					// The pipe diameter parameter is read for ducts and fittings too; for elements
					// that lack it, the diameter stays 0.0.
					Parameter param = element.get_Parameter( BuiltInParameter.RBS_PIPE_DIAMETER_PARAM );
					if ( param != null )
						diameter = param.AsDouble();
					CRevUtil.insulate( element, diameter, insulationThickness, "", "" );
				}
			}
			System.GC.KeepAlive( this );
		}
	}
}
