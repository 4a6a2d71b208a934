using Autodesk.Revit.DB;

namespace NorroVan.Models
{
    /// <summary>
    /// A room or space of a linked model, whose number, name, level and area can be taken over.
    /// </summary>
    public class SpaceModel : BaseData
    {
        public string Number { get; set; }

        public string Name { get; set; }

        public Level SelectedLevel { get; set; }

        public double Area { get; set; }

        /// <summary>
        /// True for elements of a linked IFC model (a "*.ifc.rvt" file).
        /// </summary>
        public bool IsFromIfcModel => Element?.Document?.PathName?.ToLower().EndsWith(".ifc.rvt") == true;

        /// <summary>
        /// An IFC model's spaces come in as elements exported as IfcSpace.
        /// </summary>
        public bool IsSpaceFromIfcModel()
        {
            return Element?.LookupParameter("IfcExportAs")?.AsString() == "IfcSpace";
        }

        public override void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {
            base.SetOtherData(linkInstance, element);
            Name = element.Name;
            if (element is SpatialElement spatial)
            {
                Number = spatial.Number;
                SelectedLevel = spatial.Level;
                Area = spatial.Area;
            }
        }
    }
}
