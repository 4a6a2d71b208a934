/*
 * Orders system type view models by the natural order of their names, so 'Duct 2' sorts before
 * 'Duct 10'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.Utils
{
    public class SystemTypeNameComparer : IComparer, IComparer<SystemTypeItemVM>
    {
        virtual public int Compare(SystemTypeItemVM a, SystemTypeItemVM b)
        {
            int ret = NaturalStringOrderComparer.CompareNatural(a.Name.Value, b.Name.Value);
            return ret;
        }
        /// <summary>
        /// Non-generic overload for untyped sorts; it casts both arguments, so any other type
        /// throws InvalidCastException.
        /// </summary>
        public int Compare(Object a, Object b)
        {
            SystemTypeItemVM ai = (SystemTypeItemVM)a;
            SystemTypeItemVM bi = (SystemTypeItemVM)b;
            return Compare(ai, bi);
        }
    };
}
