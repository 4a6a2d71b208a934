/*
 * Holds one classification entry as five strings: classification, class, code, type and
 * abbreviation. Every setter rebuilds the display string ClassificationStr from code, type and
 * abbreviation only. Sorting uses ValueString, which joins all five fields with spaces, so entries
 * order by classification first. ToString returns the display string, or empty if it was never
 * built.
 */
using System;

using Welvidor.WPFAPI.ViewModels;

using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class SystemClassificationCodeItemVM : SimpleItemVM, IComparable<SystemClassificationCodeItemVM>
    {
        /// <summary>
        /// Classification is not set here. The four assignments still build ClassificationStr,
        /// which becomes two spaces, so ToString returns "  " rather than empty.
        /// </summary>
        public SystemClassificationCodeItemVM() : base()
        {
            Class = string.Empty;
            Code = string.Empty;
            Type = string.Empty;
            Abbreviation = string.Empty;
        }

        /// <summary>
        /// Each copied field goes through its setter, so ClassificationStr is rebuilt for the copy.
        /// </summary>
        public SystemClassificationCodeItemVM(SystemClassificationCodeItemVM item) : base()
        {
            Classification = item.Classification;
            Class = item.Class;
            Code = item.Code;
            Type = item.Type;
            Abbreviation = item.Abbreviation;
        }

        public SystemClassificationCodeItemVM(string classif, string itemClass, string code, string type, string abbr)
        {
            Classification = classif;
            Class = itemClass;
            Code = code;
            Type = type;
            Abbreviation = abbr;
        }

        public string Classification
        {
            get { return PropertyValue(() => Classification); }
            set {
                SetPropertyValue(() => Classification, value);
                UpdateClassification();
            }
        }
        public string Class
        {
            get { return PropertyValue(() => Class); }
            set {
                SetPropertyValue(() => Class, value);
                UpdateClassification();
            }
        }
        public string Code
        {
            get { return PropertyValue(() => Code); }
            set
            {
                SetPropertyValue(() => Code, value);
                UpdateClassification();
            }
        }
        public string Type
        {
            get { return PropertyValue(() => Type); }
            set
            {
                SetPropertyValue(() => Type, value);
                UpdateClassification();
            }
        }
        public string Abbreviation
        {
            get { return PropertyValue(() => Abbreviation); }
            set {
                SetPropertyValue(() => Abbreviation, value);
                UpdateClassification();
            }
        }
        public string ClassificationStr
        {
            get { return PropertyValue(() => ClassificationStr); }
            set { SetPropertyValue(() => ClassificationStr, value); }
        }

        public string ValueString
        {
            get { return Classification + " " + Class + " " + Code + " " + Type + " " + Abbreviation; }
        }

        /// <summary>
        /// Uses the culture-sensitive string comparison on the joined text. For example, "A X 1 T
        /// B" sorts before "B A 0 T B" whatever the later fields hold.
        /// </summary>
        public int CompareTo(SystemClassificationCodeItemVM other)
        {
            return ValueString.CompareTo(other.ValueString);
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ClassificationStr))
                return ClassificationStr;
            return string.Empty;
        }

        private void UpdateClassification()
        {
            // For example, Code "23", Type "Pipe" and Abbreviation "P" give "23 Pipe P".
            // Classification and Class never appear in this string.
            ClassificationStr = Code + " " + Type + " " + Abbreviation;
        }
    }
}
