// Stand-in for the native engine's AEDefs::HvacData::SSizingMode (enum); numbers as CRevProductSizeData reads sizingMode (3 width/height, 4 diameter, 5 two dimensions).
namespace AEDefs
{
    public partial class HvacData
    {
        public enum SSizingMode : short
        {
            DUCT_rectangular = 3,
            DUCT_round = 4,
            DUCT_twoDim = 5,
        }
    }
}
