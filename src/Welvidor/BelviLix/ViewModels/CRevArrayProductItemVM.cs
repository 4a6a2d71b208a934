/*
 * Builds the view model for one product in an array-layout result list, combining the product's
 * display item with one solution item per layout. The constructor wraps the product through
 * CRevProductItemVM.create, attaches the family, fills secondary texts and a data warning, and
 * then calls createSolutionItems. That method rebuilds solutionItems and writes the solutionCount
 * summary. Each CRevArraySolutionItemVM is built from the layout at the same index, so
 * solutionItems keeps the order of the layouts argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Windows.Controls;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Install;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{    
    [System.Reflection.DefaultMember("Item")]
    public class CRevArrayProductItemVM : Welvidor.WPFAPI.ViewModels.VMBase
    {
        
        /// <summary>
        /// Plain public field, not kept through SetPropertyValue like the properties below;
        /// createSolutionItems assigns a new list each time it runs.
        /// </summary>
        public List<CRevArraySolutionItemVM> solutionItems;
        
        public CRevArrayProductItemVM(BelviLix.Interfaces.IRevProductFamily productFamily, BelviLix.Interfaces.IRevProduct product, List<CRevArrayLayout> layouts) {
            BelviLix.CRevAirTerminal lAirTerminal = null;
            BelviLix.Interfaces.IRevPropertyObject lPropObject = null;
            lAirTerminal = null;
            this.productItem = BelviLix.ViewModels.CRevProductItemVM.create(product);
            productItem.Attachment = productFamily;
            warning = string.Empty;
            lPropObject = productFamily as BelviLix.Interfaces.IRevPropertyObject;
            // usercode is read only when the family exposes property data and has that key;
            // otherwise Text2 is left as CRevProductItemVM.create set it.
            if ((lPropObject != null) && lPropObject.dataProperties.hasProperty("usercode")){
                productItem.Text2 = lPropObject.dataProperties.propertyValue("usercode").ToString();
            }
            lAirTerminal = product as CRevAirTerminal;
            if ((lAirTerminal != null)){
                productItem.Text3 = lAirTerminal.descriptionOfType;
                // Missing pressure drop data takes priority, because the sound message is set only
                // when pressure drop data exists, so at most one warning shows. Products that are
                // not CRevAirTerminal keep the empty warning.
                if ((lAirTerminal.hasPressureDropData == false)){
                    warning = BelviLix.CRevString.localStr(64062, "Product does not have the data required to calculate operation point");
                }
                else if ((lAirTerminal.hasSoundGenerationData == false)){
                    warning = BelviLix.CRevString.localStr(64064, "Product does not have sound generation data");
                }
            }
            createSolutionItems(layouts);
        }
        public virtual BelviLix.ViewModels.CRevProductItemVM productItem {
            get {
                BelviLix.ViewModels.CRevProductItemVM lResult = PropertyValue<BelviLix.ViewModels.CRevProductItemVM>("productItem");
                return lResult;
            }
            set {
                this.SetPropertyValue<BelviLix.ViewModels.CRevProductItemVM>("productItem", value);
            }
        }
        public virtual string solutionCount {
            get {
                string lResult = PropertyValue<string>("solutionCount");
                return lResult;
            }
            set {
                this.SetPropertyValue<string>("solutionCount", value);
            }
        }
        public virtual string warning {
            get {
                string lResult = PropertyValue<string>("warning");
                return lResult;
            }
            set {
                this.SetPropertyValue<string>("warning", value);
            }
        }
        private unsafe void createSolutionItems(List<BelviLix.Install.CRevArrayLayout> layouts) {
            StringBuilder lSb = null;
            BelviLix.Install.CRevArrayLayout lLayout = null;
            List<Int32> lPointNumbers = null;
            lLayout = null;
            // An empty layouts list leaves solutionItems empty and solutionCount an empty string;
            // a null list throws at layouts.Count.
            this.solutionItems = new List<CRevArraySolutionItemVM>();
            lSb = new StringBuilder();
            // With five or more layouts the summary uses only the first and last layouts'
            // Module1.bbrr values, e.g. 2 and 8 give "2 - 8", 4 and 4 give "4"; the layouts in
            // between are ignored for the summary but still become items.
            if ((layouts.Count >= 5)){
                if ((global::Module1.bbrr(layouts[0].points) == global::Module1.bbrr(layouts[(layouts.Count - 1)].points))){
                    lSb.Append(Convert.ToString(global::Module1.bbrr(layouts[0].points)));
                }
                else{
                    lSb.Append(Convert.ToString(global::Module1.bbrr(layouts[0].points)));
                    lSb.Append(" - ");
                    lSb.Append(Convert.ToString(global::Module1.bbrr(layouts[(layouts.Count - 1)].points)));
                }
            }
            lPointNumbers = new List<Int32>();
            for (Int32 i = 0; (i < layouts.Count); i++){
                lLayout = layouts[i];
                // With fewer than five layouts each distinct value is listed once in first-seen
                // order, e.g. values 4, 4, 6 give "4, 6"; lPointNumbers tracks what has already
                // been written.
                if (((layouts.Count < 5) && (lPointNumbers.Contains(global::Module1.bbrr(lLayout.points)) == false))){
                    if ((lSb.Length > 0)){
                        lSb.Append(", ");
                    }
                    lSb.Append(Convert.ToString(global::Module1.bbrr(lLayout.points)));
                    lPointNumbers.Add(global::Module1.bbrr(lLayout.points));
                }
                this.solutionItems.Add(new CRevArraySolutionItemVM(lLayout));
            }
            solutionCount = lSb.ToString();
        }
    }
}
