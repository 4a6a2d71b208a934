using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevSetCircuitPropertiesDialogData
    {
        /// <summary>
        /// True when every given installation parameter value (number of trays, touching
        /// circuits) lies in the range the installation method of the wire type and installation
        /// code allows; a parameter the method has no range for makes the values invalid.
        /// </summary>
        protected bool checkValidityOfInstallationMtdRtdParamValues(string wireType, string installationCode, Dictionary<string, int> paramValues)
        {
            foreach (KeyValuePair<string, int> param in paramValues)
            {
                int min;
                int max;
                if (!NativeMethods.installationParamRange(wireType, installationCode, param.Key, out min, out max))
                    return false;
                if (param.Value < min || param.Value > max)
                    return false;
            }
            return true;
        }
    }
}
