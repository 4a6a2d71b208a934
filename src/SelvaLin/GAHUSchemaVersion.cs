/*
 * Holds the GUID string for the first version of the instance storage schema.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;

namespace SelvaLin
{
    class GAHUSchemaVersion
    {
        public static String InstanceSchema_V1 = "6CF7DE13-9DE9-4D08-AA6C-C059774A52C5";
    }
}
