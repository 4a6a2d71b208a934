/*
 * Drives a dialog that picks a flexible pipe type, then a size, then a length, each held as a
 * ListCollectionView whose current item is the real selection. Setting the selected type rebuilds
 * the size list, and setting the selected size rebuilds the length list, so the choices cascade.
 * The getters read each view's current item and return null or 0 when nothing is current.
 * Properties marked RestorableProperty can be restored, the preview nested, and disposing releases
 * the preview.
 */
using Autodesk.Revit.DB;
using BelviLix;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    public partial class CRevRigidToFlexPipeVM : WindowVM, IDisposable
    {

        #region .ctor


        #endregion


        #region Window Events


        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }


        public override void OnWindowClosed(bool result)
        {

        }


        #endregion


        #region Properties


        /// <summary>
        /// Read-only here; setErrorMessage writes it through SetPropertyValue so bindings are
        /// notified.
        /// </summary>
        public virtual string errorMessage
        {
            get { return PropertyValue<string>(nameof(errorMessage)); }
        }


        /// <summary>
        /// Restored as a nested object, and disposed in Dispose(bool) when it implements
        /// IDisposable.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm { get; set; }


        [RestorableProperty]
        public virtual bool isExpanded
        {
            get { return PropertyValue<bool>(nameof(isExpanded)); }
            set { SetPropertyValue(nameof(isExpanded), value); }
        }


        /// <summary>
        /// Holds SimpleItemVM&lt;CRevCurveType&gt; items built by createFlexPipeTypes; its
        /// CurrentItem, not the stored name, decides what getSelectedFlexPipeType returns.
        /// </summary>
        public virtual ListCollectionView flexPipeTypes
        {
            get { return PropertyValue<ListCollectionView>(nameof(flexPipeTypes)); }
            set { SetPropertyValue(nameof(flexPipeTypes), value); }
        }


        [RestorableProperty]
        public string selectedFlexPipeType
        {
            get { return PropertyValue<string>(nameof(selectedFlexPipeType)); }
            set
            {
                // The name is stored before the checks, so it is kept even when no view or current
                // item exists yet and sizes are not rebuilt.
                SetPropertyValue(nameof(selectedFlexPipeType), value);
                if (flexPipeTypes == null)
                    return;

                if (flexPipeTypes.CurrentItem == null)
                    return;

                if (selectedFlexPipeType == null)
                    return;

                if ((object)selectedFlexPipeType != flexPipeTypes.CurrentItem && value != null)
                {
                    // Sizes are built from the type at the view's current item, not looked up by
                    // the stored name.
                    createFlexPipeSizes(getSelectedFlexPipeType());
                }
            }
        }


        public virtual ListCollectionView flexPipeSizes
        {
            get { return PropertyValue<ListCollectionView>(nameof(flexPipeSizes)); }
            set { SetPropertyValue(nameof(flexPipeSizes), value); }
        }


        [RestorableProperty]
        public string selectedFlexPipeSize
        {
            get { return PropertyValue<string>(nameof(selectedFlexPipeSize)); }
            set
            {
                // Lengths are rebuilt only when the new value equals the current size's number
                // turned back into text: a current item "25" parses to 25 and prints "25", so "25"
                // matches but "25.0" does not.
                SetPropertyValue(nameof(selectedFlexPipeSize), value);

                if (value != null && value.Equals(getSelectedFlexPipeSize().ToString()))
                    createFlexPipeLengths(getSelectedFlexPipeType(), getSelectedFlexPipeSize());
            }
        }


        public virtual ListCollectionView flexPipeLengths
        {
            get { return PropertyValue<ListCollectionView>(nameof(flexPipeLengths)); }
            set { SetPropertyValue(nameof(flexPipeLengths), value); }
        }


        [RestorableProperty]
        public string selectedFlexPipeLength
        {
            get { return PropertyValue<string>(nameof(selectedFlexPipeLength)); }
            set { SetPropertyValue(nameof(selectedFlexPipeLength), value); }
        }


        public virtual CustomMessageBoxVM flexPipeLengthValidationDlg
        {
            get { return PropertyValue<CustomMessageBoxVM>(nameof(flexPipeLengthValidationDlg)); }
            set { SetPropertyValue(nameof(flexPipeLengthValidationDlg), value); }
        }


        public string pipeSeries
        {
            get { return PropertyValue<string>(nameof(pipeSeries)); }
            set { SetPropertyValue(nameof(pipeSeries), value); }
        }


        public string pipeSize
        {
            get { return PropertyValue<string>(nameof(pipeSize)); }
            set { SetPropertyValue(nameof(pipeSize), value); }
        }


        public string currentLength
        {
            get { return PropertyValue<string>(nameof(currentLength)); }
            set { SetPropertyValue(nameof(currentLength), value); }
        }


        #endregion


        #region Commands


        public RelayCommand okCmd
        {
            get; set;
        }


        public RelayCommand refreshCmd
        {
            get; set;
        }


        #endregion


        #region Member functions


        public void setErrorMessage(string msg)
        {
            SetPropertyValue(nameof(errorMessage), msg);
        }


        public CRevCurveType getSelectedFlexPipeType()
        {
            if (flexPipeTypes == null)
                return null;

            if (flexPipeTypes.CurrentItem == null)
                return null;

            // The current item must be a SimpleItemVM<CRevCurveType> or the cast throws.
            SimpleItemVM<CRevCurveType> flexPipeType = (SimpleItemVM<CRevCurveType>)flexPipeTypes.CurrentItem;
            if (flexPipeType == null)
                return null;

            return flexPipeType.Attachment;
        }


        public double getSelectedFlexPipeSize()
        {
            if (flexPipeSizes == null)
                return 0;

            if (flexPipeSizes.CurrentItem == null)
                return 0;

            SimpleItemVM flexPipeType = (SimpleItemVM)flexPipeSizes.CurrentItem;
            if (flexPipeType == null)
                return 0;

            if (string.IsNullOrEmpty(flexPipeType.Text1))
                return 0;

            return Convert.ToDouble(flexPipeType.Text1);
        }


        /// <summary>
        /// Same rules as the size getter, applied to the length list.
        /// </summary>
        public double getSelectedFlexPipeLength()
        {
            if (flexPipeLengths == null)
                return 0;

            if (flexPipeLengths.CurrentItem == null)
                return 0;

            SimpleItemVM flexPipeLength = (SimpleItemVM)flexPipeLengths.CurrentItem;
            if (flexPipeLength == null)
                return 0;

            if (string.IsNullOrEmpty(flexPipeLength.Text1))
                return 0;

            return Convert.ToDouble(flexPipeLength.Text1);
        }


        #endregion


        #region Events


        public event EventHandler confChanged;


        #endregion


        #region Private Member Functions


        private void setOkCmdExecute(object dmy)
        {
        }


        private bool canOkCmdExecute(object dmy)
        {
            return true;
        }


        /// <summary>
        /// Keeps only types with at least one internal size, and the first kept type becomes the
        /// selection when none is set yet. The parameter hides the property of the same name, and
        /// the new view is built only after the loop, so the selection setter still checks whatever
        /// flexPipeTypes held before.
        /// </summary>
        private ListCollectionView createFlexPipeTypes(List<CRevCurveType> flexPipeTypes)
        {
            var items = new List<SimpleItemVM<CRevCurveType>>();

            foreach (CRevCurveType flexPipeType in flexPipeTypes)
            {
                List<Tuple<int, float, float>> sizes = CRevPipeType.seriesInternalFlexPipeTypes(flexPipeType.curveType);

                if (sizes.Count > 0)
                {
                    SimpleItemVM<CRevCurveType> item = new SimpleItemVM<CRevCurveType>(flexPipeType.typeName, ElemId.GetValue(flexPipeType.curveType.Id), flexPipeType);
                    items.Add(item);
                    if (string.IsNullOrEmpty(selectedFlexPipeType))
                        selectedFlexPipeType = flexPipeType.typeName;
                }
            }

            ListCollectionView collView = new ListCollectionView(items);
            // Subscribes onFlexPipeTypeChanged, so moving the current item in the dialog reaches
            // the view model.
            collView.CurrentChanged += onFlexPipeTypeChanged;

            return collView;
        }


        #endregion


        #region Dispose


        /// <summary>
        /// Releases the preview only when called with true, that is, from Dispose rather than from
        /// a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                (previewVm as System.IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Sealed, so subclasses extend cleanup through Dispose(bool); SuppressFinalize keeps the
        /// finalizer from running a second time.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }


        #endregion
    }
}
