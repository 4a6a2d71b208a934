/*
 * Runs the modal product browser dialog and connects the form's controls to background product
 * searches made through the thread-manager singleton. showDialog sets the UI culture, subscribes
 * to thread-manager messages and shows the form. When the form is shown, startUpInit fills the
 * language, part-class and market-area controls and calls handleSourceChange, which loads the tree
 * through initTree. Worker callbacks (addToTree, addToProductList) pass results to the UI thread
 * in batches with Invoke. While m_selfChange is set, change handlers ignore events raised by
 * controls the code is filling itself. Static fields keep the last selection, language and data
 * source from one dialog session to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using QProductBrowse.Common;
using QProductBrowse.Interfaces;
using CQpd;
using QProductBrowse.Properties;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Threading;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// Per-session state lives in instance fields, and state that must outlive one dialog lives in
    /// the static fields at the bottom.
    /// </summary>
    class CFormDirector : IBrowserDialog
    {
        #region construction
        public CFormDirector()
        {
            // Settings are assigned only in showDialog, so the settings getter returns null until
            // the dialog has been shown.
            m_initialSelItem = null;
        }

        public CBrowseSettings settings
        {
            get
            {
                return m_settings;
            }
        }
        #endregion // construction

        /// <summary>
        /// Returns true only when the form closes with OK and handleAccept has stored a non-empty
        /// selectedProductId.
        /// </summary>
        public bool showDialog(CBrowseSettings settings)
        {

            m_settings = settings;
            m_browseState = BrowseState.Normal;

            if (m_lastSelection == null)
            {
                // This map is static, so it is created once and then reused by later dialogs;
                // startUpInit reads it to restore the previous pick.
                m_lastSelection = new Dictionary<partClassId, CProductSearchItem>();
            }

            var previousCulture = Thread.CurrentThread.CurrentUICulture;
            // The dialog runs under the culture of settings.languageId; the finally block restores
            // the caller's culture even if ShowDialog throws.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Application.ThreadException += new ThreadExceptionEventHandler(onThreadException);

            m_threadManager = CThreadManager.instance;
            m_threadManager.cultureInfo = cultureInfo;

            m_threadManager.errorMessage += new stringHandler(showError);
            // Notices and errors both go to showError, which only writes the status bar, so
            // neither one interrupts the user.
            m_threadManager.noticeMessage += new stringHandler(showError);
            m_threadManager.statusMessage += new stringHandler(showStatus);
            m_threadManager.unhandledException += receiveOtherThreadException;

            var f = new frmMain(this);
            m_frmBrowser = f;

            // startUpInit runs on Shown rather than earlier because the worker callbacks use
            // mainForm.Invoke, and Invoke needs the form's window to exist.
            f.Shown += new EventHandler(onFormShown);

            m_selfChange = false;

            DialogResult result;
            try
            {
                result = f.ShowDialog();
            }
            catch (Exception ex)
            {
                // On a failure the thread manager singleton is disposed, the exception is logged,
                // an error box is shown and the method returns false; the finally block still
                // runs.
                CThreadManager.instance.Dispose();
                CCommonUtils.logException(ex);
                System.Windows.MessageBox.Show(Resources.Msg_UnexpectedError, Resources.DlgTopicMC, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            finally
            {
                Application.ThreadException -= new ThreadExceptionEventHandler(onThreadException);
                Thread.CurrentThread.CurrentUICulture = previousCulture;
            }

            if (result == DialogResult.OK)
            {
                return !string.IsNullOrEmpty(selectedProductId);
            }
            return false;
        }

        public event MethodInvoker settingsUpdated;

        /// <summary>
        /// Does nothing until an item has been selected, because handleProductSelected sets
        /// m_currentItem.
        /// </summary>
        public void handleAccept()
        {
            if (m_currentItem == null)
            {
                return;
            }

            bool selected = false;
            CProductSearchItem psi = null;

            bool firstselected = false;
            // A size gets promoted to its family when size selection is off, or when both
            // selections are allowed and the size check box is unchecked. Example: family and size
            // both allowed, box unchecked, size chosen, so buildFamilyNodeOf replaces psi with the
            // family node and the family is saved.
            if (!m_settings.sizeSelectionAllowed)
            {
                firstselected = true;
            }
            else if (m_settings.familySelectionAllowed && m_settings.sizeSelectionAllowed && !m_frmBrowser.sizeSelectionControl.Checked)
            {
                firstselected = true;
            }


            //// build the product for return

            //// single select from family node of the detail
            if (m_currentItem.productItem.isProductSize() && firstselected)
            {
                var bi = m_currentItem.productItem;
                CProductSearchManager.instance.productSearcher.buildFamilyNodeOf(ref bi, ref psi);
                if (psi != null)
                {
                    selected = CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(ref psi);
                }
            }
            //// build product with selected node
            else
            {
                psi = m_currentItem.productItem;
                if (psi != null && (m_currentItem.productItem.isProductFamily() || m_currentItem.productItem.isProductSubFamily()))
                {
                    selected = CProductSearchManager.instance.productSearcher.saveFamilyToSelectionBuffer(ref psi);
                }
                else if (psi != null)
                {
                    selected = CProductSearchManager.instance.productSearcher.saveSizeToSelectionBuffer(ref psi);
                }
            }

            if (psi != null)
            {
                // The id is recorded whenever psi exists, even if saving to the selection buffer
                // failed.
                selectedProductId = psi.id;

                if (selected)
                {
                    // The language name comes from m_lngs, which startUpInit fills; ids with no
                    // entry are reported as "Unknown". Telemetry is sent only when the save
                    // succeeded.
                    string lngCode = m_lngs.ContainsKey((int)m_settings.languageId) ? m_lngs[(int)m_settings.languageId] : "Unknown";
                    CQproductBrowser.sendTelemetry(psi, lngCode);
                }
                else
                {
                    string reason = "";
                    CProductSearchManager.instance.productSearcher.getLastError(ref reason);
                }
            }

            if (psi != null)
            {
                // The entry is keyed by psi's part class, but the value stored is the list
                // control's selected item. startUpInit reads it back for the first part class in
                // the settings.
                m_lastSelection[psi.pcId()] = m_frmBrowser.productListControl.selectedItem.productItem;
            }
        }

        public void handleClosing()
        {
            // Pending wireframe loads are dropped before the singleton thread manager is disposed.
            CImageManager.Instance.ClearWireFrameLoadingQueue();
            CThreadManager.instance.Dispose();
        }
        public void handleBrowseSelected(IProductBrowseItem pi)
        {
            // Only leaf nodes start a product-list fetch; a node with children returns without
            // changing anything.
            if (pi.subNodeCount() > 0)
            {
                return;
            }

            m_frmBrowser.productInfoControl.reset();
            m_frmBrowser.gmModelControl.reset();
            m_frmBrowser.setStatusText(Resources.Status_Fetching_Products);

            m_frmBrowser.productListControl.initializeList();
            m_frmBrowser.setProductControlsVisibility(true);


            // The fetch runs in the background, and its results come back through addToProductList
            // on a worker thread.
            m_threadManager.fetchListItems(pi.productItem, new psItemsHandler(addToProductList));
        }

        public void handleBrowseStateChange(BrowseState state)
        {
            m_browseState = state;
        }

        public void handleGeomTypeChange()
        {
            // After the geometry type changes, the current item is shown again so the model view
            // uses the new type.
            if (m_currentItem != null)
                m_frmBrowser.gmModelControl.display(m_currentItem);
        }

        /// <summary>
        /// This throws an OperationCanceledException if user cancels out of the browse dialog.
        /// It's intended to be used as an explicit action in the UI
        /// </summary>
        public void handleLocalFolderBrowse()
        {
            m_openfolder.Description = Resources.DlgTopic_Browse_LocalDB;
            m_openfolder.ShowNewFolderButton = false;

            if (m_openfolder.ShowDialog() == DialogResult.OK)
            {
                // Cancelling makes the method throw instead of returning, and handleSourceChange
                // catches that to fall back to cloud mode.
                m_settings.localFolder = m_openfolder.SelectedPath;
            }
            else
            {
                throw new OperationCanceledException();
            }
        }

        public void handleProductSearch(CProductSearchFilter psf)
        {
            m_frmBrowser.productListControl.reset();
            m_frmBrowser.productInfoControl.reset();
            m_frmBrowser.gmModelControl.reset();
            // Clearing the current item means that picking a result with the same id as before is
            // not skipped by handleProductSelected.
            m_currentItem = null;
            m_frmBrowser.setProductControlsVisibility(true);
            m_frmBrowser.setStatusText(Resources.Status_Searching);

            m_threadManager.fetchSearchResults(psf, new psItemsHandler(addToProductList));
        }

        public void handleProductSelected(IProductItem pi)
        {
            CProductSearchItem psi = pi.productItem;
            if (psi == null)
            {
                return;
            }
            else if (m_currentItem != null && m_currentItem.productItem.id == psi.id)
            {
                return;
            }

            // Both fields are set because the parameterless overload reads m_currentItemSafe, and
            // that overload may run later on the UI thread through Invoke.
            m_currentItemSafe = m_currentItem = pi;

            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(handleProductSelected));
            }
            else
            {
                handleProductSelected();
            }
        }

        public void handlePartClassChange(List<int> partClasses)
        {
            // Ignored while startUpInit or handleSourceChange are setting controls themselves, so
            // filling the checklist does not reload the tree.
            if (m_selfChange)
            {
                return;
            }

            m_settings.partClassIds.Clear();
            // The existing list is refilled in place, so any other code holding the same settings
            // object sees the new classes.
            m_settings.partClassIds.AddRange(partClasses);

            settingsUpdated();
            initTree();

        }

        public void handleMarketAreaChange()
        {
            // The combo box shows market-area names, and the settings store the matching code.
            string selMarketArea = m_settings.marketAreaCodeByName(m_frmBrowser.MarketAreaControl.SelectedItem as string);
            m_settings.marketArea = selMarketArea;
            settingsUpdated();
            initTree();
        }

        public void handleLanguageChange(string selectedLng)
        {
            // Finds the language id by its display name; a name that is not in m_lngs changes
            // nothing.
            foreach (KeyValuePair<int, string> kvp in m_lngs)
            {
                if (kvp.Value == selectedLng)
                {
                    // m_lastLng is static, so startUpInit selects this language again the next
                    // time the dialog opens.
                    m_lastLng = m_settings.languageId = (short)kvp.Key;
                    settingsUpdated();

                    // save the product name so the right selection can be set after refresh
                    if (m_frmBrowser.productListControl.selectedItem != null)
                    {
                        // The selected product is kept so that setInitialBrowseSelection and
                        // setInitialListSelection can select it again after initTree reloads the
                        // data.
                        m_initialSelItem = m_frmBrowser.productListControl.selectedItem.productItem;
                    }

                    initTree();
                    break;
                }
            }
        }
        protected virtual void onFormShown(object sender,
                                           EventArgs e)
        {
            startUpInit();
        }

        public void handleSourceChange(bool useCloud)
        {
            if (m_selfChange)
            {
                return;
            }

            // This is always false here because of the early return above; it is restored after
            // the code changes the controls itself.
            bool previousSelfChange = m_selfChange;
            try
            {
                // Local mode with a folder that does not exist prompts for a folder; cancelling
                // the prompt switches to cloud instead.
                if (!useCloud && !Directory.Exists(m_settings.localFolder))
                {
                    handleLocalFolderBrowse();
                }
            }
            catch (OperationCanceledException)
            {
                useCloud = true;
            }

            // The flag blocks the change events raised by setDataSourceSettings from calling back
            // into this handler.
            m_selfChange = true;
            m_frmBrowser.setDataSourceSettings(useCloud ? m_settings.webFolder : m_settings.localFolder,
                                               useCloud);

            m_selfChange = previousSelfChange;
            m_lastCloudState = useCloud;

            m_settings.cloudMode = useCloud ? CloudMode.Cloud
                                            : CloudMode.Local;

            settingsUpdated();

            if (!useCloud)
            {
                // In local mode, the tabs and the market-area control stay disabled until the
                // content index update finishes; contentUpdateEnd then enables them again and
                // loads the tree.
                m_frmBrowser.setTabControlState(false);
                m_frmBrowser.MarketAreaControl.Enabled = false;
                CThreadManager.instance.contentIndexUpdate( new EventHandler(contentUpdateEnd) );
            }
            else
            {
                initTree();
            }
        }

        #region utilities

        protected CultureInfo cultureInfo
        {
            get
            {
                // A new CultureInfo is built on each read. A language code the framework does not
                // recognise makes the constructor throw.
                string cultName = CCommonUtils.getLanguageCode(m_settings.languageId);
                CultureInfo cult = new CultureInfo(cultName);
                return cult;
            }
        }

        protected void handleProductSelected()
        {
            CProductSearchItem item = m_currentItemSafe.productItem;
            {
                // The select button is disabled and the size box hidden first, so item kinds other
                // than family, subfamily or size leave both unavailable.
                m_frmBrowser.productSelectionControl.Enabled = false;
                m_frmBrowser.sizeSelectionControl.Visible = false;
            }

            if (item.isProductFamily() || item.isProductSubFamily() || item.isProductSize())
            {
                showProduct(m_currentItemSafe);

                if (item.isProductFamily() || item.isProductSubFamily())
                {
                    //// only action available to user is to select the family
                    m_frmBrowser.productSelectionControl.Enabled = m_settings.familySelectionAllowed;
                }
                else if (item.isProductSize())
                {
                    m_frmBrowser.productSelectionControl.Enabled = true;
                    // The size check box appears only when both family and size selection are
                    // allowed, which is the only case where handleAccept reads it.
                    m_frmBrowser.sizeSelectionControl.Visible = m_settings.familySelectionAllowed && m_settings.sizeSelectionAllowed;
                }
            }
        }

        protected void onThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Rethrowing with the original as the inner exception stops Windows Forms from showing
            // its default error dialog, and lets the exception reach the catch around ShowDialog
            // in showDialog.
            throw new Exception("Default unhandled exception handling override", e.Exception);
        }
        protected void initTree()
        {

            if (m_selfChange)
            {
                return;
            }

            // The tree is fetched in the background; addToTree is called back on a worker thread
            // and then passes the results to the UI thread.
            m_threadManager.fetchTreeItems(new psItemsHandler(addToTree));

        }

        protected void startUpInit()
        {
            // The flag stays set while the controls are filled, so their change events do not
            // reload settings or the tree.
            m_selfChange = true;
            m_listItems = new List<IProductListItem>();
            m_lngs = new Dictionary<int, string>();

            short[] lngIds = new short[0];
            QpdSrv.getAvailableUILanguageIds(ref lngIds);
            for (int i = 0; i < lngIds.Length; ++i)
            {
                string lname = "";
                QpdSrv.getUILanguageName(lngIds[i], ref lname);
                // Languages whose name lookup returns an empty string are left out of the
                // selector.
                if (!string.IsNullOrEmpty(lname))
                {
                    m_lngs.Add((int)lngIds[i], lname);
                }
            }

            // The language from a previous session, kept in m_lastLng, takes priority over the one
            // in the settings.
            m_frmBrowser.setDescriptionLanguages(m_lngs, (m_lastLng != -1 ? m_lastLng : m_settings.languageId));


            foreach (partClassId pcId in Enum.GetValues(typeof(partClassId)))
            {
                bool bChecked = false;
                if (m_settings.partClassIds.Contains((int)pcId))
                {
                    bChecked = true;
                }

                m_frmBrowser.partClassControl.Items.Add(pcId, bChecked);
            }

            // The settings must contain at least one part class id, or this index throws; the
            // first one is selected and scrolled into view.
            m_frmBrowser.partClassControl.SelectedItem = (partClassId)m_settings.partClassIds[0];
            m_frmBrowser.partClassControl.TopIndex = m_frmBrowser.partClassControl.SelectedIndex;

            m_frmBrowser.MarketAreaControl.DataSource = m_settings.marketAreaNames;
            m_frmBrowser.MarketAreaControl.SelectedItem = m_settings.marketAreaNameByCode(m_settings.marketArea);

            m_selfChange = false;

            m_initialSelItem = null;
            // The selection saved for the first part class, if there is one, becomes the item to
            // select again after loading.
            m_lastSelection.TryGetValue((partClassId)m_settings.partClassIds[0], out m_initialSelItem);

            if (m_firstRun)
            {
                // The first dialog in the process uses the cloud mode from the settings; later
                // dialogs reuse the source last chosen, kept in m_lastCloudState.
                this.handleSourceChange(m_settings.cloudMode == CloudMode.Cloud);
            }
            else
            {
                handleSourceChange(m_lastCloudState);
            }

            m_firstRun = false;
        }

        protected void showProduct(IProductItem pi)
        {
            m_frmBrowser.gmModelControl.display(pi);
            m_frmBrowser.productInfoControl.display(pi);
        }

        // Once per subset of items
        protected void updateProductLists()
        {
            // Runs on the UI thread through Invoke; DoEvents lets the form repaint between
            // batches.
            foreach (IProductListItem li in m_listItems)
            {
                m_frmBrowser.productListControl.addItem(li);
            }
            m_frmBrowser.refreshProductList();
            Application.DoEvents();
        }

        /// <summary>
        /// Only works when called from a worker thread; a call on the UI thread does nothing. Items
        /// go to the UI in batches of 100, so 250 items arrive as 100, 100 and 50.
        /// </summary>
        protected void addToProductList(CProductSearchItem[] subItems)
        {
            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.productListControl.reset));

                m_currentItem = null;

                int start = 0;
                int items_per_round = 100;
                while (start < subItems.Length)
                {
                    if (subItems.Length - start < items_per_round)
                        items_per_round = subItems.Length - start;

                    CProductSearchItem[] scanned = new CProductSearchItem[items_per_round];
                    Array.Copy(subItems, start, scanned, 0, items_per_round);

                    // m_listItems is shared with updateProductLists. This is safe only because
                    // Invoke waits for the UI thread to finish before the list is cleared for the
                    // next batch.
                    m_listItems.Clear();

                    for (int i = 0; i < scanned.Length; ++i)
                    {
                        // Only families and sizes are listed; null entries and other node kinds,
                        // such as subfamilies, are skipped.
                        if (scanned[i] != null && (scanned[i].isProductFamily() || scanned[i].isProductSize()))
                        {
                            var item = CQproductBrowser.prItemFactory.createProductListItem(scanned[i]);
                            m_listItems.Add(item);
                        }
                    }

                    m_frmBrowser.mainForm.Invoke(new MethodInvoker(updateProductLists));

                    System.Threading.Thread.Sleep(10);
                    start += items_per_round;
                }

                m_frmBrowser.mainForm.Invoke((stringHandler)m_frmBrowser.setStatusText, Resources.Status_Generating_previews);
                // Previews are generated on the worker thread, between two status updates sent to
                // the UI thread.
                m_frmBrowser.productListControl.generatePreviews();
                m_frmBrowser.mainForm.Invoke((stringHandler)m_frmBrowser.setStatusText, Resources.Status_Empty);

                if (m_initialSelItem != null)
                {
                    // The list selection is restored only after all batches have been added, so
                    // the saved id can be found.
                    m_frmBrowser.mainForm.Invoke(new MethodInvoker(setInitialListSelection));
                }
            }

        }

        /// <summary>
        /// Has two modes. On a worker thread it resets the views and calls itself on the UI thread
        /// in batches of two nodes, so five nodes arrive as 2, 2 and 1. On the UI thread it adds
        /// the nodes it was given.
        /// </summary>
        protected void addToTree(CProductSearchItem[] nodes)
        {
            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.browseControl.reset));
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.productListControl.reset));
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.productInfoControl.reset));
                m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.gmModelControl.reset));

                int start = 0;
                int items_per_round = 2;
                while (start < nodes.Length)
                {
                    if (nodes.Length - start < items_per_round)
                        items_per_round = nodes.Length - start;

                    CProductSearchItem[] scanned = new CProductSearchItem[items_per_round];
                    Array.Copy(nodes, start, scanned, 0, items_per_round);

                    m_frmBrowser.mainForm.Invoke(new psItemsHandler(addToTree), (object)scanned);
                    start += items_per_round;
                }

                if (m_initialSelItem != null)
                {
                    // Either the tree opens at the saved item, or it is simply sorted.
                    m_frmBrowser.mainForm.Invoke(new MethodInvoker(setInitialBrowseSelection));
                }
                else
                {
                    m_frmBrowser.mainForm.Invoke(new MethodInvoker(m_frmBrowser.browseControl.sort));
                }

                // The final empty call makes the UI branch set enabled to true, because the
                // batches that contained nodes had set it to false while loading.
                m_frmBrowser.mainForm.Invoke(new psItemsHandler(addToTree), (object)new CProductSearchItem[0]);
                return;
            }
            else
            {
                m_frmBrowser.browseControl.enabled = nodes.Length == 0;

                foreach (CProductSearchItem si in nodes)
                {
                    if (si != null)
                    {
                        CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, si,
                                                                (bi) =>
                                                                {
                                                                    if (bi != null)
                                                                    {
                                                                        // Nodes are added as drafts. They are created
                                                                        // through the factory's callback, and a null result
                                                                        // is skipped.
                                                                        bi.draft = true;
                                                                        m_frmBrowser.browseControl.addNode(bi);
                                                                    }
                                                                }
                        );
                    }
                }
                Application.DoEvents();
            }

        }

        protected void showStatus(string msgStr)
        {
            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                // Calls from worker threads are sent to the UI thread, and the caller waits until
                // the text is set.
                m_frmBrowser.mainForm.Invoke(new stringHandler(showStatus), msgStr);
                return;
            }

            m_frmBrowser.setStatusText(msgStr);
        }

        protected void showError(string errStr)
        {
            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                m_frmBrowser.mainForm.Invoke(new stringHandler(showError), errStr);
                return;
            }
            m_frmBrowser.setStatusText(errStr);
        }

        protected void contentUpdateEnd(Object obj, EventArgs e)
        {
            if (m_frmBrowser.mainForm.InvokeRequired)
            {
                // BeginInvoke puts the call on the UI thread's queue without blocking the worker
                // that reports the end of the update.
                m_frmBrowser.mainForm.BeginInvoke(new EventHandler(contentUpdateEnd));
                return;
            }

            m_frmBrowser.setTabControlState(true);
            m_frmBrowser.MarketAreaControl.Enabled = true;

            initTree();
        }

        protected void receiveOtherThreadException(CUnhandledThreadException ex)
        {
            try
            {
                if (m_frmBrowser.mainForm.InvokeRequired)
                {
                    // The exception is passed to the UI thread asynchronously; if the form has
                    // already been disposed, BeginInvoke throws and the exception is only logged.
                    m_frmBrowser.mainForm.BeginInvoke(new threadExceptionHandler(receiveOtherThreadException), new object[] { ex });
                    return;
                }
            }
            catch (ObjectDisposedException)
            {
                // this can either be logged or ignored
                CCommonUtils.logException(ex);
                return;
            }

            CCommonUtils.logException(ex);
            // On the UI thread the exception is logged and a generic failure message is shown in
            // the status bar.
            showError(Resources.Status_OprFailed);
        }

        protected void setInitialBrowseSelection()
        {
            // do nothing if there are no selections
            if (m_initialSelItem == null)
                return;

            CProductSearchItem psFound = m_initialSelItem;
            CProductSearchItem psParent = new CProductSearchItem();
            // The searcher is chosen for the current thread, which is the UI thread when this runs
            // through Invoke.
            CProductSearch productSearcher = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            CProductSearchItem[] siblings = new CProductSearchItem[0];

            if (! productSearcher.getOwnerAndSiblingNodesOf(ref psFound, ref psParent, ref siblings))
                return;

            //// stop moving up once a family is reached or the owner is the selection authority OR the class or database (us)
            while (!psFound.isProductFamily()
                   && !(psParent.isProductGroup() || psParent.isDatabase() || psParent.isProductClass()))
            {
                psFound = psParent;
                psParent = new CProductSearchItem();
                if (! productSearcher.getOwnerAndSiblingNodesOf(ref psFound, ref psParent, ref siblings))
                    return;
            }

            CQproductBrowser.prItemFactory.createProductBrowseItem(CQproductBrowser.primaryPcId, psParent,
               (parentNode) =>
               {
                   // Under a database parent the node is only shown. For any other parent, a
                   // combined node holding the parent and the selection replaces the existing one
                   // first.
                   if (! psParent.isDatabase())
                   {
                       // this created a temp node that contains the child and the selection node as one call
                        var previousNode = CProductTreeControl.createPreviousBrowseNode(parentNode, true);
                       m_frmBrowser.browseControl.replaceNode(previousNode);
                   }

                   m_frmBrowser.browseControl.sort();
                   m_frmBrowser.browseControl.showNode(parentNode.productItem.id);
               });
        }

        protected void setInitialListSelection()
        {
            // do nothing if there are no selections
            if (m_initialSelItem == null)
                return;

            m_frmBrowser.productListControl.setSelected(m_initialSelItem.id);
            // Cleared after use so the selection is applied only once; setInitialBrowseSelection
            // leaves it set so that the later list load can use it.
            m_initialSelItem = null;
        }

        #endregion  // utilities
 
        #region class members

        /// <summary>
        /// Set by handleAccept; whether it is empty decides what showDialog returns.
        /// </summary>
        private string selectedProductId { get; set; }

        private QProductBrowseThreading.CThreadManager m_threadManager;
        private IBrowserForm m_frmBrowser;
        private CBrowseSettings m_settings;
        private FolderBrowserDialog m_openfolder = new FolderBrowserDialog();

        private BrowseState m_browseState;
        private IProductItem m_currentItem;
        private IProductItem m_currentItemSafe;
        /// <summary>
        /// Set while the code changes controls itself; handlePartClassChange, handleSourceChange
        /// and initTree return early while it is true.
        /// </summary>
        private bool m_selfChange;
        private CProductSearchItem m_initialSelItem;
        private Dictionary<int, string> m_lngs;
        private List<IProductListItem> m_listItems;

        /// <summary>
        /// These static fields keep their values across showDialog calls for the life of the
        /// process.
        /// </summary>
        private static Dictionary<partClassId, CProductSearchItem> m_lastSelection;
        private static bool m_firstRun = true;
        private static bool m_lastCloudState = false;
        private static int m_lastLng = -1;


        bool familySelected { get; set; }


        #endregion // class members
    }
}
