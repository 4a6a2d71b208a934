namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract partial class CRevPartWorkNew
    {
        /// <summary>
        /// Joins the two connectors: directly when their sizes match, else through a new
        /// transition (reducer). When no transition can be made, the connectors are joined
        /// directly, reducerTypeNotFound is set, the results get the message and false is
        /// returned.
        /// </summary>
        public static bool connectWithTransition(CRevDetailedElement elem1, CRevConnector conn1, CRevDetailedElement elem2, CRevConnector conn2, ref CRevProductElement createdReducer, CRevOperationResult results, ref bool reducerTypeNotFound)
        {
            createdReducer = null;
            reducerTypeNotFound = false;
            if (!conn1.isReducerNeededWith(conn2))
            {
                conn1.connector.ConnectTo(conn2.connector);
                return true;
            }
            createdReducer = CRevCurveElement.connectWithTransition(conn1, conn2);
            if (createdReducer != null)
                return true;
            reducerTypeNotFound = true;
            results?.addResultMessage(CRevString.localStr(878, "Could not find a matching Transitions. Please check the routing preferences of the used type."),
                878, CRevResultMessage.ResultType.Error, new System.Collections.Generic.List<object> { elem1, elem2 });
            return false;
        }

        /// <summary>
        /// Joins the second curve into the first (the second is deleted); tap data that named
        /// the second as its main curve names the first from now on.
        /// </summary>
        protected void joinCurves(CRevCurveElement c1, CRevCurveElement c2, System.Collections.Generic.List<CRevTapCurveDataNew> tapCurves)
        {
            Autodesk.Revit.DB.ElementId removedId = c2.element.Id;
            if (!c1.join(c2) || tapCurves == null)
                return;
            foreach (CRevTapCurveDataNew tap in tapCurves)
            {
                if (tap.mainCurveId == removedId)
                    tap.mainCurveId = c1.element.Id;
            }
        }

        /// <summary>The virtual (native) project the calculation network is built on.</summary>
        protected unsafe void setVirtualProject(CMrvProject* project)
        {
            m_virtualProject = project;
        }
    }
}
