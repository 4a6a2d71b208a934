/*
 * Holds static state shared by the add-in. This includes an application initialized event, the
 * active add-in instance, parameter definitions created lazily from that add-in's application, and
 * the last valid view, which is updated from view activation events. The parameter definitions
 * depend on activeAddIn having been set before their first use.
 */
namespace Welvidor.BelviLix
{

    public class GalbeFenModule
    {

        private static System.EventHandler m_applicationInitialized = null;

        public static event System.EventHandler applicationInitialized
        {
            // Synchronized on a static accessor locks on the type, so adding and removing handlers
            // from several threads cannot lose a combined delegate.
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_applicationInitialized = (System.EventHandler)global::System.Delegate.Combine(m_applicationInitialized, value);
            }

            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_applicationInitialized = (System.EventHandler)global::System.Delegate.Remove(m_applicationInitialized, value);
            }

        }

        [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
        protected static void raise_applicationInitialized(object value0, System.EventArgs value1)
        {
            System.EventHandler handler = null;
            // Copying the delegate into a local first means a handler removed after the null check
            // cannot make the call fail on null.
            handler = m_applicationInitialized;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        private static IRevRevitAddIn sm_activeAddIn = null;

        private static Welvidor.RevitCommonUtils.CParamDefs sm_paramDefs = null;
        /*
        * Function name: clearCommandTelemetryData
        * Purpose of function:
        * Get telemetry to clear command data
        */
        public static void clearCommandTelemetryData()
        {
            // Delegates entirely to Module1.bdox.
            global::Module1.bdox();
        }

        internal static Welvidor.RevitCommonUtils.CParamDefs paramDefinitions
        {
            get
            {
                // Created on first access from the active add-in's application and reused after
                // that. If activeAddIn is still null at that point, the access throws.
                if (sm_paramDefs == null)
                    sm_paramDefs = Welvidor.RevitCommonUtils.CParamDefs.instance(activeAddIn.UIApp.Application);
                return sm_paramDefs;
            }
        }

        private static global::Autodesk.Revit.DB.View sm_lastValidView = null;

        internal static global::Autodesk.Revit.DB.View lastValidView
        {
            get
            {
                // Null until a valid view has been activated.
                return sm_lastValidView;
            }
        }

        public static IRevRevitAddIn activeAddIn
        {
            get
            {
                return sm_activeAddIn;
            }
            set
            {
                sm_activeAddIn = value;
            }
        }

        private static void appViewActivated(
                                             object sender, global::Autodesk.Revit.UI.Events.ViewActivatedEventArgs args)
        {
            // Only successful activation events can update the stored view.
            if (args.Status == global::Autodesk.Revit.DB.Events.RevitAPIEventStatus.Succeeded)
                setActiveValidView(args.CurrentActiveView);
        }

        /*
        * Function name: setActiveValidView
        *
        * @return void
        * Purpose of function:
        * If view is valid, set it as the latest valid view
        */
        private static void setActiveValidView(global::Autodesk.Revit.DB.View v)
        {
            // A null or invalid view leaves the previously stored view unchanged.
            if ((v != null) && CRevView.isValidView(v))
                sm_lastValidView = v;
        }

    }
}
