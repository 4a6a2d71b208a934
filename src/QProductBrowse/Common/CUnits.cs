namespace QProductBrowse.Common
{
    /// <summary>The browser's unit settings; the host registers its unit-decimals source here.</summary>
    public class CUnits
    {
        public static CUnits current { get; } = new CUnits();

        public IUnitDecimals unitDecimals { get; set; }
    }
}
