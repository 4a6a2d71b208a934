/*
 * A plain point with X, Y and Z attributes for XML serialization. It converts to and from Revit
 * XYZ without changing units, so values keep whatever units the source point used.
 */
using System.Xml.Serialization;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
    public class CRevXYZ
    {
        #region constructors

        public CRevXYZ(double x0, double y0, double z0)
        {
            x = x0;
            y = y0;
            z = z0;
        }

        public CRevXYZ(XYZ p)
        {
            x = p.X;
            y = p.Y;
            z = p.Z;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances before it sets
        /// the attributes.
        /// </summary>
        public CRevXYZ() {
            x = 0.0;
            y = 0.0;
            z = 0.0;
        }
        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "X")]

        public double x { get; set; }
        [XmlAttribute(AttributeName = "Y")]
        public double y { get; set; }
        [XmlAttribute(AttributeName = "Z")]
        public double z { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new XYZ on each call; changing this object later does not affect points
        /// already returned.
        /// </summary>
        public XYZ xyz()
        {
            var p = new XYZ(x, y, z);
            return p;
        }

        
        #endregion
    }
}
