namespace Welvidor.BelviLix
{
    /// <summary>
    /// Options of the branch copy tool: rotation in degrees, mirroring, and copying instead of
    /// moving.
    /// </summary>
    public class CopyBranchData
    {
        public double RotateAngle { get; set; }

        public bool IsMirror { get; set; }

        public bool IsCopy { get; set; }
    }
}
