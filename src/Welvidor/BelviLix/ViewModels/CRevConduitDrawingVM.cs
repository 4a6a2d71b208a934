/*
 * Conduit variant of the electrical curve drawing view model, plus a cable packet routing view
 * model built on it. Each class hands out one lazily created shared instance through its own
 * static property. The routing class hides the conduit property with `new`, so the two shared
 * instances are separate objects. The routing view model adds vertical offset and bend radius
 * fields and copies both into the routing dialog data after the base OK handling. Whenever the
 * diameter changes, it refills the bend radius with the conduit type's minimum for the active
 * size.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevConduitDrawingVM : CRevElectricalCurveDrawingVM
    {
        public override bool isConduit => true;
        public override bool isCableTray => false;

        protected CRevConduitDrawingVM()
        {
            isRectOvalSerieSelected = false;
        }

        private static CRevConduitDrawingVM m_instance;

        public static CRevConduitDrawingVM instance => m_instance ?? (m_instance = new CRevConduitDrawingVM());
    }

    public class CRevCablePacketRoutingVM : CRevConduitDrawingVM, IDisposable
    {
        private static CRevCablePacketRoutingVM m_instance;

        public static new CRevCablePacketRoutingVM instance => m_instance ?? (m_instance = new CRevCablePacketRoutingVM());

        public virtual InputFieldVM<double> verticalOffset { get => PropertyValue<InputFieldVM<double>>( "verticalOffset" ); set => SetPropertyValue( "verticalOffset", value ); }
        [RestorableProperty] public virtual InputFieldVM<double> bendRadius { get => PropertyValue<InputFieldVM<double>>("bendRadius"); set => SetPropertyValue("bendRadius", value); }

        /// <summary>
        /// Adds no condition of its own, so OK is enabled exactly when the electrical base check
        /// allows it.
        /// </summary>
        protected override bool canOkClickedExecute(object dmy)
        {
            bool retVal;
            bool baseValue = base.canOkClickedExecute(dmy);

            retVal = baseValue;

            return retVal;
        }

        /*==============================================================================================================
             * okClicked( object buttonObj )
             *=============================================================================================================*/
        protected override void okClicked(object buttonObj)
        {
            CRevCablePacketRouteDialogData routeData = null;

            base.okClicked(buttonObj);

            // The cast assumes the dialog data is a CRevCablePacketRouteDialogData. Any other type
            // throws here, after the base OK handling has already written its values.
            routeData = (CRevCablePacketRouteDialogData)m_dialogData;
            routeData.selectedBendRadius = bendRadius.Value;

            routeData.selectedVerticalOffset = verticalOffset.Value;
        }

        /*==============================================================================================================
             * diameterChanged()
             *=============================================================================================================*/
        protected override void diameterChanged()
        {
            CRevCablePacketRouteDialogData curveSpecialData = null;
            DimensionData size;
            CRevConduitType ct = null;

            size = null;

            // Does nothing unless InUse is true, so diameter changes made while the view model is
            // not in use leave bendRadius alone.
            if ( false == InUse ) return;

            curveSpecialData = (CRevCablePacketRouteDialogData)m_dialogData;

            // With no selected curve type or no active size, bendRadius keeps its value. Otherwise
            // it is overwritten with the type's minimum for that size, replacing whatever was
            // typed.
            if ( null != curveSpecialData.selectedCurveType ) {
                ct = (CRevConduitType)curveSpecialData.selectedCurveType;
                size = activeSize();
                if ( null != size ) {
                    bendRadius.Value = ct.seekMinimumBendRadius( size );
                }
            }
        }

        /*==============================================================================================================
             * Dispose()
             *=============================================================================================================*/
        public void Dispose()
        {
            // Dispose(bool) is empty in this class, so disposing releases nothing unless a
            // subclass overrides it.
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposing )
        {
        }
    }
}
