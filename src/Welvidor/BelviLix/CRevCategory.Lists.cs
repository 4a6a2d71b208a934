using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>
        /// The model categories of the disciplines in the mask (a category counts when it shares
        /// a discipline bit with it).
        /// </summary>
        public static List<BuiltInCategory> modelCategories(ViewDiscipline vd)
        {
            initDisciplines();
            return sm_modelCategories.Where(entry => (entry.Value & (int)vd) != 0).Select(entry => entry.Key).ToList();
        }

        /// <summary>Every model category BelviLix supports.</summary>
        public static List<BuiltInCategory> modelCategories()
        {
            initDisciplines();
            return sm_modelCategories.Keys.ToList();
        }

        /// <summary>The logical categories (systems, spaces, zones…) of the disciplines in the mask.</summary>
        public static List<BuiltInCategory> logicalCategories(ViewDiscipline vd)
        {
            initDisciplines();
            return sm_logicalCategories.Where(entry => (entry.Value & (int)vd) != 0).Select(entry => entry.Key).ToList();
        }

        /// <summary>The view disciplines BelviLix defines its categories for.</summary>
        public static List<ViewDiscipline> supportedDisciplines()
        {
            return ((ViewDiscipline[])Enum.GetValues(typeof(ViewDiscipline))).Where(isDisciplineValid).ToList();
        }
    }
}
