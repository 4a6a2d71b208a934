using System;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Controls;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Top, center and bottom offsets of a curve with a tolerance, shown relative to the level or,
    /// when absolute height levels are allowed and on, as absolute heights (level elevation added).
    /// </summary>
    public class CRevAlignmentVM : VMBase
    {
        public CRevAlignmentVM()
        {
            TopOffset = new CRevInputInputFieldWithOffsetVM<int>(string.Empty, 0) { IsEnabled = true };
            CenterOffset = new CRevInputInputFieldWithOffsetVM<int>(string.Empty, 0) { IsEnabled = true };
            BottomOffset = new CRevInputInputFieldWithOffsetVM<int>(string.Empty, 0) { IsEnabled = true };
            OffsetTolerance = new InputFieldVM<int>(string.Empty, 0) { IsEnabled = true };
            ShowRefreshButton = true;
        }

        public CRevInputInputFieldWithOffsetVM<int> TopOffset { get; private set; }

        public CRevInputInputFieldWithOffsetVM<int> CenterOffset { get; private set; }

        public CRevInputInputFieldWithOffsetVM<int> BottomOffset { get; private set; }

        public InputFieldVM<int> OffsetTolerance { get; private set; }

        /// <summary>Elevation of the reference level.</summary>
        [RestorableProperty]
        public virtual double Elevation { get { return PropertyValue<double>("Elevation"); } set { SetPropertyValue("Elevation", value); } }

        public virtual bool IsAbsoluteHeightLevelsAllowed { get { return PropertyValue<bool>("IsAbsoluteHeightLevelsAllowed"); } set { SetPropertyValue("IsAbsoluteHeightLevelsAllowed", value); } }

        [RestorableProperty]
        public virtual bool UseAbsoluteHeightLevels { get { return PropertyValue<bool>("UseAbsoluteHeightLevels"); } set { SetPropertyValue("UseAbsoluteHeightLevels", value); UpdateOffsetFields(); } }

        [RestorableProperty]
        public virtual bool UseOnlyTolerance { get { return PropertyValue<bool>("UseOnlyTolerance"); } set { SetPropertyValue("UseOnlyTolerance", value); } }

        public virtual bool ShowRefreshButton { get { return PropertyValue<bool>("ShowRefreshButton"); } set { SetPropertyValue("ShowRefreshButton", value); } }

        public bool AllFieldsValid
        {
            get { return TopOffset.IsValueValid && CenterOffset.IsValueValid && BottomOffset.IsValueValid && OffsetTolerance.IsValueValid; }
        }

        /// <summary>
        /// Sets the center offset to a value given in the same measure the callers read back
        /// through CenterOffset.ValueRelativeToOffset (Absolute is the only target).
        /// </summary>
        public void SetEdgeAlignment(int value, AlignmentTarget target)
        {
            CenterOffset.ValueRelativeToOffset = value;
        }

        /// <summary>
        /// Keeps each field's level-relative value and shows it with or without the level elevation.
        /// </summary>
        public void UpdateOffsetFields()
        {
            if (TopOffset == null)
                return;
            int offset = IsAbsoluteHeightLevelsAllowed && UseAbsoluteHeightLevels ? Convert.ToInt32(Elevation) : 0;
            foreach (var field in new[] { TopOffset, CenterOffset, BottomOffset })
            {
                int relative = field.ValueRelativeToOffset;
                field.Offset = offset;
                field.ValueRelativeToOffset = relative;
            }
        }
    }
}
