/*
 * Applies one property change across a selection of Revit elements. The constructor copies the
 * element list and reads the from and to values out of native wide strings. It also stores the
 * discipline, range, system array, object group and size option that the change methods consult.
 * The change methods match elements against m_valueFrom, apply m_valueTo and record how many
 * elements changed in m_changedElements, which changedElements() reports afterwards. Insulation
 * changes send each detailed element by category id to a duct or a pipe path, while a branch-type
 * change hands the whole selection to a product-series changer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevChangeProperty : IDisposable
    {
        /// <summary>
        /// The constructor sets rftomm to 609.6, exactly twice the 304.8 it stores in dftomm.
        /// </summary>
        protected double rftomm;
        protected double dftomm;
        /// <summary>
        /// Count of changed elements. The insulation and system methods add one per success, while
        /// changeBranchType replaces it with the changer's own total.
        /// </summary>
        protected int m_changedElements = 0;
        /// <summary>
        /// Pattern for the current value: "*" matches anything, and in isChangeableInsulation an
        /// empty string matches only an unset parameter. m_valueTo holds the value to be written.
        /// </summary>
        protected String m_valueFrom = null;
        protected String m_valueTo = null;
        protected mrvProperty.propertyId m_propertyId;
        protected mrvDiscipline.disciplineId m_disciplineId = mrvDiscipline.disciplineId.noDisciplineId;
        /// <summary>
        /// Private copy of the caller's selection, filled in the constructor, so later edits to the
        /// caller's list do not change what this object works on.
        /// </summary>
        protected List<Element> m_elementList = null;
        /// <summary>
        /// Starts empty in the constructor, and changeInsulationThickness walks it by index.
        /// </summary>
        protected List<CRevDetailedElement> m_RevElementList = null;
        protected UIApplication m_uiApp = null;
        protected Document m_document = null;
        /// <summary>
        /// The native system array is kept only as a raw pointer and is not copied, so its memory
        /// has to stay valid for as long as this object uses it.
        /// </summary>
        protected unsafe CMrvSystemArray* m_systemArray;
        /// <summary>
        /// Filled by fetchChangeableElements with the elements whose shared parameter 2100 matches
        /// m_valueFrom.
        /// </summary>
        protected List<CRevElement> m_changeableElements = null;
        protected CMrvVariableData.groupFlag m_objectType;
        protected mrvNetwork.calculationRange m_range;
        protected MEPSystem m_selectedSystem = null;
        protected CMrvProject.sizeOptions m_lockedSizeOption;

        public MEPSystem selectedSystem
        {
            get { return m_selectedSystem; }
            set { m_selectedSystem = value; }
        }

        /// <summary>
        /// Both native strings are read up to their terminating null char. The document is taken
        /// from the active UI document at construction time, so later document switches are not
        /// followed.
        /// </summary>
        public unsafe CRevChangeProperty(
          UIApplication uiApp,
          List<Element> elementList,
          mrvDiscipline.disciplineId disciplineId,
          mrvProperty.propertyId propertyId,
          CWsz* valueFrom,
          CWsz* valueTo,
          mrvNetwork.calculationRange range,
          CMrvSystemArray* systemArray,
          CMrvVariableData.groupFlag objectType,
          CMrvProject.sizeOptions lockedSizeOption)
        {
            m_uiApp = uiApp;
            m_document = uiApp.ActiveUIDocument.Document;
            m_valueFrom = new String((char*)valueFrom);
            m_valueTo = new String((char*)valueTo);
            m_propertyId = propertyId;
            m_disciplineId = disciplineId;
            m_range = range;
            m_elementList = new List<Element>();
            m_RevElementList = new List<CRevDetailedElement>();
            this.rftomm = 609.6;
            this.dftomm = 304.8;
            m_changedElements = 0;
            m_systemArray = systemArray;
            foreach (Element element1 in elementList)
                m_elementList.Add(element1);
            m_changeableElements = new List<CRevElement>();
            m_objectType = objectType;
            m_selectedSystem = null;
            m_lockedSizeOption = lockedSizeOption;
        }

        private void disposeManaged()
        {
        }

        /// <summary>
        /// Reports the count built up by whichever change method ran; it stays zero until one of
        /// them records a success.
        /// </summary>
        public int changedElements()
        {
            return m_changedElements;
        }

        /// <summary>
        /// Categories -2008000, -2008020, -2008010 and -2008016 pass only when this object's
        /// discipline is mechanical, whatever discipline is passed in. Categories -2008044,
        /// -2008050, -2008049 and -2008055 pass when the passed discipline equals this object's.
        /// When the passed discipline is noDisciplineId, they pass if this object's discipline is
        /// electrical or plumbing. Example: category -2008050 with noDisciplineId passed and
        /// m_disciplineId plumbing gives true, and the same call with m_disciplineId mechanical
        /// gives false.
        /// </summary>
        protected bool isDisciplineOk(long categoryId, mrvDiscipline.disciplineId discipline)
        {
            if ((categoryId == -2008000L || categoryId == -2008020L || categoryId == -2008010L || categoryId == -2008016L) && m_disciplineId == mrvDiscipline.disciplineId.mechanicalDiscipline)
                return true;
            if (categoryId == -2008044L || categoryId == -2008050L || categoryId == -2008049L || categoryId == -2008055L)
            {
                if (discipline == mrvDiscipline.disciplineId.noDisciplineId)
                {
                    if (m_disciplineId == mrvDiscipline.disciplineId.electricalDiscipline || m_disciplineId == mrvDiscipline.disciplineId.plumbingDiscipline)
                        return true;
                }
                else if (m_disciplineId == discipline)
                    return true;
            }
            return false;
        }

        protected bool changeDuctInsulationThickness(
          CRevDetailedElement elementData)
        {
            // Elements with no HVAC-domain end connectors are skipped but reported as success, and
            // the counter is left unchanged.
            if (elementData.endConnectors.connectorsByDomain(Domain.DomainHvac).size == 0)
            {
                GC.KeepAlive(this);
                return true;
            }
            // The thickness is looked up for the target value, and then the thickness and the
            // value are written together. The counter rises only when CRevUtil.insulate reports a
            // change.
            double thickness = elementData.findInsulationThicknessFor(m_valueTo);
            bool insulated = CRevUtil.insulate(elementData.element, thickness, m_valueTo, elementData.objectStatus, elementData.objectStatusDescription);
            if (insulated)
                ++m_changedElements;
            return insulated;
        }

        /// <summary>
        /// Works like the duct path but has no HVAC connector check, so every element routed here
        /// is attempted.
        /// </summary>
        protected bool changePipeInsulationThickness(
          CRevDetailedElement elementData)
        {
            double thickness = 0.0;
            CRevDocument crevDocument = CRevDocument.get(m_document);
            thickness = elementData.findInsulationThicknessFor(m_valueTo);
            bool insulated = CRevUtil.insulate(elementData.element, thickness, m_valueTo, elementData.objectStatus, elementData.objectStatusDescription);
            if (insulated)
                ++m_changedElements;
            return insulated;
        }

        protected bool changeInsulationThickness()
        {
            // Elements whose category is in neither group of four ids are left untouched.
            // Per-element results are not passed on, so the method returns true regardless.
            for (int index = 0; index < m_RevElementList.Count; ++index)
            {
                long categoryId = m_RevElementList[index].category64;
                if (categoryId == -2008000L || categoryId == -2008020L || (categoryId == -2008010L || categoryId == -2008016L))
                    changeDuctInsulationThickness(m_RevElementList[index]);
                else if (categoryId == -2008044L || categoryId == -2008050L || (categoryId == -2008049L || categoryId == -2008055L))
                    changePipeInsulationThickness(m_RevElementList[index]);
            }
            // GC.KeepAlive keeps this instance reachable up to this point; the same call appears
            // before most returns in this class.
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// A parameter counts as unset when its string is null or empty. Example: with m_valueFrom
        /// "" an unset parameter matches but "25" does not. With m_valueFrom "25", only a value
        /// that CompareTo rates equal to "25" matches, and "*" matches every value.
        /// </summary>
        protected bool isChangeableInsulation(Element element, Parameter parameter)
        {
            bool hasValue = true;
            bool isChangeable = false;
            string A = parameter.AsString();
            if (parameter.AsString() == null || parameter.AsString() == "")
                hasValue = false;
            if (m_valueFrom.CompareTo("*") == 0)
                isChangeable = true;
            else if (m_valueFrom.Length == 0 && !hasValue)
                isChangeable = true;
            else if (m_valueFrom.Length > 0 && m_valueFrom.CompareTo(parameter.AsString()) == 0)
                isChangeable = true;
            GC.KeepAlive(this);
            return isChangeable;
        }

        protected bool fetchChangeableElements()
        {
            foreach (Element elem in m_elementList)
            {
                using (CRevElement elem1 = new CRevElement(elem))
                {
                    bool matchesType = true;
                    // m_objectType narrows the selection to one kind of element, and any group not
                    // listed in the switch keeps every element.
                    switch (m_objectType)
                    {
                        case CMrvVariableData.groupFlag.WireGroup:
                            matchesType = elem1.isWire();
                            break;
                        case CMrvVariableData.groupFlag.CableRouteGroup:
                            matchesType = elem1.isCableRoute();
                            break;
                        case CMrvVariableData.groupFlag.ElectricalDeviceGroup:
                            matchesType = elem1.isElectricalDevice() || elem1.isDataDevice();
                            break;
                        case CMrvVariableData.groupFlag.DuctGroup:
                            matchesType = elem1.isDuct() || elem1.isFitting();
                            break;
                        case CMrvVariableData.groupFlag.DuctDeviceGroup:
                            matchesType = elem1.isDuctDeviceOrComponent();
                            break;
                        case CMrvVariableData.groupFlag.PipeGroup:
                            matchesType = elem1.isPipe() || elem1.isFitting();
                            break;
                        case CMrvVariableData.groupFlag.PipeDeviceGroup:
                            matchesType = elem1.isPipeDeviceOrComponent();
                            break;
                        default:
                            break;
                    }
                    if (!matchesType)
                        continue;
                    string mcCode = "";
                    elem1.Parameters.tryGetValue<string>((CSharedParamId)2100, ref mcCode);
                    // Survivors are kept only when shared parameter 2100 equals m_valueFrom, or
                    // when m_valueFrom is "*". An empty m_valueFrom keeps nothing.
                    if (m_valueFrom.Length > 0 && (m_valueFrom.CompareTo(mcCode) == 0 || m_valueFrom.CompareTo("*") == 0))
                        m_changeableElements.Add(elem1);
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        protected bool changeBranchType()
        {
            CRevProductSerieChanger crevProductSerieChanger = null;
            crevProductSerieChanger = new CRevProductSerieChanger(m_elementList);
            bool changed = false;
            // A from value of "1", compared ignoring case, converts tees to taps; any other value,
            // including an empty one, converts taps to tees.
            if (string.Compare(m_valueFrom, "1", StringComparison.OrdinalIgnoreCase) == 0)
                changed = crevProductSerieChanger.changeTeeToTap();
            else
                changed = crevProductSerieChanger.changeTapToTee();
            // The changer's total replaces the counter instead of adding to it, and only when a
            // change is reported. The method returns true even when nothing changed.
            if (changed)
                m_changedElements = crevProductSerieChanger.changedElements();
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Returns true when the equipment that owns the connector is itself selected. Otherwise it
        /// scans the connector's system and returns false at the first element in categories
        /// -2001140, -2008013, -2001160 or -2008099 that is not in the selection. In that case true
        /// means every such element was selected, or none existed. Each membership check is a
        /// linear scan by element id.
        /// </summary>
        protected bool shouldBaseEquipmentBeDisconnected(
          CRevConnector baseEquipmentCon)
        {
            bool equipmentSelected = false;

            foreach (Element selectedElement in m_elementList)
            {
                if (selectedElement.Id == baseEquipmentCon.owner.Id)
                    equipmentSelected = true;
            }
            if (!equipmentSelected)
            {
                foreach (Element systemElement in CRevSystem.elements(baseEquipmentCon.connector.MEPSystem))
                {
                    long categoryId = ElementBase.CategoryOf64(systemElement);
                    if (categoryId == -2001140L || categoryId == -2008013L || (categoryId == -2001160L || categoryId == -2008099L))
                    {
                        bool isSelected = false;
                        foreach (Element selectedElement in m_elementList)
                        {
                            if (systemElement.Id == selectedElement.Id)
                                isSelected = true;
                        }
                        if (!isSelected)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        protected unsafe bool changeSystemForMultiConnProduct(
          CRevElement product,
          CMrvSystem* system,
          ref bool coolHeatRequested)
        {
            // The system name is read from the native struct as a null-terminated string. A
            // product already in a system of that name counts as done and returns true without
            // touching the counter.
            if (product.belongToSystem(new string((char*)&system->name.@string.val)))
            {
                GC.KeepAlive(this);
                return true;
            }
            // A connector found from the selection is tried first, and asking is the fallback;
            // false is returned only when both give null. coolHeatRequested is passed on by
            // reference, so whatever findConnByAskingSystem sets reaches the caller.
            CRevConnector connector = findElemConnBySelection(product, (IntPtr*)&system->vmt);
            if (connector == null)
            {
                connector = findConnByAskingSystem(product, (IntPtr*)&system->vmt, ref coolHeatRequested);
                if (connector == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            // The counter rises only when the connector converts to true and addToSystem succeeds;
            // a failed add still returns true.
            if ((bool)connector && (bool)product.addToSystem(connector, new CRevSystemData(system)))
                ++m_changedElements;
            return true;
        }

        /// <summary>
        /// disposeManaged runs only on the disposing path, and its body is empty.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.disposeManaged();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize((object)this);
            GC.KeepAlive((object)this);
        }
    }
}
