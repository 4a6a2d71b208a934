/*
 * Holds the state shared by the pipe and duct drawing dialogs: the installation-code and
 * sizing-method choices, three size-lock checkboxes and a pipe flag, beside the lists they pick
 * from. The constructor gives each list an empty collection, and createInstallationCodeList
 * refills the installation-code collection in place from the dialog data.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Utils;
using Welvidor.WPFAPI;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.ViewModels {
    public class CRevPvCurveDrawingBaseVM : CRevCurveDrawingBaseVM {

        public virtual ObservableCollection<SimpleItemVM> iList {
            get { return PropertyValue<ObservableCollection<SimpleItemVM>>(); }
        }

        [RestorableProperty]
        public virtual SimpleItemVM selectedInstallationCode {
            get { return PropertyValue<SimpleItemVM>(); }
            set { SetPropertyValue(value); }
        }

        [RestorableProperty]
        public virtual string selectedICode {
            get { return PropertyValue<string>(); }
            // Offset fields are refreshed on every assignment, after the value is stored, even
            // when the same code is set again.
            set {
                SetPropertyValue(value);
                alignmentVm.UpdateOffsetFields();
            }
        }

        [RestorableProperty]
        public virtual bool isDiameterSizeLockChecked {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [RestorableProperty]
        public virtual bool isWidthSizeLockChecked {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [RestorableProperty]
        public virtual bool isHeightSizeLockChecked {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public virtual bool isPipe {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public virtual ObservableCollection<SimpleItemVM> methodList {
            get { return PropertyValue<ObservableCollection<SimpleItemVM>>(); }
        }

        public virtual ObservableCollection<SimpleItemVM> installationCodeList {
            get { return PropertyValue<ObservableCollection<SimpleItemVM>>(); }
        }

        [RestorableProperty]
        public virtual string selectedSizingMethod {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Protected, so instances come from derived dialogs such as the pipe and duct singletons;
        /// the lists start empty rather than null.
        /// </summary>
        protected CRevPvCurveDrawingBaseVM() {
            SetPropertyValue(new ObservableCollection<SimpleItemVM>(), nameof(iList));
            SetPropertyValue(new ObservableCollection<SimpleItemVM>(), nameof(methodList));
            SetPropertyValue(new ObservableCollection<SimpleItemVM>(), nameof(installationCodeList));
        }

        protected unsafe void createInstallationCodeList() {
            // Clears the collection created in the constructor instead of replacing it, so
            // anything bound to it keeps the same instance.
            ObservableCollection<SimpleItemVM> iCodeList = PropertyValue<ObservableCollection<SimpleItemVM>>("installationCodeList");
            iCodeList.Clear();

            // m_dialogData must be a CRevPvCurveDialogData here, otherwise the cast throws.
            CRevPvCurveDialogData dialogData = (CRevPvCurveDialogData) m_dialogData;
            CQpdVariableSet* iCodeArray = dialogData.dialogInstallationCodeArray;

            // A blank entry always comes first. Example: a set of three codes gives four items,
            // with the blank one at index 0.
            SimpleItemVM iCode = new SimpleItemVM("", "");
            iCodeList.Add(iCode);

            // The size is read again on every pass, and each item takes the two strings the set
            // returns for the same index.
            for (int i = 0; i < iCodeArray->GetSize<string>(); i++) { 
                iCode = new SimpleItemVM(iCodeArray->GetAt<string>(i), iCodeArray->GetAt<string, string>(i));
                iCodeList.Add(iCode);
            }
        }
    }
}
