namespace QProductBrowse.Common
{
    /// <summary>A source of the decimals shown for units, registered in CUnits.current.</summary>
    public interface IUnitDecimals
    {
    }
}
