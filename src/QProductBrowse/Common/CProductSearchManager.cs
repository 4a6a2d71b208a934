using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Holds the browse settings, the content index of the product source they name (every node of
    /// the product files in the local folder, or of products.json in the cloud folder) and the
    /// selection buffer that the accepted product is saved to.
    /// </summary>
    internal class CProductSearchManager
    {
        public static CProductSearchManager instance { get; } = new CProductSearchManager();

        private CProductSearchManager()
        {
            productSearcher = new CProductSearch();
        }

        /// <summary>The searcher of the UI thread.</summary>
        public CProductSearch productSearcher { get; }

        public CBrowseSettings settings { get; set; } = new CBrowseSettings();

        public CProductSearchItem selectionBuffer { get; set; }

        /// <summary>The local folder or the cloud folder, as the settings' cloud mode chooses.</summary>
        public string sourceFolder
        {
            get { return settings.cloudMode == CloudMode.Cloud ? settings.webFolder : settings.localFolder; }
        }

        /// <summary>The indexed nodes of the current source; a source not indexed yet is read first.</summary>
        public CProductSearchItem[] items
        {
            get
            {
                lock (m_lock)
                {
                    if (m_indexedSource != sourceFolder)
                    {
                        updateContentIndex();
                    }
                    return m_items;
                }
            }
        }

        public CProductSearchItem find(string id)
        {
            CProductSearchItem item;
            lock (m_lock)
            {
                _ = items;
                return m_byId.TryGetValue(id ?? "", out item) ? item : null;
            }
        }

        /// <summary>Reads the source's product files again and rebuilds the index.</summary>
        public void updateContentIndex()
        {
            lock (m_lock)
            {
                string source = sourceFolder;
                var read = new List<CProductSearchItem>();
                if (settings.cloudMode == CloudMode.Cloud)
                {
                    using (var web = new WebClient())
                    {
                        web.Encoding = System.Text.Encoding.UTF8;
                        read.AddRange(JsonConvert.DeserializeObject<CProductSearchItem[]>(web.DownloadString(source.TrimEnd('/') + "/products.json")));
                    }
                }
                else
                {
                    foreach (string file in Directory.GetFiles(source, "*.json", SearchOption.AllDirectories).OrderBy(f => f))
                    {
                        read.AddRange(JsonConvert.DeserializeObject<CProductSearchItem[]>(File.ReadAllText(file)));
                    }
                }

                m_byId = new Dictionary<string, CProductSearchItem>();
                foreach (var item in read)
                {
                    m_byId[item.id] = item;
                }
                foreach (var item in read.Where(i => i.isTreeNode()))
                {
                    CProductSearchItem owner;
                    if (m_byId.TryGetValue(item.parentId ?? "", out owner))
                    {
                        ++owner.subNodes;
                    }
                }
                m_items = read.ToArray();
                m_indexedSource = source;
            }
        }

        private readonly object m_lock = new object();
        private string m_indexedSource;
        private CProductSearchItem[] m_items = new CProductSearchItem[0];
        private Dictionary<string, CProductSearchItem> m_byId = new Dictionary<string, CProductSearchItem>();
    }
}
