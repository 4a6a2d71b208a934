/*
 * Root object that XmlSerializer writes as a CRevPipeSizeItemVMData element holding a list of
 * CRevPipeSizeItemVM pipe size items.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

using Welvidor.WPFAPI.Utils;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using System.Xml.Serialization;
using Welvidor.BelviLix;


namespace Welvidor.BelviLix.ViewModels
{
    [XmlInclude(typeof(CRevPipeSizeItemVM))]
    [XmlRoot("CRevPipeSizeItemVMData")]
    public class CRevPipeSizeItemVMArray
    {
        [XmlArray("CRevPipeSizeItemVMArray")]
        [XmlArrayItem("CRevPipeSizeItemVM")]
        public List<CRevPipeSizeItemVM> pipeSizeItemVMSet { get; set; }
        /// <summary>
        /// This is a public field, so XmlSerializer also writes it as an element.
        /// </summary>
        public CRevPipeSizeItemVM pipeSizeItem;

    }
}
