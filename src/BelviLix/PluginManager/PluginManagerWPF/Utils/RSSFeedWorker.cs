using System;
using System.Linq;
using System.Xml.Linq;
using BelviLix.PluginManager.PluginManagerWPF.ViewModels;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    /// <summary>
    /// Reads the news feed (news.rss) of the chosen source server into the view model's four news
    /// titles and links; without a server or feed the news stay empty.
    /// </summary>
    public class RSSFeedWorker
    {
        private readonly UpdateItemsVM updateItemsVM;

        public RSSFeedWorker(UpdateItemsVM updateItemsVM)
        {
            this.updateItemsVM = updateItemsVM;
        }

        public void LoadRSSFeed()
        {
            try
            {
                var sourceServer = updateItemsVM.SettingsStorage.SourceServer;
                if (sourceServer == null)
                    return;

                var items = XDocument.Load(new Uri(new Uri(sourceServer), "news.rss").AbsoluteUri)
                    .Descendants("item")
                    .Select(item => ((string)item.Element("title"), (string)item.Element("link")))
                    .Concat(Enumerable.Repeat<(string, string)>((null, null), 4))
                    .ToList();

                (updateItemsVM.RSS1, updateItemsVM.RSSUri1) = items[0];
                (updateItemsVM.RSS2, updateItemsVM.RSSUri2) = items[1];
                (updateItemsVM.RSS3, updateItemsVM.RSSUri3) = items[2];
                (updateItemsVM.RSS4, updateItemsVM.RSSUri4) = items[3];
            }
            catch (Exception)
            {
            }
        }
    }
}
