namespace Welvidor.BelviLix
{
    /// <summary>
    /// The parameter groups the add-in adds to Revit's own.
    /// </summary>
    public static class CRevitParameterGroup
    {
        public enum CustomParamGroup
        {
            LEGEND_COMPONENT_GROUP
        }
    }
}
