/*
 * Stores a room guid and the original area, perimeter and volume of an MEP space as element
 * settings through CRevElementSettings, and reads them back. The store method sets all four values
 * and saves them in one call. The readers load the settings before querying them, and HasGuid
 * builds on GetSpaceRoomGuid.
 */
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Interop;

namespace Welvidor.BelviLix.Utils
{
    public class SpaceData
    {

        static public void StoreSpaceRoomGuid(Space space, string guid, double area, double perimeter, double volume)
        {
            CRevElementSettings crSpaceElementSet = new CRevElementSettings(space);
            crSpaceElementSet.setValue(CRevSettingNames.spaceRoomGuid, guid);
            crSpaceElementSet.setValue(CRevSettingNames.spaceSpaceOrigArea, area);
            crSpaceElementSet.setValue(CRevSettingNames.spaceSpaceOrigPerimeter, perimeter);
            crSpaceElementSet.setValue(CRevSettingNames.spaceSpaceOrigVolume, volume);
            // A single save covers all four values, which GetSpaceOriginalData expects to find
            // together.
            crSpaceElementSet.save(CRevString.localStr(25204, "Store room guid to space"));
        }

        static public string GetSpaceRoomGuid(Space space)
        {
            CRevElementSettings crSpaceElementSet = new CRevElementSettings(space);
            crSpaceElementSet.load();
            return crSpaceElementSet.value(CRevSettingNames.spaceRoomGuid);
        }

        /// <summary>
        /// Returns false with all three outputs at zero when any of the three settings is missing.
        /// Otherwise it returns true, and a value that fails to parse is left at 0 by TryParse.
        /// </summary>
        static public bool GetSpaceOriginalData(Space space, out double area, out double perimeter, out double volume)
        {
            area = perimeter = volume = 0;
            CRevElementSettings crSpaceElementSet = new CRevElementSettings(space);
            crSpaceElementSet.load();
            if (!crSpaceElementSet.hasSetting(CRevSettingNames.spaceSpaceOrigArea) ||
                !crSpaceElementSet.hasSetting(CRevSettingNames.spaceSpaceOrigPerimeter) ||
                !crSpaceElementSet.hasSetting(CRevSettingNames.spaceSpaceOrigVolume))
            { return false; }
            // Parsed with invariant culture, so a stored '12.5' reads the same under any user
            // locale.
            double.TryParse(crSpaceElementSet.value(CRevSettingNames.spaceSpaceOrigArea), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out area);
            double.TryParse(crSpaceElementSet.value(CRevSettingNames.spaceSpaceOrigPerimeter), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out perimeter);
            double.TryParse(crSpaceElementSet.value(CRevSettingNames.spaceSpaceOrigVolume), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out volume);
            return true;
        }

        static public bool HasGuid(Space space)
        {
            // True only when a non-empty guid is stored for the space.
            return GetSpaceRoomGuid(space).Length > 0;
        }
    }
}
