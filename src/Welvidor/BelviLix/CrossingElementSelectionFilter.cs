/*
 * Selection filter that lets the user pick only elements whose category id is one of four fixed
 * values. It always rejects DirectShape elements and all references.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Element;


namespace Welvidor.BelviLix
{
    public class CrossingElementSelectionFilter : ISelectionFilter
    {
        public virtual bool AllowElement(Element element)
        {
            long eCatId64;
            if (element is DirectShape)
            {
                return false;
            }
            
            eCatId64 = ElementBase.CategoryOf64(element);

            if (eCatId64 == -2008000 || eCatId64 == -2008044 || eCatId64 == -2008130 || eCatId64 == -2008132)
            {
                return true;
            }

            return false;

        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            bool functionReturnValue = false;
            
            return functionReturnValue;
        }
    }
}
