// Stand-in for the native engine's CProductFamily (the family data a product family is built from: part class and 2D symbol); no engine here.

public unsafe partial class CProductFamily
{
    public int partClassId { get; set; }

    /// <summary>The 2D symbol family file, or empty when the symbol comes from mcs2Dsymbol.</summary>
    public string twoDFilename { get; set; }

    public CMcSymbolModel* mcs2Dsymbol { get; set; }
}
