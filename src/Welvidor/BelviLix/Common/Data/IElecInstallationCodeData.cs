using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// Common interface for electrical installation code data.
    /// </summary>
    public interface IElecInstallationCodeData
	{
        /// <summary>
        /// Gets installation methods by number of conductors.
        /// </summary>
        /// <param name="conductorArrangement">Number of conductors.</param>
        /// <param name="strMethods">The list of current methods.</param>
        /// <returns>True on success; otherwise false.</returns>
        bool GetInstallationMethods(int conductorArrangement, out List<string> strMethods);

        /// <summary>
        /// Gets reference methods by number of conductors and current method.
        /// </summary>
        /// <param name="conductorArrangement">Number of conductors.</param>
        /// <param name="installationMethod">The current method.</param>
        /// <param name="strRefs">The list of found reference methods.</param>
        /// <returns>True on success; otherwise false.</returns>
        bool GetReferenceMethods(int conductorArrangement, string installationMethod, out List<string> strRefs);

        /// <summary>
        /// Gets the list of installation codes.
        /// </summary>
        /// <param name="installationCodes">The list of installation codes.</param>
        /// <returns>True on success; otherwise false.</returns>
        bool GetInstallationCodes(out List<string> installationCodes);

        /// <summary>
        /// Gets the active method and reference method.
        /// </summary>
        /// <param name="installationCode">The installation code.</param>
        /// <param name="conductorArrangement">The size of conductor.</param>
        /// <param name="methodNumber">The method.</param>
        /// <param name="referenceMethod">The reference method.</param>
        /// <param name="isDefaulted">Tells whether default method is used or not.</param>
        /// <param name="preferDefault">True: Preferred method = default; false: preferred method = active method </param>
        /// <returns>True on success; otherwise false.</returns>
        bool GetActiveInstallationMethods(string installationCode, int conductorArrangement, ref string methodNumber,
            ref string referenceMethod, ref bool isDefaulted, bool preferDefault = true);

        /// <summary>
        /// Gets the file path of installation code mapping XML file.
        /// </summary>
        /// <param name="xmlFilePath">The out file path.</param>
        /// <returns>Error message.</returns>
        string GetInstallationCodeMapXMLFilePath(out string xmlFilePath);

        /// <summary>
        /// Reads minimum and maximum values.
        /// </summary>
        /// <param name="conductorArrangement">The current number of conductors.</param>
        /// <param name="installationCode">The installation code.</param>
        /// <param name="targetParam">The target parameter.</param>
        /// <param name="min">The out minimum value.</param>
        /// <param name="max">The out maximum value.</param>
        /// <returns>True on success; false otherwise.</returns>
        bool ReadMinMax(int conductorArrangement, string installationCode, string targetParam, ref int min, ref int max);

        /// <summary>
        /// Check whether values are within min and max range.
        /// </summary>
        /// <param name="conductorArrangement">The current number of conductors.</param>
        /// <param name="installationCode">The installation code.</param>
        /// <param name="parameters">The target parameter and value pairs.</param>
        /// <returns>True if all parameters are in range.</returns>
        bool CheckValueInMinMaxRange(int conductorArrangement, string installationCode, Dictionary<string, int> parameters);

        /// <summary>
        /// Update method number and reference method on Electrical System of Revit Object.
        /// </summary>
        /// <param name="circuit">The Electrical System Object.</param>
        /// <returns>True if success, false if not.</returns>
        bool UpdateInstallationMethods(ElectricalSystem circuit);
    }
}
