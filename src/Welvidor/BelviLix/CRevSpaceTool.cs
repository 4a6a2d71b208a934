namespace Welvidor.BelviLix
{
    /// <summary>
    /// Choices of the space tool dialog: range, mapping buttons and space types (sound
    /// classes), stored as ints by CRevSpaceToolVM.
    /// </summary>
    public class CRevSpaceTool
    {
        public enum eRange
        {
            kRoom
        }

        public enum eMappingButton
        {
            kMagiSpaceTypeMapping
        }

        public enum eSpaceType
        {
            kRadioTVStudio,
            kTheaterLectureHall,
            kOfficeLibraryFlat,
            kHospitalChurch,
            kLargeChurchFactory
        }
    }
}
