using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    public partial class CRevIfcBatchExportEvent
    {
        /// <summary>
        /// Runs the IFC batch export in the engine, which holds the commands by id and name.
        /// </summary>
        public virtual void Execute(UIApplication app)
        {
            MrvApplication.RunCommand((int)CommandId.ExportIFCBatch, "IfcBatchExport");
        }

        /// <summary>
        /// Once Revit has started, the registry flag is watched while Revit idles.
        /// </summary>
        private void onApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
        {
            m_uiApp = new UIApplication((Application)sender);
            registerIdlingEvent();
        }

        /// <summary>
        /// A set registry flag raises the external event, which runs Execute in Revit's API context.
        /// </summary>
        private void onIdling(object sender, IdlingEventArgs e)
        {
            if (checkRegistryStatus())
            {
                m_event.Raise();
            }
        }
    }
}
