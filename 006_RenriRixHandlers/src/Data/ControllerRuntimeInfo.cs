namespace RenriRix.Data
{
    /// <summary>
    /// What the hosting application tells the controller about the session it runs in.
    /// </summary>
    public class ControllerRuntimeInfo
    {
        public string TempDirName { get; set; }

        public string DialogTitle { get; set; }

        public string EOWPNamePrefix { get; set; }

        public SoftwareInfo Application { get; set; }

        public SoftwareInfo BelviLix { get; set; }

        public SoftwareInfo Platform { get; set; }
    }
}
