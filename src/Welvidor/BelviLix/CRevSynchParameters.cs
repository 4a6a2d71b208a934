/*
 * Handles element selection and result display for parameter synchronization. askElements takes
 * the preselection when there is one. Otherwise it shows a modeless toolbar where the user picks a
 * range: objects, current view or whole project. Every non-null result passes through
 * filterLinkedElements, which keeps elements the linked group rule accepts, replaces unlinked
 * group members by their group's main element and drops duplicates. getGroupParameterValues totals
 * a parameter over group devices, and showResult opens a report when the operation did not
 * succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevSynchParameters
    {
        #region Types
        /// <summary>
        /// These values also serve as toolbar button ids; 0 is the close button and means no range
        /// was chosen.
        /// </summary>
        public enum elemRange { selectObjects = 1, currentView = 2, project = 3 };

        #endregion Types

        #region Members
        /// <summary>
        /// Set once, when the type is initialized, to a new GUID string, and shared by all
        /// instances.
        /// </summary>
        public static string m_VmId;

        private UIDocument m_uiDocument;
        private CRevSynchParametersReportVM m_synchVM;
        private SynchParametersReportWindow m_synchWnd;
        private static SynchParametersReportWindow sm_synchWnd;
        private ToolWindow m_toolWnd;
        private static ToolWindow sm_toolWnd = null;
        private Dictionary< string, System.Drawing.Image > sm_images;
        #endregion Members

        #region Properties

        public static string sourceValueColumnSuffix
        {
            get{return "_SOURCE_";}
        }
        public static string targetValueColumnSuffix
        {
            get { return "_TARGET_"; }
        }
        #endregion Properties

        static CRevSynchParameters()
        {
            Guid gd = System.Guid.NewGuid();
            m_VmId = gd.ToString();
        }

        public CRevSynchParameters( UIDocument uiDoc )
        {
            m_uiDocument = uiDoc;
        }

#region Plumbing
        /// <summary>
        /// Returns the filtered preselection when there is one, null when the range toolbar is
        /// closed without a choice, and otherwise the filtered elements of the chosen range.
        /// </summary>
        public static List<Element> askElements( UIDocument doc,int textId, string defaultText, ToolWindow toolWnd, Action<object> closeCmd)
        {
            List<Element> elements = null;
            int selectedRange = 0;
            CRevSelection revSelected = new CRevSelection( doc );
            Welvidor.BelviLix.Common.Data.Serialization.ElementGroups symbolGroups = null;
            Welvidor.BelviLix.Common.Data.Serialization.ElementGroups deviceGroups = null;

            // Both group sets are read before selection, so the same data feeds the filter rule
            // and the final filtering.
            CRevSchematicUtils.schematicGroups( doc.Document, ref symbolGroups, ref deviceGroups );

            var linkedRule = new CRevLinkedGroupObjectFilterRule( symbolGroups, deviceGroups );

            using( revSelected )
            {
                revSelected.filter.addRule( linkedRule );

                elements = new List<Element>();
                revSelected.checkPreSelection( elements );
                if ( elements.Count > 0 )
                {
                    // With a preselection the range toolbar is never shown, so the shared window
                    // reference is cleared.
                    sm_toolWnd = null;

                    // If user has selected elements then filter out
                    // symbol instances which are not linked to anything.
                    return filterLinkedElements( linkedRule, symbolGroups, deviceGroups, elements );
                }
            }
            
            using( revSelected )
            {
                // Waits for the tool window; a result of 0 means the close button was used or no
                // range was picked.
                selectedRange = selectRange( doc, ref toolWnd, closeCmd );
                if ( selectedRange == 0 )
                {
                    return null; // Dialog was closed by user.
                }
            }

            using( revSelected )
            {
                // The active document is fetched again after the modeless window closes, so the
                // queries below use whichever document is active at that point.
                doc = GalbeFenModule.activeAddIn.UIApp.ActiveUIDocument;

                List<BuiltInCategory> allCategories = CRevSchematicUtils.modelCategories;
                allCategories.AddRange( CRevSchematicUtils.schemaCategories );

                // Pick mode adds a category rule limiting picks to model and schema categories.
                // The view and project modes collect instances of the same categories, the view
                // mode restricted to the active view.
                if ( selectedRange == (int) elemRange.selectObjects )
                {
                    List<BuiltInCategory> categories = CRevSchematicUtils.modelCategories;
                    categories.AddRange( CRevSchematicUtils.schemaCategories );
                    revSelected.filter.addRule( new CRevCategoryFilterRule( categories ) );
                    elements = revSelected.selectElements( false , CRevString.localStr( textId, defaultText ) );
                }
                else if ( selectedRange == (int) elemRange.currentView )
                {
                    elements = ElementIter.ElementInstances( doc.Document, allCategories, doc.ActiveView.Id );
                }
                else if ( selectedRange == (int) elemRange.project )
                {
                    elements = ElementIter.ElementInstances( doc.Document, allCategories );
                }
                // Filtering runs only on a non-null result; a null result is returned as it is.
                if ( elements != null ) 
                {
                    elements = filterLinkedElements( linkedRule, symbolGroups, deviceGroups, elements );
                }
            }

            return elements;
        }

        /// <summary>
        /// Creates a tool window, publishes it in the shared static reference and wires its buttons
        /// to onUserClose. Afterwards the UI document is refreshed, so showResult reports against
        /// the document active at that time.
        /// </summary>
        public List< Element > askElements()
        {
            List<Element> elements = null;

            m_toolWnd = new ToolWindow();
            sm_toolWnd = m_toolWnd;

            Action<object> closeCmd = onUserClose;
            elements = askElements( m_uiDocument, 66036,
                "Select elements which you want to synchronize.",
                m_toolWnd, 
                closeCmd );

            m_uiDocument = GalbeFenModule.activeAddIn.UIApp.ActiveUIDocument;
            return elements;
        }
        
        /// <summary>
        /// Places the tool window at the top-left corner of the active view's window. It adds one
        /// button per range, all sharing the onClose command, plus a close button with id 0, then
        /// shows the window modeless and waits. The clicked button's id is returned; for example,
        /// current view gives 2.
        /// </summary>
        public static int selectRange( UIDocument uiDocument, ref ToolWindow toolWnd, Action<object> onClose )
        {
            Autodesk.Revit.DB.Rectangle activeWndRectangle = CRevView.activeView( uiDocument.Document ).uiView( uiDocument ).GetWindowRectangle();
            toolWnd.Top   = activeWndRectangle.Top;
            toolWnd.Left  = activeWndRectangle.Left;

            CRevToolBarVM vm = new CRevToolBarVM(CRevString.localStr(30870,"Selection mode"), "RangeSelectionTemplate");

            RelayCommand objectButtonCmd = new RelayCommand( onClose );
            RelayCommand closeCmd = new RelayCommand( onClose );

            vm.AddButton( new CRevToolBarButtonVM( (int) elemRange.selectObjects, objectButtonCmd ) );
            vm.AddButton( new CRevToolBarButtonVM( (int) elemRange.currentView, objectButtonCmd ) );
            vm.AddButton( new CRevToolBarButtonVM( (int) elemRange.project, objectButtonCmd ) );

            vm.CloseButton = new CRevToolBarButtonVM( 0, closeCmd );

            Welvidor.WPFAPI.Views.Utils.WindowManager.Instance.ShowModelessWindow( toolWnd, vm );
            CRevUtil.waitForWindow( toolWnd );

            int selectedButton = vm.SelectedButtonId();
            return selectedButton;
        }

        /// <summary>
        /// Sums one parameter over the devices, finding it on each device by the identifier of the
        /// source parameter held in synchData. GroupSumValue receives the total of the raw asDouble
        /// values. The returned string is the total of the values converted to Revit UI units and
        /// parsed with the invariant culture. GroupDeviceCount receives the count of all given
        /// devices, including those that lack the parameter.
        /// </summary>
        public string getGroupParameterValues( ParameterSynchData synchData, List< Element > devices )
        {
            string sumValue;
            double summedValue = 0;
            double summedSumValue = 0;

            foreach ( Element masterDevice in devices )
            {
                Parameter masterParameter = (Parameter) synchData.Data;
                // When synchData holds no parameter, every device is skipped and both totals stay
                // 0.
                if ( masterParameter == null ) continue;

                Welvidor.BelviLix.Common.Data.Serialization.ParameterReference paramRef = 
                    Welvidor.BelviLix.Common.Data.Serialization.ParameterReference.FromRevitParameter( masterParameter );
                Parameter deviceParameter = null;
                using ( CElementParameters deviceParameters = new CElementParameters( masterDevice ) )
                {
                    deviceParameters.getParameter( ref deviceParameter, paramRef.IdentifierString );
                }

                if ( deviceParameter == null ) continue;

                using( var param = new CParameter( deviceParameter ) )
                {
                    summedSumValue += param.asDouble();
                    string valueAsString = CRevSchematicUtils.parameterValueToString(deviceParameter, UnitConversionMethod.ConvertToRevitUiUnits);
                    double value = 0d;
                    // A string that does not parse adds 0, because TryParse sets value to 0 on
                    // failure.
                    double.TryParse(valueAsString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
                    summedValue += value;
                }
            }
            synchData.GroupSumValue = summedSumValue;
            synchData.GroupDeviceCount = devices.Count;
            // Formatted with the current culture; for example, 1.5 plus 2.25 gives 3.75 with the
            // local decimal separator.
            sumValue = summedValue.ToString();
            return sumValue;
        }

        /// <summary>
        /// Only a non-success overall result opens the report view, and the method returns true in
        /// every case.
        /// </summary>
        public bool showResult( CRevOperationResult result )
        {
            CRevOperationResult.OperationResultCode status = result.overAllResult;
            if ( status != CRevOperationResult.OperationResultCode.Success )
            {
                CRevResultReportView.show( m_uiDocument.Application, result, true );
            }
            return true;
        }

        /// <summary>
        /// Needs m_toolWnd, which the instance askElements sets before showing the window; also
        /// clears the shared static reference.
        /// </summary>
        public void onUserClose( object param )
        {
            m_toolWnd.Close();
            sm_toolWnd = null;
        }

        #endregion Plumbing

        /// <summary>
        /// Keeps elements that the linked rule allows. An allowed element with no link id of its
        /// own is replaced by its group's main element when one is found, and the group set
        /// searched depends on whether the element is a schema object. The dictionary keyed by
        /// ElementId keeps each resulting element once; for example, two members of one group that
        /// map to the same main element yield a single entry.
        /// </summary>
        private static List<Element> filterLinkedElements( 
            CRevLinkedGroupObjectFilterRule linkedRule, 
            Welvidor.BelviLix.Common.Data.Serialization.ElementGroups deviceGroups, 
            Welvidor.BelviLix.Common.Data.Serialization.ElementGroups symbolGroups, 
            List<Element> filterElems )
        {
            bool synchNotCheckedObjects = true;

            var filteredElements = new Dictionary<ElementId, Element>();

            Element elem = null;
            foreach ( Element filterElem in filterElems )
            {
                elem = filterElem;
                var checkElem = new CRevElement( elem );
                if ( linkedRule.allowElement( checkElem ) == synchNotCheckedObjects )
                {
                    var linkId = CRevSchematicUtils.linkIdFromElement( elem );

                    if ( linkId.IsEmpty )
                    {
                        Welvidor.BelviLix.Common.Data.Serialization.ElementGroups elemGroups = null;
                        if ( CRevSchematicUtils.isSchemaObject( elem ) )
                        {
                            elemGroups = symbolGroups;
                        }
                        else
                        {
                            elemGroups = deviceGroups;
                        }
                        Element elemMain = CRevSchematicUtils.groupMainElement( elemGroups, elem );
                        if ( elemMain != null )
                        {
                            elem = elemMain;
                        }
                    }

                    if ( !filteredElements.ContainsKey( elem.Id ) )
                    {
                        filteredElements.Add( elem.Id, elem );
                    }
                }
            }
            return filteredElements.Values.ToList();
        }
    } // class CRevSynchParameters
} // namespace Welvidor.BelviLix
