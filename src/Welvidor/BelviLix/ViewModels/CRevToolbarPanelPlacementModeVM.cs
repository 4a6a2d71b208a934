/*
 * A toolbar panel for placement modes. It copies its allowed-mode flags from installation options
 * when constructed and exposes each one as a property kept by name in the base property store.
 * Most flags mirror one option each. The array and grid enabled flags are set true
 * unconditionally, and the smart collar flag needs both the option and a vertical collar on the
 * offset provider. The free placement button is the inverse of free vertical rotation. These
 * values are derived only in the constructor, so a later write to one property does not update the
 * others.
 */
using Welvidor.BelviLix.Interfaces;
using System.Windows.Controls;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevToolbarPanelPlacementModeVM : CRevToolbarPanelVM
    {
        public CRevToolbarPanelPlacementModeVM(IRevInstallationOptions options, IRevInstallationOffsetOptions offsetOptions)
        {
            // options must not be null, because it is read here first and every flag below depends
            // on it.
            isEndOfDuctAllowed = options.isEndOfDuctAllowed;
            isSideOfDuctAllowed = options.isSideOfDuctAllowed;
            isArrayAllowed = options.isArrayAllowed;
            // Enabled flags are separate from allowed flags and start true whatever the options
            // say. So isArrayEnabled can be true while isArrayAllowed is false.
            isArrayEnabled = true;
            isArrayDefineAreaAllowed = options.isArrayDefineAreaAllowed;
            isArrayDrawAreaAllowed = options.isArrayDrawAreaAllowed;
            isArrayDrawLineAllowed = options.isArrayDrawLineAllowed;
            isArrayPickSpaceAllowed = options.isArrayPickSpaceAllowed;
            isArrayPickDetailLineAllowed = options.isArrayPickDetailLineAllowed;
            isArrayGridInstallationAllowed = options.isArrayGridInstallationAllowed;
            isGridInstallationAllowed = options.isGridInstallationAllowed;
            isGridInstallationEnabled = true;
            isFreeVerticalRotationAllowed = options.isVerticalRotationAllowed;
            // The && short-circuits: when options.isSmartCollarAllowed is false, offsetOptions is
            // never read, so it may be null in that case. Otherwise offsetOptions and its
            // offsetProvider must be non-null.
            isSmartCollarAllowed = options.isSmartCollarAllowed && offsetOptions.offsetProvider.hasVerticalCollar;
            // This must stay after the line that sets isFreeVerticalRotationAllowed, because it
            // reads that property. Example: isVerticalRotationAllowed true gives
            // isFreeVerticalRotationAllowed true and isFreePlacementButtonAllowed false; false
            // gives the reverse.
            isFreePlacementButtonAllowed = !isFreeVerticalRotationAllowed;
        } // EoM Constructor

        public override string OptionTemplateName()
        {
            // The same on every call, and different from the component panel's template name.
            string __ret = "PlacementModePanelTemplate";
            return __ret;
        } // EoM OptionTemplateName

        public virtual bool isEndOfDuctAllowed
        {
            get
            {
                // Each getter and setter pair uses the property's own name as the store key. If
                // the two strings differed, writes would not show up in reads.
                bool __ret = PropertyValue<bool>("isEndOfDuctAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isEndOfDuctAllowed", value);
            }
        } // EoP isEndOfDuctAllowed
        
        public virtual bool isSideOfDuctAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isSideOfDuctAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isSideOfDuctAllowed", value);
            }
        } // EoP isSideOfDuctAllowed

        public virtual bool isArrayAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayAllowed", value);
            }
        } // EoP isArrayAllowed
        
        /// <summary>
        /// Set true by the constructor, and nothing in this class clears it.
        /// </summary>
        public virtual bool isArrayEnabled
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayEnabled");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayEnabled", value);
            }
        } // EoP isArrayEnabled
        
        public virtual bool isArrayDrawAreaAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayDrawAreaAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayDrawAreaAllowed", value);
            }
        } // EoP isArrayDrawAreaAllowed
        
        /// <summary>
        /// Like the other array flags, this is copied straight from the option of the same name and
        /// does not depend on isArrayAllowed.
        /// </summary>
        public virtual bool isArrayDefineAreaAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayDefineAreaAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayDefineAreaAllowed", value);
            }
        } // EoP isArrayDefineAreaAllowed
        
        public virtual bool isArrayDrawLineAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayDrawLineAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayDrawLineAllowed", value);
            }
        } // EoP isArrayDrawLineAllowed
        
        public virtual bool isArrayPickSpaceAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayPickSpaceAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayPickSpaceAllowed", value);
            }
        } // EoP isArrayPickSpaceAllowed
        
        public virtual bool isArrayPickDetailLineAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayPickDetailLineAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayPickDetailLineAllowed", value);
            }
        } // EoP isArrayPickDetailLineAllowed
        
        public virtual bool isArrayGridInstallationAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isArrayGridInstallationAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isArrayGridInstallationAllowed", value);
            }
        } // EoP isArrayGridInstallationAllowed

        public virtual bool isGridInstallationAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isGridInstallationAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isGridInstallationAllowed", value);
            }
        } // EoP isGridInstallationAllowed
        
        public virtual bool isGridInstallationEnabled
        {
            get
            {
                bool __ret = PropertyValue<bool>("isGridInstallationEnabled");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isGridInstallationEnabled", value);
            }
        } // EoP isGridInstallationEnabled
        
        /// <summary>
        /// The only flag filled from an option with a different name,
        /// options.isVerticalRotationAllowed. Changing it later does not update
        /// isFreePlacementButtonAllowed.
        /// </summary>
        public virtual bool isFreeVerticalRotationAllowed 
        {
            get
            {
                bool __ret = PropertyValue<bool>("isFreeVerticalRotationAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isFreeVerticalRotationAllowed", value);
            }
        } // EoP isFreeVerticalRotationAllowed

        /// <summary>
        /// After construction this holds the combined result, not the raw option. A true value
        /// means hasVerticalCollar was also true when the panel was built.
        /// </summary>
        public virtual bool isSmartCollarAllowed
        {
            get
            {
                bool __ret = PropertyValue<bool>("isSmartCollarAllowed");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isSmartCollarAllowed", value);
            }
        } // EoP isSmartCollarAllowed

    } // EoC CRevToolbarPanelPlacementModeVM

}
