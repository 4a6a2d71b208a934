/*
 * Switches each newly added tag of one built-in category to a fixed family type. registerUpdater
 * registers the updater and then adds an addition-only trigger for IndependentTag elements of that
 * category. On each run, Execute first lets the base class record the added, deleted and modified
 * ids, then retypes the added tags that match.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  public class CRevTagUpdater : CRevUpdater
  {
    private const BuiltInCategory zoneValveTagCategory = (BuiltInCategory)(-2008056);

    public CRevTagUpdater(UpdaterId updaterId) : base(updaterId)
    {

    }

    public override void registerUpdater()
    {
      // Base registration has to run first, because addTrigger needs the updater already
      // registered.
      base.registerUpdater();
      // The AND filter limits the trigger to IndependentTag instances of this category; other tags
      // and other elements in the category do not fire it.
      using (ElementCategoryFilter tagCatFilter = new ElementCategoryFilter(zoneValveTagCategory))
      using (ElementClassFilter tagClassFiler = new ElementClassFilter(typeof(IndependentTag)))
      using (LogicalAndFilter elementFilter = new LogicalAndFilter(tagCatFilter, tagClassFiler))
      {
        addTrigger(elementFilter, CRevChangeTypeFlag.addChange);
      }
    }

    public override void Execute(UpdaterData data)
    {
      IEnumerator<ElementId> ienumerator = null;
      Element element;
      ElementId elementId = null;

      element = null;
      base.Execute(data);
      m_document = data.GetDocument();
      ienumerator = data.GetAddedElementIds().GetEnumerator();
      try
      {
        while (ienumerator.MoveNext() == true)
        {
          elementId = ienumerator.Current;
          element = m_document.GetElement(elementId);
          // The element's category is compared as a 64-bit value against the same category
          // constant the trigger filter uses.
          if (ElementBase.CategoryOf64(element) == (long)zoneValveTagCategory)
          {
            FamilySymbol symbol = null;
            // The tag keeps its current type if this family symbol is not loaded
            // in the document.
            symbol = ElementIter.FamilySymbol(m_document, "magitag_zonevalve_ucode_size_kv", "magitag_zonevalve_ucode_size_kv");
            if (symbol != null)
              element.ChangeTypeId(symbol.Id);
          }
        }
      }
      finally
      {
        // The enumerator is disposed even if ChangeTypeId throws partway through the added ids.
        IEnumerator<ElementId> tmpEnum0;
        tmpEnum0 = ienumerator;
        tmpEnum0?.Dispose();
      }
      GC.KeepAlive(this);
    }

    public override string GetUpdaterName()
    {
      string updaterName = "BelviLix for Revit tag updater";
      return updaterName;
    }
  }
}
