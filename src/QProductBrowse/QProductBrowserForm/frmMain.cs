/*
 * Builds the whole browser window in code and routes every user action to the CFormDirector given
 * to the constructor. The constructor lays out the controls, then subscribes each event to a
 * director method. The director drives the window back through the public control properties and
 * the set methods. The control fields are created by their initializers before the constructor
 * body runs, so the layout code finds them ready. Some events also fire when the set methods
 * change a value, so a call into the form can lead straight back into the director.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>
    /// The product browser window: source, language and market area on top; the browse tree, the
    /// search and the part classes in tabs; the product list, the product's data and preview; the
    /// selection buttons and the status line. Every user action goes to the form director.
    /// </summary>
    internal class frmMain : Form, IBrowserForm
    {
        public frmMain(CFormDirector director)
        {
            m_director = director;
            Text = "QProductBrowse";
            Width = 1000;
            Height = 700;
            StartPosition = FormStartPosition.CenterScreen;

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            top.Controls.AddRange(new Control[] { m_rbLocal, m_rbCloud, m_btnFolder, m_lblSource, m_cbLanguage, MarketAreaControl });
            m_rbLocal.Text = "Local";
            m_rbCloud.Text = "Cloud";
            m_btnFolder.Text = "...";
            m_btnFolder.Width = 30;
            m_lblSource.AutoSize = true;
            // The chained assignment makes both combo boxes pick-only. Their
            // SelectionChangeCommitted events fire only when the user makes a choice, so setting
            // SelectedItem in code does not call the director.
            m_cbLanguage.DropDownStyle = MarketAreaControl.DropDownStyle = ComboBoxStyle.DropDownList;

            var searchPage = new TabPage("Search") { Name = "tabSearch" };
            m_txtSearch.Dock = DockStyle.Top;
            m_btnSearch.Dock = DockStyle.Top;
            m_btnSearch.Text = "Search";
            // Both controls dock to the top, and the later one in the collection is docked first.
            // The text box therefore sits at the very top with the button below it.
            searchPage.Controls.AddRange(new Control[] { m_btnSearch, m_txtSearch });
            var browsePage = new TabPage("Browse");
            browseControl.Dock = DockStyle.Fill;
            browsePage.Controls.Add(browseControl);
            var partClassPage = new TabPage("Part classes");
            partClassControl.Dock = DockStyle.Fill;
            partClassControl.CheckOnClick = true;
            partClassPage.Controls.Add(partClassControl);
            m_tabs.TabPages.AddRange(new[] { browsePage, searchPage, partClassPage });
            m_tabs.Dock = DockStyle.Left;
            m_tabs.Width = 320;

            var productSplit = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            productListControl.Dock = DockStyle.Fill;
            productSplit.Panel1.Controls.Add(productListControl);
            productInfoControl.Dock = DockStyle.Left;
            productInfoControl.Width = 320;
            gmModelControl.Dock = DockStyle.Fill;
            // The info panel comes later in the collection, so it is docked to the left first and
            // the model view fills what remains.
            productSplit.Panel2.Controls.AddRange(new Control[] { gmModelControl, productInfoControl });
            m_productPanel.Dock = DockStyle.Fill;
            m_productPanel.Controls.Add(productSplit);

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            productSelectionControl.Text = "OK";
            productSelectionControl.Enabled = false;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            sizeSelectionControl.Text = "Select size";
            sizeSelectionControl.Checked = true;
            sizeSelectionControl.Visible = false;
            bottom.Controls.AddRange(new Control[] { cancel, productSelectionControl, sizeSelectionControl });
            var status = new StatusStrip();
            status.Items.Add(m_status);

            // The filling product panel comes first in the collection, so it is docked last. It
            // takes only the space left by the tabs, the top bar, the bottom bar and the status
            // strip.
            Controls.AddRange(new Control[] { m_productPanel, m_tabs, top, bottom, status });
            CancelButton = cancel;

            // CheckedChanged fires when the cloud button is checked and when it is unchecked.
            // Choosing Local therefore reports false. Setting m_rbCloud.Checked in
            // setDataSourceSettings raises this event as well whenever the value changes.
            m_rbCloud.CheckedChanged += (s, e) => m_director.handleSourceChange(m_rbCloud.Checked);
            m_btnFolder.Click += onFolderBrowse;
            m_cbLanguage.SelectionChangeCommitted += (s, e) => m_director.handleLanguageChange(m_cbLanguage.SelectedItem as string);
            MarketAreaControl.SelectionChangeCommitted += (s, e) => m_director.handleMarketAreaChange();
            // Only the search page maps to BrowseState.Search. The Browse and Part classes pages
            // both report Normal.
            m_tabs.SelectedIndexChanged += (s, e) => m_director.handleBrowseStateChange(m_tabs.SelectedTab == searchPage ? BrowseState.Search : BrowseState.Normal);
            // Every tree node must carry an IProductBrowseItem in its Tag, or this cast throws.
            browseControl.AfterSelect += (s, e) => m_director.handleBrowseSelected((IProductBrowseItem)e.Node.Tag);
            // A new filter is built from the current text on each click, including when the text
            // is empty.
            m_btnSearch.Click += (s, e) => m_director.handleProductSearch(new CProductSearchFilter(m_txtSearch.Text));
            // ItemCheck fires before the item's state changes, so the handler has to work out the
            // new set itself.
            partClassControl.ItemCheck += onPartClassCheck;
            productListControl.SelectedIndexChanged += (s, e) =>
            {
                // The list can change with no item selected, for example when the selection is
                // cleared. Those changes are not passed on.
                if (productListControl.selectedItem != null)
                {
                    m_director.handleProductSelected(productListControl.selectedItem);
                }
            };
            productSelectionControl.Click += (s, e) =>
            {
                // The director runs before DialogResult is set, because setting DialogResult
                // closes a modal form. If handleAccept throws, the form stays open.
                m_director.handleAccept();
                DialogResult = DialogResult.OK;
            };
            // Fires on every close, whether through OK, Cancel or the window's close box.
            FormClosing += (s, e) => m_director.handleClosing();
        }

        /// <summary>
        /// Lets the director use this window as a Form, for example as the owner of dialogs.
        /// </summary>
        public Form mainForm
        {
            get { return this; }
        }

        /// <summary>
        /// Each control is created once with the form and kept for its lifetime, so the director
        /// can fill and hook the same instance.
        /// </summary>
        public CProductTreeControl browseControl { get; } = new CProductTreeControl { Name = "browseControl" };
        public CProductListControl productListControl { get; } = new CProductListControl { Name = "productListControl" };
        public CProductInfoControl productInfoControl { get; } = new CProductInfoControl();
        public CGmModelControl gmModelControl { get; } = new CGmModelControl();
        public CheckedListBox partClassControl { get; } = new CheckedListBox();
        public ComboBox MarketAreaControl { get; } = new ComboBox();
        public Button productSelectionControl { get; } = new Button { Name = "productSelectionControl" };
        public CheckBox sizeSelectionControl { get; } = new CheckBox();

        public void setStatusText(string text)
        {
            m_status.Text = text;
        }

        public void setProductControlsVisibility(bool visible)
        {
            m_productPanel.Visible = visible;
        }

        public void setTabControlState(bool enabled)
        {
            m_tabs.Enabled = enabled;
        }

        /// <summary>
        /// Both radio buttons are set explicitly, and the folder button works only for a local
        /// source. The change to m_rbCloud can raise CheckedChanged and call handleSourceChange.
        /// </summary>
        public void setDataSourceSettings(string source, bool useCloud)
        {
            m_rbCloud.Checked = useCloud;
            m_rbLocal.Checked = !useCloud;
            m_btnFolder.Enabled = !useCloud;
            m_lblSource.Text = source;
        }

        /// <summary>
        /// The combo box holds only the names, not the ids, so the director gets the name back in
        /// handleLanguageChange. For example, with {1:"English", 2:"German"} and selectedId 2,
        /// "German" is selected. With selectedId 3 nothing is selected, because the items were just
        /// cleared.
        /// </summary>
        public void setDescriptionLanguages(Dictionary<int, string> languages, int selectedId)
        {
            m_cbLanguage.Items.Clear();
            m_cbLanguage.Items.AddRange(languages.Values.ToArray());
            string selected;
            if (languages.TryGetValue(selectedId, out selected))
            {
                m_cbLanguage.SelectedItem = selected;
            }
        }

        public void refreshProductList()
        {
            productListControl.Refresh();
        }

        /// <summary>
        /// An OperationCanceledException from handleLocalFolderBrowse skips the switch to the local
        /// source and is swallowed. Any other exception propagates.
        /// </summary>
        private void onFolderBrowse(object sender, EventArgs e)
        {
            try
            {
                m_director.handleLocalFolderBrowse();
                m_director.handleSourceChange(false);
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>The part classes checked once this check is done.</summary>
        private void onPartClassCheck(object sender, ItemCheckEventArgs e)
        {
            // GetItemChecked still returns the old state during ItemCheck, so the changing item is
            // read from e.NewValue. Example: items 3, 5 and 7 with only 5 checked; checking 7
            // gives e.Index 2, and the director receives [5, 7].
            var checkedIds = new List<int>();
            for (int i = 0; i < partClassControl.Items.Count; ++i)
            {
                if (i == e.Index ? e.NewValue == CheckState.Checked : partClassControl.GetItemChecked(i))
                {
                    // Every item must be a boxed int, or this unboxing throws.
                    checkedIds.Add((int)partClassControl.Items[i]);
                }
            }
            m_director.handlePartClassChange(checkedIds);
        }

        /// <summary>
        /// These initializers run before the constructor body, which places the controls and hooks
        /// their events.
        /// </summary>
        private readonly CFormDirector m_director;
        private readonly RadioButton m_rbLocal = new RadioButton { AutoSize = true };
        private readonly RadioButton m_rbCloud = new RadioButton { AutoSize = true };
        private readonly Button m_btnFolder = new Button();
        private readonly Label m_lblSource = new Label();
        private readonly ComboBox m_cbLanguage = new ComboBox();
        private readonly TabControl m_tabs = new TabControl();
        private readonly TextBox m_txtSearch = new TextBox { Name = "searchText" };
        private readonly Button m_btnSearch = new Button { Name = "searchButton" };
        private readonly Panel m_productPanel = new Panel();
        private readonly ToolStripStatusLabel m_status = new ToolStripStatusLabel();
    }
}
