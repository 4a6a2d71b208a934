/*
 * Base for failure preprocessors that collect failed element ids. failedElements returns the live
 * list, so later additions show through it and clearFailedElements empties it for every holder.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevCommonFailPreprocessor : IFailuresPreprocessor
  {
    protected readonly List<ElementId> m_failedElems = new List<ElementId>();

    public void clearFailedElements()
    {
      m_failedElems.Clear();
    }

    public List<ElementId> failedElements()
    {
      List<ElementId> failedElems;
      failedElems = m_failedElems;
      return failedElems;
    }
  }
}
