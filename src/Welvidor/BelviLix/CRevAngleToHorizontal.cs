/*
 * Works out and builds a sloped MEP curve (duct or pipe) that leaves a reference run at a set
 * angle to the horizontal. calculateAnglePoint2 reads m_originalCurve, m_angle and m_targetOffset,
 * which must be set before it is called, and stores its result in m_point2. createCurve then
 * places the new curve with the chosen type, size, offset, insulation, codes and size locks.
 * createEndPointElbow joins curves with an elbow fitting, and the copy helpers give new elements
 * the reference curve's system parameters. Every instance works on the one static settings object,
 * so choices persist from one use to the next.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevAngleToHorizontal : IDisposable
    {
        private CRevCurveElement m_createdCurve;
        private CRevCurveElement m_originalCurve;
        private CRevAngleToHorizontalSettings m_angleToHorizontalSettings;
        /// <summary>
        /// Shared by every instance: the constructor hands each new instance this same object
        /// rather than a copy, so changes made through one instance are seen by the next.
        /// </summary>
        private static CRevAngleToHorizontalSettings sm_lastSettings;
        private UIApplication m_rUIApp;
        private Autodesk.Revit.ApplicationServices.Application m_rApp;
        private Document m_rDoc;
        private double m_angle;
        private XYZ m_globalPoint;
        private double m_startOffset;
        private double m_endOffset;
        private double m_targetOffset;
        private double m_length;
        private double m_objectOffset;
        private XYZ m_point1;
        private XYZ m_point2;
        private XYZ m_selectedEndPoint;
        private XYZ m_otherEndPoint;
        private XYZ m_directionVector;
        private XYZ m_newDirectionVector;
        private XYZ m_selectedPoint;
        private CRevConnector m_connector1;
        private CRevConnector m_connector2;
        private IntersectionResult m_iResult;
        private Autodesk.Revit.DB.Level m_originalLevel;
        private double m_elbowLength;
        private static long sm_targetElem;
        private static bool sm_usedDuringDrawing;
        private bool m_useEndPoint;
        private bool m_startFromToolbar;

        /// <summary>
        /// Creates the shared settings before any instance exists, so lastSettings and the
        /// constructor never see null.
        /// </summary>
        static CRevAngleToHorizontal()
        {
            sm_lastSettings = new CRevAngleToHorizontalSettings();
        }

        /// <summary>
        /// Needs an active UI document, because the target document is read from ActiveUIDocument.
        /// The angle and all offsets start at zero.
        /// </summary>
        public CRevAngleToHorizontal(UIApplication rApp)
        {
            m_angleToHorizontalSettings = sm_lastSettings;
            m_rUIApp = rApp;
            m_rApp = rApp.Application;
            m_rDoc = rApp.ActiveUIDocument.Document;
            m_angle = 0;
            m_startOffset = 0;
            m_endOffset = 0;
            m_targetOffset = 0;
            m_useEndPoint = false;
        }

        #region Destructor
        private void Class_Terminate_Renamed()
        {
        }

        /// <summary>
        /// The termination hook runs only on the disposing path (A_0 true), not from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool A_0)
        {
            if (A_0)
            {
                Class_Terminate_Renamed();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion

        public CRevCurveElement createdCurve
        {
            get
            {
                CRevCurveElement functionReturnValue = m_createdCurve;
                return functionReturnValue;
            }
            set
            {
                m_createdCurve = value;
            }
        }

        /// <summary>
        /// Asks Revit to create an elbow between the two connectors. If Revit rejects the pair with
        /// InvalidOperationException, or returns no fitting, the result is false and nothing is
        /// changed. On success the fitting inherits parameters from curve and has its elevation
        /// updated. The wrapper is disposed by the using block after true is returned.
        /// </summary>
        public bool createEndPointElbow(Autodesk.Revit.DB.Connector c1, Autodesk.Revit.DB.Connector c2, CRevCurveElement curve)
        {
            CRevProductElement fitting;
            Autodesk.Revit.DB.FamilyInstance rFitting = null;

            fitting = null;
            rFitting = null;

            try
            {
                rFitting = (Autodesk.Revit.DB.FamilyInstance)m_rDoc.Create.NewElbowFitting(c1, c2);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return false;
            }

            if (rFitting == null)
            {
                System.GC.KeepAlive(this);
                return false;
            }

            using (fitting = new CRevProductElement(rFitting))
            {
                fitting.inheritParameters(curve);
                fitting.updateElevation();
                System.GC.KeepAlive(this);
                return true;
            }
        }

        public bool calculateAnglePoint2(XYZ originalVectorPoint1, XYZ originalVectorPoint2)
        {
            double targetHeight;
            double newHorzOffset;
            XYZ normal1;
            double angle0;
            double newHeight;
            XYZ vector1 = null;
            XYZ vector2element = null;
            XYZ vector2 = null;
            Level lev;
            XYZ ptOnLine2 = null;
            XYZ ptOnLine1 = null;
            XYZ normal2;

            lev = null;
            ptOnLine1 = null;
            ptOnLine2 = null;
            vector2element = null;
            normal2 = null;
            normal1 = null;

            if (originalVectorPoint1 == null || originalVectorPoint2 == null)
            {
                return false;
            }

            // vector2element runs from point 2 to point 1. vector2 is the horizontal vector from
            // point 1's plan position (taken at point 2's height) to point 2, so their angle is
            // the reference's slope measured against the horizontal. For a horizontal reference
            // the two are opposite and the angle is π.
            vector2element = originalVectorPoint1.Add(originalVectorPoint2.Negate());
            vector1 = new XYZ(originalVectorPoint1.X, originalVectorPoint1.Y, originalVectorPoint2.Z);
            vector2 = originalVectorPoint2.Add(vector1.Negate());

            // angle between vector2element and vector2
            double angleVectorForDirection = vector2element.AngleTo(vector2);

            // original z coordinate of the first vector's point
            newHorzOffset = 0;
            // Height of point 1, taken relative to the reference curve's level elevation when it
            // has a level, otherwise absolute, in feet.
            targetHeight = originalVectorPoint1.Z;

            lev = m_originalCurve.level;

            if (lev != null)
            {
                targetHeight = targetHeight - lev.ProjectElevation;
            }

            // 304.8 is millimetres per foot. The target offset is in mm, so the difference is
            // built in mm and converted back to feet. Example: target 1000 mm, point 1 at 0.5 ft
            // above the level → depth 152.4 mm → newHorzOffset = 847.6 / 304.8 ≈ 2.781 ft.
            double depth = targetHeight * 304.8;

            newHorzOffset = m_targetOffset - depth;
            newHorzOffset = newHorzOffset / 304.8;

            // ptOnLine1 is point 1 moved straight up or down to the target height.
            ptOnLine1 = new XYZ(originalVectorPoint1.X, originalVectorPoint1.Y, originalVectorPoint1.Z + newHorzOffset);

            angle0 = 0;

            // Because tan repeats every π, a horizontal reference (angleVectorForDirection = π)
            // gives tan(π/2 − m_angle) = 1 / tan(m_angle). Example: 2.781 ft of rise at 45° gives
            // newHeight ≈ 2.781 ft; at 60° it gives ≈ 1.606 ft.
            angle0 = Math.PI / 2 - m_angle + angleVectorForDirection;
            newHeight = Math.Tan(angle0) * Math.Abs(newHorzOffset);

            // ptOnLine2 is the vertical vector between point 1 and ptOnLine1. Crossing the
            // reference direction with it gives a horizontal normal. Crossing again gives a
            // horizontal direction in the vertical plane that holds the reference, which is the
            // direction used to place the second point.
            ptOnLine2 = originalVectorPoint1.Add(ptOnLine1.Negate());
            normal2 = vector2element.CrossProduct(ptOnLine2);
            normal1 = ptOnLine2.CrossProduct(normal2);
            normal1 = normal1.Normalize();
            m_point2 = CRevGeomUtils.move(ptOnLine1, normal1, newHeight);

            // At 87° and above the second point is snapped straight above or below point 1,
            // keeping only its computed height, so steep runs come out exactly vertical.
            if (Module1.AngleRadToDegree(m_angle) >= 87)
            {
                m_point2 = new XYZ(originalVectorPoint1.X, originalVectorPoint1.Y, m_point2.Z);
            }

            System.GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Builds a drawing helper for the reference curve's category only, enables flex curves as
        /// requested and allows absolute-height levels, then runs the angle-to-horizontal dialog.
        /// Returns null when no helper exists for that category and throws when refCurve is null.
        /// </summary>
        public static CRevCurveDialogData getCurveData(UIApplication uiApp, CRevCurveElement refCurve, bool isIncludeFlexCurves, bool offsetOverDrive, double offset)
        {
            CRevCurveDrawingBase curveDrawing;
            List<Autodesk.Revit.DB.BuiltInCategory> cats = null;

            curveDrawing = null;
            if (refCurve == null)
            {
                throw new System.ArgumentException("refCurve is null");
            }

            cats = new List<Autodesk.Revit.DB.BuiltInCategory>();
            cats.Add((Autodesk.Revit.DB.BuiltInCategory)refCurve.category64);
            curveDrawing = CRevCurveDrawingBase.create(uiApp, cats);

            if (curveDrawing == null)
            {
                return null;
            }

            curveDrawing.isIncludeFlexCurves = isIncludeFlexCurves;
            curveDrawing.isAbsoluteHeightLevelsAllowed = true;

            CRevCurveDialogData functionReturnValue = curveDrawing.runAngleToHorizontal(refCurve, offsetOverDrive, offset);
            return functionReturnValue;
        }

        #region readonly properties

        /// <summary>
        /// An instance property backed by a static field, so every instance reports the same target
        /// element.
        /// </summary>
        public long targetElement
        {
            get
            {
                long functionReturnValue = sm_targetElem;
                return functionReturnValue;
            }
        }

        public static CRevAngleToHorizontalSettings lastSettings
        {
            get
            {
                CRevAngleToHorizontalSettings functionReturnValue = sm_lastSettings;
                return functionReturnValue;
            }
        }
        #endregion

        /// <summary>
        /// Follows each end connector of elemFrom in the given domain, hop by hop through
        /// neighbours, until it reaches elemTo. It returns the elements strictly between the two
        /// from the first chain that reaches elemTo. Example: pipe A – elbow E – pipe B yields [E].
        /// A directly connected to B, or no path at all, both yield an empty list. Returns null
        /// when elemFrom's connectors are no longer valid.
        /// </summary>
        public static List<CRevElement> elementsBetween(CRevElement elemFrom, CRevElement elemTo, Domain domain, int maxElemsToSearch)
        {
            IEnumerator e1;
            CRevConnector c;
            int i;
            CRevConnectorSet ecs;
            CRevConnectorSet cs = null;
            CRevElement ce;
            HashSet<long> hs;
            List<CRevElement> er;
            List<CRevElement> result = null;

            e1 = null;
            er = null;
            hs = null;
            c = null;
            ce = null;
            ecs = null;

            if (elemFrom == null)
            {
                throw new System.ArgumentException("elemFrom is null");
            }
            if (elemTo == null)
            {
                throw new System.ArgumentException("elemTo is null");
            }

            if (elemFrom.Id64 == elemTo.Id64)
            {
                throw new ArgumentException("elemTo and elemFrom are the same");
            }
            if (domain == Domain.DomainUndefined)
            {
                throw new ArgumentException("domain is undefined");
            }
            // A zero or negative limit means a practically unbounded walk of 10,000,000 hops.
            if (maxElemsToSearch <= 0)
            {
                maxElemsToSearch = 10000000;
            }

            result = null;
            cs = null;

            try
            {
                cs = elemFrom.endConnectors.connectorsByDomain(domain);
            }
            catch (Autodesk.Revit.Exceptions.InvalidObjectException)
            {
                return null;
            }

            e1 = cs.GetEnumerator();
            try
            {
                while (e1.MoveNext())
                {
                    c = (CRevConnector)e1.Current;

                    if (c == null)
                    {
                        continue;
                    }

                    // The found elements and the visited set are reset for each starting
                    // connector, so chains from different ends do not mix.
                    er = new List<CRevElement>();
                    hs = new HashSet<long>();

                    for (i = 0; i < maxElemsToSearch; i++)
                    {
                        if (c == null)
                        {
                            break;
                        }
                        c = c.neighbour();
                        if (c == null)
                        {
                            break;
                        }
                        if (c.owner == null)
                        {
                            break;
                        }
                        if (c.ownerId64 == elemTo.Id64)
                        {
                            result = er;
                            break;
                        }

                        // The walk ends at any connector that is not an End connector.
                        if (c.connector.ConnectorType != Autodesk.Revit.DB.ConnectorType.End)
                        {
                            break;
                        }
                        // Guards against loops: an element met twice on the same chain ends that
                        // chain.
                        if (hs.Contains(c.ownerId64))
                        {
                            break;
                        }
                        hs.Add(c.ownerId64);
                        ce = new CRevElement(c.owner);
                        er.Add(ce);
                        ecs = ce.endConnectors.connectorsByDomain(domain);
                        // Only elements with exactly two end connectors in the domain can be
                        // passed through. Tees, caps and similar elements end the chain.
                        if (ecs.size != 2)
                        {
                            break;
                        }
                        // Leaves the element through its connector farthest from the one just
                        // arrived at, which for a two-connector element is the other end.
                        c = ecs.farthestConnector(c.connector.Origin);
                    }

                    if (result != null)
                    {
                        break;
                    }
                }
            }
            finally
            {
                // Disposes the enumerator even when the walk returns early or throws.
                IDisposable disposable = e1 as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (result != null)
            {
                return result;
            }
            else
            {
                return new List<CRevElement>();
            }
        }

        /// <summary>
        /// Creates a new curve from the settings and applies all of its properties. This changes
        /// the curve type's routing preferences in the document, not just the new element: it sets
        /// the preferred junction type and, when the chosen branch fitting differs from the active
        /// junction fitting, adds a junction rule for it covering all sizes. Returns null if the
        /// curve cannot be created.
        /// </summary>
        private static CRevCurveElement createCurve(CRevAngleToHorizontalSettings settings, Document doc, MEPSystem mepSys, ElementId levelId, XYZ point1, XYZ point2, double offset_mm)
        {
            CRevCurveElement functionReturnValue = null;
            Autodesk.Revit.DB.Element rFittingType;
            ElementId elemTypeId;
            CRevDetailedElement branchType = null;
        
            functionReturnValue = null;
        
            // set general junction type
            if (settings.curveType.curveType.RoutingPreferenceManager != null)
            {
                settings.curveType.curveType.RoutingPreferenceManager.PreferredJunctionType = settings.curveJunctionType;
            }
        
            rFittingType = settings.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions);
        
            // set branch fitting if different from the default one
            if (rFittingType != null && settings.curveBranchType != null && settings.curveBranchType.Id != rFittingType.Id)
            {
                branchType = new CRevDetailedElement(settings.curveBranchType);
                settings.curveType.addRoutingPreferenceRule(branchType, RoutingPreferenceRuleGroupType.Junctions, Autodesk.Revit.DB.PrimarySizeCriterion.All(), true);
            }
        
            // Without an MEP system the curve is created with no system type id.
            if (mepSys != null)
            {
                elemTypeId = mepSys.GetTypeId();
            }
            else
            {
                elemTypeId = null;
            }
        
            functionReturnValue = CRevCurveElement.createNewCurve(settings.curveType.curveType, levelId, elemTypeId, point1, point2);
        
            if (functionReturnValue == null)
            {
                return null;
            }
        
            // Regenerates after creation and again after setting size and offset, so the following
            // steps work on the updated element.
            doc.Regenerate();
        
            // Round sizes set only the diameter, and other shapes set width and height. All sizes
            // and the offset are in mm.
            if (settings.curveSize.Shape == Autodesk.Revit.DB.ConnectorProfileType.Round)
            {
                functionReturnValue.diameter_mm = settings.curveSize.Diameter;
            }
            else
            {
                functionReturnValue.width_mm = settings.curveSize.Width;
                functionReturnValue.height_mm = settings.curveSize.Height;
            }
            functionReturnValue.Parameters.setValue(BuiltInParameter.RBS_OFFSET_PARAM, offset_mm, Autodesk.Revit.DB.UnitTypeId.Millimeters);
        
            doc.Regenerate();
        
            // Insulation is applied only when an insulation name is set, with its thickness looked
            // up for this curve.
            if (!String.IsNullOrEmpty(settings.curveInsulation))
            {
                double insulationThickness;
        
                insulationThickness = functionReturnValue.findInsulationThicknessFor(settings.curveInsulation);
                CRevUtil.insulate(functionReturnValue.element, insulationThickness, settings.curveInsulation, functionReturnValue.objectStatus, functionReturnValue.objectStatusDescription);
                functionReturnValue.Parameters.setValue(CSharedParamId.EM_Insulation_Type, settings.curveInsulation);
            }
        
            if (settings.installationCode != null)
            {
                functionReturnValue.Parameters.setValue(CSharedParamId.EM_Item_Code, settings.installationCode);
                functionReturnValue.Parameters.setValue(CSharedParamId.EM_Item_Code_Description, settings.installationCodeDescription);
            }
        
            if (settings.statusCode != null)
            {
                functionReturnValue.objectStatus = settings.statusCode;
                functionReturnValue.objectStatusDescription = settings.statusCodeDescription;
            }
        
            functionReturnValue.updateElevation();
        
            // Duct size locks depend on the shape of the first end connector: round ducts use the
            // single fitting-size lock, other ducts use separate width and height locks. Pipes use
            // only the diameter lock. Curves that are neither duct nor pipe get no locks or sizing
            // method.
            if (functionReturnValue.isDuct())
            {
                if (functionReturnValue.endConnectors.connectorAt(0).isRound())
                {
                    functionReturnValue.Parameters.setValue(BuiltInParameter.RBS_DUCT_FITTING_SIZE_LOCK, settings.lockDiameter ? 1 : 0);
                }
                else
                {
                    functionReturnValue.Parameters.setValue(CSharedParamId.DuctWidthLock, settings.lockWidth ? 1 : 0);
                    functionReturnValue.Parameters.setValue(CSharedParamId.DuctHeightLock, settings.lockHeight ? 1 : 0);
                }
        
                if (!String.IsNullOrEmpty(settings.sizingMethod))
                {
                    functionReturnValue.Parameters.setValue(CSharedParamId.EM_Sizing_Method, settings.sizingMethod);
                }
            }
            else if (functionReturnValue.isPipe())
            {
                functionReturnValue.Parameters.setValue(CSharedParamId.PipeSizeLock, settings.lockDiameter ? 1 : 0);
        
                if (!String.IsNullOrEmpty(settings.sizingMethod))
                {
                    functionReturnValue.Parameters.setValue(CSharedParamId.EM_Sizing_Method, settings.sizingMethod);
                }
            }
        
            return functionReturnValue;
        }
        
        /// <summary>
        /// Copies the system name, abbreviation and classification data from the reference curve to
        /// a new curve. Both curves must be of the same category.
        /// </summary>
        private static void copyParamsFromOriginal(CRevCurveElement curveOriginal, CRevCurveElement curveNew)
        {
            if (curveOriginal == null)
            {
                throw new System.ArgumentException("curveOriginal is null");
            }
            if (curveNew == null)
            {
                throw new System.ArgumentException("curveNew is null");
            }
            if (curveOriginal.category64 != curveNew.category64)
            {
                throw new System.ArgumentException("Different categories");
            }
        
            curveNew.Parameters.copyValueFrom(CSharedParamId.SCD_System_Name, curveOriginal.element);
            curveNew.Parameters.copyValueFrom(CSharedParamId.SCD_System_Abbreviation, curveOriginal.element);
            CRevSystemClassificationData.copySystemClassificationData(curveOriginal, curveNew);
        }
        
        /// <summary>
        /// Applies the single-element copy to each element in turn. A null entry throws partway
        /// through, after the elements before it have already been updated.
        /// </summary>
        private static void copyElemParamsFromOriginal(CRevCurveElement curveOriginal, List<CRevElement> elemsNew)
        {
            if (curveOriginal == null)
            {
                throw new System.ArgumentException("curveOriginal is null");
            }
            if (elemsNew == null)
            {
                throw new System.ArgumentException("elemsNew is null");
            }
        
            foreach (CRevElement elem in elemsNew)
            {
                copyElemParamsFromOriginal(curveOriginal, elem);
            }
        }
        
        private static void copyElemParamsFromOriginal(CRevCurveElement curveOriginal, CRevElement elemNew)
        {
            if (curveOriginal == null)
            {
                throw new System.ArgumentException("curveOriginal is null");
            }
            if (elemNew == null)
            {
                throw new System.ArgumentException("elemNew is null");
            }
        
            elemNew.Parameters.copyValueFrom(CSharedParamId.SCD_System_Name, curveOriginal.element);
            elemNew.Parameters.copyValueFrom(CSharedParamId.SCD_System_Abbreviation, curveOriginal.element);
            CRevSystemClassificationData.copySystemClassificationData(curveOriginal, elemNew);
        }
        
        /// <summary>
        /// Maps dialog results onto the settings. Fields that exist only on pipe/duct dialog data
        /// become null or false for other dialog types.
        /// </summary>
        private static void convertSettings(CRevCurveDialogData fromSettings, CRevAngleToHorizontalSettings toSettings)
        {
            CRevPvCurveDialogData pvFromSettings = null;
            CRevElectricalCurveDialogData elFromSettings = null;
        
            toSettings.curveType = fromSettings.selectedCurveType;
            toSettings.curveJunctionType = fromSettings.selectedJunctionType;
            toSettings.curveBranchType = fromSettings.selectedBranchType;
            toSettings.curveSize = fromSettings.selectedSize;
        
            pvFromSettings = fromSettings as CRevPvCurveDialogData;
            toSettings.curveInsulation = pvFromSettings?.selectedInsulation;
            toSettings.installationCode = pvFromSettings?.selectedInstallationCode;
            toSettings.installationCodeDescription = pvFromSettings?.selectedInstallationCodeDescription;
            toSettings.statusCode = pvFromSettings?.selectedStatusCode;
            toSettings.statusCodeDescription = pvFromSettings?.selectedStatusCodeDescription;
            toSettings.lockDiameter = pvFromSettings?.isDiameterSizeLock ?? false;
            toSettings.lockWidth = pvFromSettings?.isWidthSizeLock ?? false;
            toSettings.lockHeight = pvFromSettings?.isHeightSizeLock ?? false;
            toSettings.sizingMethod = pvFromSettings?.selectedSizingMethod;
        
            // The electrical installation code is used when either the pipe/duct code or its
            // description is missing. Both values are then replaced together, possibly with null.
            if (toSettings.installationCode == null || toSettings.installationCodeDescription == null)
            {
                elFromSettings = fromSettings as CRevElectricalCurveDialogData;
                toSettings.installationCode = elFromSettings?.selectedInstallationCode;
                toSettings.installationCodeDescription = elFromSettings?.selectedInstallationCodeDescription;
            }
        
            // These status values replace the ones set from the pipe/duct data above, so the base
            // dialog data determines the final status.
            toSettings.statusCode = fromSettings?.selectedStatusCode;
            toSettings.statusCodeDescription = fromSettings?.selectedStatusCodeDescription;
            toSettings.offset = fromSettings.selectedOffset;
            toSettings.angle_id = fromSettings.selectedAngle;
            toSettings.selectedBendRadius = fromSettings.selectedBendRadius;
            // The angle is stored both as the dialog's id and as radians derived from that id.
            toSettings.angle_rad = Module1.AngleIdToRad(fromSettings.selectedAngle);
            toSettings.continueDrawing = fromSettings.continueDrawing;
            toSettings.createSide = fromSettings.createSide;
        }
    }
}
