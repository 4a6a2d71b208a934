/*
 * Finds routes between two connectors with a backtracking depth-first search. findRoutes resolves
 * both ends through getConnector and marks the start's owner as visited, then calls search. search
 * grows one shared path list and one visited set in place: it adds a step or element on the way in
 * and removes it on the way back, so sibling branches start clean. Each found route is copied out
 * of the path. A false return from search unwinds every level at once.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevFindRoute
    {
        public CRevFindRoute()
        {
            m_elemCache = new Dictionary<string, RElement>();
            m_connCache = new Dictionary<string, RConnector>();
        }

        /// <summary>
        /// Depth-first search over the connections from connFrom to connTo. A route lists the
        /// connections it passes, each as (connector left, connector entered); an element is
        /// passed at most once per route, and without m_allowManyNeighbours not through a
        /// branching element (more than two connectors). With onlyOne the search stops at the
        /// first route; reportProgress returning false stops it at once.
        /// </summary>
        protected IList<IList<Tuple<CRevConnector, CRevConnector>>> findRoutes(CRevConnector connFrom, CRevConnector connTo, bool onlyOne)
        {
            List<IList<Tuple<CRevConnector, CRevConnector>>> routes = new List<IList<Tuple<CRevConnector, CRevConnector>>>();
            RConnector start = getConnector(connFrom);
            RConnector end = getConnector(connTo);
            // A missing or disallowed end gives an empty list, not null.
            if (start == null || end == null || !allowConnector(start) || !allowConnector(end))
                return routes;
            HashSet<string> visited = new HashSet<string>();
            // Marking the start's owner keeps routes from re-entering the element they leave.
            if (start.owner != null)
                visited.Add(start.owner.uniqueId);
            search(start, end, new List<Tuple<CRevConnector, CRevConnector>>(), visited, routes, onlyOne);
            // Keeps this instance reachable until the search has returned.
            GC.KeepAlive(this);
            return routes;
        }

        /// <summary>False when the search is to stop.</summary>
        private bool search(RConnector conn, RConnector end, List<Tuple<CRevConnector, CRevConnector>> path, HashSet<string> visited,
                            List<IList<Tuple<CRevConnector, CRevConnector>>> routes, bool onlyOne)
        {
            if (!reportProgress())
                return false;
            foreach (RConnector neighbour in getConnectorNeighbours(conn))
            {
                if (!allowConnector(neighbour))
                    continue;
                // The step is pushed before the end test, so a found route includes it. It is
                // popped again on every way out of this loop body.
                path.Add(Tuple.Create(conn.connector, neighbour.connector));
                bool goOn = true;
                if (RConnector.areSame(neighbour, end))
                {
                    // A copy is stored because path keeps changing as the search backtracks.
                    routes.Add(new List<Tuple<CRevConnector, CRevConnector>>(path));
                    goOn = !onlyOne;
                }
                else
                {
                    RElement owner = neighbour.owner;
                    // HashSet.Add returns false for an owner already on the current path, which
                    // stops cycles.
                    if (owner != null && allowElement(owner) && visited.Add(owner.uniqueId))
                    {
                        IList<RConnector> connectors = getElementConnectors(owner);
                        // An element with at most two connectors has only one way onward besides
                        // the one entered.
                        if (m_allowManyNeighbours || connectors.Count <= 2)
                        {
                            foreach (RConnector next in connectors)
                            {
                                if (next == null || RConnector.areSame(next, neighbour) || !allowConnector(next))
                                    continue;
                                // When the end is one of this element's connectors, the route is
                                // recorded without adding a step through the element.
                                if (RConnector.areSame(next, end))
                                {
                                    routes.Add(new List<Tuple<CRevConnector, CRevConnector>>(path));
                                    goOn = !onlyOne;
                                }
                                else
                                {
                                    goOn = search(next, end, path, visited, routes, onlyOne);
                                }
                                if (!goOn)
                                    break;
                            }
                        }
                        // Unmarking lets other branches pass through this element again.
                        visited.Remove(owner.uniqueId);
                    }
                }
                path.RemoveAt(path.Count - 1);
                // A stop propagates, and each caller returns false in turn.
                if (!goOn)
                    return false;
            }
            return true;
        }
    }
}
