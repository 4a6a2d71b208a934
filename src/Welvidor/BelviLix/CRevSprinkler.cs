/*
 * Models sprinkler, sprinkler design-area and duct-fitting products for Revit and writes their
 * design values into Revit type and instance parameters. Callers fill a product through its
 * properties, and then setSymbolParameters, setInstanceParameters and setInstallationParameters
 * copy those values onto the Revit elements. CRevSprinkler.rotate turns a placed sprinkler until
 * its first piping connector points the way an orientation code asks. CRevFitting.createFitting
 * picks a fitting subclass by part class id, and lookupTableData reads the fitting's "Default"
 * family size table. Every class here follows the same dispose pattern: it releases native data
 * first and then disposes the base, and a constructor that throws disposes the base before the
 * exception leaves.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using Welvidor.RevitAPI;
using Welvidor;
using Welvidor.RevitAPI.Unit;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.DB;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Welvidor.BelviLix.Interop.Calculation;



namespace Welvidor.BelviLix
{
    /// <summary>
    /// Implements the Revit sprinkler product.
    /// </summary>
    public partial class CRevSprinkler : CRevProduct
    {
        // Product parameters
        private unsafe CMrvSystem* m_sprinklerSystem;            //!< BelviLix sprinklter system for new sprinkler.
        private bool m_arrayInstallation;                //!< Sprinklers are installed to array.
        private unsafe CMrvInstallationGrid* m_sprinklerGrid;    //!< BelviLix installation grid model for new sprinkler.
        private short m_connectorFlag;                   //!< BelviLix connector flag.
        private string m_installationDef;            //!< Installation definition.
        /// <summary>
        /// The design values below are kept in the unit their suffix names; the parameter setters
        /// convert or label them when they are written to Revit.
        /// </summary>
        private double m_dn_mm;                      //!< DN
        private double m_areaOfCoverage_m2;              //!< Designed area of coverage.
        private double m_givenMinPressure_mbar;          //!< Designed minimum pressure.
        private double m_flowDensity_mm_min;
        private double m_releaseTemperature_C;           //!< Sprinklers release temperature value.
        private bool m_upOrientationAllowed;     //!< It is possible to install to up orientation.
        private bool m_downOrientationAllowed;   //!< It is possible to install to down orientation.
        private bool m_sideOrientationAllowed;   //!< It is possible to install to side orientation.
        private string m_responseTime;                   //!< Sprinkler responce time.
        private double m_kfactor;                        //!< Sprinkler calculated K-factor.
        private double m_orificeSize;                 //!< Sprinkler calculated orifice size.
        private double m_ptot_Pa;                        //!< Sprinkler calculated total pressure.

        private string m_nodeNumber;          //!< Node value for pie diagram
        private bool m_isFindAndReplace;

        /// <summary>
        /// The succeeded flag with finally means that if any assignment throws, base.Dispose(true)
        /// runs before the exception propagates, so a half-built object does not keep base
        /// resources. orificeSize is reset through its property.
        /// </summary>
        public unsafe CRevSprinkler()
        {
            bool succeeded = false;
            try
            {
                m_sprinklerSystem = null;
                m_arrayInstallation = false;
                m_isFindAndReplace = false;
                orificeSize = 0.0;
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Read-only access to the native system pointer; it is null until something in the class
        /// assigns it.
        /// </summary>
        public unsafe CMrvSystem* sprinklerSystem
        {
            get
            {
                CMrvSystem* result = m_sprinklerSystem;
                return result;
            }
        }

        /// <summary>
        /// U1 marshalling passes this bool as a single byte across the native boundary; the same
        /// attribute pattern is used on every bool accessor here.
        /// </summary>
        public bool arrayInstallation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_arrayInstallation;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_arrayInstallation = value;
            }
        }

        /// <summary>
        /// True only when a family symbol is loaded and its family is not face-based; a face-based
        /// sprinkler family cannot be placed at the end of a duct. GC.KeepAlive keeps this object
        /// reachable until the check finishes.
        /// </summary>
        public override bool isEndOfDuctAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = familySymbol != null && !CRevElement.isFaceBased(familySymbol.Family);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Uses the same test as isEndOfDuctAllowed, so end and side placement are always allowed
        /// or refused together.
        /// </summary>
        public override bool isSideOfDuctAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = familySymbol != null && !CRevElement.isFaceBased(familySymbol.Family);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Read-only native installation grid pointer, exposed without ownership transfer.
        /// </summary>
        public unsafe CMrvInstallationGrid* sprinklerGrid
        {
            get
            {
                CMrvInstallationGrid* result = m_sprinklerGrid;
                return result;
            }
        }

        public short connectorFlag
        {
            get
            {
                short result = m_connectorFlag;
                return result;
            }
            set
            {
                m_connectorFlag = value;
            }
        }

        public double areaOfCoverage_m2
        {
            get
            {
                double result = m_areaOfCoverage_m2;
                return result;
            }
            set
            {
                m_areaOfCoverage_m2 = value;
            }
        }

        /// <summary>
        /// Held in millibar; setInstanceParameters divides by 1000 and tags the result as bars, so
        /// 500 mbar is written as 0.5 bar.
        /// </summary>
        public double givenMinPressure_mbar
        {
            get
            {
                double result = m_givenMinPressure_mbar;
                return result;
            }
            set
            {
                m_givenMinPressure_mbar = value;
            }
        }

        /// <summary>
        /// Written unchanged to the flow-by-given-pressure parameter, with no unit conversion.
        /// </summary>
        public double flowDensity_mm_min
        {
            get
            {
                double result = m_flowDensity_mm_min;
                return result;
            }
            set
            {
                m_flowDensity_mm_min = value;
            }
        }

        public double releaseTemperature_C
        {
            get
            {
                double result = m_releaseTemperature_C;
                return result;
            }
            set
            {
                m_releaseTemperature_C = value;
            }
        }

        public string installationDef
        {
            get
            {
                string result = m_installationDef;
                return result;
            }
            set
            {
                m_installationDef = value;
            }
        }

        public double kfactor
        {
            get
            {
                double result = m_kfactor;
                return result;
            }
            set
            {
                m_kfactor = value;
            }
        }

        /// <summary>
        /// The getter turns a null field into an empty string. setSymbolParameters writes
        /// m_responseTime directly rather than through this getter, so null reaches the parameter
        /// there as null.
        /// </summary>
        public string responseTime
        {
            get
            {
                string result = (m_responseTime != null) ? m_responseTime : string.Empty;
                return result;
            }
            set
            {
                m_responseTime = value;
            }
        }

        public double ptot_Pa
        {
            get
            {
                double result = m_ptot_Pa;
                return result;
            }
            set
            {
                m_ptot_Pa = value;
            }
        }

        /// <summary>
        /// Node value for pie diagram
        /// </summary>
        public string nodeNumber
        {
            get
            {
                // Same null-to-empty rule as responseTime, so the pie-diagram label is never null.
                string result = (m_nodeNumber != null) ? m_nodeNumber : string.Empty;
                return result;
            }
            set
            {
                m_nodeNumber = value;
            }
        }

        public double dn_mm
        {
            get
            {
                double result = m_dn_mm;
                return result;
            }
            set
            {
                m_dn_mm = value;
            }
        }

        /// <summary>
        /// The three orientation flags are plain storage; rotate does not read them.
        /// </summary>
        public bool upOrientatioAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_upOrientationAllowed;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_upOrientationAllowed = value;
            }
        }

        public bool downOrientatioAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_downOrientationAllowed;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_downOrientationAllowed = value;
            }
        }

        public bool sideOrientatioAllowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_sideOrientationAllowed;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_sideOrientationAllowed = value;
            }
        }
        /// <summary>
        /// Interpreted as millimetres when setSymbolParameters writes it to the orifice size
        /// parameter.
        /// </summary>
        public double orificeSize
        {
            get
            {
                double result = m_orificeSize;
                return result;
            }
            set
            {
                m_orificeSize = value;
            }
        }

        /// <summary>
        /// Rotates a placed sprinkler to match the orientation code. It returns true when there is
        /// no orientation property or when no turn is needed, and false for code 0, for an element
        /// with no piping connector, or when no rotation axis can be found. Stop conditions: code 2
        /// stops when the connector direction has positive Z, code 1 stops when Z is negative, and
        /// code 4 stops when the direction is horizontal.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool rotate(CRevElement instanceElem, CRevProductDirectionProperty orientationProperty)
        {
            CRevConnector connector = null;
            XYZ instancePoint1 = null;
            List<ElementId> elemIds = null;
            XYZ shiftv = null;
            double angle = 0.0;
            Autodesk.Revit.DB.Line rotationAxis = null;
            double val = 0.0;
            CRevConnectorSet conns = null;

            if (orientationProperty == null)
                return true;

            // The property value is narrowed to short; 0 means no orientation was chosen and the
            // rotation is refused.
            short value = (short)orientationProperty.value;
            if (value == 0)
                return false;

            // Only piping-domain end connectors count, and the first one is the reference whose
            // direction is tested throughout.
            conns = instanceElem.endConnectors.connectorsByDomain(Autodesk.Revit.DB.Domain.DomainPiping);
            if (conns.size == 0)
                return false;

            connector = conns.connectorAt(0);

            // An unconnected connector that is already horizontal meets code 4 as placed, so
            // nothing is rotated.
            if (!connector.connector.IsConnected && CRevGeomUtils.isHorizontal(connector.direction) && value == 4)
                return true;

            // Assumes a point-based family; the point is copied so the instance can be moved back
            // after rotating.
            LocationPoint lp = (LocationPoint)instanceElem.element.Location;
            instancePoint1 = new Autodesk.Revit.DB.XYZ(lp.Point.X, lp.Point.Y, lp.Point.Z);

            // The turn step is a multiple of pi and always ends up 0.5 or 1.0. A quarter turn is
            // used when the connector is horizontal but the code is not 4, or when it is vertical
            // and the code is 4. Otherwise a half turn is used, for example a vertical connector
            // with code 1, or a connected horizontal connector with code 4.
            angle = 0.0;
            if (CRevGeomUtils.isHorizontal(connector.direction) && value != 4 || !CRevGeomUtils.isHorizontal(connector.direction) && value == 4)
                angle = 0.5;
            else if ((!CRevGeomUtils.isHorizontal(connector.direction) && value != 4 || CRevGeomUtils.isHorizontal(connector.direction) && value == 4))
                angle = 1.0;

            if (angle > 1e-05)
            {
                elemIds = new List<ElementId>();
                rotationAxis = null;

                // With an open connector the sprinkler turns alone, about an axis through its
                // location along direction × normal, which is perpendicular to both connector
                // vectors.
                if (instanceElem.endConnectors.hasOpenConnector())
                {
                    shiftv = connector.direction.CrossProduct(connector.normal);
                    rotationAxis = Autodesk.Revit.DB.Line.CreateUnbound(instancePoint1, shiftv);
                    elemIds.Add(instanceElem.ElemID);
                }
                else
                {
                    // When every connector is connected, the terminal branch around the sprinkler
                    // is built. If its first external neighbour is a rigid pipe, that pipe's
                    // centre line becomes the axis and every element of the branch is rotated
                    // together, so the connections stay intact.
                    CRevNetWorkBuilderNew netBuilder = new CRevNetWorkBuilderNew();
                    CRevNetworkNew network = netBuilder.buildTerminalBranch(instanceElem.ApiElement, Autodesk.Revit.DB.Domain.DomainPiping);
                    if (network != null)
                    {
                        List<Element> extConns = network.getExternalNeighbours(true);
                        if (extConns.Count > 0)
                        {
                            using (CRevElement e = new CRevElement(extConns[0]))
                            {
                                if (e.isPipe() && !e.isFlexCurve())
                                {
                                    Autodesk.Revit.DB.LocationCurve locationCurve = extConns[0].Location as Autodesk.Revit.DB.LocationCurve;
                                    if (locationCurve != null)
                                    {
                                        rotationAxis = (Autodesk.Revit.DB.Line)locationCurve.Curve;
                                        elemIds.AddRange(network.elementIds);
                                    }
                                }
                            }
                        }
                    }
                }
                // No elements were collected, which means no usable axis was found: either the
                // neighbour is missing, is a flex pipe, or has no curve location.
                if (elemIds.Count == 0)
                    return false;

                // Turns by val up to four times, regenerating after each step so the connector
                // direction reflects the new placement before the stop test. With a quarter turn,
                // four steps make a full circle, so every quarter position is tried.
                val = Math.PI * angle;
                for (int iter = 4; iter > 0; iter--)
                {
                    ElementTransformUtils.RotateElements(instanceElem.OwnerDocument, elemIds, rotationAxis, val);
                    instanceElem.OwnerDocument.Regenerate();
                    if (connector.direction.Z > 0.0 && value == 2 || (connector.direction.Z < 0.0 && value == 1 || CRevGeomUtils.isHorizontal(connector.direction) && value == 4))
                        break;
                }
                // Re-checked after rotating; the saved location point is restored for a freely
                // rotated sprinkler.
                if (instanceElem.endConnectors.hasOpenConnector())
                    instanceElem.moveTo(instancePoint1);
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Gets properties to be shown in Revit property browser.
        /// </summary>
        /// <param name="propertyContainer">Definations for the properties.</param>        
        /// <param name="rdoc">Project document where this instance belongs to.</param>        
        public override void getInfoProperties(CRevPropertyContainer propertyContainer, CRevDocument rdoc)
        {
            // Builds the read-only property browser entries. Labels come from localized strings
            // with English fallbacks, and numbers are formatted as text: temperature and DN
            // rounded to whole numbers with a unit symbol, and K to one decimal, so a K-factor of
            // 57.64 shows as "57.6".
            string value = null;

            // The symbol label comes from the unit CRevUnit reports for HVAC temperature; the
            // stored Celsius value itself is not converted.
            CRevUnit prod = new CRevUnit(Autodesk.Revit.DB.SpecTypeId.HvacTemperature);
            double doub = releaseTemperature_C;
            value = string.Format("{0} {1}", doub.ToString("F0"), LabelUtils.GetLabelForSymbol(prod.unitSymbolType));
            propertyContainer.setPropertyValue(CRevString.localStr(65012, "Temperature:"), value);

            value = string.Format("{0}", responseTime);
            propertyContainer.setPropertyValue(CRevString.localStr(65014, "Response:"), value);

            // DN is shown with the symbol of the length unit, and the stored millimetre value is
            // printed as is.
            CRevUnit groesse = new CRevUnit(Autodesk.Revit.DB.SpecTypeId.Length);
            doub = dn_mm;
            value = string.Format("{0} {1}", doub.ToString("F0"), LabelUtils.GetLabelForSymbol(groesse.unitSymbolType));
            propertyContainer.setPropertyValue(CRevString.localStr(65010, "DN:"), value);

            doub = kfactor;
            value = string.Format("{0}", doub.ToString("F1"));
            propertyContainer.setPropertyValue(CRevString.localStr(65016, "K:"), value);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes type-level sprinkler data after the base class has written its own. K-factor,
        /// release temperature, orifice size, spread code and angle are written only when an
        /// operating area exists and isMC is set. The response time is written in every case, and
        /// the method always returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool setSymbolParameters(CRevElement productSymbol)
        {
            string value = null;
            base.setSymbolParameters(productSymbol);

            if (operatingAreaMMDeg != null && isMC)
            {
                productSymbol.Parameters.setValue<double>(BuiltInParameter.RBS_FP_SPRINKLER_K_FACTOR_PARAM, m_kfactor);
                productSymbol.Parameters.setValue(BuiltInParameter.RBS_FP_SPRINKLER_TEMPERATURE_PARAM, releaseTemperature_C, Autodesk.Revit.DB.UnitTypeId.Celsius);
                productSymbol.Parameters.setValue(BuiltInParameter.RBS_FP_SPRINKLER_ORIFICE_SIZE_PARAM, orificeSize, Autodesk.Revit.DB.UnitTypeId.Millimeters);
                value = "";
                // The spread code follows the operating area shape: rectangle gives "RECT", pie
                // gives "S", arc gives "R"; any other shape leaves it empty.
                if (operatingAreaMMDeg.shapeType == CMrvShapeType.mrvShapeTypeRect)
                    value = "RECT";
                else if (operatingAreaMMDeg.shapeType == CMrvShapeType.mrvShapeTypePie)
                    value = "S";
                else if (operatingAreaMMDeg.shapeType == CMrvShapeType.mrvShapeTypeArc)
                    value = "R";

                productSymbol.Parameters.setValue<string>(CSharedParamId.MagiSprinklerSpread, value);
                // Only the first entry of the native operating angle array is used, widened from
                // float to double and tagged as degrees.
                productSymbol.Parameters.setValue(CSharedParamId.MagiSprinklerAngle, (double)NativeInterop.floatArrayAt(operatingAreaMMDeg.oprAngle_deg, 0), Autodesk.Revit.DB.UnitTypeId.Degrees);
            }

            productSymbol.Parameters.setValue<string>(CSharedParamId.MagiSprinklerResponse, m_responseTime);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Writes per-instance values: offset in mm, minimum pressure converted from mbar to bar,
        /// coverage area in m², and flow density unconverted. It then attaches the instance to the
        /// native system unless the system is missing or its type is 99. It returns false only when
        /// adding to the system fails, and by then the instance parameters are already written.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool setInstanceParameters(CRevElement productInstance)
        {
            CRevSystem system = null;
            base.setInstanceParameters(productInstance);
            productInstance.Parameters.setValue(BuiltInParameter.RBS_OFFSET_PARAM, m_offset_mm, Autodesk.Revit.DB.UnitTypeId.Millimeters);
            productInstance.Parameters.setValue(CSharedParamId.MagiSprinklerMinPressure, m_givenMinPressure_mbar / 1000.0, Autodesk.Revit.DB.UnitTypeId.Bars);
            productInstance.Parameters.setValue(CSharedParamId.MagiSprinklerAreaOfCoverage, m_areaOfCoverage_m2, Autodesk.Revit.DB.UnitTypeId.SquareMeters);
            productInstance.Parameters.setValue<double>(CSharedParamId.MagiSprinklerFlowByGivenPressure, m_flowDensity_mm_min);
            if (m_sprinklerSystem != null && NativeInterop.systemType(m_sprinklerSystem) != 99)
            {
                system = productInstance.addToSystem(new CRevSystemData(m_sprinklerSystem));
                if (system == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                // The coverage area and minimum pressure are copied onto the Revit system too,
                // with the same conversions as on the instance.
                system.Parameters.setValue(CSharedParamId.MagiSprinklerAreaOfCoverage, m_areaOfCoverage_m2, Autodesk.Revit.DB.UnitTypeId.SquareMeters);
                system.Parameters.setValue(CSharedParamId.MagiSprinklerMinPressure, m_givenMinPressure_mbar / 1000.0, Autodesk.Revit.DB.UnitTypeId.Bars);
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Resets the array order parameter to 0 for every placement; the base implementation is
        /// not called.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setInstallationParameters(CRevElement productInstance)
        {
            productInstance.Parameters.setValue<int>(CSharedParamId.MagiSprinklerArrayOrder, 0);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Restricts placement targets to the pipe category, so sprinklers can only be placed on
        /// pipes.
        /// </summary>
        public override CRevElementFilter targetElementFilter()
        {
            CRevElementFilter availableElements = null;
            availableElements = new CRevElementFilter();
            availableElements.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_PipeCurves));
            GC.KeepAlive(this);
            return availableElements;
        }

        /// <summary>
        /// When disposing explicitly, native data is released first, and finally guarantees that
        /// base.Dispose(true) still runs if the release throws. Finalizer-path calls (false) go
        /// straight to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {

            if (A_0)
            {
                try
                {
                    releaseNativeData();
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
    }


    /// <summary>
    /// Implements the Revit sprinkler zone product.
    /// </summary>    
    public partial class CRevSprinklerDesignArea : CRevProduct
    {
        /// <summary>
        /// Zone data copied into the design-area instance parameters; the elevations are in
        /// millimetres, going by the unit used when they are written.
        /// </summary>
        private string m_name;                    //!< Name of the zone.
        private unsafe CMrvSystem* m_system;      //!< System of the zone.
        private string m_hazardClass;             //!< Hazard class of the zone.
        private double m_bottomElevation;         //!< Bottom elevation of the zone.
        private double m_topElevation;            //!< Top elevation of the zone.
        private bool m_keepFilledRegion;          //!< Keep filled region.
        private string m_operationTimeText;
        private int m_operationTimeId;
        private int m_operationTime;

        /// <summary>
        /// Same guarded initialization as the sprinkler: any throw before succeeded is set disposes
        /// the base.
        /// </summary>
        public unsafe CRevSprinklerDesignArea()
        {
            bool succeeded = false;
            try
            {
                m_name = null;
                m_hazardClass = null;
                m_system = null;
                m_bottomElevation = 0.0;
                m_topElevation = 0.0;
                m_keepFilledRegion = false;
                m_operationTimeText = null;
                m_operationTimeId = 0;
                m_operationTime = 0;

                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {

                    base.Dispose(true);
                }

            }
        }

        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string hazardClass
        {
            get
            {
                return m_hazardClass;
            }
            set
            {
                m_hazardClass = value;
            }
        }

        /// <summary>
        /// Read-only native system pointer of the zone; setInstanceParameters reads its name and
        /// type name from it.
        /// </summary>
        public unsafe CMrvSystem* system
        {
            get
            {
                return m_system;
            }
        }

        public double bottomElevation
        {
            get
            {
                return m_bottomElevation;
            }
            set
            {
                m_bottomElevation = value;
            }
        }

        public double topElevation
        {
            get
            {
                return m_topElevation;
            }
            set
            {
                m_topElevation = value;
            }
        }

        public bool keepFilledRegion
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_keepFilledRegion;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_keepFilledRegion = value;
            }
        }
        /// <summary>
        /// The operation time is kept as text, id and value; all three are written unchanged as
        /// separate parameters.
        /// </summary>
        public string operationTimeText
        {
            get { return m_operationTimeText; }
            set { m_operationTimeText = value; }
        }

        public int operationTimeId
        {
            get { return m_operationTimeId; }
            set { m_operationTimeId = value; }
        }

        public int operationTime
        {
            get { return m_operationTime; }
            set { m_operationTime = value; }
        }

        /// <summary>
        /// Deliberately writes nothing at type level and skips the base implementation; it always
        /// returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            return true;
        }

        /// <summary>
        /// Copies zone values onto the instance. The system name and type name are read from the
        /// native system and turned into managed strings. The display height is top minus bottom,
        /// and the offset is the bottom elevation: bottom 2500 and top 4000 give height 1500 mm at
        /// offset 2500 mm.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool setInstanceParameters(CRevElement productInstance)
        {
            string value = null;
            productInstance.Parameters.setValue<string>(CSharedParamId.MagiSprinklerZonename, m_name);
            value = new string(NativeInterop.systemName(m_system));
            productInstance.Parameters.setValue<string>(CSharedParamId.MagiSystemName, value);
            value = new string(NativeInterop.systemTypeName(m_system));
            productInstance.Parameters.setValue<string>(CSharedParamId.MagiSystemTypeName, value);
            // The hazard class is addressed by a parameter name string rather than a shared
            // parameter id.
            productInstance.Parameters.setValue<string>("magiHazardClass", m_hazardClass);
            productInstance.Parameters.setValue(CSharedParamId.MagiSprinkleDisplayHeight, m_topElevation - m_bottomElevation, Autodesk.Revit.DB.UnitTypeId.Millimeters);
            productInstance.Parameters.setValue(BuiltInParameter.RBS_OFFSET_PARAM, m_bottomElevation, Autodesk.Revit.DB.UnitTypeId.Millimeters);
            productInstance.Parameters.setValue<int>(CSharedParamId.MagiSprinklerOperationTimeId, m_operationTimeId);
            productInstance.Parameters.setValue<int>(CSharedParamId.MagiSprinklerOperationTime, m_operationTime);
            productInstance.Parameters.setValue<string>(CSharedParamId.MagiSprinklerOperationTimeText, m_operationTimeText);

            GC.KeepAlive(this);
            return true;
        }
        /// <summary>
        /// Same dispose ordering as the sprinkler: release native data, then the base in finally.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    releaseNativeData();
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
    }
    /// <summary>
    /// Base class for all the fittings
    /// </summary>
    public partial class CRevFitting : CRevProduct
    {
        /// <summary>
        /// m_shapeNbr selects the "Default&lt;shape&gt;" size table. m_qbPrj is the native
        /// quick-builder project that releaseNativeData deletes, and m_defaultSizeTable is filled
        /// by lookupTableData and read by createLookupTableHeader.
        /// </summary>
        protected short m_shapeNbr;                                  //!< Shape number of the fitting. See mrwsdef.h
        protected unsafe CMrvProjectQb* m_qbPrj;                     //!< Quickbuilder model of the fitting,
        protected FamilySizeTable m_defaultSizeTable;                //!< Lookup table which holds a list of fitting sizes
        protected unsafe CQpdDuctSize* m_portSize1;                  //!< Size of the port 1 (p1)
        protected unsafe CQpdDuctSize* m_portSize2;                  //!< Size of the port 2 (p2)
        protected unsafe CQpdDuctSize* m_portSize3;                  //!< Size of the port 3 (p3)
        protected short m_angle;                                     //!< Angle of the fitting.
        protected short m_sizingMode;                                //!< Sizing mode of the fitting

        /// <summary>
        /// Factory that maps a part class id to the matching fitting subclass, with each subclass
        /// fixing its own class id. An id matching none of the branches returns null without
        /// touching the project. A created fitting fetches its family record from prj before it is
        /// returned.
        /// </summary>
        public unsafe static CRevFitting createFitting(CMrvProject* prj, string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr, int partClassId)
        {
            CRevFitting fitting = null;
            // Create the required type of fitting
            fitting = null;
            if (partClassId == (int)CQpd.partClassId.pcDuctElbow)
            {
                fitting = new CRevDuctElbow(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctTbranch)
            {
                fitting = new CRevDuctTbranch(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctXbranch)
            {
                fitting = new CRevDuctXbranch(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctYbranch)
            {
                fitting = new CRevDuctYbranch(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctReducer)
            {
                fitting = new CRevDuctReducer(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctUnion)
            {
                fitting = new CRevDuctUnion(familyId, productCode, rfaName, manufacturer, shapeNbr);

            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctPlug)
            {
                fitting = new CRevDuctPlug(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            else if (partClassId == (int)CQpd.partClassId.pcDuctTap)
            {
                fitting = new CRevDuctTap(familyId, productCode, rfaName, manufacturer, shapeNbr);
            }
            // Fetch the family record of the fitting
            if (fitting != null)
                fitting.fetchFamilyRecord(prj);

            return fitting;
        }
        /// <summary>
        /// Perform a lookup of the default size table and store the sizes.
        /// </summary>
        /// <returns>A data container to hold the sizes</returns>
        public List<string> lookupTableData()
        {
            List<string> sizeTableData = null;
            // Find lookup table
            m_defaultSizeTable = fetchDefaultLookupTable();
            if (m_defaultSizeTable == null)
                return null;

            // Create the lookup table
            sizeTableData = new List<string>();
            // Create the lookup table header.
            sizeTableData.Add(createLookupTableHeader());
            // Set the rows in the table and their sizes.
            getLookupTableForallSizes(sizeTableData);
            return sizeTableData;
        }


        /// <summary>
        /// Sets the product dimension table name of the symbol.
        /// </summary>
        /// <param name="productSymbol">The product symbol in Revit.</param>
        /// <returns>Always true.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            productSymbol.Parameters.setValue<string>("ProductDimensionTable", CRevString.replaceIllegalRfaCharacters(productCode));
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Calculate the default shape and required int variables for this family.
        /// </summary>
        /// <param name="vSet">An int variable set to fill</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool calculateDefaultDimensions(CQbVariableSet* vSet)
        {
            return true;
        }

        /// <summary>
        /// Renames a family size table by exporting it to a temporary CSV named after the new name
        /// and importing that file, since Revit names an imported table after its file. The old
        /// table is removed only after a successful import. It returns false for an empty name or a
        /// failed export, import or removal.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool renameLookupTable(FamilySymbol fs, string oldName, string newName)
        {
            bool succeeded;
            string importFilePath;
            FamilySizeTableManager oFamilyTblManager = null;
            importFilePath = null;
            FamilySizeTableErrorInfo errorInfo = null;

            if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
                return false;

            oFamilyTblManager = FamilySizeTableManager.GetFamilySizeTableManager(((Autodesk.Revit.DB.Element)fs).Document, fs.Family.Id);
            string fileName = newName + ".csv";
            importFilePath = StaticUtils.getTempPath() + fileName;
            succeeded = oFamilyTblManager.ExportSizeTable(oldName, importFilePath);
            if (!succeeded)
                return false;

            errorInfo = new FamilySizeTableErrorInfo();
            succeeded = oFamilyTblManager.ImportSizeTable(fs.Document, importFilePath, errorInfo);
            if (succeeded)
            {
                succeeded = oFamilyTblManager.RemoveSizeTable(oldName);
            }
            // The temporary file is deleted whether or not the import succeeded.
            StaticUtils.deleteDiskFile(importFilePath);


            return succeeded;
        }

        /// <summary>
        /// Shared constructor for the subclasses, which each pass their fixed part class id; it
        /// stores the product identity and starts with no native project.
        /// </summary>
        protected unsafe CRevFitting(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr, CQpd.partClassId pcId)
        {
            bool succeeded = false;
            try
            {
                m_qbPrj = null;
                this.productCode = productCode;
                productFamilyId = familyId;
                rfa3dFileName = rfaName;
                this.manufacturer = manufacturer;
                m_shapeNbr = shapeNbr;
                classification.partClassId = pcId;

                GC.KeepAlive(this);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {

                    base.Dispose(true);
                }

            }
        }

        /// <summary>
        /// Deletes the native quick-builder project and clears the pointer, so a second call finds
        /// null and deletes nothing twice.
        /// </summary>
        private unsafe void releaseNativeData()
        {
            if (m_qbPrj != null)
            {
                CMrvProjectQb* qbProject = m_qbPrj;
                void* ptr;
                if (!(qbProject != null))
                {
                    ptr = null;
                }
                else
                {
                    ptr = NativeInterop.deleteProjectQb(qbProject, 1u);
                }
                m_qbPrj = null;

            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Find the family size table (if any) that contains all of the fitting sizes.
        /// </summary>
        /// <returns>The default family size table or null if none found.</returns>
        protected FamilySizeTable fetchDefaultLookupTable()
        {
            FamilySizeTableManager fstManager = null;
            IList<string> result;
            string tableName;
            result = null;
            tableName = null;
            fstManager = FamilySizeTableManager.GetFamilySizeTableManager(familySymbol.Document, familySymbol.Family.Id);
            if (fstManager == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            result = fstManager.GetAllSizeTableNames();
            tableName = "Default" + m_shapeNbr;
            FamilySizeTable table = fstManager.GetSizeTable(tableName);

            GC.KeepAlive(this);
            return table;
        }

        /// <summary>
        /// Generates a header line for the loookup table.
        /// </summary>
        /// <returns>The header line. Is added to the table data.</returns>
        protected string createLookupTableHeader()
        {
            string line = null;
            FamilySizeTableColumn columnHeader = null;
            ForgeTypeId unit = null;
            line = string.Empty;
            for (int i = 0; i < m_defaultSizeTable.NumberOfColumns; i++)
            {
                columnHeader = m_defaultSizeTable.GetColumnHeader(i);
                if (!string.IsNullOrEmpty(columnHeader.Name))
                    line += ",";
                line += columnHeader.Name;
                unit = FamilySizeTableHelpers.GetSpecTypeId(columnHeader);
                if (unit == SpecTypeId.Length)
                    line += "##length##millimeters";
                else if (unit == SpecTypeId.Angle)
                    line += "##angle##degrees";
            }
            line += "\n";

            GC.KeepAlive(this);
            return line;
        }

        /// <summary>
        /// Releases the quick-builder project before base disposal. Because releaseNativeData is
        /// private, a subclass's Dispose calls its own version, and this one runs when that
        /// subclass calls base.Dispose(true).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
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
    }


    /// <summary>
    /// Represents Revit elbow product
    /// </summary>    
    public class CRevDuctElbow : CRevFitting
    {
        /// <summary>
        /// Written as the "Radius Factor" type parameter; the constructor starts it at 0.0.
        /// </summary>
        private double m_radiusFactor;  //!< Radius factor for the elbow curvature. 

        public CRevDuctElbow(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr) : base(familyId, productCode, rfaName, manufacturer, shapeNbr, CQpd.partClassId.pcDuctElbow)
        {
            bool succeeded = false;
            try
            {
                m_radiusFactor = 0.0;
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {

                    base.Dispose(true);
                }

            }
        }

        /// <summary>
        /// Empty because the elbow holds no native data of its own; the quick-builder project is
        /// released by CRevFitting's Dispose, reached through base.Dispose(true).
        /// </summary>
        private void releaseNativeData()
        {

        }

        /// <summary>
        /// The base call runs first so the product dimension table name is set together with the
        /// radius factor.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            base.setSymbolParameters(productSymbol);
            productSymbol.Parameters.setValue<double>("Radius Factor", m_radiusFactor);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Runs the elbow's own empty release, then CRevFitting's dispose, which frees the shared
        /// native project.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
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
    }

    /// <summary>
    /// Represents Revit union product
    /// </summary>   
    public class CRevDuctUnion : CRevFitting
    {
        /// <summary>
        /// Adds nothing to CRevFitting except fixing the part class id to union.
        /// </summary>
        public CRevDuctUnion(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr) : base(familyId, productCode, rfaName, manufacturer, shapeNbr, CQpd.partClassId.pcDuctUnion)
        {
        }

        private void releaseNativeData()
        {

        }

        /// <summary>
        /// Same chain as the elbow: an empty local release, then base disposal frees the native
        /// project.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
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
    }

    /// <summary>
    /// Represents Revit reducer product
    /// </summary>    
    public class CRevDuctReducer : CRevFitting
    {
        /// <summary>
        /// Adds nothing to CRevFitting except fixing the part class id to reducer.
        /// </summary>
        public CRevDuctReducer(string familyId, string productCode, string rfaName, string manufacturer, short shapeNbr) : base(familyId, productCode, rfaName, manufacturer, shapeNbr, CQpd.partClassId.pcDuctReducer)
        {
        }

        private void releaseNativeData()
        {

        }

        /// <summary>
        /// Same dispose chain as the other fittings; native cleanup happens in CRevFitting.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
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
    }
}
