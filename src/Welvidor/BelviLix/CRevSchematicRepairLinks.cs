/*
 * Keeps tool-window, window and view-model references, some per instance and some static, plus a
 * static id string. Its code closes the instance's tool window on request and creates the id once.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    class CRevSchematicRepairLinks
    {
        public static string m_VmId;
        UIDocument m_uiDocument;
        ToolWindow m_toolWnd;
        static ToolWindow sm_toolWnd;
        static CRevRepairSchematicLinkVM sm_repairLinksVM;
        RepairSchematicLinkWindow m_repairLinksWnd;
        static RepairSchematicLinkWindow sm_repairLinksWnd;

        /// <summary>
        /// Closes this instance's window but clears the static sm_toolWnd, so any code reading
        /// sm_toolWnd afterwards sees no open window.
        /// </summary>
        public void onSelectionModeUserClose(object param)
        {
            m_toolWnd.Close();
            sm_toolWnd = null;
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Runs once before the class is first used, so m_VmId is a single fresh GUID string for
        /// the whole class, not one per instance.
        /// </summary>
        static CRevSchematicRepairLinks()
        {
            Guid guid = Guid.NewGuid();
            m_VmId = guid.ToString();
        }
    }
}
