/*
 * Reads and writes one discipline's balancing methods in a named DataStorage element of the Revit
 * document. The element is found by the settings schema id together with the per-discipline name
 * from datastorageName. Reading never yields null: a missing storage or unreadable XML gives an
 * empty CRevBalancingMethods. Saving serializes the list to XML and stores it under the Options
 * setting, creating the DataStorage first if none exists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows;

using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevBalMethodStorageManager
    {
        public CRevBalMethodStorageManager()
        {
        }

        /// <summary>
        /// With no matching DataStorage, this returns an empty list with discipline 0. Unreadable
        /// XML gives the same result through getBalancingMethods.
        /// </summary>
        public static CRevBalancingMethods readBalancingMethods(Document doc, mrvNetwork.disciplineId discipline)
        {
            string xmlData;
            CRevElementSettings data;
            string dataStorageName = null;
            DataStorage foundDs = null;
            data = null;
            xmlData = null;
            CRevBalancingMethods retVal = null;
            Guid guid = CRevElementSettings.schemaId();
            dataStorageName = datastorageName(discipline);
            foundDs = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(doc, guid, dataStorageName);
            data = null;
            if (foundDs != null)
            {
                xmlData = null;
                data = new CRevElementSettings(foundDs);
                xmlData = data.value(CRevSettingNames.Options);
                retVal = CRevBalancingMethods.getBalancingMethods(xmlData);
            }
            else
            {
                retVal = new CRevBalancingMethods();
            }
            return retVal;
        }

        /// <summary>
        /// Creating the DataStorage and setting its value both change the document, so Revit
        /// requires the caller to have a transaction open. Returns false when methodList is null
        /// and true after writing otherwise.
        /// </summary>
        public static bool saveBalancingMethods(Document doc, List<CRevBalancingMethod> methodList, mrvNetwork.disciplineId discipline)
        {
            DataStorage dataSt = null;
            CRevElementSettings data = null;
            string dataStorageName = null;
            bool retval;
            string xmlData = null;
            CRevBalancingMethods methods = null;
            Guid guid = CRevElementSettings.schemaId();
            dataStorageName = datastorageName(discipline);
            dataSt = Welvidor.RevitAPI.Element.ElementIter.DataStorageByName(doc, guid, dataStorageName);
            data = null;
            if (dataSt == null)
            {
                dataSt = DataStorage.Create(doc);
                // Setting the name is what lets the next read or save find this element through
                // DataStorageByName.
                dataSt.Name = dataStorageName;
            }

            if (dataSt != null && methodList != null)
            {
                methods = new CRevBalancingMethods((int)discipline, methodList);
                data = new CRevElementSettings(dataSt);
                xmlData = methods.getXmlString();
                data.setValue(CRevSettingNames.Options, xmlData);
                data.saveWithoutCommit();
                retval = true;
            }
            else
            {
                retval = false;
            }
            return retval;
        }
        /// <summary>
        /// heat maps to the heat name. Every other disciplineId value shares the vent name.
        /// </summary>
        static public string datastorageName(mrvNetwork.disciplineId discipline)
        {
            string retVal;
            if (discipline == mrvNetwork.disciplineId.heat)
            {
                retVal = Welvidor.BelviLix.Common.Data.DataStorageNames.HeatBalancingMethods;
            }
            else 
            {
                retVal = Welvidor.BelviLix.Common.Data.DataStorageNames.VentBalancingMethods;
            }
            return retVal;
        }
    }
}
