/*
 * Sorts circuit view-model items for non-generic sorting: when neither item is a project circuit,
 * by sheet number first, and otherwise or on a tie by Text1, both compared naturally.
 */
using System.Collections;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  public class CRevCircuitItemComparer : IComparer
  {
    public virtual int Compare(object a, object b)
    {
      // Arguments that are not circuit item view models make these casts throw.
      var firstItem = (CRevCircuitItemVM)a;
      var secondItem = (CRevCircuitItemVM)b;

      // If either item is a project circuit, sheet numbers are ignored and Text1 alone decides.
      if(!firstItem.circuitData.isProjectCircuit && !secondItem.circuitData.isProjectCircuit)
      {
        var result = NaturalStringOrderComparer.CompareNatural(firstItem.sheetNumber, secondItem.sheetNumber);
        if(result != 0)
          return result;
      }
      return NaturalStringOrderComparer.CompareNatural(firstItem.Text1, secondItem.Text1);
    }
  }
}
