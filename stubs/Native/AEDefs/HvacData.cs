// Stand-in for the native engine's AEDefs::HvacData (definitions the add-in's C++/CLI code reaches); no engine here.
namespace AEDefs
{
    public partial class HvacData
    {
    }
}
