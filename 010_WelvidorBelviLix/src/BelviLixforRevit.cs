namespace Welvidor.BelviLix
{
    /// <summary>
    /// The add-in's process-wide state: whether failures inside the add-in are reported to the
    /// user (turned off around Revit calls whose failures the caller handles itself).
    /// </summary>
    public partial class BelviLixforRevit
    {
        public static BelviLixforRevit instance { get; } = new BelviLixforRevit();

        public bool reportExceptions { get; set; } = true;
    }
}
