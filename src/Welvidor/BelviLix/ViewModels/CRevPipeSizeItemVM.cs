using System;
using System.Xml.Serialization;

using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels {
    /// <summary>
    /// List row for replacing a pipe size, holding the original and replacement series, DN and
    /// diameters. Role 2 rows can never be selected.
    /// </summary>
    [XmlType("CRevPipeSizeItemVM")]
    public class CRevPipeSizeItemVM : SimpleItemVM, ICloneable, IEquatable<CRevPipeSizeItemVM> {
        public override bool IsSelected {
            get {
                // A Role 2 row always reads as not selected, whatever was stored earlier.
                if (this.Role == 2) {
                    return false;
                }

                return PropertyValue<bool>("IsSelected");
            }
            set {
                // Selecting a Role 2 row stores false, so bindings cannot mark it selected.
                if (this.Role == 2) {
                    value = false;
                }

                SetPropertyValue<bool>("IsSelected", value);
            }
        } // public override bool IsSelected


        public bool isLinked {
            get { return PropertyValue<bool>("isLinked"); }
            set { SetPropertyValue<bool>("isLinked", value); }
        } // public bool isLinked


        public int linkId {
            get { return PropertyValue<int>("linkId"); }
            set { SetPropertyValue<int>("linkId", value); }
        } // public int linkId


        public virtual string linkIdString {
            get { return PropertyValue<string>("linkIdString"); }
            set { SetPropertyValue<string>("linkIdString", value); }
        } // public virtual string linkIdString


        public virtual string replacePipeSeries {
            get { return PropertyValue<string>("replacePipeSeries"); }
            set { SetPropertyValue<string>("replacePipeSeries", value); }
        } // public virtual string replacePipeSeries


        public virtual string originalPipeSeries {
            get { return PropertyValue<string>("originalPipeSeries"); }
            set { SetPropertyValue<string>("originalPipeSeries", value); }
        } // public virtual string originalPipeSeries


        public virtual double originalDn {
            get { return PropertyValue<Double>("originalDn"); }
            set { SetPropertyValue<double>("originalDn", value); }
        } // public virtual Double originalDn


        public virtual double replaceDn {
            get { return PropertyValue<Double>("replaceDn"); }
            set { SetPropertyValue<double>("replaceDn", value); }
        } // public virtual Double replaceDn


        public virtual double originalDin {
            get { return PropertyValue<Double>("originalDin"); }
            set { SetPropertyValue<Double>("originalDin", value); }
        } // public virtual Double originalDin


        public virtual double replaceDin {
            get { return PropertyValue<Double>("replaceDin"); }
            set { SetPropertyValue<Double>("replaceDin", value); }
        } // public virtual Double replaceDin


        public virtual double originalDout {
            get { return PropertyValue<Double>("originalDout"); }
            set { SetPropertyValue<Double>("originalDout", value); }
        } // public virtual Double originalDout


        public virtual double replaceDout {
            get { return PropertyValue<Double>("replaceDout"); }
            set { SetPropertyValue<Double>("replaceDout", value); }
        } // public virtual Double replaceDout


        public virtual bool doNotChange {
            get { return PropertyValue<bool>("doNotChange"); }
            set { SetPropertyValue<bool>("doNotChange", value); }
        } // public virtual System.Boolean doNotChange


        /// <summary>
        /// Another CRevPipeSizeItemVM compares equal to this one only when the typed overload
        /// finds it to be the same instance.
        /// </summary>
        public override bool Equals(object o) {
            bool retb;

            CRevPipeSizeItemVM psIVM = null;

            psIVM = null;

            if (o == null) {
                retb = false;
            }
            else {
                psIVM = o as CRevPipeSizeItemVM;
                if (psIVM == null) {
                    retb = false;
                }
                else {
                    retb = this.Equals(psIVM);
                }
            }

            return retb;
        } // public override bool Equals(object o)


        /// <summary>
        /// Returns true only when the argument is this same instance; no field is compared. Two
        /// distinct items never count as equal.
        /// </summary>
        public virtual bool Equals(CRevPipeSizeItemVM o) {
            bool retb;

            // The cast to object avoids any == overload and forces a reference null check.
            if ((object) o == null) {
                retb = false;
            }
            else {
                retb = ReferenceEquals(this, o);
            }

            return retb;
        } // public virtual bool Equals(CRevPipeSizeItemVM o)


        /// <summary>
        /// Uses the base hash; equal items are the same instance, so they always hash alike.
        /// </summary>
        public override int GetHashCode() {
            int hashcode;

            hashcode = 0;

            hashcode = base.GetHashCode();

            return hashcode;
        } // public override int GetHashCode()


        /// <summary>
        /// Only sets isLinked to true. Nothing else is reloaded.
        /// </summary>
        public void refresh() {
            this.isLinked = true;
        } // public void refresh()
    } // public class CRevPipeSizeItemVM : SimpleItemVM
} // namespace Welvidor.BelviLix.ViewModels
