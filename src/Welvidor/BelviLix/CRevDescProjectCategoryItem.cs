/*
 * Category item that either wraps a Revit ElementType, taking its id value and name and marking
 * itself as an element grouping category, or is built from an id and an optional name. It
 * validates against a CRevDescription through CRevDescProjectProductItem.validateTree and keeps a
 * replaceable list of instance elements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevDescProjectCategoryItem : CRevProjectCategoryItem
    {
        private Autodesk.Revit.DB.ElementType m_elem;
        private readonly System.Collections.Generic.List<Autodesk.Revit.DB.Element> m_instances = new System.Collections.Generic.List<Autodesk.Revit.DB.Element>();

        public CRevDescProjectCategoryItem(Autodesk.Revit.DB.ElementType elem)
            : base(ElemId.GetValue(elem.Id), elem.Name)
        {
            // If setup fails, Dispose(true) runs before the exception is rethrown.
            try
            {
                m_elem = elem;
                isElementGroupingCategory = true;
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        public CRevDescProjectCategoryItem(long id,
            string name)
            : base(id, name)
        {
        }

        public CRevDescProjectCategoryItem(long id)
            : base(id)
        {
        }

        public bool isElementGroupingCategory {get; set;} = false;

        public override List<IRevBimItem> validate(object param)
        {
            // Any parameter that is not a CRevDescription, null included, gives null rather than
            // an empty list.
            var desc = param as CRevDescription;
            if (desc != null)
                return CRevDescProjectProductItem.validateTree(this, desc);

            return null;
        }

        public void setInstanceElements(System.Collections.Generic.List<Autodesk.Revit.DB.Element> elems)
        {
            // Replaces the stored instances with the given list's element references, so later
            // changes to that list do not affect this item.
            m_instances.Clear();
            m_instances.AddRange(elems);

            GC.KeepAlive(this);
        }
    }
}
