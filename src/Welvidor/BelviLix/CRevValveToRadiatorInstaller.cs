/*
 * Product installer created from a document alone, without a product, through the base constructor
 * that leaves the product unset.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using UIOperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Welvidor.BelviLix;

public class CRevValveToRadiatorInstaller : CRevProductInstaller
{
    public CRevValveToRadiatorInstaller(UIDocument uiDoc)
        : base(uiDoc)
    {
    }
}
