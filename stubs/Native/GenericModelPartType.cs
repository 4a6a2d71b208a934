// Stand-in for the native engine's GenericModelPartType (enum: part types of generic products compared with a QPD part type number); 0 stays free (unknown family).

public enum GenericModelPartType
{
    Manifold = 1,
}
