/*
 * Provides the wet and dry sprinkler calculations as thin subclasses that differ only in the dry
 * flag set by the dry constructor. Each has a static factory that builds a sprinkler pick network
 * provider from a UI document. Their Dispose overrides run their own empty cleanup and then chain
 * to the base Dispose in a finally block, so the base's native options are released even if the
 * subclass step throws. CRevDesignArea is a plain holder of a name, element ids and an area.
 */
using System;
using System.Collections.Generic;

using Welvidor.RevitAPI;

using CADInteropMrv;

using Welvidor;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public class CRevWetSprinklerCalculation : CRevSprinklerCalculation
	{
		public CRevWetSprinklerCalculation( UIApplication uiApp, IRevNetworProvider np )
			: base( uiApp, np )
		{ }

		private void destruct()
		{
			this.finalizeNative();
		}

		private void finalizeNative()
		{
		}

		public static CRevWetSprinklerCalculation createByOptions( UIDocument doc )
		{
			CRevWetSprinklerCalculation pCalc = null;
			pCalc = new CRevWetSprinklerCalculation( doc.Application, new CRevPickNetworkProvider( doc, CalculationDiscipline.Sprinkler, false, false, false, SystemFilterMode.Systems, false ) );
			return pCalc;
		}

		public static string m_VmId;
		/// <summary>
		/// Runs once per type, so all instances of this class share one GUID string, which differs
		/// from the dry calculation's and is new each time the type is loaded.
		/// </summary>
		static CRevWetSprinklerCalculation()
		{
			System.Guid id = Guid.NewGuid();
			CRevWetSprinklerCalculation.m_VmId = id.ToString();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					this.destruct();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.finalizeNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}


	}

	public class CRevDrySprinklerCalculation : CRevSprinklerCalculation
	{
		public CRevDrySprinklerCalculation(UIApplication uiApp, IRevNetworProvider np)
			: base( uiApp, np )
		{
			// If the body does not complete, the finally block releases the base's native
			// resources before the exception leaves the constructor.
			bool constructed = false;
			try
			{
				m_isDrySprinkler = true;
				constructed = true;
			}
			finally
			{
				if ( !constructed )
				{
					base.Dispose(true);
				}
			}

		}

		private void destruct()
		{
			this.finalizeNative();
		}

		private void finalizeNative()
		{
		}

		public static CRevDrySprinklerCalculation createByOptions( UIDocument doc )
		{
			CRevDrySprinklerCalculation pCalc = null;
			pCalc = new CRevDrySprinklerCalculation( doc.Application, new CRevPickNetworkProvider( doc, CalculationDiscipline.Sprinkler, false, false, false, SystemFilterMode.Systems, false ) );
			return pCalc;
		}

		public static string m_VmId;
		static CRevDrySprinklerCalculation()
		{
			System.Guid id = Guid.NewGuid();
			CRevDrySprinklerCalculation.m_VmId = id.ToString();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					this.destruct();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.finalizeNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}


	}

	class CRevDesignArea
	{
	  public string name;
	  public List <Autodesk.Revit.DB.ElementId> elements;
	  public Double area;

	  /// <summary>
	  /// Starts with zero area and an empty element list, so ids can be appended without a null
	  /// check.
	  /// </summary>
	  public CRevDesignArea() { area = 0; name = ""; elements = new List <Autodesk.Revit.DB.ElementId> (); }
	};
}
