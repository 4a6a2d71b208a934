using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Features.Electrical.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// ViewModel class to encapsulate a single network item of the project tree.
    /// Can be: panel or circuit
    /// </summary>
    class ECalcNetworkItemVM : TreeItemVM, IEquatable<ECalcNetworkItemVM>, IECalcPropertyHostVM, IComparable
    {
        public ECalcNetworkItemVM(TreeVM owner, TreeItemVM parent, string text1, IEcodialNetworkElement networkElement)
            : base(owner, parent, text1)
        {
            ModelItem = networkElement;
            // Property items are built before the sub nodes, so the override messages sent from
            // CreatePropertyItems leave this parent before any child VM exists.
            PropertyItems = CreatePropertyItems();

            // The node is shown highlighted when the Revit document denies edit permission on the
            // element, so elements owned elsewhere stand out in the tree.
            IsHighlighted = !networkElement.ApiElement.Document.PermissionToEditElement(networkElement.ApiElement.Id);

            Text2 = networkElement.CircuitNumber;
            // Child VMs are created recursively here; each child runs this same constructor, so
            // the whole subtree exists once the root constructor returns.
            List<TreeItemVM> subNodes = CreateSubNodes();
            if (subNodes != null)
            {
                SetNodes(subNodes);
            }
        }

        /// <summary>
        /// Property items to encapsulate the network elements parameters
        /// </summary>
        public List<ECalcPropertyItemVM> PropertyItems { get; private set; }

        /// <summary>
        /// The encapsulated network element source item
        /// </summary>
        public IEcodialNetworkElement ModelItem { get; private set; }

        /// <summary>
        /// The encapsulated network element as parametric object
        /// </summary>
        public IEcodialParameterApplicable ParametricModel
        {
            get { return ModelItem; }
        }

        /// <summary>
        /// All network sub elements encapsulated as virtual host
        /// </summary>
        public List<IECalcPropertyHostVM> SubHosts
        {
            // Assumes every node is an IECalcPropertyHostVM; a node of another type makes Cast
            // throw. With no nodes the result is an empty list, not null.
            get { return Nodes?.Cast<IECalcPropertyHostVM>().ToList() ?? new List<IECalcPropertyHostVM>(); }
        }

        /// <summary>
        /// Equals implementation for Revit API element comparison
        /// </summary>
        /// <param name="other">Another VM</param>
        /// <returns>True if the id's of this and the other VMs encapsulated element are equal</returns>
        public bool Equals(ECalcNetworkItemVM other)
        {
            // Two VMs are equal only when both wrap a Revit element and the element ids match; a
            // VM without an element never equals anything, not even itself.
            if (ModelItem?.ApiElement != null)
            {
                if (other?.ModelItem?.ApiElement != null && ModelItem.ApiElement.Id == other.ModelItem.ApiElement.Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CompareTo implementation
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            ECalcNetworkItemVM otherItem = obj as ECalcNetworkItemVM;
            // Non-network objects compare as equal, so they keep no defined order against network
            // items when sorted.
            if (otherItem == null)
            {
                return 0;
            }

            // Panels are always on top
            if (ModelItem.IsPanel)
            {
                if (otherItem.ModelItem.IsCircuit)
                {
                    return -1;
                }

                // Two panels are ordered naturally by Text1, so "P2" comes before "P10".
                NaturalStringOrderComparer comparer = new NaturalStringOrderComparer();
                return comparer.Compare(Text1, otherItem.Text1);
            }

            // Becoming here means, that this item is a circuit - but other may be panel...
            if (otherItem.ModelItem.IsPanel)
            {
                return 1;
            }

            // Both items are circuits
            NaturalStringOrderComparer circuitComparer = new NaturalStringOrderComparer();
            // Circuits are ordered naturally by Text2, the circuit number, not by their displayed
            // name.
            return circuitComparer.Compare(Text2, otherItem.Text2);
        }

        /// <summary>
        /// VM refresh
        /// </summary>
        public override void Refresh()
        {
            // Only circuits refresh their name; a panel keeps the Text1 it was given at
            // construction.
            if (ModelItem.IsCircuit)
            {
                Text1 = ModelItem.Name;
            }
        }

        /// <summary>
        /// Updates the encapsulated element property values (recursive).
        /// </summary>
        /// <param name="resParams">Encapsulated network elements property values.</param>
        /// <param name="notifyRelations">If set to <c>true</c> related VMs (with the same parameters) will be informed.</param>
        public void UpdateParameters(List<EcodialResultParameters> resParams, bool notifyRelations)
        {
            ApplyToNetworkTree(delegate (ECalcNetworkItemVM networkElemVm)
            {
                // One element may have several result parameter sets; each one found is applied in
                // turn, and a later set may overwrite values from an earlier one.
                IEnumerable<EcodialResultParameters> parameterSets = resParams.Where(rp => rp.ElemId == networkElemVm.ModelItem.ApiElement.Id);
                if (parameterSets.Any())
                {
                    parameterSets.ToList().ForEach(delegate (EcodialResultParameters p)
                    {
                        networkElemVm.UpdateParameters(p, notifyRelations); 
                    });
                }
            });
        }

        /// <summary>
        /// Reset all network element properties (recursive).
        /// </summary>
        public void ResetProperties()
        {
            ApplyToNetworkTree(delegate (ECalcNetworkItemVM networkElemVm)
            {
                networkElemVm.PropertyItems.ForEach(delegate (ECalcPropertyItemVM prop)
                {
                    // The reset runs before the override check, so the message below carries the
                    // reset attachment value rather than the edited one.
                    prop.Reset(true);

                    // Properties with override flag (that source from the network root element) should be forced to reset unconditionally.
                    // This way all applicable changes can be tracked down and reset by sending of the PendingDataOverrideMessage messages.
                    // Note that this should not try to refresh the Project Properties dialog as this method should not affect it in any way.
                    if (prop.Attachment.Relationships?.Any(rel => rel.Type == RelationshipType.OneToMaxOne) == true)
                    {
                        // Find the group that holds the target property
                        EcodialParameterGroup targetGroup = networkElemVm.ModelItem.ParameterGroups.Where(g => g.GroupId == prop.Attachment.GroupId).FirstOrDefault();

                        // Create the network element specific message and the target property will know what to do about it.
                        PendingDataOverrideMessage msg = new PendingDataOverrideMessage(networkElemVm, prop.Attachment, targetGroup);
                        // The value sent is the attachment value after the reset, so related
                        // properties return to this element's reset value.
                        msg.SourceValueIdentifier = prop.Attachment.Value;
                        Messenger.Default.Send(msg);
                    }
                });
            });
        }

        /// <summary>
        /// Refresh the properties of the network and all of its elements.
        /// </summary>
        public void RefreshProperties()
        {
            ApplyToNetworkTree(
                delegate (ECalcNetworkItemVM p)
            {
                p.PropertyItems.ForEach(
                    delegate (ECalcPropertyItemVM prop)
                {
                    // Items the user changed are reset to their stored values; all others only
                    // refresh their status text from the last parameter operation.
                    if (prop.Update)
                    {
                        prop.Reset(false);
                    }
                    else
                    {
                        prop.StatusNotification = prop.Attachment.OperationStatus == ParameterOperationStatus.Success
                            ? string.Empty
                            : EcodialParameterManager.ParameterOperationFailureText(prop.Attachment.OperationStatus);
                    }
                });
            });
        }

        /// <summary>
        /// Apply an action to the network and all of its children.
        /// </summary>
        /// <param name="action"></param>
        public void ApplyToNetworkTree(Action<ECalcNetworkItemVM> action)
        {
            // Pre-order walk: the action runs on this node before its children, and each node
            // refreshes itself only after its whole subtree is done.
            action.Invoke(this);
            if (Nodes?.Count > 0)
            {
                // The node list is copied first so an action that changes Nodes does not break the
                // loop.
                List<ECalcNetworkItemVM> networkItems = Nodes.Cast<ECalcNetworkItemVM>().ToList();
                foreach (ECalcNetworkItemVM networkItem in networkItems)
                {
                    networkItem.ApplyToNetworkTree(action);
                }
            }

            Refresh();
        }

        /// <summary>
        /// Updates the installation method parameter.
        /// </summary>
        /// <param name="targetName">Name of the target parameter.</param>
        /// <returns>Display value of the selected item.</returns>
        public string UpdateInstallationMethodParameter(string targetName)
        {
            string returnValue = null;
            ECalcPropertyItemVM typeItem = this.FindPropertyItem("LiveConductorType", ComponentTypeId.Cable);
            // When the conductor type has no pending edit, the stored value is used. The type item
            // must exist; if it is missing, this line throws.
            string conductorType = typeItem?.NewInternalValue ?? typeItem.Attachment.Value;
            // A conductor type that does not parse as EcodialConductorArrangement leaves every
            // filter unchanged and returns null.
            if (!Enum.TryParse(conductorType, out EcodialConductorArrangement conductorArrangement))
            {
                return null;
            }

            ECalcPropertyItemVM installationCodeItem = this.FindPropertyItem("MC_InstallationCode", ComponentTypeId.Cable);
            string installationCode = installationCodeItem?.NewInternalValue ?? installationCodeItem.Attachment.Value;

            ECalcPropertyItemVM methodItem = this.FindPropertyItem("InstallationMethodNumber", ComponentTypeId.Cable);
            string installationMethodDefValue = string.Empty;
            string referenceMethodDefValue = string.Empty;
            bool overrideInstallationMethod = true;
            // Fills the default installation and reference methods for the code and arrangement,
            // and reports whether the new methods override the current selection.
            EcodialParameterManager.Instance.InstallationCodeDataProvider.GetActiveInstallationMethods(installationCode,
                (int)conductorArrangement, ref installationMethodDefValue, ref referenceMethodDefValue, ref overrideInstallationMethod, true);

            // If there is no method for the selected conductor, return without action
            if (string.IsNullOrEmpty(installationMethodDefValue) || string.IsNullOrEmpty(referenceMethodDefValue))
            {
                return null;
            }

            bool preferDefault = false;

            // Installation code change on UI - when new installation methods lead to override -> preferd installation method = default
            if (installationCodeItem?.NewInternalValue != installationCodeItem.Attachment.Value && !overrideInstallationMethod)
            {
                preferDefault = true;
            }

            // 1. Conductor Type Change 
            // - if (InstallationCode exists for the selected conductor: use it - if no exists us the first available code)
            // - set the actual InstallationMethodNumber and ReferenceMethod using the newly set install code value
            if (typeItem?.NewInternalValue != typeItem.Attachment.Value)
            {
                preferDefault = true;
            }

            if (targetName.Equals("InstallationMethodNumber", StringComparison.Ordinal))
            {
                List<string> installationMethods = null;

                // Check if method restrictions are available
                if (EcodialParameterManager.Instance.GetInstallationCodeMap().GetInstallationMethods(conductorArrangement, out installationMethods))
                {
                    // The method list is narrowed to what the arrangement allows, and the item is
                    // then initialised again so its value and edit state match the new list.
                    methodItem.ValueListFilter = installationMethods;

                    // The default is written only into an empty attachment, so a value already
                    // stored is kept.
                    if (string.IsNullOrEmpty(methodItem.Attachment.Value))
                    {
                        methodItem.Attachment.SetDefaultValue(installationMethodDefValue);
                    }

                    methodItem.InitEdit();
                    methodItem.InitValue();
                    methodItem.InitNewValue();

                    returnValue = CurrentInstallationMethodItemValue(methodItem, installationMethodDefValue, preferDefault);
                }
            }
            else
            {
                // The installation method is worked out first, because the allowed reference
                // methods and related parameters depend on it.
                string newMethod = CurrentInstallationMethodItemValue(methodItem, installationMethodDefValue, preferDefault);

                // 2. Reference Method change (via dialog)
                // - set the actual InstallationMethodNumber
                ECalcPropertyItemVM referenceMethod = this.FindPropertyItem("ReferenceMethod", ComponentTypeId.Cable);
                if (targetName.Equals("ReferenceMethod", StringComparison.Ordinal))
                {
                    // Get allowed reference methods based on the selected installation method
                    List<string> referenceMethods = null;
                    if (EcodialParameterManager.Instance.GetInstallationCodeMap().GetReferenceMethods(conductorArrangement, newMethod, out referenceMethods))
                    {
                        referenceMethod.ValueListFilter = referenceMethods;
                        if (string.IsNullOrEmpty(referenceMethod.Attachment.Value))
                        {
                            referenceMethod.Attachment.SetDefaultValue(referenceMethodDefValue);
                        }

                        referenceMethod.InitEdit();
                        referenceMethod.InitValue();
                        referenceMethod.InitNewValue();

                        returnValue = CurrentInstallationMethodItemValue(referenceMethod, referenceMethodDefValue, preferDefault);
                    }
                }

                // 3. Parameters that use the ReferenceMethod as a trigger are changed
                else
                {
                    // Set the actual reference method that is shown on UI
                    string refMethod = CurrentInstallationMethodItemValue(referenceMethod, referenceMethodDefValue, false);

                    // Get the available reference methods based on the selected installation (newMethod) - parameter is dependant on this
                    ECalcPropertyItemVM relatedParameter = this.FindPropertyItem(targetName, ComponentTypeId.Cable);

                    // Configure the related parameter based on the selected installation method and reference method values
                    EcodialInstallationCodeParam relatedParam = null;
                    if (EcodialParameterManager.Instance.GetInstallationCodeMap().GetRelatedParameter(conductorArrangement, newMethod, refMethod, targetName, out relatedParam))
                    {
                        // A hidden parameter takes the default directly and returns null, since it
                        // has no list to show.
                        if (relatedParameter.Attachment.Hidden)
                        {
                            relatedParameter.Attachment.Value = relatedParam.DefaultValue;
                        }
                        else if (!string.IsNullOrEmpty(relatedParam.MinValue))
                        {
                            // MinValue and MaxValue are read as integers, and each whole step
                            // becomes a choice: min 1 and max 4 give "1","2","3","4". If min is
                            // greater than max the list is empty.
                            int min = Convert.ToInt32(relatedParam.MinValue);
                            int max = Convert.ToInt32(relatedParam.MaxValue);

                            // We do not know how many steps the parameter has - but the max and min values are provided. 
                            // Create the available parameter values on the fly
                            List<string> values = new List<string>();
                            for (int value = min; value <= max; value++)
                            {
                                values.Add(value.ToString());
                            }

                            relatedParameter.ValueListFilter = values;

                            relatedParameter.InitEdit();
                            relatedParameter.InitValue();
                            relatedParameter.InitNewValue();

                            returnValue = CurrentInstallationMethodItemValue(relatedParameter, relatedParam.DefaultValue, false);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Current Installation Method Item value
        /// Update the values for a priority-based variation
        /// </summary>
        /// <param name="item">Property item, possibly wirh value</param>
        /// <param name="defaultValue">Value if the value is invalid</param>
        /// <param name="preferDefault">Item's value is not determinant - defaultValue will be selected</param>
        /// <returns>Value of current value, default of first in list</returns>
        private string CurrentInstallationMethodItemValue(ECalcPropertyItemVM item, string defaultValue, bool preferDefault)
        {
            // Choice order: the current value if it is in the list, then the default if it is in
            // the list, then the first entry. An empty list gives null.
            List<string> values = item.ValueList.Select(x => x.Item1).ToList();

            if (!preferDefault)
            {
                // A pending edit takes priority over the stored attachment value.
                string itemValue = !string.IsNullOrEmpty(item.NewInternalValue) ? item.NewInternalValue : item.Attachment.Value;

                // Item value is in the list - show that!
                if (values.Contains(itemValue))
                {
                    return itemValue;
                }
            }

            // No default for this ref method: select the first from filtered
            if (!values.Contains(defaultValue))
            {
                return values.FirstOrDefault();
            }

            // Use the default value. This can happen, if there is no actual value or 
            // the actual cannot be used with the selected options
            return defaultValue;
        }

        /// <summary>
        /// Update the properties of the network with calculated property values (recursive).
        /// </summary>
        /// <param name="resParam">Calculated parameters of the network - from the engine.</param>
        /// <param name="notifyRelations">if set to <c>true</c> relations are also updated.</param>
        private void UpdateParameters(EcodialResultParameters resParam, bool notifyRelations)
        {
            foreach (EcodialParameterGroupId groupId in ModelItem.ParameterGroupIds)
            {
                List<EcodialComponentType> componentTypes = new List<EcodialComponentType>();
                // Several groups can share a component type, so Distinct keeps any type from being
                // processed twice.
                componentTypes.AddRange(EcodialParameterGroup.ComponentTypesByGroup(groupId));

                // items must be updated component by component
                foreach (EcodialComponentType componentType in componentTypes.Distinct())
                {
                    // Get all properties of the component type
                    Dictionary<string, string> propsOfComponent = resParam.ParametersOfComponent(groupId, componentType.Id);
                    foreach (KeyValuePair<string, string> pair in propsOfComponent)
                    {
                        // Get the changed item by enum value
                        ECalcPropertyItemVM foundPi = this.FindPropertyItem(pair.Key, componentType.Id);

                        // By design: only accept new value if it differes from the actual value. This way the
                        // 'normal' serialized parameter values always override the calculated defaults - while
                        // user changes still active too (network root elements of the parameters)
                        if (foundPi != null && pair.Value != null && !string.Equals(foundPi.Value, pair.Value))
                        {
                            // Check if the value can be applied
                            if (!foundPi.Attachment.IsValueValid(pair.Value))
                            {
                                continue;
                            }

                            // Force update all affected items with one loop (VMs are according to rel's)
                            foundPi.SetNewValue(pair.Value);
                            if (notifyRelations)
                            {
                                // Properties with override flag (that source from the network root element) should always inform back to the related items so for example 
                                // the MC_* properties changed during the network initialization can alter parameters of the connected network elements accordingly.
                                if (foundPi.Attachment.Relationships?.Any(rel => rel.Type == RelationshipType.OneToMaxOne) == true)
                                {
                                    // Find the group that holds the target property
                                    EcodialParameterGroup targetGroup = ModelItem.ParameterGroups.Where(g => g.GroupId == foundPi.Attachment.GroupId).FirstOrDefault();

                                    // Create the network element specific message and the target property will know what to do about it
                                     PendingDataOverrideMessage msg = new PendingDataOverrideMessage(this, foundPi.Attachment, targetGroup);
                                    msg.SourceValueIdentifier = pair.Value;
                                    Messenger.Default.Send(msg);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find the proper property inside the items
        /// </summary>
        /// <param name="propName">Property name</param>
        /// <param name="ctid">Componen type ID</param>
        /// <returns>A unique property if exists</returns>
        private ECalcPropertyItemVM FindPropertyItem(string propName, ComponentTypeId ctid)
        {
            // A match needs the same name and component type id; a parameter without a component
            // type never matches. If there are duplicates, the first one wins.
            ECalcPropertyItemVM found = PropertyItems.Find(
                pi => string.Equals(pi.Attachment.Name, propName)
                && pi.Attachment.ComponentType?.Id == ctid);

            return found;
        }

        /// <summary>
        /// Create the list of child Nodes - if needed
        /// </summary>
        /// <returns>List of nodes or null</returns>
        private List<TreeItemVM> CreateSubNodes()
        {
            // Create sub nodes only if needed
            if (ModelItem.HasSubElements)
            {
                List<TreeItemVM> subNodes = new List<TreeItemVM>();
                foreach (IEcodialNetworkElement subElem in ModelItem.SubElements)
                {
                    ECalcNetworkItemVM item = new ECalcNetworkItemVM(OwnerTree, this, subElem.Name, subElem);
                    subNodes.Add(item);
                }

                // Sorting uses CompareTo, so panels come first, then circuits in natural order of
                // circuit number.
                subNodes.Sort();

                return subNodes;
            }

            // null, not an empty list, tells the constructor to leave Nodes untouched.
            return null;
        }

        /// <summary>
        /// Create the list of the encapsulated parameters
        /// </summary>
        /// <returns>List of property items</returns>
        private List<ECalcPropertyItemVM> CreatePropertyItems()
        {
            List<ECalcPropertyItemVM> pItems = new List<ECalcPropertyItemVM>();

            foreach (EcodialParameterGroup group in ModelItem.ParameterGroups)
            {
                foreach (EcodialParameter ecodialParameter in group.Parameters)
                {
                    ECalcPropertyItemVM item = ECalcPropertyItemVM.Create(ParametricModel, ecodialParameter, (int)group.GroupId);

                    // Check if the value should be overridden by this instance
                    if (ecodialParameter.Relationships?.Any(rel => rel.Type == RelationshipType.OneToMaxOne || rel.Type == RelationshipType.OneToMany) == true)
                    {
                        // There is a relationship defined where this instance is the parent
                        // This is done by the elements that can hold the circuit identification number: at this location
                        // we typically define that for example the MC_CSAPhase etc. properties (if defined at all, and if set) override
                        // their counterparts inside the same group
                        PendingDataOverrideMessage msg = new PendingDataOverrideMessage(this, ecodialParameter, group);
                        msg.SourceValueIdentifier = ecodialParameter.Value;
                        Messenger.Default.Send(msg);
                    }

                    // If the owner of the circuit property is read only, we need to pass this
                    // information forward
                    Element propElement = this.ParametricModel.ParameterHostElement(ecodialParameter);
                    // Only circuit parameters whose host element cannot be edited are marked
                    // read-only; the item is still added and shown.
                    if (this.ParametricModel.IsCircuitParameter(ecodialParameter) && propElement != null && !propElement.Document.PermissionToEditElement(propElement.Id))
                    {
                        item.StatusNotification = EcodialParameterManager.ParameterOperationFailureText(ParameterOperationStatus.OwnerReadOnly);
                    }

                    pItems.Add(item);
                }
            }

            return pItems;
        }
    }
}
