/*
 * Holds the state of one row in a link repair list, where the row pairs a schematic element with a
 * model element inherited from the base row. The constructor records the starting link status.
 * updateLinkState then maps each status onto the isLinked, hasValidState, canRemoveLink and
 * canRemoveObject flags, which are kept in the base class's named property store. originalElem and
 * linkedElem read the same element pair in opposite roles, chosen by origElemIsSchema.
 * linkStateHasChanged compares the current status with the one given at construction.
 */
using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using static Welvidor.BelviLix.CRevSchematicUtils;

namespace Welvidor.BelviLix.ViewModels
{
    internal class CRevRepairLinkRowDataVM : CRevLinkedRowDataVM
    {
        SchematicLinkValidity m_linkStatus;
        /// <summary>
        /// The linkState setter writes this before it replaces m_linkStatus: it keeps the status
        /// left when a link became valid, or the broken status left when it became unlinked.
        /// </summary>
        SchematicLinkValidity m_previousUnLinkedStatus;
        /// <summary>
        /// Status given at construction, never reassigned in this class, so linkStateHasChanged
        /// always measures against it.
        /// </summary>
        SchematicLinkValidity m_origLinkStatus;
        bool m_originalElemIsSchema;

        public CRevRepairLinkRowDataVM(Action<CRevLinkedRowDataVM> aPartTypeChanged, bool isSchema, bool isEditable, SchematicLinkValidity linkStatus)
                                      : base(aPartTypeChanged)
        {
            // IsEditable must be set before updateLinkState, which reads it to decide the remove
            // permissions; otherwise they would come from whatever value IsEditable held before.
            this.IsEditable = isEditable;
            this.updateLinkState(linkStatus);
            // This replaces what the linkState setter recorded during updateLinkState, so the
            // remembered previous status starts equal to the initial one.
            m_previousUnLinkedStatus = linkStatus;
            m_origLinkStatus = linkStatus;
            m_originalElemIsSchema = isSchema;
        }

        public virtual bool canRemoveLink
        {
            get
            {
                var propertyValue = PropertyValue<bool>("canRemoveLink");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("canRemoveLink", value);
            }
        }

        public virtual bool canRemoveObject
        {
            get
            {
                var propertyValue = PropertyValue<bool>("canRemoveObject");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("canRemoveObject", value);
            }
        }

        public virtual bool hasValidState
        {
            get
            {
                var propertyValue = PropertyValue<bool>("hasValidState");
                return propertyValue;
            }

            set
            {
                SetPropertyValue("hasValidState", value);
            }
        }

        public SchematicLinkValidity linkState
        {
            get
            {
                return this.m_linkStatus;
            }
            set
            {
                // Entering lvValid remembers the status being left, e.g. lvLinkBroken to lvValid
                // keeps lvLinkBroken. Entering lvNotLinked records the old status only if it was a
                // broken one; coming from lvValid, the earlier remembered value stays.
                if (value == SchematicLinkValidity.lvValid)
                    m_previousUnLinkedStatus = m_linkStatus;
                if (value == SchematicLinkValidity.lvNotLinked)
                    if (m_linkStatus == SchematicLinkValidity.lvLinkBroken || m_linkStatus == SchematicLinkValidity.lvLinkBrokenNoElement)
                        m_previousUnLinkedStatus = m_linkStatus;

                this.m_linkStatus = value;
            }
        }

        public bool origElemIsSchema
        {
            get
            {
                return this.m_originalElemIsSchema;
            }
        }

        public bool linkStateHasChanged
        {
            get
            {
                return this.m_origLinkStatus != this.m_linkStatus;
            }
        }

        public Element originalElem
        {
            get
            {
                // The schematic element is the original when origElemIsSchema is true, and
                // linkedElem makes the opposite choice. An element that is null or no longer
                // IsValidObject gives null.
                if (origElemIsSchema == true)
                {
                    if (schematicElement != null && schematicElement.IsValidObject == true)
                    {
                        GC.KeepAlive(this);
                        return schematicElement;
                    }
                }
                else
                {
                    if (modelElement != null && modelElement.IsValidObject == true)
                    {
                        GC.KeepAlive(this);
                        return modelElement;
                    }
                }

                GC.KeepAlive(this);
                return null;
            }
        }

        public Int64 origElemId
        {
            get
            {
                Element elem = null;
                elem = this.originalElem;

                // Returns 0 when there is no usable original element; otherwise returns the Int64
                // that ElemId.GetValue yields for its Id.
                if (elem != null && elem.IsValidObject == true)
                {
                    var returnVal = ElemId.GetValue(elem.Id);

                    GC.KeepAlive(this);
                    return returnVal;
                }

                GC.KeepAlive(this);
                return 0;
            }
        }

        public Element linkedElem
        {
            get
            {
                if (origElemIsSchema == true)
                {
                    if (modelElement != null && modelElement.IsValidObject == true)
                    {
                        GC.KeepAlive(this);
                        return modelElement;
                    }
                }
                else
                {
                    if (schematicElement != null && schematicElement.IsValidObject == true)
                    {
                        GC.KeepAlive(this);
                        return schematicElement;
                    }
                }

                GC.KeepAlive(this);
                return null;
            }
        }

        /// <summary>
        /// isLinked is true only for lvValid, and hasValidState only for lvNotLinked or lvValid. In
        /// an editable row, lvValid allows removing only the link, lvNotLinked only the object,
        /// both broken states allow both, and any other status allows neither. Example: an editable
        /// row given lvLinkBrokenNoElement ends with isLinked false, hasValidState false,
        /// canRemoveObject true and canRemoveLink true.
        /// </summary>
        public void updateLinkState(SchematicLinkValidity newState)
        {
            // Goes through the linkState setter, so the previous-status bookkeeping runs before
            // the flags are derived.
            this.linkState = newState;
            if (this.linkState == SchematicLinkValidity.lvValid)
                this.isLinked = true;
            else
                this.isLinked = false;

            if (this.linkState == SchematicLinkValidity.lvNotLinked || this.linkState == SchematicLinkValidity.lvValid)
                this.hasValidState = true;
            else
                this.hasValidState = false;

            if (this.IsEditable == true)
            {
                if (this.linkState == SchematicLinkValidity.lvValid)
                {
                    this.canRemoveObject = false;
                    this.canRemoveLink = true;
                }
                else if (this.linkState == SchematicLinkValidity.lvNotLinked)
                {
                    this.canRemoveObject = true;
                    this.canRemoveLink = false;
                }
                else if (this.linkState == SchematicLinkValidity.lvLinkBroken || this.linkState == SchematicLinkValidity.lvLinkBrokenNoElement)
                {
                    this.canRemoveObject = true;
                    this.canRemoveLink = true;
                }
                else
                {
                    this.canRemoveObject = false;
                    this.canRemoveLink = false;
                }
            }
            else
            {
                // Non-editable rows never allow removal, whatever the status.
                this.canRemoveObject = false;
                this.canRemoveLink = false;
            }
        }
    }
}
