/*
 * One shared loader keeps (item, callback) pairs in a queue guarded by a lock. At most one
 * background thread drains the queue at a time, and m_loading, read and written only under that
 * lock, decides whether a new thread must be started. Each image is read when it is dequeued, not
 * when it is queued. So the search manager's cloud mode and source folder at that moment decide
 * whether it comes over HTTP or from the local disk. Callbacks run on the loading thread, so UI
 * callers must marshal to their own thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Loads the products' preview (wireframe) images from the product source on a background
    /// thread, in the order asked; closing the browser clears what is still queued.
    /// </summary>
    internal class CImageManager
    {
        public static CImageManager Instance { get; } = new CImageManager();

        /// <summary>Queues the item's image; done gets it on the loading thread. Items with no image are skipped.</summary>
        public void LoadWireFrame(CProductSearchItem item, Action<Image> done)
        {
            if (string.IsNullOrEmpty(item.image))
            {
                return;
            }
            lock (m_queue)
            {
                m_queue.Enqueue(Tuple.Create(item, done));
                // The flag is set before the thread starts, so a racing call only enqueues. The
                // thread clears it under the lock only when it finds the queue empty, so no queued
                // item is left without a loader.
                if (!m_loading)
                {
                    m_loading = true;
                    new Thread(loadQueued) { IsBackground = true, Name = "QProductBrowse wireframes" }.Start();
                }
            }
        }

        public void ClearWireFrameLoadingQueue()
        {
            lock (m_queue)
            {
                m_queue.Clear();
            }
        }

        private void loadQueued()
        {
            while (true)
            {
                Tuple<CProductSearchItem, Action<Image>> next;
                lock (m_queue)
                {
                    if (m_queue.Count == 0)
                    {
                        m_loading = false;
                        return;
                    }
                    next = m_queue.Dequeue();
                }
                // A failed download, read or decode, or a callback that throws, is logged and
                // skips only that item; its callback then never gets an image.
                try
                {
                    next.Item2(load(next.Item1.image));
                }
                catch (Exception ex)
                {
                    CCommonUtils.logException(ex);
                }
            }
        }

        private static Image load(string image)
        {
            var manager = CProductSearchManager.instance;
            byte[] data;
            if (manager.settings.cloudMode == CloudMode.Cloud)
            {
                using (var web = new WebClient())
                {
                    data = web.DownloadData(manager.sourceFolder.TrimEnd('/') + "/" + image);
                }
            }
            else
            {
                data = File.ReadAllBytes(Path.Combine(manager.sourceFolder, image));
            }
            return Image.FromStream(new MemoryStream(data));
        }

        private readonly Queue<Tuple<CProductSearchItem, Action<Image>>> m_queue = new Queue<Tuple<CProductSearchItem, Action<Image>>>();
        private bool m_loading;
    }
}
