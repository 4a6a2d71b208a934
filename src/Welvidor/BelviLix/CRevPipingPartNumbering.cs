/*
 * Holds the raw set of piping elements to be numbered. The list constructor keeps the caller's
 * list itself, so later changes on either side are shared. The provider constructor copies the
 * provider's elements into a new list that this object owns.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    public class CRevPipingPartNumbering
    {
        #region members

        protected List<Element> m_rawElementSet;

        #endregion

        #region constructors

        public CRevPipingPartNumbering(List<Element> elementSet)
        {
            m_rawElementSet = elementSet;
        }

        public CRevPipingPartNumbering(Welvidor.RevitAPI.Element.IElementProvider elementSet)
        {
            m_rawElementSet = new List<Element>();
            m_rawElementSet.AddRange(elementSet.Elements);
        }

        #endregion
    }
}
