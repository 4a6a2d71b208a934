using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    partial class CRevProjectCleanUp
    {
        /// <summary>
        /// Deletes the elements in one transaction, raising itemGeneralized for each; an element
        /// that cannot be deleted is recorded in failed with the reason. True when none failed.
        /// </summary>
        private bool deleteElements(List<Element> elements)
        {
            m_failed.Clear();

            using (Transaction tr = new Transaction(m_document, "deleting revisions from project"))
            {
                tr.Start();

                foreach (Element element in elements)
                {
                    try
                    {
                        m_document.Delete(element.Id);
                    }
                    catch (Exception ex)
                    {
                        m_failed[element.Id.GetValue()] = ex.Message;
                    }

                    raise_itemGeneralized(this, m_dmyArgs);
                }

                tr.Commit();
            }

            return m_failed.Count == 0;
        }
    }
}
