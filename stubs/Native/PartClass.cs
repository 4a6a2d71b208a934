// Stand-in for the native engine's PartClass (enum: part classes compared with a product's QPD part type number); 0 stays free (unknown family).

public enum PartClass
{
    DomesticColdWaterMeter = 1,
    ReturnPipe = 2,
}
