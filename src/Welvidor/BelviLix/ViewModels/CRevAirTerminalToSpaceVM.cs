using CRevWpfApi = Welvidor.WPFAPI;
using Welvidor;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Media;
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Indexer-style default member attribute for the view model; the members it covers are not
    /// shown here.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    internal class CRevAirTerminalToSpaceVM : CRevWpfApi.ViewModels.WindowVM, IDisposable
    {
        #region Members

        /// <summary>
        /// Raised by updateSelectedProduct; a handler sets args.result, which becomes
        /// solutionSelectionStatus and gates okCmd.
        /// </summary>
        public event System.EventHandler<SolutionSelectionEventArgs> solutionSelected;

        /// <summary>
        /// Fills the given list with matching products and returns a result code that
        /// showErrorMessage maps: 0 none, 1 family locked, -1 distances, -2 no valid products.
        /// Called only when air flow is above zero.
        /// </summary>
        public GetProductItemsDelegate getProductItemsFunc = null;

        #endregion

        #region Properties

        /// <summary>
        /// Sets window controls enabled false/true.
        /// </summary>
        public virtual bool isWindowEnabled
        {
            get { return PropertyValue<bool>("isWindowEnabled"); }
            set { SetPropertyValue("isWindowEnabled", value); }
        }

        /// <summary>
        /// Products list.
        /// </summary>
        public virtual ListCollectionView productItems
        {
            get { return PropertyValue<ListCollectionView>("productItems"); }
            set { SetPropertyValue("productItems", value); }
        }

        /// <summary>
        /// List of the arrays of the selected product.
        /// </summary>
        public virtual ListCollectionView solutionItems
        {
            get { return PropertyValue<ListCollectionView>("solutionItems"); }
            set { SetPropertyValue("solutionItems", value); }
        }

        /// <summary>
        /// Currently selected solution item from the list.
        /// </summary>
        public virtual CRevArrayProductItemVM selectedItem
        {
            get { return PropertyValue<CRevArrayProductItemVM>("selectedItem"); }
            set { SetPropertyValue("selectedItem", value); }
        }

        /// <summary>
        /// Total air flow of the selected space.
        /// </summary>
        public virtual CRevInputFieldWithUnitVM airFlow
        {
            get { return PropertyValue<CRevInputFieldWithUnitVM>("airFlow"); }
            set { SetPropertyValue("airFlow", value); }
        }

        /// <summary>
        /// Minimum terminal count in array property. 0...99.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> minTerminalCount
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("minTerminalCount"); }
            set { SetPropertyValue("minTerminalCount", value); }
        }

        /// <summary>
        /// Maximum terminal count in array property. 0...99.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> maxTerminalCount
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("maxTerminalCount"); }
            set { SetPropertyValue("maxTerminalCount", value); }
        }

        /// <summary>
        /// Maximum sound level property.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<double> maxSoundLevel
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<double>>("maxSoundLevel"); }
            set { SetPropertyValue("maxSoundLevel", value); }
        }

        /// <summary>
        /// Maximum allowed pressure drop property, double, UnitTypeId.Pascals.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevInputFieldWithUnitVM maxPressureDrop
        {
            get { return PropertyValue<CRevInputFieldWithUnitVM>("maxPressureDrop"); }
            set { SetPropertyValue("maxPressureDrop", value); }
        }

        /// <summary>
        /// Minimum pressure drop property, double, UnitTypeId.Pascals.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevInputFieldWithUnitVM minPressureDrop
        {
            get { return PropertyValue<CRevInputFieldWithUnitVM>("minPressureDrop"); }
            set { SetPropertyValue("minPressureDrop", value); }
        }

        /// <summary>
        /// Distance between terminals in a column property. 500...9999.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayColumnDistance
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayColumnDistance"); }
            set { SetPropertyValue("arrayColumnDistance", value); }
        }

        /// <summary>
        /// Distance between terminals in a row property. 500...9999.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayRowDistance
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayRowDistance"); }
            set { SetPropertyValue("arrayRowDistance", value); }
        }

        /// <summary>
        /// First terminal distance to the room border property. 500...9999.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayDistanceToWall
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayDistanceToWall"); }
            set { SetPropertyValue("arrayDistanceToWall", value); }
        }

        /// <summary>
        /// Minimum center distance of two terminals of the array, in millimeters, property. 50...200.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayMinDistanceTolerance
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayMinDistanceTolerance"); }
            set { SetPropertyValue("arrayMinDistanceTolerance", value); }
        }

        /// <summary>
        /// Maximum center distance of two terminals of the array, in millimeters, property. 50...200.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayMaxDistanceTolerance
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayMaxDistanceTolerance"); }
            set { SetPropertyValue("arrayMaxDistanceTolerance", value); }
        }

        /// <summary>
        /// Array rotation property. 0...359.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public virtual CRevWpfApi.ViewModels.InputFieldVM<int> arrayRotation
        {
            get { return PropertyValue<CRevWpfApi.ViewModels.InputFieldVM<int>>("arrayRotation"); }
            set { SetPropertyValue("arrayRotation", value); }
        }

        /// <summary>
        /// Array alignment option.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public ArrayAlignmentOption arrayInstanceAlignment
        {
            // Write-only property; the value is stored for restore and binding, and a change after
            // load only marks options as updated for the calculate command.
            set
            {
                SetPropertyValue("arrayInstanceAlignment", value);

                // Skips during restore or setup before the window loads, so restored values do not
                // mark the options as changed.
                if(!IsWindowLoaded)
                    return;

                optionsUpdated = true;
            }
        }

        /// <summary>
        /// True, when viewmodel is ready to allow product filtering. For example, when windowloaded is called.
        /// </summary>
        public virtual bool productFilteringAllowed
        {
            get { return PropertyValue<bool>("productFilteringAllowed"); }
            set { SetPropertyValue("productFilteringAllowed", value); }
        }

        /// <summary>
        /// Reflects state of cb_pressureDropFiltering.IsEnabled.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public bool pressureDropFilteringEnabled
        {
            get { return PropertyValue<bool>("pressureDropFilteringEnabled"); }
            set
            {
                // Stored first so the recalculation below sees the new state.
                SetPropertyValue("pressureDropFilteringEnabled", value);

                // Before load this only stores the value; no cascade or recalculation happens
                // while properties are restored.
                if(!IsWindowLoaded)
                    return;

                if(!value)
                {
                    // Sound filtering depends on pressure drop filtering. This assignment runs the
                    // sound setter, which recalculates, so no explicit recalculation is needed on
                    // this path.
                    soundLevelFilteringEnabled = false;

                    return;
                }

                // Recalculates at once, bypassing canCalculateSizesCmdExecute and the
                // optionsUpdated flag.
                calculateSizesCmdExecute(null);
            }
        }

        /// <summary>
        /// Reflects state of cb_soundLevelFiltering.IsChecked.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public bool soundLevelFilteringEnabled
        {
            get { return PropertyValue<bool>("soundLevelFilteringEnabled"); }
            set
            {
                SetPropertyValue("soundLevelFilteringEnabled", value);

                if (!IsWindowLoaded)
                    return;

                // Both true and false trigger a recalculation once loaded.
                calculateSizesCmdExecute(null);
            }
        }

        /// <summary>
        /// Shows all filtered out products on same list, but grayed out and highlighted with filter errors. First in the list is the filtered out products.
        /// </summary>
        [CRevWpfApi.ViewModels.Utils.RestorableProperty]
        public bool showAllProducts
        {
            get { return PropertyValue<bool>("showAllProducts"); }
            set
            {
                SetPropertyValue("showAllProducts", value);

                if(!IsWindowLoaded)
                    return;

                // Passes the active variant id so the rebuilt list keeps the same product selected
                // when it is still listed.
                initSolutionItems(m_productManager.activeSource.activeProduct.sizeData.activeVariant.id);
            }
        }

        /// <summary>
        /// True, if the space's level is a ceiling type.
        /// </summary>
        public virtual bool isCeilingInstallation
        {
            get { return PropertyValue<bool>("isCeilingInstallation"); }
            set { SetPropertyValue("isCeilingInstallation", value); }
        }

        /// <summary>
        /// Visibility of an error message about error in checking the clash detection setting distances. Size settings must be ok.
        /// </summary>
        public virtual bool showErrorCheckDistances
        {
            get { return PropertyValue<bool>("showErrorCheckDistances"); }
            set { SetPropertyValue("showErrorCheckDistances", value); }
        }

        /// <summary>
        /// Visibility of an error message about not finding any products with the given sizing settings.
        /// </summary>
        public virtual bool showErrorNoValidProducts
        {
            get { return PropertyValue<bool>("showErrorNoValidProducts"); }
            set { SetPropertyValue("showErrorNoValidProducts", value); }
        }

        /// <summary>
        /// Visibility of an error message about total air flow is not defined.
        /// </summary>
        public virtual bool showErrorNoAirFlow
        {
            get { return PropertyValue<bool>("showErrorNoAirFlow"); }
            set { SetPropertyValue("showErrorNoAirFlow", value); }
        }

        /// <summary>
        /// Visibility of an error message about that the Revit family, that is associated with the product, is locked or it's parent product is in another shared parameter group.
        /// </summary>
        public virtual bool showErrorFamilyLocked
        {
            get { return PropertyValue<bool>("showErrorFamilyLocked"); }
            set { SetPropertyValue("showErrorFamilyLocked", value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Adds a new array to the room
        /// </summary>
        public CRevWpfApi.Utils.RelayCommand okCmd { get; set; }

        /// <summary>
        /// Selects the space.
        /// </summary>
        public CRevWpfApi.Utils.RelayCommand selectSpaceCmd { get; set; }

        /// <summary>
        /// Calculates terminal sizes of the pressure drop and sound level based on the given settings.
        /// </summary>
        public CRevWpfApi.Utils.RelayCommand calculateSizesCmd { get; set; }
        #endregion

        #region Method Groups

        /// <summary>
        /// Total air flow of the selected space.
        /// </summary>
        /// <returns>double, UnitTypeId.LitersPerSecond.</returns>
        private double airFlowOfSpace()
        {
            // No picked space gives zero air flow, which later suppresses the product query and
            // shows the no-air-flow message.
            if(null == m_productManager.pickedReferenceSpace)
                return 0;

            // Supply air is the default. The supply grille/diffuser part class reads supply air
            // and the return class reads exhaust air, so the flow read matches the duct system the
            // product serves.
            var ductSysType = Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir;

            if(m_productManager.activeSource.activeProduct.classification.partClassId == CQpd.partClassId.PART_GRDIFFUSER_SUPPLY)
                ductSysType = Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir;
            else if(m_productManager.activeSource.activeProduct.classification.partClassId == CQpd.partClassId.PART_GRDIFFUSER_RETURN)
                ductSysType = Autodesk.Revit.DB.Mechanical.DuctSystemType.ExhaustAir;

            return m_productManager.pickedReferenceSpace.designAirFlow(ductSysType, UnitTypeId.LitersPerSecond);
        }

        /// <summary>
        /// Validates essential size filtering parameters.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="prop">Input filed's backing property.</param>
        /// <param name="err">Error message is added to this.</param>
        /// <returns>true, if value is ok.</returns>
        private bool validateValue(double val, CRevWpfApi.ViewModels.InputFieldVM<double> prop, ref string err)
        {
            // Accepts 0 to 9999 inclusive. An empty input string fails even when val is in range,
            // because the bound value may still hold the previous number.
            if((val < 0 || val > 9999) || string.IsNullOrEmpty(prop.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "0 ... 9999.");
                return false;
            }

            err = "";

            return true;
        }

        /// <summary>
        /// Validates essential size filtering parameters.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="err">Error message is added to this.</param>
        /// <returns>true, if value is ok.</returns>
        private bool validateRotation(int val, ref string err)
        {
            // Accepts 0 to 359 degrees inclusive; an empty field fails whatever val holds.
            if((val < 0 || val > 359) || string.IsNullOrEmpty(arrayRotation.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "0 ... 359.");
                return false;
            }

            err = "";

            return true;
        }

        /// <summary>
        /// Validates air flow property.
        /// </summary>
        /// <param name="val">Unused.</param>
        /// <param name="err">Error string is added to this, if validation fails.</param>
        private bool validateAirFlow(double val, ref string err)
        {
            // Only an empty field is checked here. The rule is given double.MinValue so it rejects
            // the blank and fills err with its own message; without a rule, or with text present,
            // the value passes.
            if(string.IsNullOrEmpty(airFlow.ValueString))
                if(null != airFlow.ValidationRule)
                    return airFlow.ValidationRule.Validate(double.MinValue, out err);

            return true;
        }

        /// <summary>
        /// Validates terminal count. If ok, forces revalidation of both counts.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="err">Error message is added to this, if validation fails.</param>
        /// <returns>true, if ok.</returns>
        private bool validateTerminalCount(int val, ref string err)
        {
            // Accepts 1 to 99 inclusive. The same val is checked with the emptiness of both count
            // fields, so either field being blank fails validation of both.
            if(val < 1 || val > 99 || string.IsNullOrEmpty(minTerminalCount.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "0 ... 99.");
                return false;
            }

            if(val < 1 || val > 99 || string.IsNullOrEmpty(maxTerminalCount.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "0 ... 99.");
                return false;
            }

            // Equal minimum and maximum are allowed; only min above max fails.
            if(minTerminalCount.Value > maxTerminalCount.Value)
            {
                err = CRevString.localStr(64054, " Maximum count must be greater than minimum.");
                return false;
            }

            err = "";

            // ForceValidation below calls back into this method; the flag stops that re-entry from
            // forcing validation again, which would recurse without end.
            if(m_validationSelfChange)
                return true;

            // Revalidating both fields clears or sets the stale error on the partner field after
            // one side changes, since the min/max relation involves both.
            m_validationSelfChange = true;
            minTerminalCount.ForceValidation();
            maxTerminalCount.ForceValidation();
            m_validationSelfChange = false;

            return true;
        }

        /// <summary>
        /// Validates maximum sound level.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="err">Error message is appended to this.</param>
        /// <returns>true, if ok.</returns>
        private bool validateMaxSound(double val, ref string err)
        {
            return validateValue(val, maxSoundLevel, ref err);
        }

        /// <summary>
        /// Validates minimum and maximum pressure drop. If compared values are ok, forces revalidation of the other property.
        /// </summary>
        /// <param name="val">Unused, here for signature matching.</param>
        /// <param name="err">Error message is added to this, if validation fails.</param>
        private bool validatePressureDrop(double val, ref string err)
        {
            // A blank field is validated through its rule with double.MinValue so the rule's own
            // message is reported. Blank min is checked before blank max, and the first one found
            // returns.
            if (string.IsNullOrEmpty(minPressureDrop.ValueString))
                if(null != minPressureDrop.ValidationRule)
                    return minPressureDrop.ValidationRule.Validate(double.MinValue, out err);

            if (string.IsNullOrEmpty(maxPressureDrop.ValueString))
                if (null != maxPressureDrop.ValidationRule)
                    return maxPressureDrop.ValidationRule.Validate(double.MinValue, out err);

            // Equal pressure drops are allowed; only min above max fails.
            if(minPressureDrop.Value > maxPressureDrop.Value)
            {
                err = CRevString.localStr(64052, "Maximum pressure drop must be greater than minimum pressure drop");
                return false;
            }

            err = "";

            // Same re-entry guard as in validateTerminalCount, because ForceValidation calls this
            // method again.
            if(m_validationSelfChange)
                return true;

            m_validationSelfChange = true;
            minPressureDrop.ForceValidation();
            maxPressureDrop.ForceValidation();
            m_validationSelfChange = false;

            return true;
        }

        /// <summary>
        /// Validate column, row and first distance properties. Updates other properties accordingly.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="err">Validation error.</param>
        private bool validateDistance(int val, ref string err)
        {
            // Accepts 500 to 9999 inclusive for all three distance fields. Any one of them being
            // blank fails validation for whichever field is being checked.
            if(val < 500 || val > 9999 || string.IsNullOrEmpty(arrayColumnDistance.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "500 ... 9999.");
                return false;
            }

            if(val < 500 || val > 9999 || string.IsNullOrEmpty(arrayRowDistance.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "500 ... 9999.");
                return false;
            }

            if(val < 500 || val > 9999 || string.IsNullOrEmpty(arrayDistanceToWall.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "500 ... 9999.");
                return false;
            }

            err = "";

            if(m_validationSelfChange)
                return true;

            // All three distance fields share this validator, so each is revalidated to keep their
            // error states consistent.
            m_validationSelfChange = true;
            arrayColumnDistance.ForceValidation();
            arrayRowDistance.ForceValidation();
            arrayDistanceToWall.ForceValidation();
            m_validationSelfChange = false;

            return true;
        }

        /// <summary>
        /// Validate minimum and maximum center distance tolerance of an array properties. Updates other property accordingly.
        /// </summary>
        /// <param name="val">Validated value.</param>
        /// <param name="err">Validation error.</param>
        private bool validateDistanceTolerance(int val, ref string err)
        {
            // Accepts 50 to 200 inclusive. A blank minimum or maximum tolerance fails either
            // field.
            if(val < 50 || val > 200 || string.IsNullOrEmpty(arrayMinDistanceTolerance.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "50 ... 200.");
                return false;
            }

            if(val < 50 || val > 200 || string.IsNullOrEmpty(arrayMaxDistanceTolerance.ValueString))
            {
                err = CRevString.localStr(Module1.mam, "50 ... 200.");
                return false;
            }

            // Equal tolerances are allowed; only min above max fails.
            if(arrayMinDistanceTolerance.Value > arrayMaxDistanceTolerance.Value)
            {
                err = CRevString.localStr(64056, "Maximum tolerance must be greater than minimum tolerance");
                return false;
            }

            err = "";

            if(m_validationSelfChange)
                return true;

            m_validationSelfChange = true;
            arrayMinDistanceTolerance.ForceValidation();
            arrayMaxDistanceTolerance.ForceValidation();
            m_validationSelfChange = false;

            return true;
        }
        
        /// <summary>
        /// True only when every filter input currently passes its validation. Both the product list
        /// rebuild and the ok/calculate commands depend on it.
        /// </summary>
        private bool isProductFilterValid()
        {
            if(airFlow.IsValueValid &&
                minTerminalCount.IsValueValid &&
                maxTerminalCount.IsValueValid &&
                minPressureDrop.IsValueValid &&
                maxPressureDrop.IsValueValid &&
                maxSoundLevel.IsValueValid &&
                arrayRowDistance.IsValueValid &&
                arrayColumnDistance.IsValueValid &&
                arrayDistanceToWall.IsValueValid &&
                arrayMinDistanceTolerance.IsValueValid &&
                arrayMaxDistanceTolerance.IsValueValid &&
                arrayRotation.IsValueValid)
                return true;

            return false;
        }

        /// <summary>
        /// Populates the product list model. If changed size element is current while executing, updates the system variant accordingly.
        /// </summary>
        private void initSolutionItems(string currentProductId)
        {
            // An invalid filter leaves the existing lists and selection untouched.
            if(false == isProductFilterValid())
                return;

            try
            {
                // Disables the window during the rebuild; the finally block restores it even if
                // the product query throws.
                isWindowEnabled = false;

                // Handlers are detached before the views are replaced. This stops the old views
                // from firing selection events while the new lists are built and current items are
                // moved.
                if(null != productItems)
                    productItems.CurrentChanged -= onSelectedProductChanged;

                if(null != solutionItems)
                    solutionItems.CurrentChanged -= onSelectedSolutionChanged;

                var listArray = new List<CRevArrayProductItemVM>();

                var result = 0;

                // With zero or negative air flow no products are queried. The list stays empty and
                // result stays 0, so only the no-air-flow message can show.
                if(airFlow.Value > 0)
                    result = getProductItemsFunc(listArray);

                productItems = new ListCollectionView(listArray);

                if(productItems.Count > 0)
                {
                    // Sorting by Text1 decides which product is first, and therefore which is
                    // selected when currentProductId is not found.
                    var productSortDescription = new SortDescription("productItem.Text1", ListSortDirection.Ascending);
                    productItems.SortDescriptions.Add(productSortDescription);

                    productItems.MoveCurrentToFirst();

                    // Moves to the product with the requested id. With no match the sorted first
                    // item stays current, and an empty id never matches.
                    foreach(CRevArrayProductItemVM elem in productItems)
                        if(elem.productItem.productId.Equals(currentProductId))
                            productItems.MoveCurrentTo(elem);

                    // Attached only after the current item is set, so the initial positioning does
                    // not rebuild the solution list through the handler.
                    productItems.CurrentChanged += onSelectedProductChanged;
                }

                if(null != productItems.CurrentItem)
                {
                    var arrayItem = (CRevArrayProductItemVM)productItems.CurrentItem;
                    solutionItems = new ListCollectionView((System.Collections.IList)arrayItem.solutionItems);
                    // Attached before MoveCurrentToFirst on purpose, so selecting the first
                    // solution runs onSelectedSolutionChanged. That handler sets the terminal
                    // count and updates the selected product.
                    solutionItems.CurrentChanged += onSelectedSolutionChanged;
                    solutionItems.MoveCurrentToFirst();
                }
                else
                    solutionItems = new ListCollectionView(new List<CRevArraySolutionItemVM>());

                solutionItems.Refresh();

                // With no solutions the handler never fires, so the product state and
                // solutionSelectionStatus are updated directly here.
                if(0 == solutionItems.Count)
                    updateSelectedProduct();

                showErrorMessage(result);
            }
            finally
            {
                isWindowEnabled = true;
            }
        }

        /// <summary>
        /// Reports errors.
        /// </summary>
        /// <param name="result">Result code from CRevArrayProductWrapper.</param>
        private void showErrorMessage(int result)
        {
            // Zero air flow takes precedence over any result code. With no air flow the product
            // query was skipped, so result carries no information.
            if(0 == airFlow.Value)
            {
                // Setting true and then false raises two change notifications, and the flag is
                // left false. The view must react to the transition, not to a lasting value.
                showErrorNoAirFlow = true;
                showErrorNoAirFlow = false;
            }

            else if(0 == result)
            {
            }
            else if(1 == result)
            {
                // Result 1: the family tied to the product is locked or belongs to another shared
                // parameter group.
                showErrorFamilyLocked = true;
                showErrorFamilyLocked = false;
            }
            else if(-1 == result)
            {
                // Result -1: the clash distance settings could not be checked.
                showErrorCheckDistances = true;
                showErrorCheckDistances = false;
            }
            else if(-2 == result)
            {
                // Result -2: no product met the sizing settings.
                showErrorNoValidProducts = true;
                showErrorNoValidProducts = false;
            }
        }

        /// <summary>
        /// Changes product set to current and raises a event, if currently selected product changes.
        /// </summary>
        private void updateSelectedProduct()
        {
            if(null != productItems.CurrentItem)
            {
                var item = productItems.CurrentItem as CRevArrayProductItemVM;

                if(null != item)
                {
                    // The product attachment is set active before its variant, because
                    // setActiveVariant acts on the newly active product's size data.
                    m_productManager.activeSource.activeProduct = item.productItem.Attachment;
                    m_productManager.activeSource.activeProduct.sizeData.setActiveVariant(item.productItem.productId);
                }
            }

            // The event is raised even when no product is current. A missing handler leaves
            // args.result at its default, which then blocks okCmd.
            var args = new SolutionSelectionEventArgs();
            solutionSelected?.Invoke(this, args);
            solutionSelectionStatus = args.result;
        }

        /// <summary>
        /// Sets solutionitems, when user clicks a preview image of a product.
        /// </summary>
        private void onSelectedProductChanged(object sender, EventArgs e)
        {
            // Ignores selection changes while the view model is not in use.
            if(false == InUse)
                return;

            if(null != productItems && null != productItems.CurrentItem)
            {
                var arrayItem = productItems.CurrentItem as CRevArrayProductItemVM;

                if(null != arrayItem)
                {
                    // The old view is detached before replacement so it cannot drive selection
                    // after the new list takes over.
                    if(null != solutionItems)
                        solutionItems.CurrentChanged -= onSelectedSolutionChanged;

                    solutionItems = new ListCollectionView((System.Collections.IList)arrayItem.solutionItems);
                    // Attached before MoveCurrentToFirst so the first solution of the newly chosen
                    // product immediately becomes the selected one.
                    solutionItems.CurrentChanged += onSelectedSolutionChanged;
                    solutionItems.MoveCurrentToFirst();

                    solutionItems.Refresh();
                }
            }
        }

        /// <summary>
        /// Sets current terminal count, if user clicks a preview image of a solution and updates the selected product.
        /// </summary>
        private void onSelectedSolutionChanged(object sender, EventArgs e)
        {
            // The same in-use gate as for product changes. When it passes, the selected product is
            // updated even if no solution is current.
            if(false == InUse)
                return;

            if(null != solutionItems && null != solutionItems.CurrentItem)
            {
                var solution = solutionItems.CurrentItem as CRevArraySolutionItemVM;

                if(null != solution)
                {
                    // Records the terminal count of the chosen array solution for use when the
                    // array is placed.
                    currentTerminalCount = solution.arrayCount.Value;
                }
            }

            updateSelectedProduct();
        }

        /// <summary>
        /// Sets optionsUpdated true.
        /// </summary>
        private void onOptionsUpdated(object sender, EventArgs e)
        {
            // Changes raised before the window loads do not enable the calculate command.
            if(!IsWindowLoaded)
                return;

            optionsUpdated = true;
        }

        #endregion

        #region Commands

        private bool m_validationSelfChange;
        private bool m_selfChange;

        private void okCmdExecute(object param)
        {
        }

        /// <summary>
        /// Ok requires an accepted solution selection from the solutionSelected handler, a current
        /// product and a fully valid filter.
        /// </summary>
        private bool canOkCmdExecute(object param)
        {
            if(false == solutionSelectionStatus)
                return false;

            if(null == productItems)
                return false;

            if(null == productItems.CurrentItem)
                return false;

            return isProductFilterValid();
        }

        private bool solutionSelectionStatus { get; set; }

        /// <summary>
        /// Initializes solution item with the given filtering settings. Updates the product selection.
        /// </summary>
        private void calculateSizesCmdExecute(object param)
        {
            // An empty id means no product was current; the rebuild then falls back to the first
            // sorted product.
            var currentProduct = string.Empty;

            if(null != productItems && null != productItems.CurrentItem)
            {
                var item = (CRevArrayProductItemVM)productItems.CurrentItem;
                currentProduct = item.productItem.productId;
            }

            initSolutionItems(currentProduct);

            // Cleared after the rebuild, so calculate stays disabled until an option changes
            // again.
            optionsUpdated = false;
        }

        /// <summary>
        /// True, if settings for any calculation parameter change since the last calculation.
        /// </summary>
        private bool optionsUpdated { get; set; }

        /// <summary>
        /// Calculation is offered only when the inputs are valid and something changed since the
        /// last run.
        /// </summary>
        private bool canCalculateSizesCmdExecute(object param)
        {
            if(false == isProductFilterValid())
                return false;

            return optionsUpdated;
        }

        #endregion

        [CRevWpfApi.ViewModels.Utils.RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm { get; set; } = null;
        /// <summary>
        /// Set from the selected solution's arrayCount; stays 0 until a solution is chosen.
        /// </summary>
        public int currentTerminalCount { get; set; } = 0;

        private CRevProductManager m_productManager;

        private void disposePreview()
        {
            // The preview is disposed only if it implements IDisposable; a null preview is
            // skipped.
            var disposable = previewVm as IDisposable;

            if(null != disposable)
                disposable.Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
                disposePreview();
        }

        /// <summary>
        /// Sealed so subclasses extend cleanup through Dispose(bool). The finalizer call is
        /// suppressed since the managed cleanup has run.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
