// Stand-in for the native engine's CProductImportedContentInfoSet (the content to import into a product family, by kind); no engine here.
using System.Collections.Generic;

public partial class CProductImportedContentInfoSet
{
    private readonly Dictionary<ImportedContentType, COperatingAreaInfo> m_infos = new Dictionary<ImportedContentType, COperatingAreaInfo>();

    /// <summary>Sets the content of the kind, replacing any set before.</summary>
    public void addImportedContentInfo(ImportedContentType type, COperatingAreaInfo info)
    {
        m_infos[type] = info;
    }
}
