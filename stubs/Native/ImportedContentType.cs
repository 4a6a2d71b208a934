// Stand-in for the native engine's ImportedContentType (enum: the kinds of content imported into a product family); no engine here.

public enum ImportedContentType
{
    OperatingArea = 0,
}
