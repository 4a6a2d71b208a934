/*
 * View model for a range item in a CRevRITreeVM tree. It stores a hasDuplicates flag in the base
 * property store and answers part-type and discipline queries by forwarding them to its parent
 * item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Welvidor.WPFAPI.ViewModels;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Data;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevRIRangeITemVM : CRevRIITemBaseVM
    {
        /********************************************************************************
        * CRevRIRangeVM: Properties                                                     *
        ********************************************************************************/

        #region Properties

        public virtual Boolean hasDuplicates
        {
            // The flag lives in the base class's named property values under the key
            // "hasDuplicates", and both accessors must use that same key.
            get { return (base.PropertyValue<Boolean>("hasDuplicates")); }
            set { base.SetPropertyValue<Boolean>("hasDuplicates", value); }
        }

        // Overrides
        public override List<PartClassification> validPartTypes()
        {
            // The parent must be a CRevRIITemBaseVM, or the cast throws InvalidCastException; a
            // null Parent throws NullReferenceException, and the same holds for validDisciplines.
            return ((CRevRIITemBaseVM)this.Parent).validPartTypes();
        }
        public override List<Int32> validDisciplines()
        {
            return ((CRevRIITemBaseVM)this.Parent).validDisciplines();
        }

        #endregion Properties

        /********************************************************************************
        * Member variables                                                              *
        ********************************************************************************/

        #region Member variables

        private Int32 m_start;
        private Int32 m_end;
        private Int32 m_formatLen;

        #endregion Member variables
    }
}
