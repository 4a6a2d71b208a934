using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevInstallationCodeDataProvider
    {
        /// <summary>
        /// The range of a parameter that depends on the installation and reference method active
        /// for the installation code (the default ones when the dataset has none), as the
        /// installation code map gives it. False when the map has no range for it.
        /// </summary>
        public virtual bool ReadMinMax(int conductorArrangement, string installationCode, string targetParam, ref int min, ref int max)
        {
            string methodNumber = null;
            string referenceMethod = null;
            bool isDefaulted = false;
            if (!GetActiveInstallationMethods(installationCode, conductorArrangement, ref methodNumber, ref referenceMethod, ref isDefaulted, true))
                return false;

            EcodialParameterManager.Instance.InstallationCodeDataProvider = new CRevInstallationCodeDataProvider(m_document);
            EcodialInstallationCodeParam param;
            if (!EcodialParameterManager.Instance.GetInstallationCodeMap().GetRelatedParameter((EcodialConductorArrangement)conductorArrangement, methodNumber, referenceMethod, targetParam, out param)
                || string.IsNullOrEmpty(param.MinValue) || string.IsNullOrEmpty(param.MaxValue))
                return false;

            min = Convert.ToInt32(param.MinValue);
            max = Convert.ToInt32(param.MaxValue);
            return true;
        }

        /// <summary>
        /// False as soon as one value lies outside its parameter's range; a parameter without a
        /// range takes any value.
        /// </summary>
        public virtual bool CheckValueInMinMaxRange(int conductorArrangement, string installationCode, Dictionary<string, int> parameters)
        {
            foreach (KeyValuePair<string, int> param in parameters)
            {
                int min = 0;
                int max = 0;
                if (ReadMinMax(conductorArrangement, installationCode, param.Key, ref min, ref max) && (param.Value < min || param.Value > max))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the installation method and reference method active for the circuit's
        /// installation code and its wire type's live conductor arrangement onto the circuit's
        /// InstallationMethodNumber and ReferenceMethod parameters.
        /// </summary>
        public virtual bool UpdateInstallationMethods(ElectricalSystem circuit)
        {
            string installationCode = null;
            if (circuit?.WireType == null || !CElementParameters.tryGetValue(circuit, CSharedParamId.InstallationCode, ref installationCode))
                return false;

            int conductorArrangement = (int)new WireTypeData(circuit.WireType).ConductorProperties.LiveConductorType;
            string methodNumber = null;
            string referenceMethod = null;
            bool isDefaulted = false;
            if (!GetActiveInstallationMethods(installationCode, conductorArrangement, ref methodNumber, ref referenceMethod, ref isDefaulted, true))
                return false;

            bool methodSet = CElementParameters.setValue(circuit, "InstallationMethodNumber", methodNumber);
            bool referenceSet = CElementParameters.setValue(circuit, "ReferenceMethod", referenceMethod);
            return methodSet && referenceSet;
        }
    }
}
