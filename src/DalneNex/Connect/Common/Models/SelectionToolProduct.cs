/*
 * Base for products placed from a selection tool. It holds the source product data set, the
 * placement point, the direction and normal vectors, and the user code, description and
 * manufacturer name.
 */
using RenriRix.Data;
using Newtonsoft.Json;
using System.Windows.Media.Media3D;

namespace DalneNex.Connect.Common.Models
{
    public class SelectionToolProduct
    {
        [JsonProperty("SelectionToolProductDatas")]
        public ProductDataSet SelectionToolProductDatas { get; set; }
        [JsonProperty("Position")]
        public Point3D Position { get; set; }
        /// <summary>
        /// KitchenHood rotates this vector to offset its parts, so the length of the vector scales
        /// those offsets.
        /// </summary>
        [JsonProperty("Direction")]
        public Vector3D Direction { get; set; }
        [JsonProperty("Normal")]
        public Vector3D Normal { get; set; }

        public string UserCode { get; set; }

        public string Description { get; set; }

        public string ManufacturerName { get; set; }

    }
}
