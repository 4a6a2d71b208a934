/*
 * Keeps track of which Revit categories and which data content a virtual project should read,
 * together with a pointer to a native project that is freed on dispose. Changes to categories or
 * content IDs ask for a read state through setState, and setState only lets the state move upward
 * unless it is currently Ready or Ready is being set. The categories are kept as dictionary keys
 * whose values are always 1, so repeated adds are ignored.
 */
namespace Welvidor.BelviLix
{
    /**
     * Implementation of the building services data specific handling in Revit.
     */
    public partial class CRevVirtualProjectHandling : global::System.IDisposable
    {

        private bool m_virtualDbNeededOutOfCommandScope;
        private global::Autodesk.Revit.DB.Document m_doc;
        private int m_lastDuctFanId;
        /// <summary>
        /// Used as a set: the value stored is always 1 and only the keys matter.
        /// </summary>
        private System.Collections.Generic.Dictionary<global::Autodesk.Revit.DB.BuiltInCategory, int> m_categories;
        private System.Collections.Generic.List<VirtualDataContentId> m_virtualDataContentIds;
        private System.Collections.Generic.List<global::Autodesk.Revit.DB.Element> m_elementTypes;
        private VirtualProjectStates m_state;
        /// <summary>
        /// Native project pointer. releaseResources frees it through Module1 and sets it to null.
        /// </summary>
        private unsafe global::CMrvProject* m_virtualPrj;

        private unsafe void releaseResources()
        {
            if (m_virtualPrj != null)
            {
                global::CMrvProject* nativeProject = m_virtualPrj;
                global::Module1.azzy(nativeProject, 1u);
                // Setting the pointer to null makes a second dispose call skip the native release.
                m_virtualPrj = null;
            }
        }

        public System.Collections.Generic.List<global::Autodesk.Revit.DB.BuiltInCategory> categories
        {
            set
            {
                //
                // This function resets the categories in the sense that the categories
                // that were exchanged in the past 'loadFromRevit' function calls are
                // no longer taken into account.
                //
                m_categories.Clear();
                // Replacing the whole list always asks for ReadAll, even when the new list is
                // empty.
                addToCategories(value);
                setState(VirtualProjectStates.ReadAll);
            }

        }

        /*
        * Function name: addCategory
        * Purpose of function:
        * Adds a new category to be used within network model
        */
        public void addCategory(
                                global::Autodesk.Revit.DB.BuiltInCategory category,
                                bool resetCategory)
        {

            //
            // This function adds a category to the list of categories for which a virtual project should be created.
            //
            if (resetCategory && m_categories.ContainsKey(category))
            {
                // Removing first lets the overload below add the category again and request a
                // state again, instead of returning early because the key is present.
                m_categories.Remove(category);
            }
            addCategory(category);
        }

        public void addCategory(global::Autodesk.Revit.DB.BuiltInCategory category)
        {
            if (!m_categories.ContainsKey(category))
            {
                // The first category in an empty set asks for ReadAll and every later new category
                // asks for ReadCategories. A category already present changes nothing.
                m_categories.Add(category, 1);

                if (m_categories.Count == 1)
                    setState(VirtualProjectStates.ReadAll);
                else
                    setState(VirtualProjectStates.ReadCategories);
            }
        }

        public System.Collections.Generic.List<VirtualDataContentId> virtualDataContentIds
        {
            set
            {
                //
                // Function resets the virtual data content IDs in the sense that the content IDs that were added in the
                // past 'addContentId' function calls are
                // no longer taken into account.
                //
                m_virtualDataContentIds.Clear();
                // The list is copied in as it is, so duplicate content IDs stay in it.
                m_virtualDataContentIds.AddRange(value);
                setState(VirtualProjectStates.ReadAll);
            }
        }

        public void addContentId(VirtualDataContentId contentId)
        {
            // Unlike the setter, adding one ID does not change the state.
            m_virtualDataContentIds.Add(contentId);
            global::System.GC.KeepAlive(this);
        }

        public void addFamily(global::Autodesk.Revit.DB.Family family)
        {
            // Forwards to the three-argument overload with null and false.
            addFamily(family, null, false);
        }

        public void setSupportAllCategories()
        {
            // The state is chosen from the category count before the model categories below are
            // merged in.
            if (m_categories.Count == 0)
                setState(VirtualProjectStates.ReadAll);
            else
                setState(VirtualProjectStates.ReadCategories);

            // Categories already present are skipped, so repeated calls do not add duplicates.
            addToCategories(CRevCategory.modelCategories(global::Autodesk.Revit.DB.ViewDiscipline.Electrical));
            addToCategories(CRevCategory.modelCategories(global::Autodesk.Revit.DB.ViewDiscipline.Mechanical));
            addToCategories(CRevCategory.modelCategories(global::Autodesk.Revit.DB.ViewDiscipline.Plumbing));
            global::System.GC.KeepAlive(this);
        }

        private VirtualDataContentId getVirtualDataContentId(global::CMrvProject.designDataTableId a_designTableId)
        {
            VirtualDataContentId virtualDataContentId = new VirtualDataContentId();

            switch (a_designTableId)
            {
                // Only these table IDs map to content. Every other ID, such as
                // sewerSizingDesignDataTable, maps to NoDataNeeded.
                case global::CMrvProject.designDataTableId.ductSizingDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.VentSizingMethod;
                    break;
                case global::CMrvProject.designDataTableId.pipeSizingDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.PipeSizingMethod;
                    break;
                case global::CMrvProject.designDataTableId.ductBalancingDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.VentBalancingMethod;
                    break;
                case global::CMrvProject.designDataTableId.pipeBalancingDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.PipeBalancingMethod;
                    break;
                case global::CMrvProject.designDataTableId.pipeGasTypeDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.GasType;
                    break;
                case global::CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.FluidType;
                    break;
                case global::CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable:
                    virtualDataContentId = VirtualDataContentId.GasDiversity;
                    break;
                case global::CMrvProject.designDataTableId.objectStateTable:
                    virtualDataContentId = VirtualDataContentId.ObjectStatus;
                    break;

                default:
                    virtualDataContentId = VirtualDataContentId.NoDataNeeded;
                    break;
            }

            return virtualDataContentId;
        }

        private bool virtualDataContentNeeded(global::CMrvProject.designDataTableId a_designTableId)
        {
            bool returnValue = virtualDataContentNeeded(getVirtualDataContentId(a_designTableId));

            return returnValue;
        }

        private bool virtualDataContentNeeded(VirtualDataContentId contentId)
        {
            // NoDataNeeded never counts as needed, even if it has been added to the list.
            bool returnValue = ((contentId != VirtualDataContentId.NoDataNeeded) &&
                                m_virtualDataContentIds.Contains(contentId));
            global::System.GC.KeepAlive(this);
            return returnValue;
        }

        public bool virtualDbNeededOutOfCommandScope
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return m_virtualDbNeededOutOfCommandScope; }
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set { m_virtualDbNeededOutOfCommandScope = value; }
        }

        #region "Private Functions"


        /// <summary>
        /// From Ready the state takes any new value, and Ready can always be set. Otherwise the
        /// state changes only if the new value is greater in the enum's order. So if the current
        /// state is above the requested one, the request is ignored.
        /// </summary>
        private void setState(VirtualProjectStates state)
        {
            if (m_state == VirtualProjectStates.Ready)
            {
                m_state = state;
            }
            else if (state == VirtualProjectStates.Ready)
            {
                m_state = state;
            }
            else if (m_state < state)
            {
                m_state = state;
            }
        }

        /// <summary>
        /// Adds each category that is not yet a key. Unlike addCategory, it never calls setState.
        /// </summary>
        private void addToCategories(
                                     System.Collections.Generic.List<global::Autodesk.Revit.DB.BuiltInCategory> categories)
        {
            foreach (global::Autodesk.Revit.DB.BuiltInCategory category in categories)
            {
                if (!m_categories.ContainsKey(category))
                    m_categories.Add(category, 1);
            }
            global::System.GC.KeepAlive(this);
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.releaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }

    }

}
