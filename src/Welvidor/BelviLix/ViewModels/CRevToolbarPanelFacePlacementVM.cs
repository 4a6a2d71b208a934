/*
 * View model for a toolbar panel of face placement options, whose two flags are copied from the
 * installation options when it is created.
 */
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Placement options for elements on den Top of walls and ceillings.
    /// </summary>
    public class CRevToolbarPanelFacePlacementVM : CRevToolbarPanelVM
    {
        /// <summary>
        /// Values are copied once; later changes to options are not picked up here.
        /// </summary>
        public CRevToolbarPanelFacePlacementVM(IRevInstallationOptions options)
        {
            isVerticalFaceAllowed = options.isVerticalFaceAllowed;
            isFaceAllowed = options.isFaceAllowed;
        }

        /// <summary>
        /// Name of the template used to render this panel.
        /// </summary>
        public override string OptionTemplateName()
        {
            return "FacePlacementPanelTemplate";
        }

        // Viewmodel properties
        public virtual bool isVerticalFaceAllowed { get { return PropertyValue<bool>("isVerticalFaceAllowed"); } set { SetPropertyValue("isVerticalFaceAllowed", value); } }
        /// <summary>
        /// Both flags are kept in the base class's keyed property values, with the property's own
        /// name as the key.
        /// </summary>
        public virtual bool isFaceAllowed { get { return PropertyValue<bool>("isFaceAllowed"); } set { SetPropertyValue("isFaceAllowed", value); } }
    }
}
