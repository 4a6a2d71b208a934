// Stand-in for the native engine's Native::BsDistribution::enumIfcDistributionPortType (enum), which the add-in's C++/CLI code reaches; no engine here.

namespace Native.BsDistribution;

public enum enumIfcDistributionPortType
{
    eCABLETRAY = 0,
    eDUCTING = 1,
    eELECTRICAL = 2,
    ePIPING = 3,
    eUNKNOWN = 4,
}
