/*
 * Holds view models for two dialogs. Apart from one command, their bindable properties read and
 * write through the base class's string-keyed property store, so each getter and setter must pass
 * exactly its own property name. The symbol-group model allows OK only once a name is entered. The
 * connection-node model holds numeric input fields for flow, pressure, volume, power and
 * fire-protection values, plus flags telling which are present. It also has helpers that check
 * value ranges and choose Revit spec and unit ids depending on whether the system is piping. Its
 * OK check passes outright when the model is not in use; otherwise every input field must be
 * valid.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevAddSymbolGroupVM : ModalDlgVM, IRevSymbolGroupDlgVM
    {
        /// <summary>
        /// Generated once before the type is first used and shared by every instance of this view
        /// model.
        /// </summary>
        private static string m_settingsVmId;

        static CRevAddSymbolGroupVM()
        {
            m_settingsVmId = Guid.NewGuid().ToString();
        }

        public virtual ListCollectionView freeGroups
        {
            get => PropertyValue<ListCollectionView>("freeGroups");
            set => SetPropertyValue("freeGroups", value);
        }

        public virtual string selectedGroupNumber
        {
            get => PropertyValue<string>("selectedGroupNumber");
            set => SetPropertyValue("selectedGroupNumber", value);
        }

        public virtual string name
        {
            get => PropertyValue<string>("name");
            set => SetPropertyValue("name", value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool CanExecuteOKCloseCOmmand()
        {
            // OK is enabled only for a non-empty name. Both null and "" disable it, while a name
            // made only of spaces still passes.
            if (string.IsNullOrEmpty(name))
                return false;

            return true;
        }
    }

    [DefaultMember("Item")]
    public class CRevConnectionNodeVM : WindowVM
    {
        /// <summary>
        /// A plain auto-property kept outside the string-keyed store that backs the other
        /// properties.
        /// </summary>
        public RelayCommand okButtonClickedCmd { get; set; }

        /// <summary>
        /// Properties tagged RestorableProperty are marked for the framework's restore handling.
        /// The ...Exist flags beside several of them, and calculationStandard, carry no tag.
        /// </summary>
        [RestorableProperty]
        public virtual string comments
        {
            get => PropertyValue<string>("comments");
            set => SetPropertyValue("comments", value);
        }

        [RestorableProperty]
        public virtual InputFieldVM<double> qv
        {
            get => PropertyValue<InputFieldVM<double>>("qv");
            set => SetPropertyValue("qv", value);
        }

        [RestorableProperty]
        public virtual InputFieldVM<double> dp
        {
            get => PropertyValue<InputFieldVM<double>>("dp");
            set => SetPropertyValue("dp", value);
        }

        [RestorableProperty]
        public virtual CRevInputFieldWithUnitVM volume
        {
            get => PropertyValue<CRevInputFieldWithUnitVM>("volume");
            set => SetPropertyValue("volume", value);
        }

        [RestorableProperty]
        public virtual CRevInputFieldWithUnitVM nominalFlowSum
        {
            get => PropertyValue<CRevInputFieldWithUnitVM>("nominalFlowSum");
            set => SetPropertyValue("nominalFlowSum", value);
        }

        public virtual bool nominalFlowExist
        {
            get => PropertyValue<bool>("nominalFlowExist");
            set => SetPropertyValue("nominalFlowExist", value);
        }

        [RestorableProperty]
        public virtual bool insertMultiple
        {
            get => PropertyValue<bool>("insertMultiple");
            set => SetPropertyValue("insertMultiple", value);
        }

        [RestorableProperty]
        public virtual CRevInputFieldWithUnitVM maximumNominalFlow
        {
            get => PropertyValue<CRevInputFieldWithUnitVM>("maximumNominalFlow");
            set => SetPropertyValue("maximumNominalFlow", value);
        }

        public virtual bool maximumNominalFlowExist
        {
            get => PropertyValue<bool>("maximumNominalFlowExist");
            set => SetPropertyValue("maximumNominalFlowExist", value);
        }

        [RestorableProperty]
        public virtual CRevInputFieldWithUnitVM power
        {
            get => PropertyValue<CRevInputFieldWithUnitVM>("power");
            set => SetPropertyValue("power", value);
        }

        [RestorableProperty]
        public virtual InputFieldVM<int> numberOfDevices
        {
            get => PropertyValue<InputFieldVM<int>>("numberOfDevices");
            set => SetPropertyValue("numberOfDevices", value);
        }

        public virtual bool numberOfDevicesExist
        {
            get => PropertyValue<bool>("numberOfDevicesExist");
            set => SetPropertyValue("numberOfDevicesExist", value);
        }

        [RestorableProperty]
        public virtual InputFieldVM<double> sumOfLuOrCoefficient
        {
            get => PropertyValue<InputFieldVM<double>>("sumOfLuOrCoefficient");
            set => SetPropertyValue("sumOfLuOrCoefficient", value);
        }

        public virtual bool sumOfLuOrCoefficientExist
        {
            get => PropertyValue<bool>("sumOfLuOrCoefficientExist");
            set => SetPropertyValue("sumOfLuOrCoefficientExist", value);
        }

        [RestorableProperty]
        public virtual string LUOrCoefficientText
        {
            get => PropertyValue<string>("LUOrCoefficientText");
            set => SetPropertyValue("LUOrCoefficientText", value);
        }

        public virtual bool continuousFlowExist
        {
            get => PropertyValue<bool>("continuousFlowExist");
            set => SetPropertyValue("continuousFlowExist", value);
        }

        [RestorableProperty]
        public virtual CRevInputFieldWithUnitVM continuousFlow
        {
            get => PropertyValue<CRevInputFieldWithUnitVM>("continuousFlow");
            set => SetPropertyValue("continuousFlow", value);
        }

        public virtual string calculationStandard
        {
            get => PropertyValue<string>("calculationStandard");
            set => SetPropertyValue("calculationStandard", value);
        }

        /// <summary>
        /// Unlike its neighbours, this property is not virtual, and its setter does more than store
        /// the value.
        /// </summary>
        [RestorableProperty]
        public bool useTemperatureDiff
        {
            get => PropertyValue<bool>("useTemperatureDiff");
            set
            {
                SetPropertyValue("useTemperatureDiff", value);
                // Keeps the temperature-difference field's enabled state in step with this flag
                // and forces it to revalidate under the new state. The null check covers setting
                // the flag before the field has been assigned.
                if (temperatureDifference != null)
                {
                    temperatureDifference.IsEnabled = value;
                    temperatureDifference.ForceValidation();
                }
            }
        }

        [RestorableProperty]
        public virtual InputFieldVM<double> temperatureDifference
        {
            get => PropertyValue<InputFieldVM<double>>("temperatureDifference");
            set => SetPropertyValue("temperatureDifference", value);
        }

        [RestorableProperty]
        public virtual bool useHigherHeatingValue
        {
            get => PropertyValue<bool>("useHigherHeatingValue");
            set => SetPropertyValue("useHigherHeatingValue", value);
        }

        public virtual bool isPiping
        {
            get => PropertyValue<bool>("isPiping");
            set => SetPropertyValue("isPiping", value);
        }

        public virtual bool isGasCiphe
        {
            get => PropertyValue<bool>("isGasCiphe");
            set => SetPropertyValue("isGasCiphe", value);
        }

        public virtual bool isSprinkler
        {
            get => PropertyValue<bool>("isSprinkler");
            set => SetPropertyValue("isSprinkler", value);
        }

        public virtual Autodesk.Revit.DB.Document document
        {
            get => PropertyValue<Autodesk.Revit.DB.Document>("document");
            set => SetPropertyValue("document", value);
        }

        public virtual string flowText
        {
            get => PropertyValue<string>("flowText");
            set => SetPropertyValue("flowText", value);
        }

        public virtual InputFieldVM<int> NmbrOfSpr
        {
            get => PropertyValue<InputFieldVM<int>>("NmbrOfSpr");
            set => SetPropertyValue("NmbrOfSpr", value);
        }

        public virtual bool uniEn10779InUse
        {
            get => PropertyValue<bool>("uniEn10779InUse");
            set => SetPropertyValue("uniEn10779InUse", value);
        }

        public virtual ListCollectionView NmbrOfFireHydrantsSize25
        {
            get => PropertyValue<ListCollectionView>("NmbrOfFireHydrantsSize25");
            set => SetPropertyValue("NmbrOfFireHydrantsSize25", value);
        }

        public virtual ListCollectionView NmbrOfFireHydrantsSize45
        {
            get => PropertyValue<ListCollectionView>("NmbrOfFireHydrantsSize45");
            set => SetPropertyValue("NmbrOfFireHydrantsSize45", value);
        }

        public virtual ListCollectionView NmbrOfFireHydrantsSize70
        {
            get => PropertyValue<ListCollectionView>("NmbrOfFireHydrantsSize70");
            set => SetPropertyValue("NmbrOfFireHydrantsSize70", value);
        }

        /// <summary>
        /// Builds a view over three items labelled 0, 1 and 2, with matching values. Each call
        /// creates a new list and view, so results assigned to the three hydrant-size properties
        /// keep separate current-item state.
        /// </summary>
        public ListCollectionView createNumberOfFireHydrantsList()
        {
            List<SimpleItemVM> list = null;
            ListCollectionView listviewList = null;
            list = new List<SimpleItemVM>();
            list.Add(new SimpleItemVM("0", 0));
            list.Add(new SimpleItemVM("1", 1));
            list.Add(new SimpleItemVM("2", 2));
            // Sort uses the default comparer for SimpleItemVM, so the final order follows its
            // comparison rather than the order in which items were added.
            list.Sort();
            listviewList = new ListCollectionView(list);
            return listviewList;
        }

        /// <summary>
        /// Command predicate for OK. When InUse is false, no field is examined and OK is allowed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool canOkClickedExecute(object dmy)
        {
            if (InUse == false)
                return true;

            // While in use, all eleven input fields must be non-null and valid. Checking stops at
            // the first invalid one, and only when all pass does ValidateProperties decide the
            // result.
            if (dp.IsValueValid == false)
                return false;

            if (qv.IsValueValid == false)
                return false;

            if (volume.IsValueValid == false)
                return false;

            if (nominalFlowSum.IsValueValid == false)
                return false;

            if (maximumNominalFlow.IsValueValid == false)
                return false;

            if (power.IsValueValid == false)
                return false;

            if (sumOfLuOrCoefficient.IsValueValid == false)
                return false;

            if (numberOfDevices.IsValueValid == false)
                return false;

            if (continuousFlow.IsValueValid == false)
                return false;

            if (temperatureDifference.IsValueValid == false)
                return false;

            if (NmbrOfSpr.IsValueValid == false)
                return false;

            return ValidateProperties();
        }

        private void okButtonCmdExecute(object obj)
        {
        }

        /// <summary>
        /// Validator for the closed range 0 to 99999 that clears err on success. The test is a
        /// negated conjunction, so NaN fails: both comparisons are false, the condition is true and
        /// the range message is set. 99999 itself passes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool checkValue(double val, ref string err)
        {
            if (!(val >= 0d && val <= 99999d))
            {
                err = CRevString.localStr(global::Module1.aoca, "0 ... 99999.");
                return false;
            }

            err = "";
            return true;
        }

        /// <summary>
        /// Values below 0.01 get the greater-than-zero message, so 0.005 fails and 0.01 passes.
        /// Values above 99999 get the range message. NaN also gets the range message, because it
        /// fails val &lt; 0.01 and then fails val &lt;= 99999.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool checkTemperatureDiffValue(double val, ref string err)
        {
            if (val < 0.01)
            {
                err = CRevString.localStr(60550, "Must be greater than zero");
                return false;
            }

            if (!(val <= 99999d))
            {
                err = CRevString.localStr(global::Module1.aoca, " ... 99999.");
                return false;
            }

            err = "";
            return true;
        }

        /// <summary>
        /// Same pattern as checkValue with the upper bound raised to 99,999,999, so 1e8 fails and
        /// 99,999,999 passes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool checkValueHighMax(double val, ref string err)
        {
            if (!(val >= 0d && val <= 9.9999999e+07))
            {
                err = CRevString.localStr(global::Module1.aoca, "0 ... 99999999.");
                return false;
            }

            err = "";
            return true;
        }

        /// <summary>
        /// Integer counterpart with inclusive bounds 0 and 99,999,999. For example, -1 and
        /// 100,000,000 are both rejected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool checkIntValue(int val, ref string err)
        {
            if (val < 0 || val > 99999999)
            {
                err = CRevString.localStr(global::Module1.aoca, "0 ... 99999999");
                return false;
            }

            err = "";
            return true;
        }

        /// <summary>
        /// For non-piping systems, Flow becomes AirFlow and PipingPressure becomes HvacPressure.
        /// Any other spec, and every spec when piping, is returned unchanged. The isPiping
        /// parameter decides, not the property of the same name.
        /// </summary>
        private ForgeTypeId getSpecTypeId(ForgeTypeId pipingSpec, [MarshalAs(UnmanagedType.U1)] bool isPiping)
        {
            if (isPiping)
                return pipingSpec;

            if (pipingSpec == SpecTypeId.Flow)
                return SpecTypeId.AirFlow;

            if (pipingSpec == SpecTypeId.PipingPressure)
                return SpecTypeId.HvacPressure;

            return pipingSpec;
        }

        /// <summary>
        /// Flow maps to liters per second either way. Pressure maps to kilopascals for piping and
        /// pascals otherwise. Comparisons are against the piping spec ids, so passing AirFlow as
        /// returned by getSpecTypeId yields null, as does any other spec.
        /// </summary>
        private ForgeTypeId getUnitTypeId(ForgeTypeId pipingSpec, [MarshalAs(UnmanagedType.U1)] bool isPiping)
        {
            if (isPiping)
            {
                if (pipingSpec == SpecTypeId.Flow)
                    return UnitTypeId.LitersPerSecond;
                if (pipingSpec == SpecTypeId.PipingPressure)
                    return UnitTypeId.Kilopascals;
            }
            else
            {
                if (pipingSpec == SpecTypeId.Flow)
                    return UnitTypeId.LitersPerSecond;
                if (pipingSpec == SpecTypeId.PipingPressure)
                    return UnitTypeId.Pascals;
            }

            return null;
        }
    }
}
