/*
 * Models a radiator product that carries sizing, capacity and placement data and writes it onto
 * Revit family types and instances. Much of its behaviour hinges on isMC: in that mode the symbol
 * name gains a coil suffix, the type gets explicit dimensions, and an annotation group for the 2D
 * fill choice is offered. setInstallationData and fetchMrvData pull values in, while
 * setSymbolParameters and setInstanceParameters push them out; setSymbolParameters,
 * setInstanceParameters and setInstallationData call the base first and return false if it fails.
 * CRevRadiatorConnectionData is a small record of inlet and outlet indices and connection ids.
 */
using Autodesk.Revit.DB;
using static CMrvVariableData;
using CQpd;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public partial class CRevRadiator : CRevPipeDevice, IRevAttachedProductInfoProvider
    {
        /// <summary>
        /// Always true for radiators, overriding the base value.
        /// </summary>
        public override bool onlyTopAndBottomAllowed
        {
            get
            {
                bool result = true;
                return result;
            }
        }

        /// <summary>
        /// True only when the family is face-based and the product is in MC mode; both conditions
        /// are evaluated on every read.
        /// </summary>
        public override bool isFaceOffsetAllowed
        {
            get
            {
                bool result;
                if (CRevElement.isFaceBased(this.familySymbol.Family) && this.isMC)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// False only for a non-MC product that has product page data; a null productPageData or MC
        /// mode gives true.
        /// </summary>
        public override unsafe bool showRadiatorPreview
        {
            get
            {
                bool result;
                if (this.productPageData != null && !this.isMC)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// In MC mode with a coil, the value from Module1.bbqh is converted to int and appended
        /// after an underscore: a base name of R22 with a value of 600 yields R22_600. Without a
        /// coil, or outside MC mode, the base name is returned unchanged.
        /// </summary>
        public override unsafe string symbolName
        {
            get
            {
                string result;
                if (this.m_coil == null || !this.isMC)
                {
                    result = base.symbolName;
                }
                else
                {
                    int coilValue = (int)Module1.bbqh(this.m_coil);
                    int coilSuffix = coilValue;
                    string coilSymbolName = base.symbolName + "_" + coilSuffix.ToString();
                    GC.KeepAlive(this);
                    result = coilSymbolName;
                }

                return result;
            }
        }

        public double liquidInletT_C
        {
            set
            {
                this.m_liquidInletT_C = value;
            }
        }

        public double liquidOutletT_C
        {
            set
            {
                this.m_liquidOutletT_C = value;
            }
        }

        public double length_mm
        {
            get
            {
                double length_mm = this.m_length_mm;
                return length_mm;
            }
            set
            {
                this.m_length_mm = value;
            }
        }

        public double height_mm
        {
            get
            {
                double height_mm = this.m_height_mm;
                return height_mm;
            }
            set
            {
                this.m_height_mm = value;
            }
        }

        public double qv_lh
        {
            get
            {
                double qv_lh = this.m_qv_lh;
                return qv_lh;
            }
            set
            {
                this.m_qv_lh = value;
            }
        }

        public double heatingCapacity_W
        {
            get
            {
                double heatingCapacity_W = this.m_heatingCapacity_W;
                return heatingCapacity_W;
            }
            set
            {
                this.m_heatingCapacity_W = value;
            }
        }

        public double roomTemperature_C
        {
            get
            {
                double roomTemperature_C = this.m_roomTemperature_C;
                return roomTemperature_C;
            }
            set
            {
                this.m_roomTemperature_C = value;
            }
        }

        public bool fill2d
        {
            get
            {
                bool fill2d = this.m_fill2d;
                return fill2d;
            }
            set
            {
                this.m_fill2d = value;
            }
        }

        /// <summary>
        /// Held with an offset of 300 included; setInstanceParameters writes this value minus 300
        /// to the instance.
        /// </summary>
        public short inletConnectionId
        {
            get
            {
                short inletConnectionId = this.m_inletConnectionId;
                return inletConnectionId;
            }
            set
            {
                this.m_inletConnectionId = value;
            }
        }

        public short outletConnectionId
        {
            get
            {
                short outletConnectionId = this.m_outletConnectionId;
                return outletConnectionId;
            }
            set
            {
                this.m_outletConnectionId = value;
            }
        }

        /// <summary>
        /// Thickness is a whole number of millimetres, and setSymbolParameters writes it as the
        /// Width dimension.
        /// </summary>
        public short thickness_mm
        {
            get
            {
                short thickness_mm = this.m_thickness_mm;
                return thickness_mm;
            }
            set
            {
                this.m_thickness_mm = value;
            }
        }

        public double offsetFromFace_mm
        {
            get
            {
                double offsetFromFace_mm = this.m_offsetFromFace_mm;
                return offsetFromFace_mm;
            }
            set
            {
                this.m_offsetFromFace_mm = value;
            }
        }

        /// <summary>
        /// Radiators always report a heating coil.
        /// </summary>
        public override bool hasHeatingCoil
        {
            get
            {
                bool result = true;
                return result;
            }
        }

        /// <summary>
        /// Sets the part class and attached product class 303. A derived constructor such as
        /// CRevWaterRadiator's runs after this one and can overwrite the part class. If the body
        /// throws, the finally block disposes the base.
        /// </summary>
        public CRevRadiator()
        {
            bool constructed = false;
            try
            {
                classification.partClassId = partClassId.PID_RADIATOR;
                this.attachedProductClass = 303;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
        {
            List<CRevProductPropertyGroup> groups = null;
            CRevProductPropertyGroup annotationGroup = null;
            CRevProductParameterProperty<int> fill2DProperty = null;
            List<CRevInputSimpleListProperty> fillChoices = null;
            CRevInputSimpleListProperty filledChoice = null;
            CRevInputSimpleListProperty notFilledChoice = null;
            filledChoice = null;
            notFilledChoice = null;
            fillChoices = null;
            List<CRevProductPropertyGroup> baseGroups = null;
            CRevProductPropertyGroup identityGroup = null;
            groups = new List<CRevProductPropertyGroup>();
            // The annotation group exists only in MC mode and comes first in the list, ahead of
            // the identity and base groups.
            if (this.isMC)
            {
                annotationGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Annotation);
                fill2DProperty = new CRevProductParameterProperty<int>(CRevString.localStr(63341, "Radiator 2D Presentation"), "RadiatorFilled2DSymbolType");
                fillChoices = new List<CRevInputSimpleListProperty>();
                // Choice values 1 and 2 match what setInstanceParameters writes when m_fill2d is
                // false or true, so the list and the flag agree on RadiatorFilled2DSymbolType.
                notFilledChoice = new CRevInputSimpleListProperty(CRevString.localStr(63342, "Not Filled"), 1L);
                fillChoices.Add(notFilledChoice);
                filledChoice = new CRevInputSimpleListProperty(CRevString.localStr(63343, "Filled"), 2L);
                fillChoices.Add(filledChoice);
                // A default of 2 selects the Filled choice.
                fill2DProperty.setDefaultValue(2);
                fill2DProperty.inputValues = fillChoices;
                annotationGroup.add(fill2DProperty);
                groups.Add(annotationGroup);
            }

            identityGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
            // The installation code property is initialised with the PID_VALVE_CONTROL class id
            // and receives the group by ref, so the group added afterwards is whatever the helper
            // leaves in identityGroup.
            base.initInstallationCodeProperty(rdoc, ref identityGroup, partClassId.PID_VALVE_CONTROL, groupFlag.GROUP_PRODUCT_INFORMATION);
            base.initStatusCodeProperty(rdoc, ref identityGroup);
            groups.Add(identityGroup);
            // Base groups are appended last, after the radiator's own groups.
            baseGroups = base.installationProperties(rdoc);
            groups.AddRange(baseGroups);
            GC.KeepAlive(this);
            return groups;
        }

        public override unsafe bool setSymbolParameters(CRevElement productSymbol)
        {
            // A base failure returns false before any radiator value reaches the type.
            if (!base.setSymbolParameters(productSymbol))
            {
                return false;
            }

            if (this.isMC)
            {
                if (this.m_coil != null)
                {
                    // MC_R receives half the coil value in millimetres, so a value of 600 writes
                    // 300.0.
                    productSymbol.Parameters.setValue("MC_R", (double)Module1.bbqh(this.m_coil) / 2.0, UnitTypeId.Millimeters);
                }
                // Dimensions are written twice, to the family parameters by name and to the shared
                // parameters by id, so both copies carry the same values; thickness goes to Width.
                productSymbol.Parameters.setValue("Height", this.m_height_mm, UnitTypeId.Millimeters);
                productSymbol.Parameters.setValue("Length", this.m_length_mm, UnitTypeId.Millimeters);
                productSymbol.Parameters.setValue("Width", (double)this.m_thickness_mm, UnitTypeId.Millimeters);
                productSymbol.Parameters.setValue<double>(CSharedParamId.eRadiator_LengthF, this.m_length_mm, UnitTypeId.Millimeters);
                productSymbol.Parameters.setValue<double>(CSharedParamId.eRadiator_HeightF, this.m_height_mm, UnitTypeId.Millimeters);
                productSymbol.Parameters.setValue<double>(CSharedParamId.eRadiator_ThickF, (double)this.m_thickness_mm, UnitTypeId.Millimeters);
            }
            GC.KeepAlive(this);

            return true;
        }

        public override bool setInstanceParameters(CRevElement productInstance)
        {
            Document document = null;
            if (!base.setInstanceParameters(productInstance))
            {
                return false;
            }

            // Writes 2 when filled and 1 when not, the same values the installation property
            // offers.
            if (this.m_fill2d)
            {
                productInstance.Parameters.setValue<int>("RadiatorFilled2DSymbolType", 2);
            }
            else
            {
                productInstance.Parameters.setValue<int>("RadiatorFilled2DSymbolType", 1);
            }

            productInstance.Parameters.setValue<double>(CSharedParamId.eRadiator_HeatingCapacity, this.m_heatingCapacity_W, UnitTypeId.Watts);
            productInstance.Parameters.setValue<double>(CSharedParamId.eRadiator_RoomTemperature, this.m_roomTemperature_C, UnitTypeId.Celsius);
            // Connection ids are skipped for on-demand products. Otherwise the stored ids lose
            // 300, so an inlet id of 302 is written as 2.
            if (!this.isOndemand)
            {
                productInstance.Parameters.setValue<int>("outletConnectionId", (int)(this.m_outletConnectionId - 300));
                productInstance.Parameters.setValue<int>("inletConnectionId", (int)(this.m_inletConnectionId - 300));
            }

            // Only face-based families receive the elevation and face offsets.
            if (CRevElement.isFaceBased(this.familySymbol.Family))
            {
                document = productInstance.OwnerDocument;
                // Elevation is written only outside elevation and section views, and only when the
                // parameter is writable; the face offset below is written in every face-based
                // case.
                if (document.ActiveView.ViewType != ViewType.Elevation && document.ActiveView.ViewType != ViewType.Section && !productInstance.famInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).IsReadOnly)
                {
                    productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);
                }

                productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, this.m_offsetFromFace_mm, UnitTypeId.Millimeters);
            }

            GC.KeepAlive(this);
            return true;
        }

        public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
        {
            if (!base.setInstallationData(iData))
            {
                return false;
            }

            // Only the face offset is read here; all other installation values are left to the
            // base.
            this.m_offsetFromFace_mm = Module1.bewn(iData);
            GC.KeepAlive(this);
            return true;
        }

        public unsafe override bool fetchMrvData(CMrvProject* activePrj, CRevProductElement prElem)
        {
            double height = default(double);
            // Proceeds only when prElem converts to true and has a family instance with a symbol;
            // otherwise the method returns false.
            if ((bool)prElem && prElem.famInstance != null && prElem.famInstance.Symbol != null)
            {
                string familyName = prElem.famInstance.Symbol.FamilyName;
                double length = 0.0;
                // Height and Length must both be readable in millimetres; if either is missing,
                // the method returns false without calling the overload.
                if (prElem.TypeParameters.tryGetValue("Height", ref height, UnitTypeId.Millimeters) && prElem.TypeParameters.tryGetValue("Length", ref length, UnitTypeId.Millimeters))
                {
                    // Length is passed first, then height, so Height 600 and Length 1200 become
                    // (1200, 600).
                    DimensionData dimensionData = new DimensionData(length, height);
                    // The part class comes from prElem.PartTypeQpd, not from this object's
                    // classification.
                    bool result = this.fetchMrvData(activePrj, (partClassId)prElem.PartTypeQpd, prElem.productFamilyId, prElem.productId, familyName, dimensionData);
                    GC.KeepAlive(this);
                    return result;
                }
            }

            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// The first item tells whether the family is present and the second whether a matching
        /// type is; a found type makes both true.
        /// </summary>
        public unsafe override Tuple<bool, bool> isInProject(Document doc)
        {
            FamilySymbol familySymbol = null;
            // Without a coil no type lookup is made, so the result can only be (family found,
            // false).
            if (this.m_coil != null)
            {
                // The coil value is one of the lookup keys, alongside category, family name and
                // product code.
                familySymbol = CRevElementIter.productFamilySymbol(doc, this.category, this.familyName, this.productCode, (double)Module1.bbqh(this.coil));
            }

            if (familySymbol != null)
            {
                Tuple<bool, bool> result = Tuple.Create<bool, bool>(true, true);
                GC.KeepAlive(this);
                return result;
            }

            // On this fallback path only the family is searched, so the second item is always
            // false.
            Family family = ElementIter.Family(doc, this.category, this.familyName);
            Tuple<bool, bool> familyResult = Tuple.Create<bool, bool>(family != null, false);
            GC.KeepAlive(this);
            return familyResult;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // With true, the finally block ensures base disposal even if releaseResources throws;
            // with false, only the base runs.
            if (A_0)
            {
                try
                {
                    this.releaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void releaseResources()
        {
        }

        protected double m_liquidInletT_C;

        protected double m_liquidOutletT_C;

        protected double m_length_mm;

        protected double m_height_mm;

        protected double m_qv_lh;

        protected double m_heatingCapacity_W;

        protected double m_roomTemperature_C;

        protected bool m_fill2d;

        protected short m_inletConnectionId;

        protected short m_outletConnectionId;

        protected short m_thickness_mm;

        /// <summary>
        /// Offset from the host face in millimetres, loaded by setInstallationData and written to
        /// the free host offset of face-based instances.
        /// </summary>
        protected double m_offsetFromFace_mm;
    }

    /// <summary>
    /// Holds one radiator's inlet and outlet UI indices alongside connection ids, a connection
    /// count and a pairing flag.
    /// </summary>
    public class CRevRadiatorConnectionData
    {
        public CRevRadiatorConnectionData(int inletIndex, int outletIndex)
        {
            this.inletUiIndex = inletIndex;
            this.outletUiIndex = outletIndex;
            // The connection count and ids start at zero and connectionsPaired starts false; only
            // the two indices come from the caller.
            this.connectionCount = 0;
            this.inletConnectionId = 0;
            this.outletConnectionId = 0;
            this.connectionsPaired = false;
        }

        public int connectionCount;

        public int inletUiIndex;

        public int outletUiIndex;

        public int inletConnectionId;

        public int outletConnectionId;

        public bool connectionsPaired;
    }
}
