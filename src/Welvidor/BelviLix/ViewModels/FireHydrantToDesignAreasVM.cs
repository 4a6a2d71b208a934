/*
 * Dialog model holding a list of simple items, which the constructor starts empty for the caller
 * to fill.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    public class FireHydrantToDesignAreasVM : WindowVM
    {
        public List<SimpleItemVM> ItemList
        {
            get;
            set;
        }

        public FireHydrantToDesignAreasVM()
        {
            ItemList = new List<SimpleItemVM>();
        }
    }
}
