/*
 * Stores and reads connection tool settings as an XML string in a named Revit DataStorage element,
 * turns connection ids into connectors or detailed curve parts, and shows a toolbar for picking a
 * connection type. The save and read methods find the storage by the CRevElementSettings schema id
 * plus a name and use the same value key, so what one writes the other finds. The selector shows
 * its window, waits in CRevUtil.waitForWindow until a button closes it, and then returns the
 * selected button id as a ConnectionType.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public abstract class CRevConnectionUtils
    {
        /// <summary>
        /// Returns false only when the commit does not report Committed. When serialization gives a
        /// null or empty string, nothing is written and the result is still true. The storage
        /// lookup runs before any transaction, but creating a missing storage and writing the value
        /// happen inside one, because Revit allows model changes only in an open transaction.
        /// </summary>
        public static bool saveConnectionToolSettings(Document document, string storageName, ConnectionToolSettings defs)
        {
            Transaction trans = null;
            DataStorage storage = null;

            var guid = CRevElementSettings.schemaId();
            storage = ElementIter.DataStorageByName(document, guid, storageName);

            string xml = null;
            defs.SaveToString(out xml);
            if (!string.IsNullOrEmpty(xml))
            {
                using (var transaction = new Transaction(document))
                {
                    trans = transaction;

                    trans.Start("Save settings");

                    // A storage with this name is created on the first save, so later saves and
                    // reads find the same element through DataStorageByName.
                    if (storage == null)
                    {
                        storage = DataStorageNames.Create(document, storageName);
                    }

                    var ds = new CRevElementSettings(storage);
                    ds.setValue("MC Connection Settings", xml);
                    ds.saveWithoutCommit();

                    if (trans.Commit() != TransactionStatus.Committed)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// There are three outcomes: null when no storage with this name exists, a
        /// default-constructed ConnectionToolSettings when the storage exists but holds no value
        /// under the key, and otherwise the object deserialized from the stored XML. A caller can
        /// therefore tell a document that was never saved into from one with an empty entry.
        /// </summary>
        public static Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings readConnectionToolSettings(Autodesk.Revit.DB.Document document, string storageName)
        {
            DataStorage dataStorage = null;
            var defs = new Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings();
            string xml = null;

            var guid = CRevElementSettings.schemaId();
            dataStorage = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(document, guid, storageName);

            if (dataStorage != null)
            {
                var ds = new CRevElementSettings(dataStorage);
                xml = ds.value("MC Connection Settings");
                if (!string.IsNullOrEmpty(xml))
                {
                    defs = SerializeXmlBase.FromXmlString<Welvidor.BelviLix.Common.Data.Serialization.ConnectionToolSettings>(xml);
                }
            }
            else
            {
                return null;
            }

            return defs;
        }

        /// <summary>
        /// Returns null when Module1.bboh gives 0 or Module1.bdqb gives a negative value. Otherwise
        /// the bboh value is used as the host element id, and the bdqb value is the connector id
        /// looked up among that host's end connectors.
        /// </summary>
        public static unsafe CRevConnector connectorById(Autodesk.Revit.DB.Document doc, CConnectionId* conId)
        {
            // Connection point.
            if (global::Module1.bboh(conId) == 0)
                return null;

            if (global::Module1.bdqb(conId) < 0)
                return null;

            var hostElem = new CRevElement(doc, ElemId.Create(global::Module1.bboh(conId)));

            var connectorQ = hostElem.endConnectors.connectorById(global::Module1.bdqb(conId));

            return connectorQ;
        }

        /// <summary>
        /// Gives null when the bboh value is 0 or no element has that id. A found element goes to
        /// the shared factory and the result is cast to CRevDetailedElement, so a factory result of
        /// another type throws InvalidCastException.
        /// </summary>
        public static unsafe CRevDetailedElement curvePart(Autodesk.Revit.DB.Document doc, CConnectionId* host)
        {
            if (global::Module1.bboh(host) == 0)
                return null;

            var elem = doc.GetElement(ElemId.Create(global::Module1.bboh(host)));
            if (elem != null)
            {
                return (CRevDetailedElement)CRevElementFactory.instance.createDetailedElement(elem);
            }

            return null;
        }
    }

    public partial class CRevConnectionTypeSelector
    {
        /// <summary>
        /// flags is a bit mask that enables the matching buttons: 1 point, 2 line, 4 area.
        /// </summary>
        public CRevConnectionTypeSelector(UIDocument uiDoc, int flags)
        {
            m_uiDoc = uiDoc;
            m_flags = flags;
        }

        /// <summary>
        /// Places the tool window at the top-left corner of the active view's window rectangle. It
        /// adds three mode buttons with ids 1, 2 and 3 and a close button with id 0. All four
        /// buttons run onUserClose, so any click closes the window and ends the wait below.
        /// Whatever id SelectedButtonId then reports is cast straight to ConnectionType.
        /// </summary>
        public ConnectionType selectConnectionType()
        {
            var r = CRevView.activeView(m_uiDoc.Document).uiView(m_uiDoc).GetWindowRectangle();
            m_toolWnd = new Welvidor.BelviLix.GUI.Views.ToolWindow();
            m_toolWnd.Top = r.Top;
            m_toolWnd.Left = r.Left;

            CRevToolBarVM toolVm = new CRevToolBarVM(CRevString.localStr(30870, "Selection mode"), "ConnectionTypeTemplate");
            var commandDelegate = new Action<object>(onUserClose);
            var relayCommand = new WPFAPI.Utils.RelayCommand(commandDelegate);
            var closeCommand = new Action<object>(onUserClose);
            var closeRelayCommand = new WPFAPI.Utils.RelayCommand(closeCommand);

            CRevToolBarButtonVM toolBarButton = new CRevToolBarButtonVM(1, relayCommand);
            // With flags 0, all three mode buttons are disabled and only the close button can end
            // the selection.
            if ((m_flags & (int)ConnectionType.ConnectionPoint) != 0)
            {
                toolBarButton.IsEnabled = true;
            }
            else
            {
                toolBarButton.IsEnabled = false;
            }
            toolVm.AddButton(toolBarButton);

            toolBarButton = new CRevToolBarButtonVM(2, relayCommand);
            if ((m_flags & (int)ConnectionType.ConnectionLine) != 0)
            {
                toolBarButton.IsEnabled = true;
            }
            else
            {
                toolBarButton.IsEnabled = false;
            }
            toolVm.AddButton(toolBarButton);

            toolBarButton = new CRevToolBarButtonVM(3, relayCommand);
            // The area button tests bit 1 << (ConnectionArea - 1) instead of the enum value
            // itself.
            if ((m_flags & (1 << ((int)ConnectionType.ConnectionArea - 1))) != 0)
            {
                toolBarButton.IsEnabled = true;
            }
            else
            {
                toolBarButton.IsEnabled = false;
            }
            toolVm.AddButton(toolBarButton);

            toolVm.CloseButton = new CRevToolBarButtonVM(0, closeRelayCommand);

            // The window is open until this window is closed.
            // Selection type can be changed by clicking the buttons in window.
            WPFAPI.Views.Utils.WindowManager.Instance.ShowModelessWindow(m_toolWnd, toolVm);
            // Waits here until the window closes; reading the selection before this would give the
            // state before any click.
            CRevUtil.waitForWindow(m_toolWnd);

            int selection = toolVm.SelectedButtonId();
            GC.KeepAlive(this);

            return (ConnectionType)selection;
        }

        /// <summary>
        /// Needs selectConnectionType to have created m_toolWnd first; called before that, it
        /// throws NullReferenceException.
        /// </summary>
        public void onUserClose(object param)
        {
            m_toolWnd.Close();
            GC.KeepAlive(this);
        }

        private UIDocument m_uiDoc;
        private GUI.Views.ToolWindow m_toolWnd;
        private int m_flags;
    }
}
