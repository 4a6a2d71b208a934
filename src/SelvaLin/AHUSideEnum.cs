namespace SelvaLin
{
    /// <summary>
    /// The face of the air handling unit a connection sits on; Unknow until it is placed.
    /// </summary>
    public enum AHUSideEnum
    {
        Unknow,
        FrontSide,
        BackSide,
        LeftSide,
        RightSide,
        Top,
        Bottom,
    }
}
