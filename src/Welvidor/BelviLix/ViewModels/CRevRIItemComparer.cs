/*
 * Orders CRevRIItemVM objects by a string property chosen by name, read through reflection on
 * every comparison. Two non-empty values go to NaturalStringOrderComparer, an empty value sorts
 * after a filled one, and two empty values fall back to partType. Any direction other than
 * Ascending flips the sign.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;


namespace Welvidor.BelviLix.ViewModels
{
  public class CRevRIItemComparer : IComparer
  {
    private string m_sortBy;
    private ListSortDirection m_dir;

    public CRevRIItemComparer(string sortBy, ListSortDirection dir)
    {
      m_dir = dir;
      m_sortBy = sortBy;
    }

    public virtual int Compare(object a, object b)
    {
      // Both arguments must be CRevRIItemVM or the casts throw.
      CRevRIItemVM one = (CRevRIItemVM)a;
      CRevRIItemVM two = (CRevRIItemVM)b;
      Type aType = ((Object)one).GetType();
      string sortByField = m_sortBy;
      int compareResult = 0;
      System.Reflection.PropertyInfo current = null;
      // Only a public string property with exactly this name qualifies. Any other name throws
      // InvalidOperationException on each call.
      current = aType.GetProperty(sortByField, typeof(string));
      if (current == null)
      {
        throw new InvalidOperationException(string.Format("Sort by field not found: {0}", sortByField));
      }
      object oneVal = current.GetValue(one);
      object otherVal = current.GetValue(two);
      string string1 = (oneVal != null) ? oneVal.ToString() : null;
      string string2 = (otherVal != null) ? otherVal.ToString() : null;
      if (!string.IsNullOrEmpty(string1) && !string.IsNullOrEmpty(string2))
      {
        compareResult = NaturalStringOrderComparer.CompareNatural(string1, string2);
      }
      else
      {
        if (string.IsNullOrEmpty(string1) && string.IsNullOrEmpty(string2))
        {
          compareResult = string.Compare(one.partType, two.partType);
        }
        else if (string.IsNullOrEmpty(string1))
        {
          compareResult = 1;
        }
        else
        {
          compareResult = -1;
        }
      }
      // Descending turns the result into -1 or 1, so empty values come first.
      if (m_dir != ListSortDirection.Ascending)
      {
        if (compareResult > 0)
        {
          compareResult = -1;
        }
        else if (compareResult < 0)
        {
          compareResult = 1;
        }
      }
      return compareResult;
    }
  }
}
