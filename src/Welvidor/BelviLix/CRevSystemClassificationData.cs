/*
 * Holds five text values of a manufacturer system classification and moves them between memory and
 * the shared parameters of Revit elements. getParamValues reads an element's parameters into the
 * properties and setParamValues writes them back, both only for electrical elements.
 * copySystemClassificationData copies the same five parameters directly between two elements.
 * After construction, resetData and failed reads the values are empty strings rather than null,
 * and an empty value written back clears the parameter instead of storing empty text.
 */
using Welvidor;
using System;

namespace Welvidor.BelviLix
{
    public partial class CRevSystemClassificationData
    {
        /// <summary>
        /// Starts every value as the empty string, so readers see null only if setValues or
        /// copyFrom brings one in.
        /// </summary>
        public CRevSystemClassificationData()
        {
            systemClassification = string.Empty;
            systemClassificationClass = string.Empty;
            systemClassificationAbbreviation = string.Empty;
            systemClassificationType = string.Empty;
            systemClassificationTypeCode = string.Empty;
        }

        public void resetData()
        {
            systemClassification = string.Empty;
            systemClassificationClass = string.Empty;
            systemClassificationAbbreviation = string.Empty;
            systemClassificationType = string.Empty;
            systemClassificationTypeCode = string.Empty;
        }

        /// <summary>
        /// Copies all five values from dataFrom, which must not be null.
        /// </summary>
        public void copyFrom(CRevSystemClassificationData dataFrom)
        {
            this.systemClassification = dataFrom.systemClassification;
            this.systemClassificationClass = dataFrom.systemClassificationClass;
            this.systemClassificationType = dataFrom.systemClassificationType;
            this.systemClassificationTypeCode = dataFrom.systemClassificationTypeCode;
            this.systemClassificationAbbreviation = dataFrom.systemClassificationAbbreviation;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Watch the argument order: the abbreviation comes last, after the type code.
        /// </summary>
        public void setValues(
            string classif,
            string classifClass,
            string classifType,
            string classifTypeCode,
            string classifAbbrev)
        {
            systemClassification = classif;
            systemClassificationClass = classifClass;
            systemClassificationType = classifType;
            systemClassificationTypeCode = classifTypeCode;
            systemClassificationAbbreviation = classifAbbrev;
        }

        /// <summary>
        /// For an electrical rElem, fills all five properties from its parameters and returns true;
        /// a parameter that cannot be read becomes the empty string. For any other element nothing
        /// changes and false is returned.
        /// </summary>
        public bool getParamValues(CRevElement rElem)
        {
            if (rElem.isElectrical() == true)
            {
                systemClassification = getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION, rElem);
                systemClassificationClass = getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_CLASS, rElem);
                systemClassificationType = getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE, rElem);
                systemClassificationTypeCode = getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE_CODE, rElem);
                systemClassificationAbbreviation = getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_ABBREV, rElem);
                return true;
            }
            return false;

        }

        /// <summary>
        /// Writes the five values to an electrical element. The single &amp; keeps the remaining
        /// writes going after one fails, and retval is true only if all five succeed. A
        /// non-electrical element is left alone and still returns true.
        /// </summary>
        public bool setParamValues(CRevElement rElem)
        {
            bool retval = true;
            if (rElem.isElectrical() == true)
            {
                retval = retval & setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION, systemClassification, rElem);
                retval = retval & setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_CLASS, systemClassificationClass, rElem);
                retval = retval & setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE, systemClassificationType, rElem);
                retval = retval & setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE_CODE, systemClassificationTypeCode, rElem);
                retval = retval & setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_ABBREV, systemClassificationAbbreviation, rElem);
            }
            return retval;
        }

        public string systemClassification
        {
            get; set;
        }

        public string systemClassificationClass
        {
            get; set;
        }

        public string systemClassificationType
        {
            get; set;
        }

        public string systemClassificationTypeCode
        {
            get; set;
        }

        public string systemClassificationAbbreviation
        {
            get; set;
        }
        /// <summary>
        /// Copies the five parameters directly from fromElem to toElem without using an instance.
        /// Only fromElem is checked for being electrical, and the result tells whether the copy was
        /// attempted.
        /// </summary>
        public static bool copySystemClassificationData(CRevElement fromElem, CRevElement toElem)
        {
            if (fromElem.isElectrical() == true)
            {
                toElem.Parameters.copyValueFrom(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION, fromElem.element);
                toElem.Parameters.copyValueFrom(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_CLASS, fromElem.element);
                toElem.Parameters.copyValueFrom(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE, fromElem.element);
                toElem.Parameters.copyValueFrom(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_TYPE_CODE, fromElem.element);
                toElem.Parameters.copyValueFrom(Welvidor.RevitCommonUtils.CSharedParamId.F_MFC_MANUFACTURER_SYSTEM_CLASSIFICATION_ABBREV, fromElem.element);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the parameter text, or the empty string when tryGetValue reports failure.
        /// </summary>
        private string getStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId param, Welvidor.BelviLix.CRevElement revElement)
        {
            string valueStr = null;
            valueStr = string.Empty;
            if (revElement.Parameters.tryGetValue<string>(param, ref valueStr) == true)
            {
                GC.KeepAlive(this);
                return valueStr;
            }
            return string.Empty;
        }

        /// <summary>
        /// A null or empty value resets the parameter instead of setting it to empty text; in both
        /// cases the result of the parameter call is returned.
        /// </summary>
        private bool setStringParamValue(Welvidor.RevitCommonUtils.CSharedParamId param, string value, Welvidor.BelviLix.CRevElement revElement)
        {
            bool retval = true;
            if (string.IsNullOrEmpty(value) == false)
            {
                retval = revElement.Parameters.setValue<string>(param, value);
            }
            else
            {
                retval = revElement.Parameters.resetValue(param);
            }
            GC.KeepAlive(this);
            return retval;
        }
    }
}
