/*
 * Orders system item view models: if either item has a nonzero Role, the larger Role sorts first.
 * Only when both Roles are zero are the names compared in natural order. The untyped overload
 * casts both arguments with as and forwards them to the typed one.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;
using System.Collections;
using System;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    class CRevSystemItemComparer : IComparer<CRevSystemItemVM>, IComparer
    {
        public virtual int Compare(CRevSystemItemVM a, CRevSystemItemVM b)
        {
            if (a.Role != 0 || b.Role != 0)
            {
                // Example: a.Role 2 and b.Role 0 give -2, so a sorts before b.
                int result = b.Role - a.Role;
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                int result = NaturalStringOrderComparer.CompareNatural(a.Name, b.Name);
                GC.KeepAlive(this);
                return result;
            }
        }

        public virtual int Compare(object a, object b)
        {
            CRevSystemItemVM x = null;
            CRevSystemItemVM y = null;

            x = a as CRevSystemItemVM;
            y = b as CRevSystemItemVM;
            int result = Compare(x, y);
            return result;
        }
    }
}
