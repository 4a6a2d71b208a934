// Stand-in for the native engine's HvacPipeType (enum: the piping network kinds).

public enum HvacPipeType
{
    Gas = 1,
    Water = 2,
}
