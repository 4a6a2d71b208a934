/*
 * Sets up Revit MEP curve drawing for pipes, ducts, cable trays, conduits and cable packet routes.
 * A static factory picks the concrete drawer from a category list, and each subclass supplies its
 * categories, domain, discipline id, dialog data, transaction name and a shared view-model
 * singleton. The base class answers dialog messages by removing or redrawing a crosshair
 * annotation at the start position, offset by the active curve spacing. It also picks a reference
 * curve whose size must belong to the active series, switches the active workset and clears the
 * crosshair once a draw command reaches its post-operation state. Electrical drawers add a
 * temporary curve built in its own transaction and an updater carrying system and status values,
 * while a singleton observer spans all six curve categories for cleanup.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.CurveDrawing;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Views.Utils;
using static Module1;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base class for drawing creations in revit
    /// </summary>
    public abstract partial class CRevCurveDrawingBase : Welvidor.WPFAPI.Message.IObserver<GenericMessage<CurveDialogAction>>
    {
        protected UIApplication m_uiApplication;
        protected UIDocument m_uiDocument;
        protected Document m_document;
        protected bool m_isIncludeFlexCurves;
        protected CRevReferenceConnector m_refConn;
        /// <summary>
        /// Starts null; onCurveDrawPostOperation acts only when this holds an id other than
        /// InvalidElementId.
        /// </summary>
        private ElementId m_croshairElementId;
        /// <summary>
        /// Exposed read-only through referenceCurve.
        /// </summary>
        private Element m_selectedReferenceCurve;

        // For storing reference element if any when starting drawing from toolbar
        public long refElementIdForToolBar { get; set; }

        // Track that is it first start by toolbar is used to draw curve
        public bool firstRun { get; set; }

        // Storing pickSize id when starting drawing from toolbar
        public long pickSizeIdFromToolbar { get; set; }
        public CRevConnector startFromConnector { get; set; }
        /// <summary>
        /// Defaults to true in the constructor; the pipe and duct categories getters read it on
        /// every access to decide whether the flex category is added.
        /// </summary>
        public bool isIncludeFlexCurves
        {
            get => m_isIncludeFlexCurves;
            set => m_isIncludeFlexCurves = value;
        }

        // Element cathegory for selecting and creating
        private protected abstract List<BuiltInCategory> categories { get; }

        // Domain of curve
        private protected abstract Domain domain { get; }

        // dialogdata to be filled from view
        private protected abstract CRevCurveDialogData dialogData { get; }

        // Id of discipline
        private protected abstract int disciplineId { get; }

        // Name of the transaction
        private protected virtual string transactionName { get; set; }

        // Main view model
        private protected abstract CRevCurveDrawingBaseVM mainVM { get; }

        /// <summary>
        /// Each read builds a new window instance; the cable packet route drawer overrides it with
        /// its own window type.
        /// </summary>
        private protected virtual WindowBase settingsWindow => new CurveDrawingWindow();

        // Id of the view model
        private protected abstract string vmId { get; }

        /// <summary>
        /// Checks run in a fixed order, so a list holding both pipe and duct categories yields a
        /// pipe drawer. For example, a list holding only OST_FlexDuctCurves skips the pipe test and
        /// returns a CRevDuctDrawing. A null list throws on the first Contains call. The cable
        /// packet route drawer is never produced here and comes only from createCablePacketRoute.
        /// </summary>
        public static CRevCurveDrawingBase create( UIApplication uiApp, List<BuiltInCategory> categories )
        {
            CRevCurveDrawingBase obj = null;
            if( categories.Contains( BuiltInCategory.OST_PipeCurves ) || categories.Contains( BuiltInCategory.OST_FlexPipeCurves ) )
            {
                obj = new CRevPipeDrawing( uiApp );
            }
            else if( categories.Contains( BuiltInCategory.OST_DuctCurves ) || categories.Contains( BuiltInCategory.OST_FlexDuctCurves ) )
            {
                obj = new CRevDuctDrawing( uiApp );
            }
            else if( categories.Contains( BuiltInCategory.OST_CableTray ) )
            {
                obj = new CRevCableTrayDrawing( uiApp );
            }
            else if( categories.Contains( BuiltInCategory.OST_Conduit ) )
            {
                obj = new CRevConduitDrawing( uiApp );
            }
            else
            {
                // Reached for an empty list or one with none of the six handled categories.
                throw new InvalidOperationException( "Category is invalid" );
            }
            return obj;
        }

        public static CRevCurveDrawingBase createCablePacketRoute( UIApplication uiApp )
        {
            return new CRevCablePacketRouteDrawing( uiApp );
        }



        /// <summary>
        /// The first branch wins whenever horizontal alignment is off, whatever the message is.
        /// With alignment on, only RedrawHorAlignmentAnnotation leads to a redraw, and every other
        /// message is ignored.
        /// </summary>
        public virtual void HandleMessage( GenericMessage<CurveDialogAction> msg )
        {
            if( msg.Content == CurveDialogAction.ToggleHavaPictureHidden
                || !mainVM.horizontalAligment )
            {
                // Remove annotation free croshair
                drawCroshairAnnotation( null, true );
            }
            else if( msg.Content == CurveDialogAction.RedrawHorAlignmentAnnotation )
            {
                // Item1 is the X and Item2 the Y start distance; when the code below does not
                // shift them, the annotation is drawn at these raw values.
                Tuple<DistanceMeasurement, DistanceMeasurement> pos = mainVM.dialogData.startingPosition;

                // Update croshair picture if exists
                if( !mainVM.alignmentByCenterLine )
                {
                    // Both counters are filled by reference. If getActiveCurveSpace returns false,
                    // pos stays at the starting position.
                    int curveSpace = 0;
                    int startConnectors = 0;
                    if( mainVM.getActiveCurveSpace( ref startConnectors, ref curveSpace ) )
                    {
                        // The spacing is an integer added in millimetres. For example, X = 100 mm
                        // and curveSpace = 50 give a new X of 150 mm.
                        double distance = pos.Item1.Distance( UnitTypeId.Millimeters );
                        distance += ( double )curveSpace;

                        DistanceMeasurement xPos = pos.Item1.NewByDistange( distance, UnitTypeId.Millimeters );
                        DistanceMeasurement yPos;
                        // A zero Y stays zero rather than being shifted, so only a non-zero Y
                        // receives the spacing as well (Y = 200 mm becomes 250 mm).
                        if( pos.Item2.IsZero == true )
                        {
                            yPos = DistanceMeasurement.Zero;
                            pos = Tuple.Create( xPos, yPos );
                        }
                        else
                        {
                            distance = pos.Item2.Distance( UnitTypeId.Millimeters );
                            distance += ( double )curveSpace;

                            yPos = pos.Item2.NewByDistange( distance, UnitTypeId.Millimeters );
                            pos = Tuple.Create( xPos, yPos );
                        }
                    }
                }

                // Create croshair annotation in center line position
                drawCroshairAnnotation( pos, true );
            }
        }

        /// <summary>
        /// Static, so every drawer instance shares one list; it has no initializer here and is null
        /// until assigned.
        /// </summary>
        public static List<string> sm_temporaryCreatedCurves { get; set; }

        /// <summary>
        /// Defaults to false in the constructor.
        /// </summary>
        public bool isAbsoluteHeightLevelsAllowed { get; set; }

        public Element referenceCurve => m_selectedReferenceCurve;

        
        /// <summary>
        /// Needs an active UI document; ActiveUIDocument being null would throw while the document
        /// is read. The toolbar fields start at 0 and -1, and firstRun starts true.
        /// </summary>
        private protected CRevCurveDrawingBase( UIApplication uiApp )
        {
            m_uiApplication = uiApp;
            m_uiDocument = uiApp.ActiveUIDocument;
            m_document = uiApp.ActiveUIDocument.Document;

            refElementIdForToolBar = 0;
            firstRun = true;
            m_isIncludeFlexCurves = true;
            m_croshairElementId = null;
            m_refConn = null;
            isAbsoluteHeightLevelsAllowed = false;
            pickSizeIdFromToolbar = -1;
        }
                
        /// <summary>
        /// Selects reference element for drawing
        /// </summary>
        /// <param name="shape">Shape filter for selecting type</param>
        /// <returns>Selected element or null</returns>
        private protected CRevCurveElement selectReferenceCurve( ConnectorProfileType shape )
        {
            // Only retval's final value matters; the other locals are reset before use.
            Element selected = null;
            Reference reference = null;

            XYZ pickPoint = null;
            reference = null;
            selected = null;

            CRevCurveElement retval = null;
            using( CRevSelection selection = new CRevSelection( m_uiDocument ) )
            {
                // The categories getter builds a fresh list on every read, so the filter reflects
                // the current flex setting.
                selection.filter.addRule( new CRevCategoryFilterRule( categories ) );
                // Passing Invalid leaves the selection restricted by category only.
                if( shape != ConnectorProfileType.Invalid )
                {
                    selection.filter.addRule( new CRevElementShapeFilterRule( shape ) );
                }
                pickPoint = null;
                reference = null;
                selected = selection.selectElementSmart( ref pickPoint, ref reference );
                // A null result (nothing picked) returns null, and the selection object is still
                // disposed by the using block.
                if( selected == null )
                {
                    GC.KeepAlive( this );
                    return retval;
                }

                retval = new CRevCurveElement( selected );
            }

            return retval;
        }

        /// <summary>
        /// Checks if curve size exists
        /// </summary>
        /// <param name="referenceCurve">Curve to check</param>
        /// <returns>true if another size should be picked</returns>
        private bool checkAndSetSize( CRevCurveElement referenceCurve )
        {
            if( referenceCurve == null )
            {
                return false;
            }

            // Stays -1 when the curve matches none of the four kinds; the value is passed to the
            // yes/no prompt as its message id.
            int errorCode = -1;
            if( referenceCurve.isPipe() )
            {
                errorCode = 49540;
            }
            else if( referenceCurve.isDuct() )
            {
                errorCode = 49541;
            }
            else if( referenceCurve.isCableTray() )
            {
                errorCode = 49542;
            }
            else if( referenceCurve.isConduit() )
            {
                errorCode = 49543;
            }

            // Round curves are compared by diameter rounded to one decimal. For example, 109.96 mm
            // becomes 110.0 and must appear in circSizes.
            if( referenceCurve.isRound() )
            {            
                double diameter = System.Math.Round( referenceCurve.diameter_mm, 1 );

                if( !mainVM.circSizes.Contains( diameter ) )
                {                
                    // Answering yes returns true so the caller picks again. Answering no falls
                    // through, and the size is applied anyway.
                    bool retry = CRevUIUtils.yesNoMsg( errorCode, "Selected size is not included in active series. Select another?" );

                    if( retry == true )
                    {
                        GC.KeepAlive( this );
                        return retry;
                    }
                }
            }
            else
            {               
                double width = System.Math.Round( referenceCurve.width_mm, 1 );
                double height = System.Math.Round( referenceCurve.height_mm, 1 );

                // Width and height are checked against separate lists, so either one missing
                // triggers the prompt.
                if( !mainVM.widthSizes.Contains( width ) || !mainVM.heightSizes.Contains( height ) )
                {
                    bool retry = CRevUIUtils.yesNoMsg( errorCode, "Selected size is not included in active series. Select another?" );

                    if( retry == true )
                    {                        
                        GC.KeepAlive( this );
                        return retry;
                    }
                }
            }
            // Reached when the size is in the series or the user declined to pick another;
            // returning false ends the caller's retry loop.
            mainVM.setSize( referenceCurve );
            GC.KeepAlive( this );
            return false;
        }

        /// <summary>
        /// The picked curve, or null on cancel, is written back through the reference parameter.
        /// </summary>
        private void pickSize( ref CRevCurveElement referenceCurve )
        {
            ConnectorProfileType profileType;
            // A rectangular/oval series limits picking to rectangular curves; any other series
            // limits it to round ones.
            if( mainVM.isRectOvalSerieSelected )
            {
                profileType = ConnectorProfileType.Rectangular;
            }
            else
            {
                profileType = ConnectorProfileType.Round;
            }

            referenceCurve = selectReferenceCurve( profileType );
            if( referenceCurve == null )
            {
                return;
            }

            // Keep looping until size exisis or cancel
            if( checkAndSetSize( referenceCurve ) == true )
            {
                pickSize( ref referenceCurve );
            }
        }

        private void setActiveWorkset( CRevCurveDialogData data )
        {
            WorksetTable worksetTable = null;
            // Returns without change for null data, no selected workset, or a document that is not
            // workshared.
            if( data == null )
            {
                return;
            }
            else if( data.selectedWorksetId == null )
            {
                GC.KeepAlive( this );
                return;
            }
            else if( !m_document.IsWorkshared )
            {
                GC.KeepAlive( this );
                return;
            }
            worksetTable = m_document.GetWorksetTable();

            if( worksetTable != null )
            {
                // Set active workset
                worksetTable.SetActiveWorksetId( data.selectedWorksetId );
            }
            GC.KeepAlive( this );
        }

        /// <summary>
        /// Has the EventHandler signature. It only reacts when the sender is a CRevDrawCurve in the
        /// PostOperation state and a valid crosshair id is stored.
        /// </summary>
        private void onCurveDrawPostOperation( object sender, EventArgs e )
        {
            CRevDrawCurve drawCurve = null;
            drawCurve = sender as CRevDrawCurve;
            if( drawCurve != null )
            {
                if( drawCurve.state.Equals( CommandState.PostOperation ) )
                {
                    if( m_croshairElementId != null )
                    {
                        if( !m_croshairElementId.Equals( ElementId.InvalidElementId ) )
                        {
                            // Removes the crosshair with the second flag false, unlike the true
                            // flag used in HandleMessage.
                            drawCroshairAnnotation( null, false );
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concrete class for pipe drawing
    /// </summary>
    public class CRevPipeDrawing : CRevCurveDrawingBase
    {
        /// <summary>
        /// Static per class, so all pipe drawers share one id for the life of the process; it is
        /// regenerated on each run.
        /// </summary>
        private protected static string sm_VmId;
        /// <summary>
        /// Builds a new list on each read, always starting with OST_PipeCurves and adding flex
        /// pipes only when flex curves are included.
        /// </summary>
        private protected override List<BuiltInCategory> categories
        {
            get
            {
                List<BuiltInCategory> tmp = null;
                tmp = new List<BuiltInCategory>();
                tmp.Add( BuiltInCategory.OST_PipeCurves );
                if( isIncludeFlexCurves == true )
                {
                    tmp.Add( BuiltInCategory.OST_FlexPipeCurves );
                }
                GC.KeepAlive( this );
                return tmp;
            }
        }
        private protected override Domain domain => Domain.DomainPiping;
        /// <summary>
        /// Each read creates a new dialog-data object, so two reads yield two separate instances.
        /// </summary>
        private protected override CRevCurveDialogData dialogData => new CRevPipeDialogData( m_document, categories );

        private protected override int disciplineId => 3;
        private protected override string transactionName
        {
            get
            {
                string str = CRevString.localStr( 49504, "Pipe drawing started" );
                GC.KeepAlive( this );
                return str;
            }
        }

        /// <summary>
        /// Points at a view-model singleton, so its state is shared by every pipe drawer instance.
        /// </summary>
        private protected override CRevCurveDrawingBaseVM mainVM => CRevPipeDrawingVM.instance;
        private protected override string vmId => sm_VmId;

        public CRevPipeDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        // Static constructor
        static CRevPipeDrawing()
        {
            // A fresh random GUID string serves as this class's view-model id.
            System.Guid g = Guid.NewGuid();
            sm_VmId = g.ToString();
        }
    }

    /// <summary>
    /// Concrete class for duct drawing
    /// </summary>
    public class CRevDuctDrawing : CRevCurveDrawingBase
    {
        private protected static string sm_VmId;
        /// <summary>
        /// Same pattern as the pipe drawer: rigid ducts always, flex ducts only while
        /// isIncludeFlexCurves is true.
        /// </summary>
        private protected override List<BuiltInCategory> categories
        {
            get
            {
                List<BuiltInCategory> tmp = null;
                tmp = new List<BuiltInCategory>();
                tmp.Add( BuiltInCategory.OST_DuctCurves );
                if( isIncludeFlexCurves == true )
                {
                    tmp.Add( BuiltInCategory.OST_FlexDuctCurves );
                }
                GC.KeepAlive( this );
                return tmp;
            }
        }

        private protected override Domain domain => Domain.DomainHvac;
        private protected override CRevCurveDialogData dialogData => new CRevDuctDialogData( m_document, categories );

        private protected override int disciplineId => 2;

        private protected override string transactionName
        {
            get
            {
                string str = CRevString.localStr( 49502, "Duct drawing started" );
                GC.KeepAlive( this );
                return str;
            }
        }

        /// <summary>
        /// Shared duct view-model singleton, as with pipes.
        /// </summary>
        private protected override CRevCurveDrawingBaseVM mainVM => CRevDuctDrawingVM.instance;
        private protected override string vmId => sm_VmId;

        public CRevDuctDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        // Static constructor
        static CRevDuctDrawing()
        {
            System.Guid g = Guid.NewGuid();
            sm_VmId = g.ToString();
        }
    }

    /// <summary>
    /// Base class for electrical curve drawings
    /// </summary>
    public abstract class CRevElectricalCurveDrawing : CRevCurveDrawingBase
    {
        private protected CRevElectricalCurveDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        /// <summary>
        /// Cable tray and conduit drawers both inherit this domain and discipline id.
        /// </summary>
        private protected override Domain domain => Domain.DomainCableTrayConduit;
        private protected override int disciplineId => 4;

        /// <summary>
        /// Opens and commits its own transaction, so it cannot run while another transaction on the
        /// document is already started.
        /// </summary>
        private protected CRevCurveElement createTempCurve( CRevCurveElement referenceCurve, CRevCurveDialogData data )
        {
            CRevCurveElement retval = null;
            Transaction transaction = null;

            retval = null;
            using( transaction = new Transaction( m_document, "Create temp curve" ) )
            {
                transaction.Start();
                retval = null;
                // Uses the element's conversion to bool. When it is true, the temporary curve is
                // placed on the reference curve's level; otherwise InvalidElementId is passed for
                // the level.
                if( ( bool )referenceCurve )
                {
                    MEPCurveType curveType = data.selectedCurveType.curveType;
                    ElementId levelId = referenceCurve.level.Id;
                    retval = CRevCurveElement.createTemporaryCurve( curveType, levelId, ElementId.InvalidElementId );
                }
                else
                {
                    retval = CRevCurveElement.createTemporaryCurve( data.selectedCurveType.curveType, ElementId.InvalidElementId, ElementId.InvalidElementId );
                }
                // The size comes from the dialog's selected size, as a diameter for round curves
                // or as width and height otherwise.
                if( retval.isRound() )
                {
                    retval.diameter_mm = data.selectedSize.Diameter;
                }
                else
                {
                    retval.width_mm = data.selectedSize.Width;
                    retval.height_mm = data.selectedSize.Height;
                }
                // The offset is written in millimetres onto the new temporary curve.
                retval.Parameters.setValue( BuiltInParameter.RBS_OFFSET_PARAM, data.selectedOffset, UnitTypeId.Millimeters );
                // Cleanup runs inside the same transaction, so it is committed together with the
                // new curve.
                CRevTemporaryCreatedCurveObserver.instance().RemoveTemporaryElements( m_document, false );
                transaction.Commit();
                GC.KeepAlive( this );
            }

            // The curve is returned after the using block has disposed the committed transaction.
            return retval;
        }

        private protected CRevCurveUpdater createUpdater( CRevCurveDialogData data )
        {
            CRevCurveUpdater retval = null;
            CRevElectricalCurveDialogData elData;
            UpdaterId updateId = null;

            retval = null;
            elData = null;
            // A fixed GUID, so every call builds the same UpdaterId for this add-in.
            Guid updaterGuid = new Guid( "4cb737e5-329c-48d4-85b3-0b03feee8e6a" );
            updateId = new UpdaterId( m_uiApplication.ActiveAddInId, updaterGuid );
            // Uses the first category only, which is cable tray or conduit for the electrical
            // drawers.
            retval = new CRevCurveUpdater( categories[ 0 ], updateId, true );
            // The cast throws InvalidCastException if the data is not electrical dialog data.
            elData = ( CRevElectricalCurveDialogData )data;
            // A "-" selection is stored as an empty string, for the system code here and the
            // system name below; a null value would throw on CompareTo.
            if( elData.selectedSystemCode.CompareTo( "-" ) == 0 )
            {
                retval.systemCode = "";
            }
            else
            {
                retval.systemCode = elData.selectedSystemCode;
            }
            if( elData.selectedSystem.CompareTo( "-" ) == 0 )
            {
                retval.systemName = "";
            }
            else
            {
                retval.systemName = elData.selectedSystem;
            }
            // Installation and status values are copied as they are, with no "-" mapping.
            retval.installationCode = elData.selectedInstallationCode;
            retval.installationDescriptionCode = elData.selectedInstallationCodeDescription;
            retval.statusCode = elData.selectedStatusCode;
            retval.statusDescriptionCode = elData.selectedStatusCodeDescription;
            retval.getSystemClassifParamValues( elData.sysClassifData );
            GC.KeepAlive( this );
            return retval;
        }
    }

    /// <summary>
    /// Concrete class for cable tray drawing
    /// </summary>
    public class CRevCableTrayDrawing : CRevElectricalCurveDrawing
    {
        private protected static string sm_VmId;
        /// <summary>
        /// Only the cable tray category is used, so the flex-curves flag has no effect here.
        /// </summary>
        private protected override List<BuiltInCategory> categories
        {
            get
            {
                List<BuiltInCategory> tmp = null;
                tmp = new List<BuiltInCategory>();
                tmp.Add( BuiltInCategory.OST_CableTray );
                GC.KeepAlive( this );
                return tmp;
            }
        }

        private protected override CRevCurveDialogData dialogData => new CRevCableTrayDialogData( m_document, categories );

        private protected override string transactionName
        {
            get
            {
                string str = CRevString.localStr( 49514, "Cable tray drawing started" );
                GC.KeepAlive( this );
                return str;
            }
        }

        private protected override CRevCurveDrawingBaseVM mainVM => CRevCableTrayDrawingVM.instance;
        private protected override string vmId => sm_VmId;

        public CRevCableTrayDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        // Static constructor
        static CRevCableTrayDrawing()
        {
            System.Guid g = Guid.NewGuid();
            sm_VmId = g.ToString();
        }
    }

    /// <summary>
    /// Concrete class for conduit drawing
    /// </summary>
    public class CRevConduitDrawing : CRevElectricalCurveDrawing
    {
        private protected static string sm_VmId;
        /// <summary>
        /// Only the conduit category is used; the cable packet route drawer inherits this list.
        /// </summary>
        private protected override List<BuiltInCategory> categories
        {
            get
            {
                List<BuiltInCategory> tmp = null;
                tmp = new List<BuiltInCategory>();
                tmp.Add( BuiltInCategory.OST_Conduit );
                GC.KeepAlive( this );
                return tmp;
            }
        }

        private protected override CRevCurveDialogData dialogData => new CRevConduitDialogData( m_document, categories ); 

        private protected override string transactionName
        {
            get
            {
                string str = CRevString.localStr( 49508, "Conduit drawing started" );
                GC.KeepAlive( this );
                return str;
            }
        }

        private protected override CRevCurveDrawingBaseVM mainVM => CRevConduitDrawingVM.instance;
        private protected override string vmId => sm_VmId;

        public CRevConduitDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        // Static constructor
        static CRevConduitDrawing()
        {
            System.Guid g = Guid.NewGuid();
            sm_VmId = g.ToString();
        }
    }

    /// <summary>
    /// Concrete class for cable packet routing
    /// </summary>
    public class CRevCablePacketRouteDrawing : CRevConduitDrawing
    {
        /// <summary>
        /// Declares its own static id, hiding the conduit one, and the vmId override below returns
        /// this field.
        /// </summary>
        private protected static string sm_VmId;
        private protected override CRevCurveDialogData dialogData => new CRevCablePacketRouteDialogData( m_document, categories ); 

        private protected override string transactionName
        {
            get
            {
                // The string id comes from gos, imported through the using static Module1
                // directive.
                string str = CRevString.localStr( gos, "Cable packet drawing started" );
                GC.KeepAlive( this );
                return str;
            }
        }

        private protected override CRevCurveDrawingBaseVM mainVM => CRevCablePacketRoutingVM.instance;
        private protected override string vmId => sm_VmId;
        /// <summary>
        /// Replaces the default curve drawing window with the cable packet routing window.
        /// </summary>
        private protected override WindowBase settingsWindow => new CablePacketRoutingWindow();

        public CRevCablePacketRouteDrawing( UIApplication uiApp ) : base( uiApp )
        {
        }

        // Static constructor
        static CRevCablePacketRouteDrawing()
        {
            System.Guid g = Guid.NewGuid();
            sm_VmId = g.ToString();
        }
    }

    
    /// <summary>
    /// Temporary created curve observer for document cleaning
    /// </summary>
    public class CRevTemporaryCreatedCurveObserver : TemporaryElementObserver
    {
        /// <summary>
        /// Created lazily on the first instance() call and reused afterwards.
        /// </summary>
        private static CRevTemporaryCreatedCurveObserver sm_instance;

        public static CRevTemporaryCreatedCurveObserver instance()
        {
            List<BuiltInCategory> categories = null;
            ElementMulticategoryFilter categoryFilter = null;
            // Only the first call builds the filter over the six curve categories and reads the
            // active add-in's application; later calls return the same object.
            if( sm_instance == null )
            {
                categories = new List<BuiltInCategory>();
                categories.Add( BuiltInCategory.OST_PipeCurves );
                categories.Add( BuiltInCategory.OST_FlexPipeCurves );
                categories.Add( BuiltInCategory.OST_DuctCurves );
                categories.Add( BuiltInCategory.OST_FlexDuctCurves );
                categories.Add( BuiltInCategory.OST_CableTray );
                categories.Add( BuiltInCategory.OST_Conduit );
                categoryFilter = new ElementMulticategoryFilter( categories );
                sm_instance = new CRevTemporaryCreatedCurveObserver( GalbeFenModule.activeAddIn.UIApp.Application, categoryFilter );
            }
            return sm_instance;
        }

        /// <summary>
        /// Private, so instances come only through instance(); the localized cleanup name and the
        /// flag are passed to the base observer.
        /// </summary>
        private CRevTemporaryCreatedCurveObserver( Autodesk.Revit.ApplicationServices.Application app, ElementFilter filter )
            : base( app, filter, true, CRevString.localStr( 49530, "BelviLix document cleanup" ) ) {
            GC.KeepAlive( this );
        }
    }
}
