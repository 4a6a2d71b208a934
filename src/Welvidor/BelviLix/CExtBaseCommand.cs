using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.External;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The add-in's Revit command: prepares the environment that the command's attributes demand,
    /// runs the command's tasks and finishes the operation. The attributes are read with
    /// inheritance, since the loaders that Revit creates carry none of them.
    /// </summary>
    // A command that names no view types of its own runs in the model views (its attributes are
    // read with inheritance, and the view demand refuses every view that no attribute names).
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Detail, ViewType.ThreeD)]
    public abstract class CExtBaseCommand : IExternalCommand
    {
        protected UIApplication m_uiApplication;

        protected UIDocument m_uiDocument;

        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            m_uiApplication = commandData.Application;
            m_uiDocument = m_uiApplication.ActiveUIDocument;
            BelviLixforRevit.instance.UIApp = m_uiApplication;
            PluginInit.Init(m_uiApplication);

            CRevSilentModeMsgHandler messageHandler = new CRevSilentModeMsgHandler();
            CRevMCEnvironmentManager environmentManager = new CRevMCEnvironmentManager(m_uiDocument.Document, messageHandler);
            IRevEnvironmentDemandProvider demands = environmentDemands;
            bool success = false;
            try
            {
                // Application, then project, then operation; a failed step stops the later ones.
                if (environmentManager.initApplication(demands) && environmentManager.initProject() && environmentManager.initOperation(demands))
                {
                    success = performCommandTasks();
                }
                else if (messageHandler.getResult().Count < 1)
                {
                    messageHandler.addMessage(22469, "Environment initialization failed");
                }
            }
            finally
            {
                environmentManager.finishOperation();
            }

            CRevOperationResult result = messageHandler.getResult();
            if (result.Count > 0)
            {
                message = result.lastResultMessage.message;
            }

            if (success)
                return Result.Succeeded;

            return result.Count > 0 ? Result.Failed : Result.Cancelled;
        }

        /// <summary>
        /// The command's id, from its CommandId attribute; null for a command without one.
        /// </summary>
        protected CommandId? commandId
        {
            get
            {
                object[] attributes = GetType().GetCustomAttributes(typeof(CommandIdAttribute), true);
                return attributes.Length > 0 ? ((CommandIdAttribute)attributes[0]).commandId : (CommandId?)null;
            }
        }

        /// <summary>
        /// The demands are the command's attributes.
        /// </summary>
        protected virtual IRevEnvironmentDemandProvider environmentDemands
        {
            get
            {
                return new CRevAttributeEnvDemandProvider(GetType());
            }
        }

        /// <summary>
        /// The source of the command's before and after events; a plain command has none.
        /// </summary>
        protected virtual ITriggerEventSource commandTrigger()
        {
            return null;
        }

        /// <summary>
        /// Hands the command to what runs it in this program: the feature that implements its id,
        /// else the engine, which holds the commands by id and name.
        /// </summary>
        private protected virtual bool performCommandTasks()
        {
            switch (commandId)
            {
                case CommandId.ProjectWizard:
                    return new ProjectWizard(m_uiApplication).Do();
                case CommandId.GenericAHU:
                    return new GenericAHU(m_uiApplication).Do();
                default:
                    Type command = GetType().Name.EndsWith("_Loader") ? GetType().BaseType : GetType();
                    return MrvApplication.RunCommand((int?)commandId ?? -1, command.Name.Substring("CExt".Length));
            }
        }
    }
}
