/*
 * Maps connectors to connection point ids through one process-wide dictionary. Both methods build
 * the same key from the owner's family unique id followed by the connector's id. A connection
 * point id is stored with addConnectionPointId and read back with connectionPointId, so a lookup
 * finds only what an earlier add stored. Connectors whose owner is not a FamilyInstance are
 * skipped on add and give 0 on lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Controls;
using Welvidor.BelviLix.Electrical;
using PmResources;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.BelviLix
{
    public class CRevConnectionPointIdManager
    {
        /// <summary>
        /// Keys are the family unique id followed by the connector id as text; values are
        /// connection point ids.
        /// </summary>
        Dictionary<String, Int32> connectorDict;
        static CRevConnectionPointIdManager sm_instance;
        /// <summary>
        /// Creates the shared instance on first call, so every caller works with one dictionary.
        /// </summary>
        public static CRevConnectionPointIdManager instance()
        {
            if (sm_instance == null)
            {
                sm_instance = new CRevConnectionPointIdManager();
            }
            return sm_instance;

        }
        private CRevConnectionPointIdManager()
        {
            connectorDict = new Dictionary<string, int>();
        }
        public void addConnectionPointId(CRevConnector conn, Int32 conPointId)
        {
            String key = null;
            String uuid = null;
            FamilyInstance owner = conn.owner as FamilyInstance;
            if (owner == null)
            {
                GC.KeepAlive(((Object) this));
                return;
            }
            Connector con = conn.connector;
            int id = con.Id;
            uuid = owner.Symbol.Family.UniqueId;
            // The key comes from the family rather than the instance, so the same connector id on
            // any instance of one family maps to one entry.
            key = uuid + (Object)id;
            // The first id stored for a key is kept, and later adds for that key are ignored.
            if (!connectorDict.ContainsKey(key))
            {
                connectorDict.Add(key, conPointId);
            }
            GC.KeepAlive(((Object) this));
        }
        public Int32 connectionPointId(CRevConnector conn)
        {
            String key = null;
            String uuid = null;
            FamilyInstance owner = conn.owner as FamilyInstance;
            if (owner == null)
            {
                GC.KeepAlive(((Object) this));
                return (0);
            }
            Connector con = conn.connector;
            int id = con.Id;
            uuid = owner.Symbol.Family.UniqueId;
            key = uuid + (Object)id;
            Int32 result;
            if (connectorDict.ContainsKey(key))
            {
                result = connectorDict[key];
                GC.KeepAlive(((Object) this));
                return (result);
            }
            GC.KeepAlive(((Object) this));
            // Returns 0 both when nothing was stored and when the owner is not a FamilyInstance.
            return (0);
        }       
    }
}
