// Stand-in for the native engine's RevitPartClass (enum: the piping system kinds a picked start element is filed under).

public enum RevitPartClass
{
    PipingFireProtection = 1,
    PipingHeatingWaterReturn = 2,
    ProjectPipingColdWater = 3,
    ProjectPipingHeatingWater = 4,
    ProjectPipingHotWater = 5,
}
