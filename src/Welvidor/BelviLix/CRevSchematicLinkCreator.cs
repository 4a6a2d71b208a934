/*
 * Collects the two ends of a prospective link and says whether the link may be made. addElement
 * sorts an element into one of two slots: schematic objects become the schematic element, and
 * other elements become the model element only when their category is in the model category list;
 * anything else is dropped. linkCreationAllowed then needs a non-zero part class id and both slots
 * holding elements that Revit still reports as valid, while isModelObjectSelected checks the model
 * slot alone. The view and part class id are stored for callers and are not checked here.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    //==============================================================================
    internal partial class CRevSchematicLinkCreator
    {
        //--------------------------------------------------------------------------
        public void addElement( Element elem )
        //--------------------------------------------------------------------------
        {
            List<BuiltInCategory> aCatList = null;


            // Schematic objects are tested first, so an element that is both a schema object and
            // in a model category lands only in the schematic slot.
            if ( CRevSchematicUtils.isSchemaObject( elem ) )
            {
                // A later call overwrites the slot, so the last element added of each kind wins.
                schematicElement = elem;
            }
            else
            {
                aCatList = CRevSchematicUtils.modelCategories;

                // The category value is cast to int and then to BuiltInCategory so it can be
                // matched against the list entries; an element whose category is not listed leaves
                // both slots unchanged.
                if ( aCatList.Contains( (BuiltInCategory) (int) ElementBase.CategoryOf64( elem ) ) )
                {
                    modelElement = elem;
                }
            }
        }


        //--------------------------------------------------------------------------
        public Element modelElement
        //--------------------------------------------------------------------------
        {
            get => m_modelElement;
            set => m_modelElement = value;
        }       // Method

        //--------------------------------------------------------------------------
        public Element schematicElement
        //--------------------------------------------------------------------------
        {
            get => m_schematicElement;
            set => m_schematicElement = value;
        }       // Method

        //--------------------------------------------------------------------------
        public int partTypeId
        //--------------------------------------------------------------------------
        {
            get => m_partTypeId;
            set => m_partTypeId = value;
        }       // Method

        //--------------------------------------------------------------------------
        public View selectedActiveView
        //--------------------------------------------------------------------------
        {
            get => m_activeView;
            set => m_activeView = value;
        }

        //--------------------------------------------------------------------------
        public List<Element>    preSelectedElements
        //--------------------------------------------------------------------------
        {
            get
            {
                List<Element>   aTmp = m_elems;
                return aTmp;
            }
        }


        //--------------------------------------------------------------------------
        public bool    linkCreationAllowed
        //--------------------------------------------------------------------------
        {
            get
            {
                bool aTmp;

                // A part class id of zero blocks the link even when both elements are valid.
                if ( partTypeId == 0 )
                {
                    aTmp = false;
                }
                else if ( ( schematicElement != null ) && schematicElement.IsValidObject )
                {
                    // IsValidObject turns false once Revit deletes the element, so a stored
                    // reference can stay non-null but be unusable; both ends are checked again
                    // each time the property is read.
                    if ( ( modelElement != null ) && modelElement.IsValidObject )
                    {
                        GC.KeepAlive( this );
                        return true;
                    }
                }

                // Reached when either element is missing or no longer valid.
                aTmp = false;

                return aTmp;
            }

        }       // Method


        //--------------------------------------------------------------------------
        public bool   isModelObjectSelected
        //--------------------------------------------------------------------------
        {
            get
            {
                bool    aTmp;

                // True only while the stored model element still exists in Revit; the schematic
                // slot plays no part here.
                if ( ( modelElement != null ) && modelElement.IsValidObject )
                {
                    GC.KeepAlive( this );
                    aTmp = true;
                }
                else
                {
                    aTmp = false;
                }

                return aTmp;
            }
        }       // Method

        // Element to create link from. May or not be valid
        private Element m_modelElement;

        // Element to create link to. May or not be valid
        private Element m_schematicElement;

        // Part class id of elements
        private int m_partTypeId;

        // Active view selected for the link
        private View m_activeView;

        // List of selected elements for setup
        private List<Element> m_elems;
    }   // Class
}           // Namespace
