/*
 * Product item view model for sprinkler-classified parts, which CRevProductItemVM.create builds.
 * The family constructor copies the up, down and side orientation flags from the active size
 * variant when that variant is a CRevSprinkler.
 */
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    internal class CRevSprinklerProductItemVM : CRevProductItemVM
    {
        public CRevSprinklerProductItemVM(IRevProduct prItem) : base(prItem)
        {

        }

        /// <summary>
        /// The base constructor runs init before the orientation flags are read.
        /// </summary>
        public CRevSprinklerProductItemVM(IRevProductFamily prItem, IRevPropertyObject prObject) : base(prItem, prObject)
        {
            var sprinkler = prItem.sizeData.activeVariant as CRevSprinkler;
            // If the active variant is not a CRevSprinkler, and on the plain-product constructor,
            // the three orientation values are never set.
            if (sprinkler != null)
            {
                SetPropertyValue<bool>("upOrientatioAllowed", sprinkler.upOrientatioAllowed);
                SetPropertyValue<bool>("downOrientatioAllowed", sprinkler.downOrientatioAllowed);
                SetPropertyValue<bool>("sideOrientatioAllowed", sprinkler.sideOrientatioAllowed);
            }
        }

        /// <summary>
        /// All three orientation properties are read-only and are filled only by the family
        /// constructor.
        /// </summary>
        public virtual bool upOrientatioAllowed
        {
            get
            {
                var val = PropertyValue<bool>("upOrientatioAllowed");
                return val;
            }
        }

        public virtual bool downOrientatioAllowed
        {
            get
            {
                var val = PropertyValue<bool>("downOrientatioAllowed");
                return val;
            }
        }

        public virtual bool sideOrientatioAllowed
        {
            get
            {
                var val = PropertyValue<bool>("sideOrientatioAllowed");
                return val;
            }
        }
    }
}
