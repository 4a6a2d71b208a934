/*
 * Part of the schematic installation manager. It holds the UIApplication and a symbol category,
 * which the constructor sets to detail components. A static filterText, shared by every instance,
 * drives commandItemFiltering, and expanderItemFiltering hides expanders with no items. A short
 * loadSymbolToProject overload hides the error text. instancesPerFamily groups placed instances by
 * their family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
#region Autodesk namespaces

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;

#endregion
using System.Drawing;
using System.Windows.Forms;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Interfaces;
using mrvNetwork;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicInstallation
    {
        UIApplication m_uiApp;
        public static string filterText = string.Empty;

        unsafe CMrvProject* m_MrvPrj;
        BuiltInCategory m_symbolCategory;

        public CRevSchematicInstallation(UIApplication uiApp)
        {
            m_uiApp = uiApp;
            m_symbolCategory = BuiltInCategory.OST_DetailComponents;
        }

        /// <summary>
        /// Passes true and an empty errorMessage to the five-argument overload and discards the
        /// message, so the caller sees only the bool.
        /// </summary>
        public bool loadSymbolToProject(UIDocument uiDoc, string symbolRfaName, ref FamilySymbol symbol)
        {
            bool retVal;
            string errorMessage = null;
            errorMessage = string.Empty;
            retVal = loadSymbolToProject(uiDoc, symbolRfaName, ref symbol, true, ref errorMessage);
            return retVal;
        }

        /// <summary>
        /// An empty filterText lets every item through; otherwise the result is what
        /// FilteringTexts.Contains reports. obj must be a CRevCommandItemVM or the cast throws
        /// InvalidCastException.
        /// </summary>
        public bool commandItemFiltering(object obj)
        {
            bool retVal;
            CRevCommandItemVM item = null;
            item = (CRevCommandItemVM)obj;
            if (!string.IsNullOrEmpty(filterText))
            {
                retVal = item.FilteringTexts.Contains(filterText);
                GC.KeepAlive(this);
                return retVal;
            }
            GC.KeepAlive(this);
            return true;
        }

        
        /// <summary>
        /// Keeps an expander only when its Items holds at least one entry.
        /// </summary>
        public bool expanderItemFiltering(object obj)
        {
            bool retVal;
            CRevCommandItemExpanderVM expItem = null;
            expItem = (CRevCommandItemExpanderVM)obj;
            retVal = (expItem.Items.Count > 0);
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Static, so one string-keyed image cache is shared by all instances for the life of the
        /// process.
        /// </summary>
        static Dictionary<string, Image> sm_ImageCache = new Dictionary<string, Image>();

        /// <summary>
        /// Groups by family id, not by symbol. Given ids a1 and a2 from family A under two
        /// different types and b1 from family B, the result is {A: [a1, a2], B: [b1]}, in input
        /// order. Ids that do not resolve to a FamilyInstance are skipped, and an empty list gives
        /// an empty dictionary.
        /// </summary>
        private Dictionary<ElementId, List<FamilyInstance>> instancesPerFamily(Document doc, List<ElementId> instances)
        {
            FamilyInstance elem;
            Dictionary<ElementId, List<FamilyInstance>> retVal = null;
            ElementId elemId;
            List<FamilyInstance> lst;
            List<FamilyInstance> lst2;

            ElementId currInstnce = null;

            elem = null;
            elemId = null;
            lst2 = null;
            lst = null;

            retVal = new Dictionary<ElementId, List<FamilyInstance>>();
            foreach (ElementId Id in instances)
            {
                currInstnce = Id;
                elem = doc.GetElement(currInstnce) as FamilyInstance;
                if (elem != null)
                {
                    elemId = elem.Symbol.Family.Id;
                    if (retVal.ContainsKey(elemId))
                    {
                        lst = null;
                        if (retVal.TryGetValue(elemId, out lst) && lst != null)
                        {
                            lst.Add(elem);
                        }
                    }
                    else
                    {
                        lst2 = new List<FamilyInstance>();
                        lst2.Add(elem);
                        retVal.Add(elemId, lst2);
                    }
                }
            }
            GC.KeepAlive(this);
            return retVal;
        }
    }
}
