using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace NorroVan.Utils
{
    /// <summary>
    /// Runs actions from modeless windows inside Revit's API context: each Invoke queues the action
    /// and raises one external event, whose handler runs the queued actions in order.
    /// </summary>
    public class ExternalEventHelper : IExternalEventHandler
    {
        private readonly Queue<KeyValuePair<Action<UIApplication>, string>> actions = new Queue<KeyValuePair<Action<UIApplication>, string>>();
        private readonly ExternalEvent externalEvent;
        private string name = string.Empty;

        /// <summary>
        /// Must be created in an API context (a command), where external events can be made.
        /// </summary>
        public ExternalEventHelper(UIApplication uiApp)
        {
            UIApplication = uiApp;
            externalEvent = ExternalEvent.Create(this);
        }

        public UIApplication UIApplication { get; private set; }

        public void Invoke(Action<UIApplication> action, string actionName)
        {
            actions.Enqueue(new KeyValuePair<Action<UIApplication>, string>(action, actionName));
            externalEvent.Raise();
        }

        public void Execute(UIApplication app)
        {
            while (actions.Count > 0)
            {
                var action = actions.Dequeue();
                name = action.Value;
                action.Key(app);
            }
        }

        public string GetName()
        {
            return name;
        }
    }
}
