using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Parameter;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Element that holds parameter synchronization data.
    /// </summary>
    public class CRevSynchElement : ISynchronizable
    {
        /// <summary>
        /// Initializes a new instance of the CRevSynchElement class.
        /// </summary>
        /// <param name="e">Element document</param>
        public CRevSynchElement(Element e)
        {
            element = e;
            isLinkValid = true;
            synchDataList = new List<ParameterSynchData>();
            groupDevices = new List<Element>();
            groupSymbols = new List<Element>();
            isGroupedSymbol = false;
        }
        /// <summary>
        /// Gets or sets an error message.
        /// </summary>
        public string errorMsg { get; set; }
        /// <summary>
        /// Gets or sets a Element document instance of SynchElement class.
        /// </summary>
        public Element element { get; set; }
        /// <summary>
        /// Gets or sets a list of simple type instances of parameter synchronization data structure.
        /// </summary>
        public List<ParameterSynchData> synchDataList { get; set; }
        /// <summary>
        /// Gets or sets boolean value of valid link.
        /// </summary>
        public bool isLinkValid { get; set; }
        /// <summary>
        /// Gets the name of element (check if element has shared parameter 'BelviLix auto system name' value, if there is no value, graps element name).
        /// </summary>
        public string name
        {
            // Electrical equipment with a panel name shows as panel/type; otherwise the auto
            // system name, if any, is put in front of the element name. For example, panel "P1"
            // with type "T" gives "P1/T".
            get
            {
                string result = null;
                if (ElementBase.CategoryOf64(element) == (long)BuiltInCategory.OST_ElectricalEquipment)
                {
                    CElementParameters.tryGetValue(element, BuiltInParameter.RBS_ELEC_PANEL_NAME, ref result);
                    if (!string.IsNullOrEmpty(result))
                    {
                        using (CRevElement e = new CRevElement(element))
                        {
                            string typeName = null;
                            Element typeElement = e.TypeElement;
                            if (typeElement != null)
                            {
                                typeName = typeElement.Name;
                            }
                            // If the type cannot be found, typeName stays null and the result ends
                            // in a bare "/".
                            return result + "/" + typeName;
                        }
                    }
                }
                if (string.IsNullOrEmpty(result))
                {
                    CElementParameters.tryGetValue(element, CSharedParamId.cItem_systemName, ref result);
                }
                string elementName = element.Name;
                if (string.IsNullOrEmpty(result))
                {
                    return elementName;
                }
                return result + "/" + elementName;
            }
        }
        /// <summary>
        /// Gets or sets a list of group devices instance of SynchElement class.
        /// </summary>
        public List<Element> groupDevices { get; set; }
        /// <summary>
        /// Gets or sets a list of group symbols instance of SynchElement class.
        /// </summary>
        public List<Element> groupSymbols { get; set; }
        /// <summary>
        /// Gets or sets is grouped symbol type boolean value.
        /// </summary>
        public bool isGroupedSymbol { get; set; }

        public virtual ObjectId LinkId { get; set; }

        /// <summary>
        /// Sets synchronization data.
        /// </summary>
        /// <param name="data">Parameter synchronization data structure</param>
        /// <returns>Returns boolean value</returns>
        public virtual bool SetSynchData(ParameterSynchData data)
        {
            synchDataList.Add(data);
            return true;
        }
        /// <summary>
        /// Try to get synchronization data.
        /// </summary>
        /// <param name="param">Parameter internal interface</param>
        /// <param name="data">Receives the found parameter</param>
        /// <returns>Returns boolean value</returns>
        public virtual bool TryGetData(IParameterIdentifier param, out object data)
        {
            data = null;
            // A deleted or invalid element cannot be read, so lookup fails without throwing.
            if (element == null || !element.IsValidObject)
            {
                return false;
            }
            ParameterReference reference = (ParameterReference)param;
            Element parent = null;
            Element newElemType = null;
            if (element.IsInstance())
            {
                parent = element;
                newElemType = element.Document.GetElement(element.GetTypeId());
            }
            else
            {
                newElemType = element;
            }
            Parameter outParam = null;
            if (reference.IsInstance && parent != null)
            {
                using (CElementParameters parameters = new CElementParameters(parent))
                {
                    parameters.getParameter(ref outParam, reference.IdentifierString);
                    if (outParam == null)
                    {
                        return false;
                    }
                }
            }
            else if (!reference.IsInstance && newElemType != null)
            {
                using (CElementParameters parameters2 = new CElementParameters(newElemType))
                {
                    parameters2.getParameter(ref outParam, reference.IdentifierString);
                    if (outParam == null)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            data = outParam;
            return true;
        }
        /// <summary>
        /// Synchronize (synch) data.
        /// </summary>
        /// <returns>Returns boolean value</returns>
        public bool synch()
        {
            if (!isLinkValid)
            {
                CRevSchematicUtils.unlink(element, false);
                return true;
            }
            // Entries whose target is not found or whose source is missing are skipped silently;
            // the method always returns true.
            foreach (ParameterSynchData data in synchDataList)
            {
                object outobj = null;
                if (TryGetData(data.Target, out outobj))
                {
                    Parameter target = (Parameter)outobj;
                    if (target == null)
                    {
                        continue;
                    }
                    Parameter source = (Parameter)data.Data;
                    if (source == null)
                    {
                        continue;
                    }
                    // Both elements must still be valid, because a parameter of a deleted element
                    // cannot be read or written.
                    if (source.Element != null && source.Element.IsValidObject && target.Element != null && target.Element.IsValidObject)
                    {
                        CParameter trg = new CParameter(target);
                        CParameter src = new CParameter(source);
                        // Priority: a group device count, then a group sum (only when the group
                        // has devices), then a direct copy for the same storage type, then a
                        // string conversion.
                        if (data.HasGroupDeviceCount)
                        {
                            trg.@set(data.GroupDeviceCount);
                        }
                        else if (data.HasGroupSumValue && data.GroupDeviceCount > 0)
                        {
                            trg.@set(data.GroupSumValue);
                        }
                        else if (trg.storageType == src.storageType)
                        {
                            trg.copyValueFrom(src);
                        }
                        else if (trg.storageType == StorageType.String)
                        {
                            string value = CRevSchematicUtils.parameterValueToString(source, UnitConversionMethod.ConvertToRevitUiUnits);
                            // An empty converted text is not written, so the target keeps its old
                            // value.
                            if (!string.IsNullOrEmpty(value))
                            {
                                trg.setValueString(value);
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
