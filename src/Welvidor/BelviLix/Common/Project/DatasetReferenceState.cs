namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Specifies various possible states of a component
    /// </summary>
    public enum DatasetReferenceState 
    {
        /// <summary> No file path or external model reference </summary>
        Empty               = 0,

        /// <summary> External model reference but disconnected </summary>
        Disconnected        = 1,

        /// <summary> File exists but no reference </summary>
        File                = 2,

        /// <summary> File does not exists and no reference </summary>
        FileNotExists       = 3,

        /// <summary> File exists and reference does not exist </summary>
        ReferenceNotFound   = 4,

        /// <summary> External model reference with ES </summary>
        ES                  = 5,

        /// <summary> External model reference located in central ES </summary>
        ESLinked            = 6,
    };
}
