/*
 * Backs a sprinkler connection window with slope settings, cascading flex pipe and connection pipe
 * selections, an error message, and two nested view models for the preview and the connection
 * options. Choosing a pipe type passes it to the size builder, and choosing a size passes type and
 * size to the length builder. Most of these changes set optionsVM.refreshRequired, which keeps the
 * OK command disabled. OnWindowLoaded fills in default branch and head connections before calling
 * handleOptionsChanged, and OnWindowClosed reverts pending option changes. Dispose passes disposal
 * on to both nested view models.
 */
using Autodesk.Revit.DB.Plumbing;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    internal partial class CRevSmartConnectionVM : WindowVM, IDisposable
    {
        #region Public properties

        #region Slope

        /// <summary>
        /// Values are held by the base class under a string key, and each key here is the
        /// property's own name, so renaming a property means changing its key string as well.
        /// </summary>
        [RestorableProperty]
        public virtual double selectedSlope
        {
            get => PropertyValue<double>("selectedSlope");
            set => SetPropertyValue("selectedSlope", value);
        }

        [RestorableProperty]
        public virtual bool useSlopeOnBranches
        {
            get => PropertyValue<bool>("useSlopeOnBranches");
            set => SetPropertyValue("useSlopeOnBranches", value);
        }

        #endregion

        #region Error message

        /// <summary>
        /// There is no setter: the value changes only through setErrorMessage, and
        /// getSelectedConnPipeType clears it whenever a connection pipe type is current.
        /// </summary>
        public virtual string errorMessage
        {
            get => PropertyValue<string>("errorMessage");
        }

        #endregion

        #region Sub view models

        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm { get; set; }

        /// <summary>
        /// Several setters and OnWindowLoaded use this without a null check, so it must be assigned
        /// before any of them run.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public CRevConnectionOptionsVM optionsVM { get; set; }

        #endregion

        #region Pipe types

        public virtual ListCollectionView flexPipeTypes
        {
            get => PropertyValue<ListCollectionView>("flexPipeTypes");
            set => SetPropertyValue("flexPipeTypes", value);
        }

        [RestorableProperty]
        public string selectedFlexPipeType
        {
            get => PropertyValue<string>("selectedFlexPipeType");
            // The new string is stored, but the rebuild uses the type taken from the collection's
            // current item, not a lookup of the string.
            set
            {
                SetPropertyValue("selectedFlexPipeType", value);
                if (flexPipeTypes == null)
                    return;

                if (flexPipeTypes.CurrentItem == null)
                    return;

                if (selectedFlexPipeType == null)
                    return;

                // By this point the list, its current item and the stored value are all non-null,
                // and value is then non-null too, so the block runs.
                if (
                    (ReferenceEquals(selectedFlexPipeType, flexPipeTypes.CurrentItem) == false) ||
                    (value != null)
                    )
                {
                    createFlexPipeSizes(getSelectedFlexPipeType());
                    // Only this setter writes the tolerance, so getToleranceForFlexPipeLength
                    // returns 0 until a flex pipe type has been applied here.
                    m_toleranceForFlexPipeLength = CRevPipeType.toleranceForFlexPipeLength(getSelectedFlexPipeType().curveType);
                    optionsVM.refreshRequired = true;
                }
            }
        }

        [RestorableProperty]
        public bool useFlexPipe
        {
            get => PropertyValue<bool>("useFlexPipe");
            set
            {
                SetPropertyValue("useFlexPipe", value);
                optionsVM.refreshRequired = true;
            }
        }

        public virtual ListCollectionView flexPipeSizes
        {
            get => PropertyValue<ListCollectionView>("flexPipeSizes");
            set => SetPropertyValue("flexPipeSizes", value);
        }

        [RestorableProperty]
        public string selectedFlexPipeSize
        {
            get => PropertyValue<string>("selectedFlexPipeSize");
            set
            {
                SetPropertyValue("selectedFlexPipeSize", value);
                // Acts only when value matches the current size item turned into a double and back
                // into text; for example, Text1 "25" parses to 25.0 and formats as "25", so "25"
                // matches but "25.0" does not.
                if (
                    (value != null) &&
                    value.Equals(getSelectedFlexPipeSize().ToString())
                    )
                {
                    createFlexPipeLengths(getSelectedFlexPipeType(), getSelectedFlexPipeSize());
                    optionsVM.refreshRequired = true;
                }
            }
        }

        public virtual ListCollectionView flexPipeLengths
        {
            get => PropertyValue<ListCollectionView>("flexPipeLengths");
            set => SetPropertyValue("flexPipeLengths", value);
        }

        [RestorableProperty]
        public string selectedFlexPipeLength
        {
            get => PropertyValue<string>("selectedFlexPipeLength");
            set
            {
                SetPropertyValue("selectedFlexPipeLength", value);

                // Uses the same round-trip match as the size setter, but only flags a refresh,
                // because nothing depends on the length.
                if (
                    (value != null) &&
                    value.Equals(getSelectedFlexPipeLength().ToString())
                    )
                {
                    optionsVM.refreshRequired = true;
                }
            }
        }

        public virtual ListCollectionView connPipeTypes
        {
            get => PropertyValue<ListCollectionView>("connPipeTypes");
            set => SetPropertyValue("connPipeTypes", value);
        }

        [RestorableProperty]
        public string selectedConnPipeType
        {
            get => PropertyValue<string>("selectedConnPipeType");
            set
            {
                SetPropertyValue("selectedConnPipeType", value);

                if (connPipeTypes == null)
                    return;

                if (connPipeTypes.CurrentItem == null)
                    return;

                if (selectedConnPipeType == null)
                    return;

                // Reaching this block also clears errorMessage, because getSelectedConnPipeType
                // resets it when a current item exists.
                if (
                    (ReferenceEquals(selectedConnPipeType, connPipeTypes.CurrentItem) == false) ||
                    (value != null)
                    )
                {
                    createConnPipeSizes(getSelectedConnPipeType());
                    optionsVM.refreshRequired = true;
                }
            }
        }

        public virtual ListCollectionView connPipeSizes
        {
            get => PropertyValue<ListCollectionView>("connPipeSizes");
            set => SetPropertyValue("connPipeSizes", value);
        }

        [RestorableProperty]
        public string selectedConnPipeSize
        {
            get => PropertyValue<string>("selectedConnPipeSize");
            set
            {
                SetPropertyValue("selectedConnPipeSize", value);
                if (
                    (value != null) &&
                    value.Equals(getSelectedConnPipeSize().ToString())
                    )
                {
                    optionsVM.refreshRequired = true;
                }
            }
        }

        #endregion

        #region Yes/No dialog

        public virtual CustomMessageBoxVM flexPipeLengthValidationDlg
        {
            get => PropertyValue<CustomMessageBoxVM>("flexPipeLengthValidationDlg");
            set => SetPropertyValue("flexPipeLengthValidationDlg", value);
        }

        #endregion

        public RelayCommand okButtonClickedCmd { get; set; }

        #endregion

        #region Window view model methods

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            // The flag is cleared before defaults are applied, so the OK command starts out
            // enabled unless later steps set it again.
            optionsVM.refreshRequired = false;
            if ((optionsVM.connectionOptions != null) && (optionsVM.connectionOptions.CurrentItem == null))
            {
                optionsVM.connectionOptions.MoveCurrentToFirst();
            }

            // Defaults only empty selections to the first entry, so restored branch and head
            // choices are kept.
            if (optionsVM.selectedBranchConnection == null)
            {
                optionsVM.brachConnections.MoveCurrentToFirst();
                optionsVM.selectedBranchConnection = optionsVM.brachConnections.CurrentItem as CRevConnectionTypeItemVM;
            }

            if (optionsVM.selectedHeadConnection == null)
            {
                optionsVM.headConnections.MoveCurrentToFirst();
                optionsVM.selectedHeadConnection = optionsVM.headConnections.CurrentItem as CRevConnectionTypeItemVM;
            }
            // handleOptionsChanged runs after the defaults are set, so it sees complete branch and
            // head selections.
            optionsVM.InUse = true;
            optionsVM.handleOptionsChanged();
        }

        public override void OnWindowClosed(bool result)
        {
            // The result is ignored, so pending option changes are reverted whether the window was
            // confirmed or cancelled.
            optionsVM.revertPendingChanges();
        }

        public void setErrorMessage(string msg)
        {
            SetPropertyValue("errorMessage", msg);
        }

        public CRevCurveType getSelectedFlexPipeType()
        {
            if (flexPipeTypes == null)
                return null;

            var item = flexPipeTypes.CurrentItem as SimpleItemVM<CRevCurveType>;
            return item?.Attachment;
        }

        public double getSelectedFlexPipeSize()
        {
            var item = flexPipeSizes?.CurrentItem as SimpleItemVM;
            if (item != null)
                if (string.IsNullOrEmpty(item.Text1) == false)
                    return Convert.ToDouble(item.Text1);

            return 0.0;
        }

        public double getSelectedFlexPipeLength()
        {
            var item = flexPipeLengths?.CurrentItem as SimpleItemVM;
            if (item != null)
                if (string.IsNullOrEmpty(item.Text1) == false)
                    return Convert.ToDouble(item.Text1);

            return 0.0;
        }

        /// <summary>
        /// Clearing the error message here is a side effect of every call that finds a current
        /// item, including calls made from the selectedConnPipeType setter.
        /// </summary>
        public CRevCurveType getSelectedConnPipeType()
        {
            if (connPipeTypes == null)
                return null;

            if (connPipeTypes.CurrentItem != null)
            {
                setErrorMessage(string.Empty);

                var item = connPipeTypes.CurrentItem as SimpleItemVM<CRevCurveType>;
                if (item != null)
                {
                    var pipeType = item.Attachment.curveType.Document.GetElement(item.Attachment.curveType.Id) as PipeType;
                    return item.Attachment;
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same fallback rules as getSelectedFlexPipeSize, returning 0.0 when no usable
        /// current item exists.
        /// </summary>
        public double getSelectedConnPipeSize()
        {
            var item = connPipeSizes?.CurrentItem as SimpleItemVM;
            if (item != null)
                if (string.IsNullOrEmpty(item.Text1) == false)
                    return Convert.ToDouble(item.Text1);

            return 0.0;
        }

        public double getToleranceForFlexPipeLength()
        {
            return m_toleranceForFlexPipeLength;
        }

        #endregion

        #region Window view model commands

        private void setOkCmdExecute(object dmy)
        {
        }

        /// <summary>
        /// OK stays disabled while any selection change is waiting for the options to be refreshed.
        /// </summary>
        private bool canOkCmdExecute(object dmy)
        {
            return optionsVM.refreshRequired ? false : true;
        }

        #endregion
        #region Pipe type view model methods

        /// <summary>
        /// Inside this method, flexPipeTypes means the parameter, not the property. A type is
        /// listed only if seriesInternalFlexPipeTypes returns a non-empty list for its curve type,
        /// so a type with a null or empty result is left out of the list.
        /// </summary>
        private ListCollectionView createFlexPipeTypes(List<CRevCurveType> flexPipeTypes)
        {
            List<SimpleItemVM<CRevCurveType>> flexPipeTypesVMs = new List<SimpleItemVM<CRevCurveType>>();
            foreach (CRevCurveType ft in flexPipeTypes)
            {
                var ints = CRevPipeType.seriesInternalFlexPipeTypes(ft.curveType);
                if ((ints != null) && (ints.Count > 0))
                {
                    // Each item carries the type name, the numeric element id, and the
                    // CRevCurveType itself, which getSelectedFlexPipeType later reads back through
                    // Attachment.
                    SimpleItemVM<CRevCurveType> t = new SimpleItemVM<CRevCurveType>(
                        ft.typeName, Welvidor.RevitAPI.Element.ElemId.GetValue(ft.curveType.Id), ft);
                    flexPipeTypesVMs.Add(t);
                }
            }

            var v = new ListCollectionView(flexPipeTypesVMs);
            // The handler is attached to this new view only, so a view assigned to the property
            // from anywhere else will not raise onFlexPipeTypeChanged.
            v.CurrentChanged += onFlexPipeTypeChanged;
            return v;
        }

        /// <summary>
        /// Unlike the flex list, every connection pipe type passed in is listed with no filtering,
        /// and onConnPipeTypeChanged is attached to the new view.
        /// </summary>
        private ListCollectionView createConnPipeTypes(List<CRevCurveType> connPipeTypes)
        {
            List<SimpleItemVM<CRevCurveType>> connPipeTypesVMs = new List<SimpleItemVM<CRevCurveType>>();
            foreach (CRevCurveType ft in connPipeTypes)
            {
                SimpleItemVM<CRevCurveType> t = new SimpleItemVM<CRevCurveType>(
                    ft.typeName, Welvidor.RevitAPI.Element.ElemId.GetValue(ft.curveType.Id), ft);
                connPipeTypesVMs.Add(t);
            }

            var v = new ListCollectionView(connPipeTypesVMs);
            v.CurrentChanged += onConnPipeTypeChanged;
            return v;
        }

        #endregion

        #region Private members

        private double m_toleranceForFlexPipeLength;
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A null previewVm fails the is test, so it is skipped.
                if (previewVm is IDisposable)
                    (previewVm as IDisposable).Dispose();
                if (optionsVM != null)
                    ((IDisposable)optionsVM).Dispose();
            }
        }
        /// <summary>
        /// Sealing the override routes every Dispose call through Dispose(true), and
        /// GC.SuppressFinalize is called after the nested view models are released.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
