/*
 * Base for electrical replacers. It declares fields for electrical systems, connector sets keyed
 * by electrical system type, and stored parameter values, and it offers two helpers. findConnector
 * picks a connector by system type. stretchWires takes the element placed in the document and
 * walks the wires referencing its electrical connectors. For each wire listed in the supplied
 * data, it moves the end touching that element and then returns the far end to its saved XY point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Electrical
{
    abstract class CElectricalReplacer : CReplacer
    {
        protected enum TwoDSymbolType
        {
            Unknown = 0,
            Parametric = 1,
            Annotation = 2
        };

        protected bool m_isPanel;
        protected List<ElectricalSystem> m_eleSystems = null;   //КРАЙНЕ НЕ РЕКОМЕНДУЕТСЯ крутить re-auto connect у графических элементов!!!        
        protected Dictionary<ElectricalSystemType, CRevConnectorSet> m_neighbours;
        protected string m_unionId = null;

        protected TwoDSymbolType m_2DSymbolType;
        protected ElementId m_param_distributionSystem;
        protected string m_param_panelName;
        protected ElementId m_param_loadClassification;
        protected ValueType m_param_dX2D;
        protected ValueType m_param_dY2D;
        protected ValueType m_param_ang2D;
        protected ValueType m_param_showUnboundedOperationArea;

        /// <summary>
        /// Returns the first entry in set order whose Revit connector has the requested electrical
        /// system type. Null entries and entries without a Revit connector are skipped. A null set,
        /// or a set with no match, gives null.
        /// </summary>
        protected CRevConnector findConnector(CRevConnectorSet conns, ElectricalSystemType sysType)
        {
            CRevConnector conn = null;
            if (conns != null)
                foreach (CRevConnector cnn in conns)
                {
                    if (cnn == null)
                        continue;
                    if (cnn.connector == null)
                        continue;
                    if (cnn.connector.ElectricalSystemType == sysType)
                    {
                        GC.KeepAlive(this); 
                        return cnn;
                    }
                }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// растягивает проводники, подключенные к новому изделию в соответствии со старыми проводниками
        /// </summary>
        /// <param name="newElem">элемент, к которому привязаны проводники, и который находится в файле</param>
        /// <param name="wireData">информация по проводникам</param>
        protected void stretchWires(Document doc, CRevElement newElem, Dictionary<long, Tuple<bool, XYZ>> wireData)
        {
            //получаем коннекторы нового элемента
            CRevConnectorSet conns = newElem.electricalConnectors;
            // Without electrical connectors on the new element there is nothing to stretch, and
            // wireData is ignored.
            if (conns == null)          //коннекторы не появились
                GC.KeepAlive(this);     //только чистка
            else
            {
                //проходимся по всем новым коннекторам
                CRevWireRoute newRoute = new CRevWireRoute(doc);
                IEnumerator owConnEnum = null;
                Connector owConn = null;
                Wire ww = null;
                CRevWire wire = null;
                Tuple<bool, XYZ> wireInfo = null;
                XYZ dist = null;
                foreach (CRevConnector oldCnn in conns)     //проходимся по присоединительным пазам    
                {
                    if (oldCnn == null)
                        continue;
                    //проходимся по точкам присоединения присоединенных проводников
                    owConnEnum = oldCnn.connector.AllRefs.GetEnumerator();
                    while (owConnEnum.MoveNext())
                    {
                        owConn = (Connector)owConnEnum.Current;
                        if (owConn == null)
                            continue;
                        if (!owConn.IsValidObject)
                            continue;
                        if (owConn.ConnectorType != ConnectorType.End)
                            continue;
                        //если овнер проводник, то его растягиваем, если существовал раньше
                        ww = owConn.Owner as Wire;
                        if (ww != null)
                        {
                            wire = new CRevWire(ww);
                            wireInfo = null;
                            // Only wires whose Id64 is a key in wireData are changed; all others
                            // are left as they are. Item1 is passed on as the connected flag, and
                            // Item2 is the saved far-end point.
                            if (wireData.TryGetValue(wire.Id64, out wireInfo))
                            {
                                bool isConnected = wireInfo.Item1;
                                dist = wireInfo.Item2;
                                // The wire starts at the new element, so its start is moved onto
                                // the element. Its last vertex is then restored if it drifted. For
                                // example, saved point (10, 5) against an end at (10.002, 5) gives
                                // a distance of 0.002, which exceeds 0.001, so the vertex becomes
                                // (10, 5, 0). Z is always written as 0.
                                if (((bool)(ElementBase)wire.startElement) && (wire.startElement.Id64 == newElem.Id64))
                                {
                                    newRoute.moveWireEndPoint(newElem, wire, true, isConnected);
                                    if (dist.DistanceToXY(wire.endPoint) > 0.001)
                                        wire.wire.SetVertex(wire.wire.NumberOfVertices - 1, new XYZ(dist.X, dist.Y, 0));     //сохранение позиции проводника, как до удаления силового шкафа                                    
                                }
                                else if (((bool)(ElementBase)wire.endElement) && (wire.endElement.Id64 == newElem.Id64))
                                {
                                    newRoute.moveWireEndPoint(newElem, wire, false, isConnected);
                                    if (dist.DistanceToXY(wire.startPoint) > 0.001)
                                        wire.wire.SetVertex(0, new XYZ(dist.X, dist.Y, 0));     //сохранение положение проводника, как до удаления силового шкафа
                                }
                            }                                                        
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }
    }
}
