/*
 * Keeps the state for the create-schematic-link dialog: the UI document, its view model and window
 * references. A static constructor gives the class one random GUID string, created once per
 * application domain and shared by every instance.
 */
using System;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    class CRevCreateSchematicLink
    {
        #region members

        private UIDocument m_uiDocument;
        private CRevCreateSchematicLinkVM m_linkVM;
        private GUI.Views.CreateSchematicLinkWindow m_linkWnd;
        private static GUI.Views.CreateSchematicLinkWindow sm_linkWnd;

        static private string m_VmId;

        #endregion

        #region constructors

        static CRevCreateSchematicLink()
        {
            var newGuid = Guid.NewGuid();
            m_VmId = newGuid.ToString();
        }
        #endregion
    }
}
