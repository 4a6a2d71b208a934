using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using QProductBrowse.Common;

namespace QProductBrowse.QProductBrowserForm.QProductBrowseThreading
{
    /// <summary>
    /// Runs the browser's fetches on worker threads, each with its own product searcher, and hands
    /// the results to the given handlers on that thread. A source that can't be read is reported
    /// through errorMessage, other failures through unhandledException. Dispose ends the manager:
    /// its listeners are dropped, running workers report nothing more, and the next instance is new.
    /// </summary>
    internal class CThreadManager : IDisposable
    {
        public static CThreadManager instance
        {
            get
            {
                lock (s_lock)
                {
                    return s_instance ?? (s_instance = new CThreadManager());
                }
            }
        }

        public CultureInfo cultureInfo { get; set; } = CultureInfo.CurrentUICulture;

        public event stringHandler errorMessage;
        public event stringHandler noticeMessage;
        public event stringHandler statusMessage;
        public event threadExceptionHandler unhandledException;

        public void fetchTreeItems(psItemsHandler handler)
        {
            run(searcher => handler(searcher.getTreeNodes()));
        }

        public void fetchListItems(CProductSearchItem node, psItemsHandler handler)
        {
            run(searcher => handler(searcher.getListItems(node)));
        }

        public void fetchSearchResults(CProductSearchFilter filter, psItemsHandler handler)
        {
            run(searcher => handler(searcher.search(filter)));
        }

        /// <summary>Rebuilds the content index of the source, then calls done.</summary>
        public void contentIndexUpdate(EventHandler done)
        {
            run(searcher =>
            {
                CProductSearchManager.instance.updateContentIndex();
                done(this, EventArgs.Empty);
            });
        }

        /// <summary>The searcher of a worker thread; any other thread gets the UI thread's one.</summary>
        public CProductSearch productSearcherByThread(Thread thread)
        {
            lock (m_searchers)
            {
                CProductSearch searcher;
                return m_searchers.TryGetValue(thread, out searcher) ? searcher : CProductSearchManager.instance.productSearcher;
            }
        }

        public void Dispose()
        {
            lock (s_lock)
            {
                m_disposed = true;
                errorMessage = noticeMessage = statusMessage = null;
                unhandledException = null;
                if (s_instance == this)
                {
                    s_instance = null;
                }
            }
        }

        private void run(Action<CProductSearch> job)
        {
            var worker = new Thread(() =>
            {
                lock (m_searchers)
                {
                    m_searchers[Thread.CurrentThread] = new CProductSearch();
                }
                try
                {
                    if (!m_disposed)
                    {
                        job(productSearcherByThread(Thread.CurrentThread));
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is WebException || ex is UnauthorizedAccessException)
                {
                    if (!m_disposed)
                    {
                        errorMessage?.Invoke(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    if (!m_disposed)
                    {
                        unhandledException?.Invoke(new CUnhandledThreadException(ex.Message, ex));
                    }
                }
                finally
                {
                    lock (m_searchers)
                    {
                        m_searchers.Remove(Thread.CurrentThread);
                    }
                }
            });
            worker.IsBackground = true;
            worker.CurrentUICulture = cultureInfo;
            worker.Start();
        }

        private static readonly object s_lock = new object();
        private static CThreadManager s_instance;

        private readonly Dictionary<Thread, CProductSearch> m_searchers = new Dictionary<Thread, CProductSearch>();
        private volatile bool m_disposed;
    }
}
