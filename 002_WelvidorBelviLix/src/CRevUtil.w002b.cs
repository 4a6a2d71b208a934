using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// The Revit category of an engine category: the one that getRfaCategoryId maps to it.
        /// </summary>
        public static BuiltInCategory getBuiltInCategory(global::CQpd.rfaCategoryId category)
        {
            if (category == default(global::CQpd.rfaCategoryId))
                return BuiltInCategory.INVALID;
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (bic != BuiltInCategory.INVALID && getRfaCategoryId(bic) == category)
                    return bic;
            }
            return BuiltInCategory.INVALID;
        }

        /// <summary>
        /// The engine's name of a part class, or its number when the engine does not name it.
        /// </summary>
        public static string getPartClassName(int partClass)
        {
            return Enum.IsDefined(typeof(global::CQpd.partClassId), partClass)
                ? ((global::CQpd.partClassId)partClass).ToString()
                : partClass.ToString();
        }
    }
}
