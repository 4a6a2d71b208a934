namespace Welvidor.BelviLix
{
    public abstract partial class CRevConvertableBase
    {
        /// <summary>
        /// Copies the version the document is at into the given version and returns it.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("currentVersion")]
        public unsafe CMrvVersionInfo* this[CMrvVersionInfo* version]
        {
            get
            {
                version->assign(m_version);
                return version;
            }
        }

        /// <summary>
        /// True while one of the converter's steps is newer than the document's version.
        /// </summary>
        public unsafe bool needsConversion()
        {
            CMrvVersionInfo* next = get_convertableTo(m_version);
            if (next == null)
                return false;
            NativeModule.deleteVersionInfo(next, 1u);
            return true;
        }
    }
}
