namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Reports operation progress using a step persentage as a unit of progress.
    /// </summary>
    public interface IProgressStepper
    {
        /// <summary>
        /// Performs progress step.
        /// </summary>
        void Step();
    }
}
