namespace Welvidor.BelviLix
{
    public partial class CRevDatasetSource
    {
        /// <summary>Reads the attached dataset into the project; false when none is connected.</summary>
        public unsafe bool readInto(CMrvProject* prj)
        {
            byte[] content = m_dsRef.ReadContent();
            return content != null && MrvNative.readDataset(prj, content);
        }
    }
}
