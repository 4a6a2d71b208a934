/*
 * Holds the state of the wire drawing tool bar: three choice lists with their selected entries,
 * and two numeric input fields for offset routing. The lists and selections are stored properties
 * the caller sets. Only Offset and Angle are created here. They share one localized format-error
 * text and start at 500 and 60.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Tool bar of the wire drawing tool: its buttons, the wire type, installation code and
    /// object status choices, and the offset and angle of offset routing.
    /// </summary>
    public class CRevDrawWireToolBarVM : CRevToolBarVM
    {
        public CRevDrawWireToolBarVM(string title, string templateName) : base(title, templateName)
        {
            // The message is looked up once by its id and shared by both input fields.
            string formatError = CRevString.localStr(41112, "Invalid format");
            Offset = new InputFieldVM<double>(formatError, 500.0);
            Angle = new InputFieldVM<double>(formatError, 60.0);
        }

        /// <summary>
        /// Null until the caller assigns a list. The Selected properties are separate values and
        /// are not checked to be members of these lists.
        /// </summary>
        public List<SimpleItemVM> WireTypes
        {
            get { return PropertyValue<List<SimpleItemVM>>("WireTypes"); }
            set { SetPropertyValue("WireTypes", value); }
        }

        public List<SimpleItemVM> InstallationCodes
        {
            get { return PropertyValue<List<SimpleItemVM>>("InstallationCodes"); }
            set { SetPropertyValue("InstallationCodes", value); }
        }

        public List<SimpleItemVM> ObjectStatuses
        {
            get { return PropertyValue<List<SimpleItemVM>>("ObjectStatuses"); }
            set { SetPropertyValue("ObjectStatuses", value); }
        }

        public SimpleItemVM SelectedWireType
        {
            get { return PropertyValue<SimpleItemVM>("SelectedWireType"); }
            set { SetPropertyValue("SelectedWireType", value); }
        }

        public SimpleItemVM SelectedInstallationCode
        {
            get { return PropertyValue<SimpleItemVM>("SelectedInstallationCode"); }
            set { SetPropertyValue("SelectedInstallationCode", value); }
        }

        public SimpleItemVM SelectedObjectStatus
        {
            get { return PropertyValue<SimpleItemVM>("SelectedObjectStatus"); }
            set { SetPropertyValue("SelectedObjectStatus", value); }
        }

        /// <summary>
        /// Get-only, so the field objects stay fixed for the tool bar's life and only their values
        /// change.
        /// </summary>
        public InputFieldVM<double> Offset { get; }

        public InputFieldVM<double> Angle { get; }
    }
}
