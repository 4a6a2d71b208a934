/*
 * Wraps a Revit element as an analytical element on top of CRevDetailedElement. init resets the
 * cached type fields to 0. partType then fills m_typeApi on first read from a family parameter.
 * updateSurfaceAreaParameter falls back to computing the surface itself when the base update
 * fails. isSpace and isZone test the element's 64-bit category against the MEP space and HVAC zone
 * built-in categories. Dispose releases this level's resources and always passes on to the base.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Geometry;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix
{
	public class CRevAnalyticalElement : CRevDetailedElement
	{
		protected int m_type;
		protected int m_typeApi;

		protected static DimensionExtent sm_emptyDim = DimensionExtent.ZeroDimension;
		protected static DimensionData sm_emptyDim2 = DimensionData.ZeroDimension;

		public CRevAnalyticalElement(Document doc, ElementId eId)
			: base(doc,eId)
		{
		}

		/// @overload CRevAnalyticalElement(Element elem)
		public CRevAnalyticalElement(Element elem)
			: base(elem)
		{
		}

		/// <summary>
		/// A value of 0 counts as not yet read, so the lookup is retried on every read while the
		/// parameter stays 0 or cannot be read. The instance's family is tried first. The
		/// FamilySymbol's family is tried only when there is no instance, and if the element is not
		/// a FamilySymbol the value stays 0.
		/// </summary>
		public int partType
		{
			get {
				FamilySymbol symbol = null;

				if( m_typeApi == 0 )
				{

					if( m_fInstance != null )
					{
						CElementParameters.tryGetValue( m_fInstance.Symbol.Family, (BuiltInParameter)(-1114206), ref m_typeApi );
					}
					else
						if ( hasInstance() == false )
						{
							symbol = ApiElement as FamilySymbol;
							if( symbol != null )
							{
								CElementParameters.tryGetValue( symbol.Family, (BuiltInParameter)(-1114206), ref m_typeApi );
							}
						}
				}

				GC.KeepAlive( this );
				return m_typeApi;
			}
		}

		/**
		* @brief Update computed parameters of element.
		*/
		public override Boolean updateSurfaceAreaParameter()
		{
			Boolean ok;

			if( base.updateSurfaceAreaParameter() == true )
			{
				ok = true;
			}
			else
			{
				// Used only when the base update fails. The surface is computed with millimetre
				// lengths, returned in square metres and written to the SURFACEAREA shared
				// parameter. The result is whether that write succeeded.
				PartDimensionCalculator calc = new PartDimensionCalculator( UnitTypeId.Millimeters );
				double value = calc.CalculateSurfaceOf( this, UnitTypeId.SquareMeters );

				ok = Parameters.setValue( Welvidor.RevitCommonUtils.CSharedParamId.SURFACEAREA, value, UnitTypeId.SquareMeters );
				GC.KeepAlive( this );
			}

			return ok;
		}

		/**
		* @brief Is element able to have space.
		* @return true if element is a space
		*/
		public override Boolean isSpace()
		{
			Boolean ret = (Category64 == (long)BuiltInCategory.OST_MEPSpaces);

			return ret;
		}

		/**
		* @brief Is element able to have zone.
		* @return true if element is a zone
		*/
		public override Boolean isZone()
		{
			Boolean ret = (Category64 == (long)BuiltInCategory.OST_HVAC_Zones);

			return ret;
		}

		private void releaseManagedResources()
		{
		}

		protected override Boolean init()
		{
			// The base runs first so that initOk reflects its initialisation. Resetting m_typeApi
			// to 0 makes partType read the parameter again.
			base.init();

			this.m_type = 0;
			m_typeApi   = 0;

			Boolean ret;
			if( this.initOk == false )
			{
				ret = false;
			}
			else
			{
				ret         = this.initOk;
			}
			return ret;
		}
		
		#region Disposable Pattern
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs( UnmanagedType.U1 )] Boolean disposing)
		{
			if( disposing )
			{
				try
				{
					releaseManagedResources();
				}
				finally
				{
					// Inside finally, so base cleanup still runs if releaseManagedResources
					// throws.
					base.Dispose( true );
				}
			}
			else
			{
				base.Dispose( false );
			}
		}
		#endregion
	}
}
