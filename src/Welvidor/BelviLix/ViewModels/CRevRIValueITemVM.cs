/*
 * View model for a tree item tied to one Revit Element that holds the element's numbered string
 * parameter values. Refresh rereads parameters 1 through valueAmount from the element into
 * m_riValues and uses an empty string wherever a value cannot be read. The constructor runs
 * Refresh once, after it stores the element. Part types come from the element's type parameters
 * and category, and disciplines come from its end connectors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.ViewModels;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevRIValueITemVM : CRevRIITemBaseVM
    {
        /********************************************************************************
        * Member variables                                                              *
        ********************************************************************************/

        #region Member variables

        private readonly List<String> m_riValues;
        private Element m_elem;

        #endregion Member variables


        /********************************************************************************
        * CRevRIValueVM: Properties                                                     *
        ********************************************************************************/

        #region Properties

        public Int64 modelReference { get => this.m_elem?.IsValidObject ?? false ? this.m_elem.Id.GetValue() : 0; }

        /// <summary>
        /// Sets how many numbered parameters Refresh and riValuesStr visit; a value of 0 or less
        /// gives empty lists.
        /// </summary>
        public Int32 valueAmount { get; set; }

        public List<String> riValuesStr
        {
            get
            {
                List<String> riStrValues = new List<String>();
                // Indices are 1-based, matching the numbering Refresh uses.
                for (Int32 i = 1; i <= this.valueAmount; i++)
                    riStrValues.Add(this.riValueStr(i));

                return riStrValues;
            }
        }

        // Overrides
        public override void Refresh()
        {
            m_riValues.Clear();
            for (Int32 idx = 1; idx <= valueAmount; ++idx)
            {
                CSharedParamId riParamId = CRevElement.riParamIdByNumber(idx);
                String value = null;

                // A missing or unreadable value still adds an entry, so m_riValues keeps one slot
                // per index. For example, with valueAmount 3 and only parameter 2 set, it holds
                // "", that value, "".
                if (CElementParameters.tryGetValue< String >(m_elem, riParamId, ref value))
                    m_riValues.Add(value);
                else
                    m_riValues.Add(String.Empty);
            }
        }
        public override List<PartClassification> validPartTypes()
        {
            CElementParameters typeParams = null;
            List<PartClassification> partTypes = new List<PartClassification>();

            Int32 nTypeId = 0;
            typeParams = CElementParameters.typeParameters(m_elem);
            // nTypeId falls back to 0 when the element has no type parameters or its type lacks
            // PARAM_EXTERNAL_PART_ID.
            if (typeParams != null && !typeParams.tryGetValue(CMagiParamIds.PARAM_EXTERNAL_PART_ID, ref nTypeId))
                nTypeId = 0;

            // The result always holds exactly one classification, built from that id and the
            // element's category.
            partTypes.Add(new PartClassification(nTypeId, (BuiltInCategory)CRevElement.CategoryOf64(m_elem)));

            return partTypes;
        }
        public override List<Int32> validDisciplines()
        {
            List<Int32> disciplines = null; ;

            CRevDetailedElement elemInfo = CRevElementFactory.instance.createDetailedElement(m_elem);
            disciplines = elemInfo.endConnectors.disciplines;

            // Removes repeated disciplines while keeping first-seen order, so 1, 1, 2 becomes 1,
            // 2. It returns a new list rather than the connector list itself.
            disciplines = new List<Int32>(disciplines.Distinct<Int32>());

            return disciplines;
        }
        #endregion Properties

        /********************************************************************************
        * Construction / Destruction                                                    *
        ********************************************************************************/

        #region Construction / Destruction
        protected CRevRIValueITemVM(CRevRITreeVM owner, TreeItemVM parent, Element elem)
            : base(owner, parent, null, RITreeItemRole.RI)
        {
            // member vars
            this.m_riValues = new List<String>();

            // check status
            if (elem == null)
                throw new ArgumentNullException("elem");

            // Init
            this.m_elem = elem;
            this.Model = elem;
            // Runs after m_elem is set, because Refresh reads it; how many values load depends on
            // valueAmount at this point.
            this.Refresh();
        }

        #endregion Construction / Destruction
    }
}
