// Stand-in for the native engine's MCElectricalPartTypes (enum): electrical part type numbers a product's QPD part type is compared with; a number of its own, used by no part class.

public enum MCElectricalPartTypes
{
    eCombinationBox = 2200,
}
