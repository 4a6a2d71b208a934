/*
 * Supplies the cloud server address and a variant id builder for duct family types.
 * readCloudServerUrl returns a built-in default address unless a non-empty value is found under a
 * machine-wide registry key for the current room-space category. variantIdForSizingModes turns a
 * FamilySymbol's dimensions, read in millimetres, into a semicolon-separated id.
 */
using System.Security.Cryptography.X509Certificates;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI;

using Autodesk.Revit.DB;
using Ionic.Zip;

namespace Welvidor.BelviLix
{
    public class CRevEtimUtils
    {
        static public string readCloudServerUrl()
        {
            string result = null;
            string regPath;
            string url;

            regPath = null;
            url = null;
            result = "https://partnerapi.cloud.example/api"; // Default etim cloud server url
            regPath = @"HKEY_LOCAL_MACHINE\Software\Welvidor Oy\BelviLix-RS\" + StaticUtils.roomSpaceRegCategory;
            url = string.Empty;
            // The registry value replaces the default only when the read succeeds and the value is
            // non-empty.
            if (StaticUtils.readStringFromRegistry(regPath, @"DalneNexApiUrl", ref url ) && (false == string.IsNullOrEmpty(url))) 
            { 
                result = url;
            }
            return result;
        }

        protected static string variantIdForSizingModes(FamilySymbol famSymbol, short sizingMode)
        {
            CElementParameters elemParams = null;
            string objVariantID = null;

            elemParams = null;
            objVariantID = string.Empty;
            elemParams = new CElementParameters(famSymbol);

            // Only the three duct modes produce an id; any other sizing mode returns the empty
            // string.
            if (sizingMode == (short)AEDefs.HvacData.SSizingMode.DUCT_round || sizingMode == (short)AEDefs.HvacData.SSizingMode.DUCT_rectangular || sizingMode == (short)AEDefs.HvacData.SSizingMode.DUCT_twoDim)
            {
                double Length = 0.0;
                double Height = 0.0;
                // For cat. ET000210 Height may be 0.0 but Duct diameter may not
                // With shape = CabelTray or flexduct use OffCentre and Diameter
                if ((elemParams.tryGetValue("Length", ref Length, UnitTypeId.Millimeters) == false || Length < 0.00001)
                    || (elemParams.tryGetValue("Height", ref Height, UnitTypeId.Millimeters) == false || Height < 0.00001))
                {
                    // This fallback runs when either dimension is missing or below 0.00001 mm:
                    // OFFCENTRE is read into Length and DIAMETER into Height, and the results of
                    // these two reads are not checked.
                    elemParams.tryGetValue(CSharedParamId.OFFCENTRE, ref Length, UnitTypeId.Millimeters);
                    elemParams.tryGetValue(CSharedParamId.DIAMETER, ref Height, UnitTypeId.Millimeters);
                }
                if (sizingMode == (short)AEDefs.HvacData.SSizingMode.DUCT_round)
                {
                    // The round form is 1;<Length>, and the other two modes give
                    // 2;<Height>;<Length>; e.g. Height 100 and Length 200 give 2;100;200. The
                    // numbers are formatted with the current culture.
                    objVariantID = "1;" + Length;
                }
                else
                {
                    objVariantID = "2;" + Height + ";" + Length;
                }
            }

            return objVariantID;
        }
    }
}
