/*
 * Shared view model for the conduit and cable tray drawing dialogs. It builds the curve type,
 * system and installation code lists from the dialog data and writes the user's choices back into
 * it. init runs the base setup and builds the lists. It then either copies fields from a reference
 * curve or preselects the remembered curve and system items. The electrical and data flags act as
 * exclusive toggles that hide non-matching systems. OK is blocked while systems are in use but
 * none is chosen. getDefaultBendRadius derives default tray and conduit bend radii from the elbow
 * fittings that match the reference segment.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Drawing;

namespace Welvidor.BelviLix.ViewModels
{
    public abstract class CRevElectricalCurveDrawingVM : CRevCurveDrawingBaseVM
    {
        public override bool isElectrical => true;
        public abstract bool isConduit { get; }
        public abstract bool isCableTray { get; }

        /// <summary>
        /// Has no setter; createInstallationCodeList replaces the whole collection through
        /// SetPropertyValue.
        /// </summary>
        public virtual ObservableCollection<SimpleItemVM> installationCodeList => PropertyValue<ObservableCollection<SimpleItemVM>>( "installationCodeList" );
        [RestorableProperty] public virtual string selectedICode { get => PropertyValue<string>("selectedICode"); set => SetPropertyValue("selectedICode", value); }
        [RestorableProperty] public virtual SimpleItemVM selectedInstallationCode { get => PropertyValue<SimpleItemVM>("selectedInstallationCode"); set => SetPropertyValue("selectedInstallationCode", value); }

        /// <summary>
        /// Setting false only stores the value and leaves the current filtering as it is; with both
        /// flags false, the next refilter hides nothing.
        /// </summary>
        [RestorableProperty]
        public bool isElecSystem
        {
            get => PropertyValue<bool>("isElecSystem");
            set
            {
                SetPropertyValue( "isElecSystem", value );

                // Turning one flag on turns the other off. The inner assignment of false stops
                // there, because each setter acts only on true, so the two setters cannot call
                // each other in a loop.
                if(true == value) {
                    isDataSystem = false;
                    updateSystemList();
                }
            }
        }

        [RestorableProperty]
        public bool isDataSystem
        {
            get => PropertyValue<bool>("isDataSystem");
            set
            {
                SetPropertyValue("isDataSystem", value);

                if (true == value) {
                    isElecSystem = false;
                    updateSystemList();
                }
            }
        }

        /****************************************************************************************
        *																						*
        *		init( CRevCurveElement referenceCurve,	CRevCurveDialogData data )				*
        *																						*
        ****************************************************************************************/
        public override void init( CRevCurveElement referenceCurve,	CRevCurveDialogData data )
        {
			base.init( referenceCurve, data );

            // The list builders read m_dialogData, and both the reference lookup and the
            // preselection loops read the lists. The lists must therefore exist before the branch
            // below runs.
            createCurveList();
            createSystemList();

            // createSizeList is a no-op in this class. Indexing element 0 still fails when the
            // dialog data holds no curve types.
            createSizeList(m_dialogData.curveTypes[0]);
            createInstallationCodeList();
			
            // Uses CRevCurveElement's conversion to bool to choose between copying from a
            // reference curve and restoring the previously chosen curve and system items.
            if( (bool)referenceCurve ) 
                initDialogFieldsByReferenceCurve( referenceCurve );
            else {
                // The curve item is found by element Id. If nothing matches or no type was
                // remembered, the selection is left as the new list has it.
                foreach( CRevImageItemVM item in curveImageList.Items ) {
                    if( null != selectedCurveType && 
                        item.Id == selectedCurveType.Id ) {
                        curveImageList.SelectedItem = item;
                        break;
                    }
                }
                // Systems are matched on Text1, the classification description, only. The first
                // item in sorted order with that classification is selected, even if the
                // remembered system name differs.
                foreach( CRevImageItemVM type in systemImageList.Items ) {
                    if( null != selectedSystemType && type.Text1.CompareTo( selectedSystemType.Text1 ) == 0 ) {
                        systemImageList.SelectedItem = type;
                        break;
                    }
                }
            }
        }
		
        /****************************************************************************************
        *																						*
        *		initDialogFieldsByReferenceCurve( CRevCurveElement referenceCurve )				*
        *																						*
        ****************************************************************************************/
        protected override void initDialogFieldsByReferenceCurve( CRevCurveElement referenceCurve )
        {
            base.initDialogFieldsByReferenceCurve( referenceCurve );

            string selectedSystemClassFromReference = "";
            string selectedSystemFromReference = "";

            bool recognizedSystem = false;
            // An empty classification is replaced by "-" and sets recognizedSystem, which here
            // means the electrical/data flags are left unchanged after a match.
            referenceCurve.Parameters.tryGetValue<string>( CSharedParamId.SystemClassification, ref selectedSystemClassFromReference );
            if( string.IsNullOrEmpty( selectedSystemClassFromReference ) ) {
                selectedSystemClassFromReference = "-";
                recognizedSystem = true;
            }
            referenceCurve.Parameters.tryGetValue<string>( CSharedParamId.SystemNameOfConduitOrTray, ref selectedSystemFromReference );
            if( string.IsNullOrEmpty( selectedSystemFromReference ) ) {
                selectedSystemFromReference = "-";
            }

            // An item must match both classification (Text1) and system name (Text2). Only the
            // first such item is selected.
            foreach( CRevElecSystemListItemVM systemItem in systemImageList.Items ) {
                if( selectedSystemClassFromReference != null &&
                    systemItem.Text1.CompareTo( selectedSystemClassFromReference ) == 0 ) // -1 for < & 1 for >
                {
                    if( selectedSystemFromReference != null &&
                        systemItem.Text2.CompareTo( selectedSystemFromReference ) == 0 ) // -1 for < & 1 for >
                    {
                        systemImageList.SelectedItem = systemItem;
                        if( recognizedSystem == false ) {
                            // For a classified reference, the matched item's classification turns
                            // on the electrical or data flag. That setter also refilters the list
                            // right after the selection.
                            if( systemItem.systemClassification == (int)CMrvSystem.EMrvSystemClassification.essElectrical )    isElecSystem = true;
                            else
                                isDataSystem = true;
                        }
                        break;
                    }
                }
            }

            string selectedInstallationCodeString = "";
            // Matched on Text1. If the read yields an empty string, the blank first entry added by
            // createInstallationCodeList matches; if nothing matches, selectedInstallationCode is
            // left as it was.
            referenceCurve.Parameters.tryGetValue( CSharedParamId.InstallationCode, ref selectedInstallationCodeString );

            foreach( SimpleItemVM it in installationCodeList ) {
                if( selectedInstallationCodeString != null &&
                    it.Text1.CompareTo( selectedInstallationCodeString ) == 0 ) {
                    selectedInstallationCode = it;
                    break;
                }
            }
        }

        /****************************************************************************************
        *																						*
        *		createCurveList( )																*
        *																						*
        ****************************************************************************************/
        protected override void createCurveList() {
            CRevCurveType curveType;
            List<SimpleItemVM> curveTypes = new List<SimpleItemVM>();
            curveType = null;
            CRevImageItemVM curveTypeVM;
            string curveName = null;
            curveTypeVM = null;

            // Each curve type becomes an image item with a 60x60 preview, the SYMBOL_NAME_PARAM
            // value as first text, the type name as second text and the element id as its key.
            foreach( CRevCurveType curve in m_dialogData.curveTypes ) {
                curveType = curve;
                curveName = string.Empty;

                // The parameters wrapper is disposed as soon as the name has been read.
                using( CElementParameters dataCollection = new CElementParameters( curveType.curveType ) ) {
                    dataCollection.tryGetValue<string>( BuiltInParameter.SYMBOL_NAME_PARAM, ref curveName );
                }

                Size previewImageSize = new Size( 60, 60 );
                curveTypeVM =
                    new CRevImageItemVM( (Image)curveType.curveType.GetPreviewImage( previewImageSize ),
                        curveName,
                        curveType.curveType.Name,
                        ElemId.GetValue( curveType.curveType.Id ) );

                curveTypes.Add( curveTypeVM );
            }

            // Sorted before the list is assigned, so the dialog shows types in comparer order
            // rather than dialog-data order.
            curveTypes.Sort( new CRevCurveNameComparer() );

            SimpleListVM newCurveImageList = new SimpleListVM();
			
            // The new list is subscribed before the old list is unsubscribed and replaced. This
            // way, onCurveSelected stays attached only to the current list and a rebuild leaves no
            // stale handler.
            newCurveImageList.ItemSelected += onCurveSelected;
            newCurveImageList.Items = curveTypes;

            if( curveImageList != null )
                curveImageList.ItemSelected -= onCurveSelected;

            curveImageList = newCurveImageList;
        }

        /****************************************************************************************
        *																						*
        *		createSystemList( )																*
        *																						*
        ****************************************************************************************/
        protected override unsafe void createSystemList() {
            List<SimpleItemVM> types = new List<SimpleItemVM>();
            // nullInit
            CRevElecSystemListItemVM type = null;
            SimpleListVM newSystemImageList = null;

            CRevElectricalCurveDialogData specialData = (CRevElectricalCurveDialogData)m_dialogData;
            // Walks the native system array by pointer and skips null entries. Each system yields
            // an item with its classification description as Text1 and its description as Text2.
            // The item also stores the numeric classification used by the electrical/data filter.
            CMrvSystemArray* systems = specialData.systems();
            for( int i = 0; i < systems->GetSize(); ++i ) {
                CMrvSystem* system = systems->GetAt( i );
                if( null != system ) {
                    type = new CRevElecSystemListItemVM( system->m_sSystemClassificationDescription,
                        system->m_sDescription );
                    type.systemClassification = system->m_iSystemClassification;
                    types.Add( type );
                }
            }

            newSystemImageList = new SimpleListVM();
            newSystemImageList.ItemSelected += onSystemSelected;
            newSystemImageList.Items = types;
            // Sorting by Text1 puts systems of the same classification next to each other.
            newSystemImageList.Items.Sort( new CRevSimpleItemByText1Comparer() );

            // Same swap order as createCurveList, so onSystemSelected is only attached to the list
            // being kept.
            if( systemImageList != null )
                systemImageList.ItemSelected -= onSystemSelected;

            systemImageList = newSystemImageList;
            // Applies the current electrical/data filter to the freshly built items.
            updateSystemList();
        }

        /****************************************************************************************
        *																						*
        *		updateSystemList()																*
        *																						*
        ****************************************************************************************/
        protected override void updateSystemList() {
            CRevElecSystemListItemVM type = null;
            if( null != systemImageList ) {
                base.updateSystemList();
                // Only items still visible after the base update are tested. This step can
                // therefore hide items but never shows one the base left hidden.
                foreach( SimpleItemVM it in systemImageList.Items ) {
                    type = (CRevElecSystemListItemVM)it;
                    if( type.IsVisible ) {
                        type.IsVisible = checkSystemFilterMatch( type );
                    }
                }
            }
        }

        /****************************************************************************************
        *																						*
        *		createSizeList( CRevCurveType curveType )										*
        *																						*
        ****************************************************************************************/
        protected override void createSizeList( CRevCurveType curveType ) {}

        /// <summary>
        /// Rebuilds the installation code list from the dialog data, an empty entry (no code)
        /// first, then each code with its description.
        /// </summary>
        protected unsafe void createInstallationCodeList() {
            ObservableCollection<SimpleItemVM> iCodeList = new ObservableCollection<SimpleItemVM>();
            iCodeList.Add( new SimpleItemVM( "", "" ) );
            // A null pointer leaves the list holding only the blank entry.
            CMrvVariableData* iCodeArray = ((CRevElectricalCurveDialogData) m_dialogData).installationCodes();
            if( iCodeArray != null ) {
                for( int i = 0; i < iCodeArray->GetSize<string>(); i++ )
                    iCodeList.Add( new SimpleItemVM( iCodeArray->GetAt<string>( i ), iCodeArray->GetAt<string, string>( i ) ) );
            }
            // Stored through SetPropertyValue because the property has no setter; each call
            // replaces the collection rather than changing the old one.
            SetPropertyValue( "installationCodeList", iCodeList );
        }

        /// <summary>
        /// The electrical filter shows electrical systems, the data filter all others; with
        /// neither filter on every system shows.
        /// </summary>
        private bool checkSystemFilterMatch( CRevElecSystemListItemVM type ) {
            bool isElectrical = type.systemClassification == (int)CMrvSystem.EMrvSystemClassification.essElectrical;
            // isElecSystem is tested first; the setters keep the flags exclusive, so at most one
            // branch applies. Example: a non-electrical system returns false while isElecSystem is
            // on and true while isDataSystem is on.
            if( isElecSystem )
                return isElectrical;
            if( isDataSystem )
                return !isElectrical;
            return true;
        }

        /****************************************************************************************
        *																						*
        *		onSystemSelected( object sender, EventArgs args )								*
        *																						*
        ****************************************************************************************/
        protected override void onSystemSelected( object sender, System.EventArgs args ) {
            SimpleItemVM selectedItem = null;
            CRevElectricalCurveDialogData data = null;
            // Only the list built in createSystemList subscribes this handler, so the sender cast
            // holds for it.
            SimpleListVM listVM = (SimpleListVM)sender;

            selectedItem = listVM.SelectedItem;
            // A cleared selection leaves the previously stored code and name in the dialog data,
            // and canOkClickedExecute still sees that name.
            if( null != selectedItem ) {
                data = (CRevElectricalCurveDialogData)m_dialogData;

                data.selectedSystemCode = selectedItem.Text1;
                data.selectedSystem = selectedItem.Text2;
            }
        }

        /****************************************************************************************
        *																						*
        *		canOkClickedExecute( object dmy )												*
        *																						*
        ****************************************************************************************/
        protected override bool canOkClickedExecute( object dmy )
        {
            CRevElectricalCurveDialogData data = null;

            // Checks only the system name (Text2) stored by onSystemSelected, not the
            // classification code.
            data = (CRevElectricalCurveDialogData)m_dialogData;

            // If system required but not selected
            if( true == isSystemsUsed && string.IsNullOrEmpty( data.selectedSystem ) ) {
                return false;
            }

            return base.canOkClickedExecute( dmy );
        }

        /****************************************************************************************
        *																						*
        *		okClicked( object buttonObj )													*
        *																						*
        ****************************************************************************************/
        protected override void okClicked( object buttonObj ) {
            CRevElectricalCurveDialogData curveData = null;

            // The base OK handling runs first. The current curve and system items are then saved
            // as the remembered selections that init preselects next time; an empty selection
            // saves null.
            base.okClicked( buttonObj );

            selectedCurveType = (CRevImageItemVM)curveImageList.SelectedItem;
            selectedSystemType = (CRevImageItemVM)systemImageList.SelectedItem;

            curveData = (CRevElectricalCurveDialogData)m_dialogData;

            // With no installation code chosen, the dialog data keeps its earlier code. The blank
            // entry writes empty strings for both code and description.
            if( selectedInstallationCode != null ) {
                curveData.selectedInstallationCode = selectedInstallationCode.Text1;
                curveData.selectedInstallationCodeDescription = selectedInstallationCode.Text2;
            }
        }

        /****************************************************************************************
        *																						*
        *		getDefaultBendRadious(	double*	trayBendRadius, double*	conduitBendRadius, double*	minBendRadius )	*
        *																						*
        ****************************************************************************************/
        protected unsafe void getDefaultBendRadius(double* trayBendRadius, double* conduitBendRadius, double* minBendRadius) {
            // Writes its results through the three pointers, which must point to valid doubles.
            // Tray and conduit start at 0 and the minimum at 1. Without a selected reference
            // nothing else changes, and selectedBendRadius is not touched.
            CRevCurveElement referenceSegment = null;
		
            CElementParameters typeParameters = null;
            Autodesk.Revit.DB.Element defaultCableTrayVerticalInsideBendType = null;
            CElementParameters defaultCableTrayVerticalInsideBendTypeParams = null;
            Autodesk.Revit.DB.Element defaultCableTrayVerticalOutsideBendType = null;
            CElementParameters defaultCableTrayVerticalOutsideBendTypeParams = null;

            bool enableBendRadiusControl = true;
            bool trayBendRadiusEnable = true;
            
            *trayBendRadius = 0.0;
            *conduitBendRadius = 0.0;

            // New default min legth rule
            *minBendRadius = 1;

            defaultCableTrayVerticalInsideBendType = null;
            defaultCableTrayVerticalOutsideBendType = null;

            CParameter verticalInsideBendRadiusParameter;
            CParameter verticalOutsideBendRadiusParameter = null;
            CElementParameters verticalOutsideBendRadiusParams = null;
            verticalOutsideBendRadiusParameter = null;
            verticalInsideBendRadiusParameter = null;
            double conduitWidth;
            double newBendRadius;

            // For a cable tray, the vertical inside and outside elbow fittings are looked up for
            // the reference's dimensions. Otherwise only the default elbow fitting is looked up.
            if( m_dialogData.selectedReference != null ) {
                referenceSegment = new CRevCurveElement(m_dialogData.selectedReference);
                if( isCableTray ) {
                    defaultCableTrayVerticalInsideBendType =
                        m_dialogData.selectedCurveType.activeFittingType(
                            RoutingPreferenceRuleGroupType.Elbows,
                            referenceSegment.dimensions,
                            CableTrayElbowType.VerticalInside );
                    defaultCableTrayVerticalOutsideBendType =
                        m_dialogData.selectedCurveType.activeFittingType(
                            RoutingPreferenceRuleGroupType.Elbows,
                            referenceSegment.dimensions,
                            CableTrayElbowType.VerticalOutside );
                } else {
                    defaultCableTrayVerticalInsideBendType =
                        m_dialogData.selectedCurveType.activeFittingType( RoutingPreferenceRuleGroupType.Elbows );
                }

                if( defaultCableTrayVerticalInsideBendType != null ) {
                    // typeParameters and verticalOutsideBendRadiusParams alias the using variables
                    // and are only valid inside their using blocks.
                    using (CElementParameters inParams = new CElementParameters(defaultCableTrayVerticalInsideBendType)) {
                        typeParameters = inParams;
                        if( true == isCableTray ) {
                            // The factor stays 1.0 if the reference type has no width factor.
                            double trayWidthFactor = 1.0;
                            referenceSegment.TypeParameters.tryGetValue(
                                BuiltInParameter.FABRICATION_PART_WIDTH_FACTOR,
                                ref trayWidthFactor );

                            verticalInsideBendRadiusParameter =
                                typeParameters.parameter( BuiltInParameter.RBS_PIPE_BEND_RADIUS_PARAM );
                            // A writable inside-elbow radius gives a tray default of reference
                            // width times factor and enables the field. Example: width 200 and
                            // factor 1.5 give 300, which replaces the starting 0 because it is
                            // larger. A missing or read-only radius forces 300 and disables the
                            // field.
                            if( null != verticalInsideBendRadiusParameter &&
                                false == verticalInsideBendRadiusParameter.isReadOnly ) {
                                newBendRadius = referenceSegment.width_mm * trayWidthFactor;
                                if( newBendRadius > *trayBendRadius )
                                    *trayBendRadius = newBendRadius;
                                selectedBendRadius.IsEnabled = true;
                            } else {
                                *trayBendRadius = 300.0;
                                enableBendRadiusControl = false;

                                selectedBendRadius.IsEnabled = false;
                            }

                            // The outside elbow can only disable. A missing or read-only radius
                            // there forces 300 and disables the field even when the inside elbow
                            // allowed editing.
                            if( defaultCableTrayVerticalOutsideBendType != null ) {
                                using (CElementParameters outParams = new CElementParameters(defaultCableTrayVerticalOutsideBendType)) {
                                    verticalOutsideBendRadiusParams = outParams;
                                    verticalOutsideBendRadiusParameter =
                                        verticalOutsideBendRadiusParams.parameter( BuiltInParameter
                                            .RBS_PIPE_BEND_RADIUS_PARAM );
                                    if( null == verticalOutsideBendRadiusParameter ||
                                        true == verticalOutsideBendRadiusParameter.isReadOnly ) {
                                        *trayBendRadius = 300.0;
                                        enableBendRadiusControl = false;

                                        selectedBendRadius.IsEnabled = false;
                                    }
                                }
                            }
                        } else if( referenceSegment.isConduit() ) {
                            // This branch depends on the reference segment being a conduit, not on
                            // this view model's isConduit. A writable radius makes the type's
                            // minimum for the reference dimensions both the conduit default and
                            // the minimum, and enables the field.
                            CParameter conduitBendRadiusParameter =
                                typeParameters.parameter( BuiltInParameter.RBS_CONDUIT_BENDRADIUS_PARAM );
                            if( null != conduitBendRadiusParameter &&
                                false == conduitBendRadiusParameter.isReadOnly ) {
                                CRevConduitType conduitBendType = (CRevConduitType)referenceSegment.curveType;
                                conduitWidth = conduitBendType.seekMinimumBendRadius( referenceSegment.dimensions );
                                if( conduitWidth > *conduitBendRadius )
                                    *conduitBendRadius = conduitWidth;
                                *minBendRadius = *conduitBendRadius;
                                selectedBendRadius.IsEnabled = true;
                            } else {
                                *conduitBendRadius = 300.0;

                                *minBendRadius = 0.0;

                                // A missing or read-only conduit radius gives a default of 300, a
                                // minimum of 0 and a disabled field.
                                enableBendRadiusControl = false;

                                selectedBendRadius.IsEnabled = false;
                            }
                        }
                    }
                }
                else {
                    // With no matching elbow fitting, trays fall back to 300 and conduits to 300
                    // with minimum 0, both with the field disabled. A reference that is neither
                    // keeps its starting values of 0, 0 and 1, and the field is left as it was.
                    if( true == isCableTray ) {
                        *trayBendRadius =300.0;
                        enableBendRadiusControl = false;

                        selectedBendRadius.IsEnabled = false;
                    } else if( referenceSegment.isConduit() ) {
                        *conduitBendRadius = 300.0;

                        *minBendRadius = 0.0;

                        enableBendRadiusControl = false;

                        selectedBendRadius.IsEnabled = false;
                    }
                }
            }
        }
    }
}
