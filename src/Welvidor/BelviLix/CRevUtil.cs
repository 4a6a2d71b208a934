/*
 * Gathers static helpers for a Revit MEP add-in. They insulate duct and pipe elements through
 * detailed-element wrappers and map Revit categories, system categories and discipline ids onto
 * catalogue ids and Revit domains. They also turn parameters, classifications and bend angles into
 * display strings, resolve picked references (including ones into linked models), ask the user
 * which connector system to use and derive a fluid's specific heat from stored data. The rest are
 * small Win32, file-dialog and path-check utilities. Most methods stand alone, and many overloads
 * fill in defaults before handing off to a fuller overload of the same name; the instance side
 * holds no state and only supplies an empty disposal pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Data;




namespace Welvidor.BelviLix
{
    public partial class CRevUtil : IDisposable
    {
        
        /// <summary>
        /// Holds no fields, so an instance exists only to be disposed; the helpers themselves are
        /// static and need no instance.
        /// </summary>
        public CRevUtil()
        {
        }
        
        /// <summary>
        /// Insulates one duct or pipe part with the thickness the detailed element reports for the
        /// named series, keeping the element's own object status and description. Returns false
        /// without touching the element when it is neither a duct nor a pipe part, when the series
        /// is null or empty, or when the part has no end connectors. Returns true only after
        /// insulate has been called.
        /// </summary>
        public static System.Boolean insulate(Autodesk.Revit.DB.Document rDoc, Autodesk.Revit.DB.Element element, System.String insulationSeries)
        {
            CRevDetailedElement detailedElement = null;
            System.Boolean insulated = default(System.Boolean);
            System.Double thickness = default(System.Double);
            
            // The factory picks the wrapper for the element; the category tests, the connector
            // count and the thickness lookup below all come from that wrapper.
            detailedElement = CRevElementFactory.instance.createDetailedElement(element);
            if (detailedElement.isDuctPart() || detailedElement.isPipePart())
            {
                if (!String.IsNullOrEmpty(insulationSeries))
                {
                    // ensure that the ducts and pipes have one or more connectors 
                    if (detailedElement.endConnectors.size == 0)
                    {
                        insulated = false;
                        return insulated;
                    }
                    // Here the thickness comes from the wrapper's lookup for this series, unlike
                    // the overloads below, where the caller supplies it.
                    thickness = detailedElement.findInsulationThicknessFor(insulationSeries);
                    detailedElement.insulate(insulationSeries, thickness, detailedElement.objectStatus, detailedElement.objectStatusDescription);
                    insulated = true;
                    return insulated;
                }
            }
            insulated = false;
            return insulated;
        }

        /// <summary>
        /// Insulates with a caller-supplied thickness and the element's existing status and
        /// description. Unlike the document overload, it does no category, series or connector
        /// checks and always returns true, so any such check must happen before the call.
        /// </summary>
        public static System.Boolean insulate(Autodesk.Revit.DB.Element element, System.Double thickness, System.String insulationSeries)
        {
            CRevDetailedElement detailedElement = null;
            
            detailedElement = CRevElementFactory.instance.createDetailedElement(element);
            detailedElement.insulate(insulationSeries, thickness, detailedElement.objectStatus, detailedElement.objectStatusDescription);
            System.Boolean retObj = true;
            return retObj;
        }
        
        /// <summary>
        /// Same as the overload above, but writes the given status and description instead of the
        /// element's own; both list overloads go through this one. Always returns true.
        /// </summary>
        public static System.Boolean insulate(Autodesk.Revit.DB.Element element, System.Double thickness, System.String insulationSeries, System.String objectStatus, System.String objectStatusDescription)
        {
            CRevDetailedElement detailedElement = null;
            
            detailedElement = CRevElementFactory.instance.createDetailedElement(element);
            detailedElement.insulate(insulationSeries, thickness, objectStatus, objectStatusDescription);
            System.Boolean retObj = true;
            return retObj;
        }
        
        /// <summary>
        /// Insulates each Revit element in the list with one thickness and series. Each element is
        /// first wrapped in a CRevElement only to read its current status and description, which
        /// are passed on so they are kept; the five-argument overload then builds its own detailed
        /// wrapper. An empty list does nothing, and the result is always true.
        /// </summary>
        public static System.Boolean insulate(Autodesk.Revit.DB.Document rDoc, List<Autodesk.Revit.DB.Element> eList, System.Double thickness, System.String insulationSeries)
        {
            CRevElement element = default(CRevElement);
            Autodesk.Revit.DB.Element revElement = null;
            element = null;
            if (eList.Count != 0)
            {
                foreach (Autodesk.Revit.DB.Element currentRevElement_loopVariable in eList)
                {
                    revElement = currentRevElement_loopVariable;
                    element = new CRevElement(revElement);
                    insulate(revElement, thickness, insulationSeries, element.objectStatus, element.objectStatusDescription);
                }
            }
            
            System.Boolean retObj = true;
            return retObj;
        }
        
        /// <summary>
        /// Variant for elements that are already wrapped: it reuses each wrapper's Revit element
        /// and status instead of creating a new CRevElement. Always returns true, including for an
        /// empty list.
        /// </summary>
        public static System.Boolean insulate(Autodesk.Revit.DB.Document rDoc, List<CRevElement> eList, System.Double thickness, System.String insulationSeries)
        {
            CRevElement element = null;
            if (eList.Count != 0)
            {
                foreach (CRevElement currentElement_loopVariable in eList)
                {
                    element = currentElement_loopVariable;
                    insulate(element.element, thickness, insulationSeries, element.objectStatus, element.objectStatusDescription);
                }
            }
            
            System.Boolean retObj = true;
            return retObj;
        }
        
        
        /// <summary>
        /// Finds a free family name by appending -1, -2 and so on to oldName until
        /// ElementIter.Family finds no family of that name; each candidate is first passed through
        /// replaceIllegalRfaCharacters. family is an in-out ref: it must hold the clashing family
        /// on entry and ends as null once a free name is found. Example: with "Elbow" and "Elbow-1"
        /// taken, the loop tries "Elbow-1" (found), then "Elbow-2" (not found), and returns
        /// "Elbow-2".
        /// </summary>
        public static System.String createRunningIndexFamilyName(Autodesk.Revit.DB.Document doc, ref Autodesk.Revit.DB.Family family, System.String oldName)
        {
            System.String newName = null;
            System.Int32 index = 1;
            newName = String.Empty;
            // If family is null on entry, the loop never runs and the result is String.Empty. The
            // index cap stops the search after suffix 9998; the last name tried is then returned
            // while family is still non-null, which callers can test.
            while (family != null && index < 9999)
            {
                newName = oldName + "-" + index.ToString();
                newName = CRevString.replaceIllegalRfaCharacters(newName);
                family = ElementIter.Family(doc, newName);
                index = index + 1;
            }
            
            System.String retObj = newName;
            return retObj;
        }
        
        /// <summary>
        /// Copies the detailed elements into a new list typed as CRevElement and hands that list to
        /// the other overload, so the caller's own list object is not passed on.
        /// </summary>
        public static void updateSystemCodes(Autodesk.Revit.DB.Document document, List<CRevDetailedElement> elementList)
        {
            List<CRevElement> relements;
            relements = new List<CRevElement>();
            relements.AddRange(elementList.Cast<CRevElement>());
            updateSystemCodes(document, relements);
        }
        
        /// <summary>
        /// Takes the UI application from the active add-in, so callers need not supply one, and
        /// forwards to the overload that takes it explicitly.
        /// </summary>
        public static void showElementError(Autodesk.Revit.DB.Document elemDoc, Autodesk.Revit.DB.ElementId elementId, System.String errorTxt)
        {
            UIApplication uiApp = null;
            uiApp = GalbeFenModule.activeAddIn.UIApp;
            showElementError(uiApp, elemDoc, elementId, errorTxt);
        }
        
        /// <summary>
        /// Returns a localized label for supply, return and exhaust air only; any other
        /// classification, piping and electrical ones included, gives String.Empty. Return air is
        /// labelled as extract air.
        /// </summary>
        public static System.String systemClassificationToString(Autodesk.Revit.DB.MEPSystemClassification sysClass)
        {
            System.String name = null;
            name = String.Empty;
            if (sysClass == MEPSystemClassification.SupplyAir)
	            name = Welvidor.BelviLix.CRevString.localStr(63528, "Supply Air");
            else if (sysClass == MEPSystemClassification.ReturnAir)
	            name = Welvidor.BelviLix.CRevString.localStr(63532, "Extract Air");
            else if (sysClass == MEPSystemClassification.ExhaustAir)
	            name = Welvidor.BelviLix.CRevString.localStr(63534, "Exhaust Air");

            System.String retObj = name;
            return retObj;
        }
        
        /// <summary>
        /// Convenience overload that drops the element the user picked and returns only whether an
        /// offset was taken; referenceOffset is written by the fuller overload.
        /// </summary>
        public static System.Boolean takeReferenceOffsetFromExistingElement(CRevSelection selection, CRevAlignment alignmentOption, ref System.Double referenceOffset)
        {
            System.Boolean retObj = default(System.Boolean);
            Autodesk.Revit.DB.Element elem = null;
            elem = null;
            retObj = takeReferenceOffsetFromExistingElement(selection, alignmentOption, ref referenceOffset, ref elem);
            return retObj;
        }
        
        /// <summary>
        /// Appends "paramName=paramValue" to a semicolon-separated list unless a pair with that
        /// name is already there, and returns the list without a leading separator. A semicolon is
        /// put in front of a non-empty input so every pair, the first included, can be found as
        /// ";name=". This keeps a search for "Width" from matching inside "xWidth=". Example: "
        /// a=1;b=2 " with c and 3 gives "a=1;b=2;c=3"; with b and 5 it gives "a=1;b=2", unchanged.
        /// </summary>
        public static System.String addMissingRfaParams(System.String rfaParamString, System.String paramName, System.String paramValue)
        {
            rfaParamString = rfaParamString.Trim();
            if (rfaParamString.Trim() != "" && rfaParamString != null)
            {
                rfaParamString = ";" + rfaParamString;
            }
            System.String retObj = default(System.String);
            // Existing values are never replaced; only a missing name is added. For an empty input
            // the result is just "paramName=paramValue".
            if (rfaParamString.LastIndexOf(";" + paramName + "=") == -1)
            {
                rfaParamString = rfaParamString + ";" + paramName + "=" + paramValue;
                retObj = rfaParamString.Substring(1);
            }
            else
            {
                // Reached only for a non-empty input, so the leading separator added above is
                // always there to drop.
                retObj = rfaParamString.Substring(1);
            }
            return retObj;
        }
        
        /// <summary>
        /// Converts a wrapped parameter to text according to its runtime type. A simple parameter
        /// gives its own asString value. A wrapper around a Revit Parameter is formatted by the
        /// Revit-parameter overload with the same method and label options. Any other type, null
        /// included, yields String.Empty. unitLabelAdded is written only on the Revit-parameter
        /// path; otherwise it keeps the caller's value.
        /// </summary>
        public static System.String parameterValueToString(Welvidor.RevitCommonUtils.CBaseParameter baseParam, UnitConversionMethod method, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean addUnitLabel, ref System.Boolean unitLabelAdded)
        {
            System.String retStr = default(System.String);
            Welvidor.RevitCommonUtils.CParameter parameterType = null;
            Welvidor.RevitCommonUtils.CSimpleParameter simpleParameter = null;
            parameterType = null;
            simpleParameter = baseParam as Welvidor.RevitCommonUtils.CSimpleParameter;
            if (simpleParameter != null)
            {
                retStr = simpleParameter.asString();
            }
            else
            {
                parameterType = baseParam as Welvidor.RevitCommonUtils.CParameter;
                if (parameterType != null)
                {
                    retStr = parameterValueToString(parameterType.parameter, method, addUnitLabel, ref unitLabelAdded);
                }
                else
                {
                    retStr = String.Empty;
                }
            }
            return retStr;
        }
        
        /// <summary>
        /// Same conversion for callers that do not need to know whether a unit label was appended.
        /// </summary>
        public static System.String parameterValueToString(Welvidor.RevitCommonUtils.CBaseParameter baseParam, UnitConversionMethod method, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean addUnitLabel)
        {
            System.String retStr = default(System.String);
            System.Boolean unitLabelAdded = false;
            retStr = parameterValueToString(baseParam, method, addUnitLabel, ref unitLabelAdded);
            return retStr;
        }
        
        /// <summary>
        /// Revit-parameter overload that discards the unit-label flag.
        /// </summary>
        public static System.String parameterValueToString(Autodesk.Revit.DB.Parameter param, UnitConversionMethod method, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean addUnitLabel)
        {
            System.String retObj = default(System.String);
            System.Boolean unitLabelAdded = false;
            retObj = parameterValueToString(param, method, addUnitLabel, ref unitLabelAdded);
            return retObj;
        }
        
        /// <summary>
        /// Formats the value without a unit label.
        /// </summary>
        public static System.String parameterValueToString(Autodesk.Revit.DB.Parameter param, UnitConversionMethod method)
        {
            System.String retObj = parameterValueToString(param, method, false);
            return retObj;
        }
        
        /// <summary>
        /// Translates a Revit built-in category into the catalogue's RFA category id. It covers
        /// duct, pipe, cable tray and conduit curves and fittings, plus accessories, terminals,
        /// equipment, fixtures, devices, wires and generic models. Any other category yields the
        /// enum value 0.
        /// </summary>
        public static global::CQpd.rfaCategoryId getRfaCategoryId(Autodesk.Revit.DB.BuiltInCategory category)
        {
            global::CQpd.rfaCategoryId id = default(global::CQpd.rfaCategoryId);
            switch (category)
            {
                case BuiltInCategory.OST_DuctCurves:
                    id = global::CQpd.rfaCategoryId.RFA_DUCT;
                    break;
                case BuiltInCategory.OST_FlexDuctCurves:
                    id = global::CQpd.rfaCategoryId.RFA_FLEXDUCT;
                    break;
                case BuiltInCategory.OST_DuctFitting:
                    id = global::CQpd.rfaCategoryId.RFA_DUCT_FITTING;
                    break;
                case BuiltInCategory.OST_DuctAccessory:
                    id = global::CQpd.rfaCategoryId.RFA_DUCT_ACC;
                    break;
                case BuiltInCategory.OST_DuctTerminal:
                    // Duct terminals are reported under the diffuser id.
                    id = global::CQpd.rfaCategoryId.RFA_DIFFUSER;
                    break;
                case BuiltInCategory.OST_PipeCurves:
                    id = global::CQpd.rfaCategoryId.RFA_PIPE;
                    break;
                case BuiltInCategory.OST_FlexPipeCurves:
                    id = global::CQpd.rfaCategoryId.RFA_FLEXPIPE;
                    break;
                case BuiltInCategory.OST_PipeFitting:
                    id = global::CQpd.rfaCategoryId.RFA_PIPE_FITTING;
                    break;
                case BuiltInCategory.OST_PipeAccessory:
                    id = global::CQpd.rfaCategoryId.RFA_PIPE_ACC;
                    break;
                case BuiltInCategory.OST_MechanicalEquipment:
                    id = global::CQpd.rfaCategoryId.RFA_MECHANICAL_EQUIPMENT;
                    break;
                case BuiltInCategory.OST_PlumbingFixtures:
                    id = global::CQpd.rfaCategoryId.RFA_PLUMBING_FIXTURE;
                    break;
                case BuiltInCategory.OST_Sprinklers:
                    id = global::CQpd.rfaCategoryId.RFA_SPRINKLER;
                    break;
                case BuiltInCategory.OST_CommunicationDevices:
                    id = global::CQpd.rfaCategoryId.RFA_COMMUNICATION_DEVICE;
                    break;
                case BuiltInCategory.OST_DataDevices:
                    id = global::CQpd.rfaCategoryId.RFA_DATA_DEVICE;
                    break;
                case BuiltInCategory.OST_FireAlarmDevices:
                    id = global::CQpd.rfaCategoryId.RFA_FIRE_ALARM_DEVICE;
                    break;
                case BuiltInCategory.OST_NurseCallDevices:
                    id = global::CQpd.rfaCategoryId.RFA_NURSE_CALL_DEVICE;
                    break;
                case BuiltInCategory.OST_SecurityDevices:
                    id = global::CQpd.rfaCategoryId.RFA_SECURITY_DEVICE;
                    break;
                case BuiltInCategory.OST_TelephoneDevices:
                    id = global::CQpd.rfaCategoryId.RFA_TELEPHONE_DEVICE;
                    break;
                case BuiltInCategory.OST_ElectricalEquipment:
                    id = global::CQpd.rfaCategoryId.RFA_ELECTRICAL_EQUIP;
                    break;
                case BuiltInCategory.OST_ElectricalFixtures:
                    id = global::CQpd.rfaCategoryId.RFA_ELECTRICAL_FIXTURE;
                    break;
                case BuiltInCategory.OST_LightingDevices:
                    id = global::CQpd.rfaCategoryId.RFA_LIGHTING_DEVICE;
                    break;
                case BuiltInCategory.OST_LightingFixtures:
                    id = global::CQpd.rfaCategoryId.RFA_LIGHTING_FIXTURE;
                    break;
                case BuiltInCategory.OST_CableTray:
                    id = global::CQpd.rfaCategoryId.RFA_CABLE_TRAY;
                    break;
                case BuiltInCategory.OST_CableTrayFitting:
                    id = global::CQpd.rfaCategoryId.RFA_CABLE_TRAY_FITTING;
                    break;
                case BuiltInCategory.OST_Conduit:
                    id = global::CQpd.rfaCategoryId.RFA_CONDUIT;
                    break;
                case BuiltInCategory.OST_ConduitFitting:
                    id = global::CQpd.rfaCategoryId.RFA_CONDUIT_FITTING;
                    break;
                case BuiltInCategory.OST_Wire:
                    id = global::CQpd.rfaCategoryId.RFA_WIRE;
                    break;
                case BuiltInCategory.OST_GenericModel:
                    id = global::CQpd.rfaCategoryId.RFA_GENERIC_MODEL;
                    break;
                default:
                    id = 0;
                    break;
            }
            
            return id;
        }

        /// <summary>
        /// Maps a catalogue discipline to a Revit connector domain. HVAC maps to HVAC, sprinkler
        /// and piping to piping, MD_ELEKTRO, MD_KANAVAPOHJA and MD_SAHKOKENTTA to electrical, and
        /// MD_JOHTOREITIT to cable tray/conduit. Any other id falls out of the switch to
        /// DomainUndefined.
        /// </summary>
        public static Domain getDomainOfDiscipline(global::CQpd.disciplineId disciplineId)
        {
            switch (disciplineId)
            {           
                case global::CQpd.disciplineId.MD_HVAC:
                    return Domain.DomainHvac;
                    
                case global::CQpd.disciplineId.MD_SPRINKLER:
                case global::CQpd.disciplineId.MD_PIPING:
                    return Domain.DomainPiping;

                case global::CQpd.disciplineId.MD_ELEKTRO:
                case global::CQpd.disciplineId.MD_KANAVAPOHJA:
                case global::CQpd.disciplineId.MD_SAHKOKENTTA:
                    return Domain.DomainElectrical;

                case global::CQpd.disciplineId.MD_JOHTOREITIT:
                    return Domain.DomainCableTrayConduit;
            }

            return Domain.DomainUndefined;
        }
        
        /// <summary>
        /// Like getDomainOfDiscipline but for the other discipline enum. It returns a list because
        /// one discipline can span several domains: electrical yields both the electrical and the
        /// cable tray/conduit domain. The list always has at least one entry; unmapped ids give a
        /// single DomainUndefined, so callers should test for that rather than for an empty list.
        /// </summary>
        public static List<Domain> getDomainOfMrvDiscipline(mrvDiscipline.disciplineId disciplineId)
        {
            List<Domain> domainList = null;
            domainList = new List<Domain>(2);
            switch (disciplineId)
            {
                case mrvDiscipline.disciplineId.MD_HVAC:
                    domainList.Add(Domain.DomainHvac);
                    break;
                case mrvDiscipline.disciplineId.MD_SPRINKLER:
                case mrvDiscipline.disciplineId.MD_PIPING:
                    domainList.Add(Domain.DomainPiping);
                    break;
                case mrvDiscipline.disciplineId.MD_ELECTRICAL:
                    domainList.Add(Domain.DomainElectrical);
                    domainList.Add(Domain.DomainCableTrayConduit);
                    break;
                default:
                    domainList.Add(Domain.DomainUndefined);
                    break;
            }

            return domainList;
        }
        
        /// <summary>
        /// Maps an MEP system category to its domain: piping systems to piping, duct systems to
        /// HVAC, and electrical circuits and switch systems to electrical. Unlike the discipline
        /// mappers, it throws ArgumentOutOfRangeException for any other category instead of
        /// returning DomainUndefined, so callers must pass one of these four.
        /// </summary>
        public static Domain getDomainOfSystemCategory(Autodesk.Revit.DB.BuiltInCategory cat)
        {
            switch (cat)
            {
                case BuiltInCategory.OST_PipingSystem:
                    return Domain.DomainPiping;
                    
                case BuiltInCategory.OST_DuctSystem:
                    return Domain.DomainHvac;

                case BuiltInCategory.OST_ElectricalCircuit:
                case BuiltInCategory.OST_SwitchSystem:
                    return Domain.DomainElectrical;
                    
                default:
                    throw new ArgumentOutOfRangeException("Category not supported", "cat");
            }
        }
        
        /// <summary>
        /// Fetches the 3D geometry with no extra parameter dictionary by passing null to the fuller
        /// overload; geom is filled by that call, and its return value is passed straight back.
        /// </summary>
        public static unsafe System.Boolean getQmodel3DGeometry(global::CMrvProject* prj, global::CQpd.partClassId pcId, System.String productId, ref Qdraw.C3dGeometry geom)
        {
            System.Boolean retObj = getQmodel3DGeometry(prj, pcId, productId, (Dictionary<string, string>)null, ref geom);
            return retObj;
        }
        
        /// <summary>
        /// Resolves a reference that points into a linked model. The reference's host element must
        /// be a RevitLinkInstance, whose linked document is then asked for the element with
        /// LinkedElementId. The direct cast throws InvalidCastException for a reference to an
        /// ordinary element, so callers check LinkedElementId first, as getReferenceElement does.
        /// </summary>
        public static Autodesk.Revit.DB.Element getLinkedElement(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.Reference elementRef)
        {
            Autodesk.Revit.DB.Element linkedElement = null;
            linkedElement = null;
            Autodesk.Revit.DB.RevitLinkInstance linkedInstance = null;
            linkedInstance = (Autodesk.Revit.DB.RevitLinkInstance)document.GetElement(elementRef);
            linkedElement = linkedInstance.GetLinkDocument().GetElement(elementRef.LinkedElementId);
            Autodesk.Revit.DB.Element retObj = linkedElement;
            return retObj;
        }
        
        /// <summary>
        /// Returns the element a picked reference points to. It follows the reference into a linked
        /// document when LinkedElementId is set and otherwise looks it up in doc. A null doc throws
        /// ArgumentNullException; a null reference returns null.
        /// </summary>
        public static Autodesk.Revit.DB.Element getReferenceElement(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Reference elemRef)
        {
            Autodesk.Revit.DB.Element retObj = default(Autodesk.Revit.DB.Element);
            if (doc == null) throw new ArgumentNullException("doc");
            if (elemRef != null)
            {
                retObj = null;
                if (elemRef.LinkedElementId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                {
                    retObj = getLinkedElement(doc, elemRef);
                }
                else
                {
                    retObj = doc.GetElement(elemRef);
                }
            }
            else
            {
                retObj = null;
            }
            return retObj;
        }
        
        /// <summary>
        /// Turns a fitting angle in degrees into a localized bend label by snapping it to standard
        /// bends within five degrees either side: 10–20 gives 15, 25–35 gives 30, 40–50 gives 45,
        /// 55–65 gives 60 and 85–95 gives 90. Both ends are inclusive, so 20.0 counts as 15 but
        /// 20.01 does not. Values in the gaps, such as 22 or 70, and anything below 10 or above 95
        /// give "Bend other".
        /// </summary>
        public static System.String bendAngleStr(System.Double angle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean isSewer)
        {
            System.String bendStr = null;
            bendStr = null;
            if (angle >= 10.0 && angle <= 20.0)
	            bendStr = Welvidor.BelviLix.CRevString.localStr(46652, "Bend 15 degrees");
            else if (angle >= 25.0 && angle <= 35.0)
	            bendStr = Welvidor.BelviLix.CRevString.localStr(46654, "Bend 30 degrees");
            else if (angle >= 40.0 && angle <= 50.0)
	            bendStr = Welvidor.BelviLix.CRevString.localStr(46656, "Bend 45 degrees");
            else if (angle >= 55.0 && angle <= 65.0)
	            bendStr = Welvidor.BelviLix.CRevString.localStr(46658, "Bend 60 degrees");
            else if (angle >= 85.0 && angle <= 95.0)
            {
                // In the 85–95 band, sewer pipes get the 88.5 degree label instead of 90; isSewer
                // has no effect in the other bands.
                if (isSewer)
	                bendStr = Welvidor.BelviLix.CRevString.localStr(46660, "Bend 88,5 degrees");
                else
	                bendStr = Welvidor.BelviLix.CRevString.localStr(46662, "Bend 90 degrees");
            }
            else
	            bendStr = Welvidor.BelviLix.CRevString.localStr(46664, "Bend other");
            
            System.String retObj = bendStr;
            return retObj;
        }
        
        /// <summary>
        /// Works out which MEP systems an element's connectors belong to, with at most one system
        /// per classification. For each connector whose classification has not been handled, it
        /// gathers the systems of all connectors sharing that classification. A single system is
        /// taken directly; several make the user pick one, and a cancelled pick aborts the whole
        /// call with null. With excludeConnected true, connected connectors are ignored both as
        /// starting points and as sources of systems.
        /// </summary>
        public static List<CRevSystem> askConnectorSystems(CRevConnectorSet cSet, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean excludeConnected)
        {
            List<Autodesk.Revit.DB.Element> availableSystems;
            List<CRevSystem> systems = null;
            CRevConnector cConnSys = default(CRevConnector);
            Autodesk.Revit.DB.MEPSystem selectedSys = null;
            CRevConnector cSysClassSys = default(CRevConnector);
            System.Collections.IEnumerator cSysClassSys_enumerator = null;
            System.Collections.IEnumerator cSet_enumerator = null;
            List<System.Int32> sysClassVisited = null;
            cSet_enumerator = null;
            System.Int32 cSysClass = default(System.Int32);
            CRevConnector cElem = null;
            availableSystems = null;
            cSysClassSys_enumerator = null;
            cSysClassSys = null;
            selectedSys = null;
            cConnSys = null;
            systems = new List<CRevSystem>();
            sysClassVisited = new List<Int32>();
            try
            {
                cSet_enumerator = cSet.GetEnumerator();
                while (cSet_enumerator.MoveNext())
                {
                    cElem = (CRevConnector)cSet_enumerator.Current;
                    if (cElem.connector.IsConnected && excludeConnected)
                    {
                        continue;
                    }
                    // get the current system classification
                    cSysClass = cElem.systemClassification();
                    // continue if classification has been visited
                    if (sysClassVisited.Contains((Int32)cSysClass))
                    {
                        continue;
                    }
                    
                    // A fresh list per classification, so candidates from one classification never
                    // appear in the prompt for another.
                    availableSystems = new List<Autodesk.Revit.DB.Element>();
                    // get all connectors with the same classification and while it is iterated through, list all systems
                    // parent, disconnected, connected...
                    try
                    {
                        // Candidates come from every connector of the same classification, not
                        // just cElem, so an element with several connectors of one classification
                        // is resolved in one pass. The list is not de-duplicated: two connectors
                        // on the same system add it twice and count as two.
                        cSysClassSys_enumerator = cSet.connectorsBySystemClassification((Int32)cSysClass).GetEnumerator();
                        while (cSysClassSys_enumerator.MoveNext())
                        {
                            cSysClassSys = (CRevConnector)cSysClassSys_enumerator.Current;
                            if (cSysClassSys.connector.IsConnected && excludeConnected)
                            {
                                continue;
                            }
                            // add from disconnected
                            if (cSysClassSys.connector.MEPSystem != null)
                                availableSystems.Add(cSysClassSys.connector.MEPSystem);
                        }
                    }
                    finally
                    {
                        // The enumerator is disposed only if it implements IDisposable, as a
                        // foreach loop would do.
                        System.IDisposable disposable_cSysClassSys_enumerator = cSysClassSys_enumerator as System.IDisposable;
                        if (disposable_cSysClassSys_enumerator != null)
                        {
                            disposable_cSysClassSys_enumerator.Dispose();
                        }
                    }
                    
                    
                    // ask to specify system if more than one is found
                    if (availableSystems.Count > 1)
                    {
                        // askElement shows the candidates under a localized prompt; a null result
                        // means the user made no choice.
                        selectedSys = (Autodesk.Revit.DB.MEPSystem)askElement(new List<Autodesk.Revit.DB.Element>(), availableSystems, Welvidor.BelviLix.CRevString.localStr(22650, "Select system"));
                        if (selectedSys != null)
                        {
                            systems.Add(CRevSystem.create(selectedSys));
                            // The connector that carries the chosen system is looked up so that
                            // its paired connector, if any, can be handled in the same step.
                            cConnSys = cSet.connectorBySystem(selectedSys);
                            CRevConnector systemPair = cSet.connectorPair(cConnSys);
                            sysClassVisited.Add(cSysClass);
                            // When a pair exists, its classification is marked visited and its
                            // system is added too, so the loop does not prompt again for the other
                            // side of the pair.
                            if ((bool)systemPair)
                            {
                                System.Int32 pairSysClass = default(System.Int32);
                                pairSysClass = systemPair.systemClassification();
                                sysClassVisited.Add(pairSysClass);
                                systems.Add(CRevSystem.create(systemPair.connector.MEPSystem));
                            }
                        }
                        else
                        {
                            // Cancelling discards the systems already collected for earlier
                            // classifications; callers must treat null as an abort, which is
                            // distinct from an empty list.
                            return null;
                        }
                    }
                    else if (availableSystems.Count > 0)
                    {
                        // With a single candidate, no prompt is shown. A classification with no
                        // candidates is not marked visited, so later connectors of that
                        // classification repeat the same empty scan.
                        systems.Add(CRevSystem.create((Autodesk.Revit.DB.MEPSystem)availableSystems[0]));
                        sysClassVisited.Add(cSysClass);
                    }
                }
            }
            finally
            {
                System.IDisposable disposable_cSet_enumerator = cSet_enumerator as System.IDisposable;
                if (disposable_cSet_enumerator != null)
                {
                    disposable_cSet_enumerator.Dispose();
                }
            }
            
            return systems;
        }
        
        /// <summary>
        /// Converts a GDI+ bitmap into a WPF BitmapSource that covers the whole image, with no
        /// palette and default size options.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource bitmapToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            System.Windows.Media.Imaging.BitmapSource bitmapSource = null;
            var bitmapHandle = default(System.IntPtr);
            System.Windows.Int32Rect rect = default(System.Windows.Int32Rect);
            // GetHbitmap creates a GDI bitmap handle; it is deleted once the bitmap source has
            // copied it.
            bitmapHandle = bitmap.GetHbitmap();
            // Int32Rect.Empty asks for the full source rectangle rather than a crop.
            rect = System.Windows.Int32Rect.Empty;
            bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmapHandle, IntPtr.Zero, rect, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            UserDefinedWin32Functions.DeleteObject(bitmapHandle);
            System.Windows.Media.Imaging.BitmapSource retObj = bitmapSource;
            return retObj;
        }
        
        /// <summary>
        /// Tests whether a file is in use by trying to open it for read/write with no sharing. A
        /// missing file counts as not locked, and an IOException on open counts as locked. Other
        /// failures, such as UnauthorizedAccessException for a read-only file or missing rights,
        /// are not caught and reach the caller.
        /// </summary>
        public static System.Boolean IsFileLocked(System.IO.FileInfo file)
        {
            System.IO.FileStream stream = null;
            if (!file.Exists)
            {
                return false;
            }
            stream = null;
            try
            {
                stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (System.IO.IOException)
            {
                return true;
            }
            finally
            {
                // The probe stream is closed at once, so a successful check does not itself leave
                // the file locked.
                if (stream != null)
                    stream.Close();
            }
            
            return false;
        }
        
        /// <summary>
        /// Posts an Escape key-down (0x1B is the Win32 virtual-key code for Escape, with lParam
        /// zero) to the add-in's message window handle, which differs from the WindowHandle used by
        /// setFocusToRevit. PostMessageW only queues the message and returns at once, so the key is
        /// handled later on that window's thread; the call's return value is ignored.
        /// </summary>
        public static unsafe void sendEscToRevit()
        {
            IntPtr mainWindowHandle = default(IntPtr);
            mainWindowHandle = GalbeFenModule.activeAddIn.MsgWindowHandle;
            global::HWND__* hwnd = default(global::HWND__*);
            hwnd = (global::HWND__*)mainWindowHandle.ToPointer();
            // 0x0100 == WM_KEYDOWN
	        global::Module1.PostMessageW(hwnd, 0x0100u, 0x1BUL, 0L);
        }
        
        /// <summary>
        /// Gives keyboard focus to the add-in's WindowHandle. Win32 SetFocus has an effect only for
        /// a window attached to the calling thread's message queue, so this must run on the thread
        /// that owns that window.
        /// </summary>
        public static unsafe void setFocusToRevit()
        {
            IntPtr mainWindowHandle = default(IntPtr);
            mainWindowHandle = GalbeFenModule.activeAddIn.WindowHandle;
            global::HWND__* hwnd = default(global::HWND__*);
            hwnd = (global::HWND__*)mainWindowHandle.ToPointer();
	        global::Module1.SetFocus(hwnd);
        }
        
        /// <summary>
        /// Returns the window that has keyboard focus in the calling thread's message queue,
        /// wrapped as an IntPtr; IntPtr.Zero when that queue has no focus window.
        /// </summary>
        public static unsafe System.IntPtr getHandleOfFocusWindow()
        {
            System.IntPtr hwnd = default(System.IntPtr);
            hwnd = new IntPtr(global::Module1.GetFocus());
            System.IntPtr retObj = hwnd;
            return retObj;
        }

        /// <summary>
        /// Returns the specific heat of a fluid at a temperature in two stages. First, the fluid
        /// table stored as XML in the fluid type's document is searched for an entry with the same
        /// fluid name and a temperature within 0.001 of the requested one; a hit returns its stored
        /// value. Otherwise the value is interpolated linearly between two points read from the
        /// fluid type's settings. A null fluid type, missing or non-numeric settings, or equal
        /// minimum and maximum temperatures all give 0.
        /// </summary>
        public static System.Double readFluidHeatCapacity_kJ_kgK(Autodesk.Revit.DB.Plumbing.FluidType fluidType, System.Double fluidTemperature)
        {
            System.Double fluidHeat = default(System.Double);
            CRevElementSettings fluidDataSet = null;
            System.Double y = default(System.Double);
            System.Double slope = default(System.Double);
            System.String xmldata = null;
            System.String tMax = null;
            System.String tMin = null;
            System.String spMin = null;
            System.String spMax = null;
            CRevFluidTemperatureItem fluidItem = null;
            CRevFluidType fluidTypes = null;
            List<CRevFluidType> fluidNames = null;
            System.Double tDiff = default(System.Double);
            System.Double cDiff = default(System.Double);
            System.Double tMinD = default(System.Double);
            System.Double tMaxD = default(System.Double);
            System.Double spMinD = default(System.Double);
            System.Double spMaxD = default(System.Double);
            CRevFluidTypes ftypes = null;
            fluidNames = null;
            fluidTypes = null;
            fluidItem = null;
            fluidDataSet = null;
            spMax = null;
            spMin = null;
            tMin = null;
            tMax = null;
            if (fluidType == null)
            {
                fluidHeat = 0;
                return fluidHeat;
            }
            xmldata = string.Empty;
            // The XML table is optional; an empty read skips straight to interpolation.
            xmldata = CRevStorageManagerUtils.readXmlData(fluidType.Document, Welvidor.BelviLix.Common.Data.DataStorageNames.FluidTypes);
            if (!string.IsNullOrEmpty(xmldata))
            {
                ftypes = CRevFluidTypes.getFluidTypes(xmldata);
                fluidNames = null;
                fluidNames = ftypes.itemlist;
                foreach (CRevFluidType currentFluidTypes_loopVariable in fluidNames)
                {
                    fluidTypes = currentFluidTypes_loopVariable;
                    // Names are compared exactly, case included. A matching fluid whose table has
                    // no entry near the temperature does not end the search; the loop goes on and
                    // may fall through to interpolation.
                    if (fluidType.Name.Equals(fluidTypes.name))
                    {
                        System.Collections.Generic.List<CRevFluidTemperatureItem>.Enumerator currentFluidItem_enumerator = default(System.Collections.Generic.List<CRevFluidTemperatureItem>.Enumerator);
                        System.Double difference = default(System.Double);
                        currentFluidItem_enumerator = fluidTypes.itemlist.GetEnumerator();
                        while (currentFluidItem_enumerator.MoveNext())
                        {
                            fluidItem = currentFluidItem_enumerator.Current;
                            difference = fluidTemperature - fluidItem.temperature;
                            // The 0.001 tolerance lets 20.0 still match a stored 19.9995 despite
                            // floating-point round-off.
                            if (Math.Abs(difference) < 0.001)
                            {
                                fluidHeat = fluidItem.specificheat;
                                return fluidHeat;
                            }
                        }
                    }
                }
            }
            // these properties need to exist for each
            fluidDataSet = new CRevElementSettings(fluidType);
            // All four settings are strings parsed with the invariant culture, so decimals must
            // use a dot; "4,19" fails to parse and yields 0.
            tMin = fluidDataSet.value("MinTemp");
            spMin = fluidDataSet.value("MinTempValue");
            tMax = fluidDataSet.value("MaxTemp");
            spMax = fluidDataSet.value("MaxTempValue");
            if (string.IsNullOrEmpty(tMin) || string.IsNullOrEmpty(spMin) || string.IsNullOrEmpty(tMax) || string.IsNullOrEmpty(spMax))
            {
                fluidHeat = 0;
            }
            else if (!double.TryParse(tMin, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out tMinD))
            {
                fluidHeat = 0;
            }
            else if (!double.TryParse(tMax, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out tMaxD))
            {
                fluidHeat = 0;
            }
            else if (!double.TryParse(spMin, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out spMinD))
            {
                fluidHeat = 0;
            }
            else if (!double.TryParse(spMax, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out spMaxD))
            {
                fluidHeat = 0;
            }
            else
            {
                tDiff = tMaxD - tMinD;
                // Equal end temperatures would divide by zero, so the result is 0 instead.
                if (tDiff == 0)
                {
                    fluidHeat = 0;
                }
                else
                {
                    cDiff = spMaxD - spMinD;
                    if (cDiff == 0)
                    {
                        // A flat line needs no slope: the minimum-temperature value is returned
                        // for any temperature.
                        fluidHeat = spMinD;
                    }
                    else
                    {
                        slope = cDiff / tDiff;
                        y = 0;
                        // This is the line through (tMax, spMax) with the computed slope,
                        // evaluated as spMax minus (tMax − T)·slope via the sign flip below.
                        // Example: tMin 0 with 4.2 and tMax 100 with 4.0 give a slope of −0.002;
                        // at T = 50, (100 − 50)·(−0.002) − 4.0 = −4.1, negated to 4.1.
                        // Temperatures outside the range are extrapolated, not clamped.
                        y = (tMaxD - fluidTemperature) * slope - spMaxD;
                        y = y * -1;
                        fluidHeat = y;
                    }
                }
            }
            return fluidHeat;
        }
        
        /// <summary>
        /// Reads a family file's preview image data into a native buffer. The path is copied into
        /// unmanaged memory as an ANSI string for the native implementation and freed in finally,
        /// even if that call throws. A null or empty path throws ArgumentException before anything
        /// is allocated.
        /// </summary>
        public static unsafe System.Boolean getPreviewImageDataFromFamily(System.String famFile, global::CByteBuffer* imageData)
        {
            System.Boolean retObj = default(System.Boolean);
            if (String.IsNullOrEmpty(famFile))
            {
                throw new System.ArgumentException("famFile is null or empty");
            }
            
            System.IntPtr famFileAnsi = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(famFile);
            try
            {
                retObj = getPreviewImageDataFromFamilyImpl((sbyte*)famFileAnsi.ToPointer(), imageData);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(famFileAnsi);
            }
            return retObj;
        }
        
        /// <summary>
        /// Lists the element types of a category whose part type equals fittingPartType, for
        /// example only the elbows among all duct fitting types. Each type is wrapped in a
        /// CRevDetailedElement, built from the document and the type's id, to read its part type,
        /// which is compared as an integer against the PartType enum. Returns an empty list when
        /// nothing matches.
        /// </summary>
        public static List<Autodesk.Revit.DB.ElementType> fittingTypes(Autodesk.Revit.DB.Document document, Autodesk.Revit.DB.BuiltInCategory category, Autodesk.Revit.DB.PartType fittingPartType)
        {
            List<Autodesk.Revit.DB.ElementType> allTypes = null;
            List<Autodesk.Revit.DB.ElementType> specifiedTypes = null;
            allTypes = null;
            specifiedTypes = null;
            Autodesk.Revit.DB.ElementType type = default(Autodesk.Revit.DB.ElementType);
            CRevDetailedElement element = default(CRevDetailedElement);
            type = null;
            element = null;
            Autodesk.Revit.DB.ElementType currentType_loopVariable;
            allTypes = ElementIter.ElementTypes(document, category);
            specifiedTypes = new List<Autodesk.Revit.DB.ElementType>();
            foreach (Autodesk.Revit.DB.ElementType currentType_loopVariable_loopVariable in allTypes)
            {
                currentType_loopVariable = currentType_loopVariable_loopVariable;
                type = currentType_loopVariable as Autodesk.Revit.DB.ElementType;
                element = new CRevDetailedElement(document, ((Autodesk.Revit.DB.ElementType)type).Id);
                if (element.partType == (System.Int32)fittingPartType)
                {
                    specifiedTypes.Add(type);
                }
            }
            return specifiedTypes;
        }
        
        /// <summary>
        /// Gives the fitting category that matches a curve's category: ducts to duct fittings,
        /// pipes to pipe fittings, and cable trays and conduits to their own fittings. The
        /// comparison uses the 64-bit category value; any other curve, such as a flex duct, returns
        /// INVALID.
        /// </summary>
        public static Autodesk.Revit.DB.BuiltInCategory fittingCategoryFromCurve(CRevCurveElement curve)
        {
            if (curve.category64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves)
            {
                return Autodesk.Revit.DB.BuiltInCategory.OST_DuctFitting;
            }
            else if (curve.category64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves)
            {
                return Autodesk.Revit.DB.BuiltInCategory.OST_PipeFitting;
            }
            else if (curve.category64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_CableTray)
            {
                return Autodesk.Revit.DB.BuiltInCategory.OST_CableTrayFitting;
            }
            else if (curve.category64 == (long)Autodesk.Revit.DB.BuiltInCategory.OST_Conduit)
            {
                return Autodesk.Revit.DB.BuiltInCategory.OST_ConduitFitting;
            }
            else
            {
                return Autodesk.Revit.DB.BuiltInCategory.INVALID;
            }
        }
        
        /// <summary>
        /// Classifies each fitting type's connector shapes by placing a throwaway instance at the
        /// origin on the active view's level, reading its main connectors and deleting it again.
        /// Each connector adds 0 if round and 1 otherwise, so oval and rectangular both count as 1;
        /// entries are appended per connector, not per type. Example: two types with two round
        /// connectors each give [0, 0, 0, 0]. rectFound is reset on entry, but roundFound is only
        /// ever set to true, so its incoming value stands when no round connector is met.
        /// </summary>
        public static List<System.Int32> createRoundRectList(Autodesk.Revit.DB.Document document, List<Autodesk.Revit.DB.ElementType> types, ref System.Boolean roundFound, ref System.Boolean rectFound)
        {
            List<System.Int32> retVal = null;
            retVal = new List<Int32>();
            rectFound = false;
            Autodesk.Revit.DB.Transaction tempTransaction = null;
            CRevElement tempElement = null;
            Autodesk.Revit.DB.Connector conn = default(Autodesk.Revit.DB.Connector);
            Autodesk.Revit.DB.FamilyInstance instance = null;
            Autodesk.Revit.DB.FamilySymbol curType = default(Autodesk.Revit.DB.FamilySymbol);
            Autodesk.Revit.DB.ElementType currentType_loopVariable;
            tempTransaction = null;
            curType = null;
            instance = null;
            tempElement = null;
            conn = null;
            foreach (Autodesk.Revit.DB.ElementType currentType_loopVariable_loopVariable in types)
            {
                currentType_loopVariable = currentType_loopVariable_loopVariable;
                // Each type gets its own transaction. This needs the document to have no other
                // transaction open, and each type must be a FamilySymbol because it is cast
                // directly.
                using (tempTransaction = new Autodesk.Revit.DB.Transaction(document, "Test shape"))
                {
                    tempTransaction.Start();
                    curType = (Autodesk.Revit.DB.FamilySymbol)document.GetElement(currentType_loopVariable.Id);
                    // create a temporary instance in order to get the connectors
                    instance = document.NewFamilyInstance(new Autodesk.Revit.DB.XYZ(0, 0, 0), curType, document.ActiveView.GenLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                    // Committing regenerates the document so the new instance has its connectors
                    // before they are read; a second transaction on the same object then covers
                    // the deletion.
                    tempTransaction.Commit();
                    tempTransaction.Start();
                    tempElement = new CRevElement(instance);
                    foreach (Autodesk.Revit.DB.Connector currentConn_loopVariable in tempElement.mainConnectorList())
                    {
                        conn = currentConn_loopVariable;
                        if (conn.Shape == Autodesk.Revit.DB.ConnectorProfileType.Round)
                        {
                            retVal.Add(0);
                            roundFound = true;
                        }
                        else
                        {
                            retVal.Add(1);
                            rectFound = true;
                        }
                    }
                    
                    // The temporary instance is deleted before the next type is placed, so each
                    // instance exists only while its own connectors are read.
                    document.Delete(tempElement.ElemID);
                    tempTransaction.Commit();
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Forwards to the fuller overload with its final flag set to false.
        /// </summary>
        public static unsafe System.Boolean updateClassificationPropertiesToProject(Autodesk.Revit.DB.ElementType et, MrvBOM.CBomPropertyArray* classificationPropData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean updateInstanceParams, CRevOperationResult result)
        {
            return updateClassificationPropertiesToProject(et, classificationPropData, updateInstanceParams, result, false);
        }
        
        /// <summary>
        /// Reads a product's collar length and its allowed minimum and maximum for a family symbol.
        /// The product is created from the symbol, and its collar data is fetched from the project
        /// held in the virtual data of the symbol's document. The three values are then copied into
        /// the ref arguments, overwriting whatever they held.
        /// </summary>
        public static unsafe void getCollarLengthData(Autodesk.Revit.DB.FamilySymbol fs, ref System.Double collarLength, ref System.Double collarMin, ref System.Double collarMax)
        {
            CRevProduct product = null;
            CRevDocument document = null;
            product = CRevProduct.create(fs);
            document = CRevDocument.get(fs.Document);
            product.fetchQmodelCollarData(document.virtualData.project);
            collarLength = product.collarLength;
            collarMin = product.collarLengthMin;
            collarMax = product.collarLengthMax;
        }

        /// <summary>
        /// Lets the user pick an existing element to take a height offset from. In 3D views only,
        /// it then re-bases that offset from the picked element's level to the reference element's
        /// level. Returns false when no offset was taken. Returns true otherwise, with the offset
        /// left as taken when the view is not 3D, when referenceElem or the picked element is
        /// missing, or when either level is null.
        /// </summary>
        public static System.Boolean takeReferenceOffset(Autodesk.Revit.UI.UIDocument uiDoc, ref System.Double offset_mm, CRevAlignment alignment, CRevDetailedElement referenceElem)
        {
            CRevSelection selection = null;
            CRevElement element = null;
            System.Double heightOffsetMm = default(System.Double);
            System.Double referenceElementLevelElevation_mm = default(System.Double);
            System.Double selectedElementLevelElevation_mm = default(System.Double);
            Autodesk.Revit.DB.Level selectedElementLevel = null;
            Autodesk.Revit.DB.Level referenceElementLevel = null;
            Autodesk.Revit.DB.Element selecteElement = null;
            element = null;
            selectedElementLevel = null;
            referenceElementLevel = null;
            try
            {
                selection = new CRevSelection(uiDoc);
                selecteElement = null;
                if (takeReferenceOffsetFromExistingElement(selection, alignment, ref offset_mm, ref selecteElement))
                {
                    if (uiDoc.Document.ActiveView.ViewType == Autodesk.Revit.DB.ViewType.ThreeD && referenceElem != null && selecteElement != null)
                    {
                        element = new CRevElement(selecteElement);
                        try
                        {
                            selectedElementLevel = element.level;
                            referenceElementLevel = referenceElem.level;
                            if (referenceElementLevel == null)
                            {
                                return true;
                            }
                            if (selectedElementLevel == null)
                            {
                                return true;
                            }
                            referenceElementLevelElevation_mm = UnitUtils.ConvertFromInternalUnits(referenceElementLevel.ProjectElevation, Autodesk.Revit.DB.UnitTypeId.Millimeters);
                            selectedElementLevelElevation_mm = UnitUtils.ConvertFromInternalUnits(selectedElementLevel.ProjectElevation, Autodesk.Revit.DB.UnitTypeId.Millimeters);
                            // Both elevations are converted from Revit internal units to
                            // millimetres before subtracting. Example: a picked offset of 3500 on
                            // a level at 0 mm, with the reference level at 3000 mm, gives a
                            // heightOffsetMm of 3000 and a result of 500. That is the same
                            // absolute height, measured from the reference level.
                            heightOffsetMm = referenceElementLevelElevation_mm - selectedElementLevelElevation_mm;
                            offset_mm = offset_mm - heightOffsetMm;
                        }
                        finally
                        {
                            // Disposal happens only if the wrapper implements IDisposable; the
                            // same pattern guards the selection in the outer finally.
                            System.IDisposable disposable_element = element as System.IDisposable;
                            if (disposable_element != null)
                            {
                                disposable_element.Dispose();
                            }
                        }
                        
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                System.IDisposable disposable_selection = selection as System.IDisposable;
                if (disposable_selection != null)
                {
                    disposable_selection.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Makes targetView the active view, first switching the active UI document when the view
        /// belongs to a different open document. Invalid, null or family-document inputs return
        /// silently. An InvalidOperationException while activating the view is swallowed, so the
        /// caller cannot tell whether the switch happened.
        /// </summary>
        public static void changeView(Autodesk.Revit.UI.UIDocument uiDoc, Autodesk.Revit.DB.View targetView)
        {
        Autodesk.Revit.UI.UIApplication uiApp = null;
            if (uiDoc == null || !uiDoc.IsValidObject || uiDoc.Document.IsFamilyDocument) return;
            if (targetView == null || !targetView.IsValidObject) return;

            // A new UIApplication over the same application gives access to whichever UI document
            // is active, which need not be uiDoc.
            uiApp = new Autodesk.Revit.UI.UIApplication(uiDoc.Document.Application);
            
            if (!uiApp.ActiveUIDocument.Document.Equals(targetView.Document))
                changeActiveUiDoc(uiApp, targetView.Document);

            // Views are compared by UniqueId, so setting a view that is already active is skipped.
            if (uiApp.ActiveUIDocument.ActiveView.UniqueId != targetView.UniqueId)
            {
                try
                {
                    uiApp.ActiveUIDocument.ActiveView = targetView;
                }
                catch (System.InvalidOperationException)
                {
                }
            }
        }
        
        /// <summary>
        /// Shows a WPF open-file dialog and returns the chosen path, or String.Empty when the user
        /// cancels. ShowDialog returns a nullable bool, so comparing with true treats both false
        /// and null as cancelled. filter takes the usual "Label|*.ext" pairs separated by |; a
        /// malformed filter throws ArgumentException when it is assigned.
        /// </summary>
        public static System.String showOpenFileDialog(System.String title, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean checkFileExists, System.String filter)
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = null;
            openFileDlg = new Microsoft.Win32.OpenFileDialog();
            openFileDlg.Title = title;
            openFileDlg.CheckFileExists = checkFileExists;
            openFileDlg.Filter = filter;

            System.String retStr = default(System.String);
            if (openFileDlg.ShowDialog() == true)
            {
                retStr = openFileDlg.FileName;
            }
            else
            {
                retStr = String.Empty;
            }
            
            return retStr;
        }
        
        /// <summary>
        /// Save-file counterpart with the same convention: the chosen path, or String.Empty on
        /// cancel.
        /// </summary>
        public static System.String showSaveFileDialog(System.String title, System.String filter)
        {
            Microsoft.Win32.SaveFileDialog saveFileDlg = null;
            saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            saveFileDlg.Title = title;
            saveFileDlg.Filter = filter;
            
            System.String retStr = default(System.String);
            if (saveFileDlg.ShowDialog() == true)
            {
                retStr = saveFileDlg.FileName;
            }
            else
            {
                retStr = String.Empty;
            }
            
            return retStr;
        }
        
        /// <summary>
        /// Dispatches the product-code lookup for fittings and segments by discipline. Piping and
        /// electrical have handlers; any other discipline, HVAC and sprinkler included, does
        /// nothing and leaves result untouched.
        /// </summary>
        public static void getProductCodeFittingOrSegment(mrvDiscipline.disciplineId discipline, List<Welvidor.BelviLix.CRevDetailedElement> elems, CRevOperationResult result)
        {
            switch (discipline)
            {
                case mrvDiscipline.disciplineId.MD_PIPING:
                    getProductCodePiping(elems, result);
                    break;
                case mrvDiscipline.disciplineId.MD_ELECTRICAL:
                    getProductCodeElec(elems, result);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Checks whether a file or folder exists on a worker thread and waits at most
        /// timeoutMilliseconds for the answer. A check that blocks, for example on an unreachable
        /// network path, therefore cannot hang the caller. Paths containing &lt; &gt; " | ? or *
        /// are rejected with false before any thread starts. A timeout also returns false, which
        /// callers cannot tell apart from a path that does not exist.
        /// </summary>
        public static System.Boolean PathExistsWithTimeout(System.String path, System.Int32 timeoutMilliseconds, Welvidor.BelviLix.BrowsePathType pathType)
        {
            char[] path_invalid_characters = null;
            System.Threading.ParameterizedThreadStart threadStart = null;
            System.Object[] threadState = null;
            System.Threading.Thread thread = null;
            System.Boolean retObj = default(System.Boolean);
            path_invalid_characters = new char[6];
            path_invalid_characters[0] = '<';
            path_invalid_characters[1] = '>';
            path_invalid_characters[2] = '\"';
            path_invalid_characters[3] = '|';
            path_invalid_characters[4] = '?';
            path_invalid_characters[5] = '*';
            if (path.IndexOfAny(path_invalid_characters) >= 0)
            {
                return false;
            }
            // Slot 0 carries the path in, and slot 1 carries the worker's boxed bool out; a worker
            // that finishes after the timeout still writes here, but nothing reads it then.
            threadState = new Object[] {path, null}; 
            threadStart = null;
            switch (pathType)
            {
                case BrowsePathType.File:
                    threadStart = new System.Threading.ParameterizedThreadStart(FileExistsThread);
                    break;
                case BrowsePathType.Folder:
                    threadStart = new System.Threading.ParameterizedThreadStart(FolderExistsThread);
                    break;
                default:
                    break;
            }
            
            thread = new System.Threading.Thread(threadStart);
            thread.Start(threadState);
            if (!thread.Join(timeoutMilliseconds))
            {
                // cannot abort as native code could be blocked by then
                return false;
            }
            else
            {
                // A null slot 1 means the worker ended without writing a result, and is treated as
                // not existing.
                retObj = (threadState[1] != null) ? (bool)(threadState[1]) : false;
            }
            return retObj;
        }

        /// <summary>
        /// Nothing to release; this is the hook that Dispose(true) calls.
        /// </summary>
        private void releaseResources()
        {
        }

        /// <summary>
        /// True when the given property id is the selected one, or when every property is selected
        /// through APID_ALL.
        /// </summary>
        private static System.Boolean propUpdateEnabled(global::CCommandWrapper.AdditionalPropsId id, global::CCommandWrapper.AdditionalPropsId selectedId)
        {
            if (id == selectedId || selectedId == global::CCommandWrapper.AdditionalPropsId.APID_ALL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        // Internal thread to query if a file does not exist handling by authorization issues
        private static void FileExistsThread(object state)
        {
            object[] args = null;
            System.String path = null;
            // Expects the two-slot array from PathExistsWithTimeout: reads the path from slot 0
            // and stores the result in slot 1. File.Exists returns false instead of throwing on
            // access problems, so an unreadable path reads as missing.
            args = (object[])state;
            path = (String)args[0];
            var tempBool = System.IO.File.Exists(path);
	        args[1] = tempBool;
        }
        
        // Internal thread to query if a directory does not exist handling by authorization issues
        private static void FolderExistsThread(object state)
        {
            object[] args = null;
            System.String path = null;
            // Folder counterpart with the same two-slot contract; Directory.Exists likewise
            // returns false on access problems.
            args = (object[])state;
            path = (String)args[0];
            var tempBool = System.IO.Directory.Exists(path);
            args[1] = tempBool;
        }
        
    #region IDisposable support
        
        /// <summary>
        /// Standard dispose pattern: managed cleanup runs only when called with true, which Dispose
        /// does.
        /// </summary>
        protected virtual void Dispose(System.Boolean disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize tells the runtime not to finalize this instance once it has been
            // disposed.
            System.GC.SuppressFinalize(this);
        }
    #endregion
    }
}
