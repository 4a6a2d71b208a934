/*
 * Edits the mounting offsets of an installed product: top, bottom, connection and installation
 * heights, a face offset, and an optional collar length. The height fields and the collar field
 * each raise ValueChanged into a handler. The handler passes the new value to
 * offsetOptions.offsetProvider, and if the provider returns no error, it copies the recomputed
 * offsets back into the other fields. One selfChange flag is shared by all handlers and by the
 * setup methods, so that these write-backs do not start further updates. Every field uses
 * validateOffset, which reports the provider's last error through offsetValidationError and sends
 * each result to updateValidationResult. The align commands record an alignment choice and then
 * call interruptRevit.
 */
using System;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevToolbarPanelOffsetVM : CRevToolbarPanelVM
    {
        public CRevToolbarPanelOffsetVM(Welvidor.BelviLix.Interfaces.IRevInstallationOptions options, Welvidor.BelviLix.Interfaces.IRevInstallationOffsetOptions offsetOptions, Action<bool> interruptRevitAction, Action<bool> validateAction)
        {
            // Stays true while the constructor assigns field values, so the ValueChanged handlers
            // subscribed below return at once and do not call the provider during setup.
            selfChange = true;
            // Set to false so that validateOffset reports results through updateValidationResult
            // from the start.
            validationSelfChange = false;
            this.options = options;
            this.offsetOptions = offsetOptions;
            this.interruptRevit = interruptRevitAction;
            this.updateValidationResult = validateAction;
            // This text is the error message for the four height fields and the collar field. The
            // face field gets an empty string instead.
            string invalidValueString = Welvidor.BelviLix.CRevString.localStr(11080, "Invalid value.");
            // Both values are read once from the provider. The level is stored in a field, and
            // setLevelElevationOffsets uses it later for absolute heights.
            isAbsoluteHeightLevelsAllowed = offsetOptions.offsetProvider.isAbsoluteHeightLevelsAllowed;
            level = offsetOptions.offsetProvider.level;
            // The face field gets no validation delegate and no ValueChanged handler, so edits to
            // it never reach the provider here. Because it is a plain InputFieldVM, it also has no
            // level offset to shift.
            offsetFace = new Welvidor.WPFAPI.ViewModels.InputFieldVM<double>("");
            offsetFace.StringRepresentationFormat = "F1";
            offsetFace.Value = offsetOptions.productInstallationFaceOffset;
            // The same delegate serves every validated field. All of them therefore share the one
            // offsetValidationError that the last edit handler wrote.
            Welvidor.WPFAPI.ViewModels.InputFieldVM<double>.ValidationDelegate validationDelegate = this.validateOffset;
            offsetTop = new CRevInputInputFieldWithOffsetVM<double>(invalidValueString, validationDelegate);
            offsetTop.StringRepresentationFormat = "F1";
            offsetTop.InformFormatError = true;
            // The handler is subscribed before any value is assigned. While selfChange is true, it
            // returns without calling the provider.
            offsetTop.ValueChanged += new System.EventHandler(this.topOffsetUpdated);
            offsetBottom = new CRevInputInputFieldWithOffsetVM<double>(invalidValueString, validationDelegate);
            offsetBottom.StringRepresentationFormat = "F1";
            offsetBottom.InformFormatError = true;
            offsetBottom.ValueChanged += new System.EventHandler(this.bottomOffsetUpdated);
            offsetConnection = new CRevInputInputFieldWithOffsetVM<double>(invalidValueString, validationDelegate);
            offsetConnection.StringRepresentationFormat = "F1";
            offsetConnection.InformFormatError = true;
            offsetConnection.ValueChanged += new System.EventHandler(this.connectionOffsetUpdated);
            offsetInstallation = new CRevInputInputFieldWithOffsetVM<double>(invalidValueString, validationDelegate);
            offsetInstallation.StringRepresentationFormat = "F1";
            offsetInstallation.InformFormatError = true;
            offsetInstallation.ValueChanged += new System.EventHandler(this.installationOffsetUpdated);
            // The installation field is seeded from the stored product installation offset.
            // updateOffsetValues later passes this value back to the provider.
            offsetInstallation.ValueRelativeToOffset = offsetOptions.productInstallationOffset;
            // The collar field is created only for an adjustable vertical collar. In every other
            // case collarLength stays null, and each reader of it must check for null.
            if (offsetOptions.offsetProvider.hasAdjustableCollar && offsetOptions.offsetProvider.hasVerticalCollar)
            {
                collarLength = new Welvidor.WPFAPI.ViewModels.InputFieldVM<double>(invalidValueString, validationDelegate);
                collarLength.StringRepresentationFormat = "F1";
                collarLength.InformFormatError = true;
                collarLength.ValueChanged += new System.EventHandler(this.collarLengthUpdated);
                // This runs after the handler is subscribed, and selfChange keeps the assignment
                // from calling updateCollarLength.
                collarLength.Value = offsetOptions.offsetProvider.activeCollarLength;
            }
            // These flags are copied once at construction. Nothing in this class reads options or
            // offsetOptions for them again.
            isFaceOffsetAllowed = options.isFaceOffsetAllowed;
            onlyTopAndBottomAllowed = options.onlyTopAndBottomAllowed;
            isConnectionOffsetAvailable = offsetOptions.isConnectionOffsetAvailable;
            isTopOffsetEnabled = offsetOptions.isTopOffsetEnabled;
            isTopOffsetCollarLockingEnabled = offsetOptions.isTopOffsetCollarLockingEnabled;
            isBottomOffsetEnabled = offsetOptions.isBottomOffsetEnabled;
            isInstallationOffsetEnabled = offsetOptions.isInstallationOffsetEnabled;
            isCollarLengthEnabled = offsetOptions.isCollarLengthEnabled;
            // The condition is the same one that guards the creation of the collar field. Right
            // after construction this flag is therefore true exactly when collarLength is not
            // null.
            hasAdjustableCollar = (!(offsetOptions.offsetProvider.hasAdjustableCollar && offsetOptions.offsetProvider.hasVerticalCollar) ? false : true);
            // The level offsets are set first so that the heights exist in their final form before
            // updateOffsetValues fills them. Both calls leave selfChange false when they return,
            // so the guard is already off for the rest of the constructor.
            setLevelElevationOffsets();
            updateOffsetValues(this.offsetInstallation.ValueRelativeToOffset);
            // The command set-up only wraps handlers and changes no field values.
            Action<object> execute = this.alignTopCmdExecute;
            alignTopClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            execute = this.alignBottomCmdExecute;
            alignBottomClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            execute = this.alignConnectionCmdExecute;
            alignConnectionClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            execute = this.alignInstallationCmdExecute;
            alignInstallationClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            execute = this.alignFaceCmdExecute;
            alignFaceClicked = new Welvidor.WPFAPI.Utils.RelayCommand(execute);
            selfChange = false;
        }

        public override string OptionTemplateName()
        {
            string sResult = "OffsetPanelTemplate";
            return sResult;
        }

        public virtual bool panelEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("panelEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("panelEnabled", value);
            }
        }

        /// <summary>
        /// This flag and the ones below are plain values in the base store. The constructor fills
        /// them from options and offsetOptions, and no logic in this class depends on them.
        /// </summary>
        public virtual bool isFaceOffsetAllowed
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isFaceOffsetAllowed");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isFaceOffsetAllowed", value);
            }
        }

        public virtual bool onlyTopAndBottomAllowed
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("onlyTopAndBottomAllowed");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("onlyTopAndBottomAllowed", value);
            }
        }

        public virtual bool isConnectionOffsetAvailable
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isConnectionOffsetAvailable");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isConnectionOffsetAvailable", value);
            }
        }

        public virtual bool isTopOffsetEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isTopOffsetEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isTopOffsetEnabled", value);
            }
        }

        public virtual bool isTopOffsetCollarLockingEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isTopOffsetCollarLockingEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isTopOffsetCollarLockingEnabled", value);
            }
        }

        public virtual bool isBottomOffsetEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isBottomOffsetEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isBottomOffsetEnabled", value);
            }
        }

        public virtual bool isCollarLengthEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isCollarLengthEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isCollarLengthEnabled", value);
            }
        }

        public virtual bool isInstallationOffsetEnabled
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isInstallationOffsetEnabled");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isInstallationOffsetEnabled", value);
            }
        }

        public virtual bool hasAdjustableCollar
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("hasAdjustableCollar");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("hasAdjustableCollar", value);
            }
        }

        public Welvidor.BelviLix.CRevCollarAdjustmentPoint collarAdjustmentPoint
        {
            get
            {
                Welvidor.BelviLix.CRevCollarAdjustmentPoint sResult = PropertyValue<Welvidor.BelviLix.CRevCollarAdjustmentPoint>("collarAdjustmentPoint");
                return sResult;
            }
            set
            {
                // The provider is updated before the view model's own copy. The getter reads only
                // that copy and never the provider.
                offsetOptions.offsetProvider.collarAdjustmentPoint = value;
                SetPropertyValue<Welvidor.BelviLix.CRevCollarAdjustmentPoint>("collarAdjustmentPoint", value);
            }
        }

        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<double> offsetFace
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<double> sResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("offsetFace");
                return sResult;
            }
            set
            {
                SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("offsetFace", value);
            }
        }

        public virtual CRevInputInputFieldWithOffsetVM<double> offsetTop
        {
            get
            {
                CRevInputInputFieldWithOffsetVM<double> sResult = PropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetTop");
                return sResult;
            }
            set
            {
                SetPropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetTop", value);
            }
        }

        public virtual CRevInputInputFieldWithOffsetVM<double> offsetBottom
        {
            get
            {
                CRevInputInputFieldWithOffsetVM<double> sResult = PropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetBottom");
                return sResult;
            }
            set
            {
                SetPropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetBottom", value);
            }
        }

        public virtual CRevInputInputFieldWithOffsetVM<double> offsetConnection
        {
            get
            {
                CRevInputInputFieldWithOffsetVM<double> sResult = PropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetConnection");
                return sResult;
            }
            set
            {
                SetPropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetConnection", value);
            }
        }

        public virtual CRevInputInputFieldWithOffsetVM<double> offsetInstallation
        {
            get
            {
                CRevInputInputFieldWithOffsetVM<double> sResult = PropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetInstallation");
                return sResult;
            }
            set
            {
                SetPropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetInstallation", value);
            }
        }

        /// <summary>
        /// The field is null unless the product has an adjustable vertical collar.
        /// </summary>
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<double> collarLength
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<double> sResult = PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("collarLength");
                return sResult;
            }
            set
            {
                SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("collarLength", value);
            }
        }

        public virtual bool isAbsoluteHeightLevelsAllowed
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("isAbsoluteHeightLevelsAllowed");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("isAbsoluteHeightLevelsAllowed", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual bool useAbsoluteHeightLevels
        {
            get
            {
                bool sResult = (bool)PropertyValue<bool>("useAbsoluteHeightLevels");
                return sResult;
            }
            set
            {
                SetPropertyValue<bool>("useAbsoluteHeightLevels", value);
                // The setter reapplies the level offsets on every call. It does not first compare
                // the new value with the old one.
                useAbsoluteHeightLevelsUpdated();
            }
        }

        public bool validationResult
        {
            get
            {
                // While this flag is true, validateOffset does not call updateValidationResult, so
                // reading the result here does not report it again.
                validationSelfChange = true;
                bool innerResult = true;
                // The result is true only when all four height fields hold valid values and the
                // collar field is either absent or valid as well.
                if (!offsetBottom.IsValueValid || !offsetTop.IsValueValid || !offsetInstallation.IsValueValid || !offsetConnection.IsValueValid)
                    innerResult = false;

                if (collarLength != null && !collarLength.IsValueValid)
                    innerResult = false;

                validationSelfChange = false;
                bool sResult = innerResult;
                return sResult;
            }
        }

        public Welvidor.WPFAPI.Utils.RelayCommand alignTopClicked
        {
            get;
            set;
        }

        public Welvidor.WPFAPI.Utils.RelayCommand alignBottomClicked
        {
            get;
            set;
        }

        public Welvidor.WPFAPI.Utils.RelayCommand alignInstallationClicked
        {
            get;
            set;
        }

        public Welvidor.WPFAPI.Utils.RelayCommand alignConnectionClicked
        {
            get;
            set;
        }

        public Welvidor.WPFAPI.Utils.RelayCommand alignFaceClicked
        {
            get;
            set;
        }

        /// <summary>
        /// The choice is stored in alignmentOption before interruptRevit is called, so it is
        /// already set when that callback runs. The call is skipped when no callback was supplied.
        /// </summary>
        public void alignTopCmdExecute(object dmy)
        {
            alignmentOption = Welvidor.BelviLix.CRevAlignment.topAlignment;
            if (interruptRevit != null)
                interruptRevit(true);

            GC.KeepAlive(this);
        }

        public void alignBottomCmdExecute(object dmy)
        {
            alignmentOption = Welvidor.BelviLix.CRevAlignment.bottomAlignment;
            if (interruptRevit != null)
                interruptRevit(true);

            GC.KeepAlive(this);
        }

        public void alignInstallationCmdExecute(object dmy)
        {
            alignmentOption = Welvidor.BelviLix.CRevAlignment.instAlignment;
            if (interruptRevit != null)
                interruptRevit(true);

            GC.KeepAlive(this);
        }

        public void alignConnectionCmdExecute(object dmy)
        {
            // For an electrical device the connection button records centerAlignment. For any
            // other product it records connectionAlignment.
            if (offsetOptions.isElectricalDevice)
                alignmentOption = Welvidor.BelviLix.CRevAlignment.centerAlignment;
            else
                alignmentOption = Welvidor.BelviLix.CRevAlignment.connectionAlignment;

            if (interruptRevit != null)
                interruptRevit(true);

            GC.KeepAlive(this);
        }

        public void alignFaceCmdExecute(object dmy)
        {
            alignmentOption = Welvidor.BelviLix.CRevAlignment.faceOffset;
            if (interruptRevit != null)
                interruptRevit(true);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Handles an edit to the top field. The handlers for bottom, connection and installation
        /// follow the same steps, each with its own field as the source.
        /// </summary>
        public void topOffsetUpdated(object dmy, EventArgs e)
        {
            // This catches the ValueChanged events raised by the write-backs below and by the
            // setup methods, so one edit never sets off another round.
            if (selfChange)
                return;

            selfChange = true;
            // An empty or null string means the provider accepted the value. Any other string is
            // kept and becomes the error message shown in validation.
            offsetValidationError = offsetOptions.offsetProvider.updateOffsetTop(offsetTop.ValueRelativeToOffset);
            if (string.IsNullOrEmpty(offsetValidationError))
            {
                // Only the other fields are refreshed. The top field keeps what the user typed,
                // and the collar length is refreshed only when its field exists.
                offsetBottom.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetBottom;
                offsetConnection.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetConn;
                offsetInstallation.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetInst;
                if (collarLength != null)
                    collarLength.Value = offsetOptions.offsetProvider.activeCollarLength;
            }

            // Validation runs whether the provider accepted the value or not. On a rejected edit,
            // validateOffset finds the new offsetValidationError and marks the top field invalid.
            offsetTop.ForceValidation();
            selfChange = false;
        }

        /// <summary>
        /// Works like topOffsetUpdated, but with bottom as the edited field and top, connection,
        /// installation and collar as the ones refreshed.
        /// </summary>
        public void bottomOffsetUpdated(object dmy, EventArgs e)
        {
            if (selfChange)
                return;

            selfChange = true;
            offsetValidationError = offsetOptions.offsetProvider.updateOffsetBottom(offsetBottom.ValueRelativeToOffset);
            if (string.IsNullOrEmpty(offsetValidationError))
            {
                offsetTop.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetTop;
                offsetConnection.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetConn;
                offsetInstallation.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetInst;
                if (collarLength != null)
                    collarLength.Value = offsetOptions.offsetProvider.activeCollarLength;
            }
                
            offsetBottom.ForceValidation();
            selfChange = false;
        }

        /// <summary>
        /// Works like topOffsetUpdated, but with connection as the edited field passed to
        /// updateOffsetConn.
        /// </summary>
        public void connectionOffsetUpdated(object dmy, EventArgs e)
        {
            if (selfChange)
                return;

            selfChange = true;
            offsetValidationError = offsetOptions.offsetProvider.updateOffsetConn(offsetConnection.ValueRelativeToOffset);
            if (string.IsNullOrEmpty(offsetValidationError))
            {
                offsetTop.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetTop;
                offsetBottom.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetBottom;
                offsetInstallation.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetInst;
                if (collarLength != null)
                    collarLength.Value = offsetOptions.offsetProvider.activeCollarLength;
            }

            offsetConnection.ForceValidation();
            selfChange = false;
        }

        /// <summary>
        /// Works like topOffsetUpdated, but with installation as the edited field passed to
        /// updateOffsetInst.
        /// </summary>
        public void installationOffsetUpdated(object dmy, EventArgs e)
        {
            if (selfChange)
                return;

            selfChange = true;
            offsetValidationError = offsetOptions.offsetProvider.updateOffsetInst(offsetInstallation.ValueRelativeToOffset);
            if (string.IsNullOrEmpty(offsetValidationError))
            {
                offsetTop.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetTop;
                offsetBottom.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetBottom;
                offsetConnection.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetConn;
                if (collarLength != null)
                    collarLength.Value = offsetOptions.offsetProvider.activeCollarLength;
            }

            offsetInstallation.ForceValidation();
            selfChange = false;
        }
        /// <summary>
        /// The checks run in a fixed order. An error already passed in through err comes first,
        /// then the provider's last error, then the range. For example, with no errors and a value
        /// of 1000000, the range check fails and err becomes "-999999 ... 999999".
        /// </summary>
        public bool validateOffset(double val, ref string err)
        {
            bool validationResult = true;
            // A message already present in err, such as a format error, fails validation and is
            // kept unchanged. The later checks are then skipped.
            if (!string.IsNullOrEmpty(err))
                validationResult = false;

            if (validationResult)
            {
                // The provider error is shared, so an edit rejected in one field also fails the
                // next validation of any other field, until a later handler clears it.
                if (!string.IsNullOrEmpty(offsetValidationError))
                {
                    err = offsetValidationError;
                    validationResult = false;
                }
            }
            if (validationResult)
            {
                // Both bounds are inclusive, so -999999 and 999999 pass. A passing value also
                // clears err to an empty string.
                if (val >= (-999999) && val <= 999999)
                {
                    err = "";
                    validationResult = true;
                }
                else
                {
                    err = "-999999 ... 999999";
                    validationResult = false;
                }
            }
            // Results are reported only outside the validationResult getter.
            if (!validationSelfChange)
                updateValidationResult(validationResult);

            GC.KeepAlive(this);
            bool sResult = validationResult;
            return sResult;
        }

        /// <summary>
        /// Only runs when the collar field exists, because the field is built only for an
        /// adjustable vertical collar. ForceValidation runs even when the edit was rejected, so
        /// the collar field shows the provider error.
        /// </summary>
        public void collarLengthUpdated(object dmy, EventArgs e)
        {
            if (selfChange)
                return;

            selfChange = true;
            // The collar length is sent as a plain Value. Unlike the height fields, it carries no
            // level offset.
            offsetValidationError = offsetOptions.offsetProvider.updateCollarLength(collarLength.Value);
            if (string.IsNullOrEmpty(offsetValidationError))
            {
                offsetTop.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetTop;
                offsetBottom.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetBottom;
                offsetConnection.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetConn;
                offsetInstallation.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetInst;
            }

            // Validation runs here even when the edit was rejected, so the collar field takes up
            // the provider's error.
            collarLength.ForceValidation();
            selfChange = false;
        }

        /// <summary>
        /// Passes the given installation offset to the provider and then refills all four height
        /// fields from what the provider computed.
        /// </summary>
        public void updateOffsetValues(double installationOffset)
        {
            // The guard stops the four writes below from calling back into the update handlers.
            selfChange = true;
            // The error string this returns is not stored. offsetValidationError therefore keeps
            // its earlier value, and the fields are refilled no matter what the provider returned.
            offsetOptions.offsetProvider.updateOffsetInst(installationOffset);
            offsetInstallation.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetInst;
            offsetBottom.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetBottom;
            offsetTop.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetTop;
            offsetConnection.ValueRelativeToOffset = offsetOptions.offsetProvider.offsetConn;
            selfChange = false;
        }

        /// <summary>
        /// Called from the useAbsoluteHeightLevels setter. It only reapplies the level offsets and
        /// sends nothing to the provider.
        /// </summary>
        public void useAbsoluteHeightLevelsUpdated()
        {
            setLevelElevationOffsets();
        }

        /// <summary>
        /// Holds the last error returned by the provider in any edit handler. It is null until the
        /// first edit.
        /// </summary>
        private string offsetValidationError
        {
            get;
            set;
        }

        /// <summary>
        /// Moves the four height fields between heights relative to the level and absolute heights.
        /// Each field carries an Offset that is included in its Value.
        /// </summary>
        private void setLevelElevationOffsets()
        {
            selfChange = true;
            // Relative mode applies when absolute levels are not allowed, not chosen, or there is
            // no level. The installation field's Offset decides for all four fields whether there
            // is anything to remove.
            if (!isAbsoluteHeightLevelsAllowed || !useAbsoluteHeightLevels || level == null)
            {
                if (offsetInstallation.Offset != 0)
                {
                    // This removes the old offset from each value and then sets the offset to 0.
                    // For example, a Value of 3548 with an Offset of 3048 becomes 548 with an
                    // Offset of 0.
                    offsetInstallation.Value -= offsetInstallation.Offset;
                    offsetBottom.Value -= offsetBottom.Offset;
                    offsetTop.Value -= offsetTop.Offset;
                    offsetConnection.Value -= offsetConnection.Offset;
                    offsetTop.Offset = 0.0;
                    offsetBottom.Offset = 0.0;
                    offsetConnection.Offset = 0.0;
                    offsetInstallation.Offset = 0.0;
                }
            }
            else if (isAbsoluteHeightLevelsAllowed && useAbsoluteHeightLevels)
            {
                // This branch runs only when a level exists and absolute levels are both allowed
                // and chosen. The old offset is removed first, so switching level or setting the
                // flag again does not add the elevation twice.
                offsetInstallation.Value -= offsetInstallation.Offset;
                offsetBottom.Value -= offsetBottom.Offset;
                offsetTop.Value -= offsetTop.Offset;
                offsetConnection.Value -= offsetConnection.Offset;
                // The level elevation is stored in Revit's internal units, which are feet, and is
                // converted to millimetres. For example, 10 ft becomes 3048 mm.
                double levelElev = UnitUtils.ConvertFromInternalUnits(level.Elevation, UnitTypeId.Millimeters);
                offsetTop.Offset = levelElev;
                offsetBottom.Offset = levelElev;
                offsetConnection.Offset = levelElev;
                offsetInstallation.Offset = levelElev;
                // The new offset is added back in. For example, a relative value of 500 on a 3048
                // mm level becomes a Value of 3548 with an Offset of 3048. The collar length and
                // the face offset are not shifted.
                offsetInstallation.Value += offsetInstallation.Offset;
                offsetBottom.Value += offsetBottom.Offset;
                offsetTop.Value += offsetTop.Offset;
                offsetConnection.Value += offsetConnection.Offset;
            }

            // The guard is released only after all four Values and Offsets agree with each other
            // again.
            selfChange = false;
        }
        public Welvidor.BelviLix.Interfaces.IRevInstallationOptions options { get; set; }
        public Welvidor.BelviLix.Interfaces.IRevInstallationOffsetOptions offsetOptions { get; set; }
        /// <summary>
        /// Written by the align commands just before interruptRevit is called. The constructor does
        /// not set it.
        /// </summary>
        public Welvidor.BelviLix.CRevAlignment alignmentOption { get; set; }
        /// <summary>
        /// This may be null, and every align command checks for null before calling it.
        /// </summary>
        public Action<bool> interruptRevit = null;
        /// <summary>
        /// Receives every validateOffset result, except those produced while the validationResult
        /// getter is reading the fields.
        /// </summary>
        public Action<bool> updateValidationResult = null;
        /// <summary>
        /// True while code in this class writes field values itself, so the ValueChanged handlers
        /// skip those writes. It is also true until the constructor runs its setup.
        /// </summary>
        private bool selfChange = true;
        /// <summary>
        /// True only while the validationResult getter runs.
        /// </summary>
        private bool validationSelfChange = false;
        /// <summary>
        /// Taken from the provider at construction. A null level keeps the heights relative,
        /// whatever useAbsoluteHeightLevels says.
        /// </summary>
        private Autodesk.Revit.DB.Level level = null;
    }
}
