/*
 * Models a kitchen hood built from a product data set. The first entry carries the main hood data
 * as JSON, entries other than "dOtherPartType" describe devices whose airflows are summed by type,
 * and a "dOtherPartType" entry carries the Q-model parameter string. Init fills the properties
 * from that data, needs SelectionToolProductDatas to be set, and is called by the data
 * constructor. Compare matches two hoods by product code and by their Q-model parameters in any
 * order. The calculators place a main part relative to a sub-device along the hood's direction
 * rotated in the XY plane.
 */
using BelviLix.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using System.Windows.Media.Media3D;

using static BelviLix.Plugins.SyradexDefines;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using System.Windows;

namespace DalneNex.Connect.Common.Models
{

    public class KitchenHood : SelectionToolProduct
    {

        /// <summary>
        /// Init only adds to this list, so calling Init again on the same instance duplicates the
        /// devices.
        /// </summary>
        public List<HoodDevice> Devices { get; set; } = new List<HoodDevice>();

        public KitchenHood()
        {
        }

        /// <summary>
        /// Systems must be non-null before ExtractSystems or SupplySystems is read.
        /// </summary>
        public KitchenHood(ProductDataSet hoodData, List<BelviLixProjectSystem> systems, string manufacturer)
        {
            Systems = systems;
            SelectionToolProductDatas = hoodData;
            ManufacturerName = manufacturer;
            Init();
        }

        // Read the necessary properties from the ProductDataList
        public void Init(bool isImport = false)
        {
            // Any failure, such as an empty list, malformed JSON or null CustomData, is caught and
            // shown in a message box. Properties set before the failure keep their values, and
            // SetQmodelParams is skipped.
            try
            {
                double extractAirflow = 0;
                double suplyAirflow = 0;
                // READ MAIN HOOD DATA
                var proData = JsonConvert.DeserializeObject<MainHoodData>(SelectionToolProductDatas.ProductDataList[0].CustomData);
                Height = proData.Height;
                Width = proData.Width;
                InstallationType = proData.InstallationType;
                InsertionPoint = proData.InsertionPoint;
                HoodTextFormat = proData.HoodText;
                StoredEditData = proData.StoredEditData;
                InstallationHeight = proData.InstallationHeight;
                ExhaustChamber1KValue = proData.ExhaustChamber1KValue;
                ExhaustChamber2KValue = proData.ExhaustChamber2KValue;
                SupplyChamber1KValue = proData.SupplyChamber1KValue;
                SupplyChamber2KValue = proData.SupplyChamber2KValue;

                // READ DEVICES
                if (!isImport)
                {
                    // On import this loop and the airflow totals are skipped, so only the main
                    // data and the Q-model parameters are read. The loop also visits the first
                    // entry, so that entry counts as a device unless its ClassName is
                    // "dOtherPartType".
                    foreach (var pdl in SelectionToolProductDatas.ProductDataList)
                    {
                        if (pdl.ClassName != "dOtherPartType")
                        {
                            // The anonymous object gives DeserializeAnonymousType its shape, so
                            // its field types decide how each value is read: Airflow as a double,
                            // and YPos, DeviceType and AirflowBalanceCalc as ints.
                            var def = new
                            {
                                Airflow = 0.0,
                                YPos = 0,
                                DeviceType = 2,
                                AirflowBalanceCalc = 0
                            };
                            var data = JsonConvert.DeserializeAnonymousType(pdl.CustomData, def);
                            // DeviceType is cast from the raw integer without a check, so an
                            // unknown number becomes an unnamed HoodDeviceType that matches no
                            // case in the switch below.
                            var device = new HoodDevice
                            {
                                Airflow = data.Airflow,
                                YPos = data.YPos,
                                DeviceType = (HoodDeviceType)data.DeviceType,
                                SpecificFlowBalanceCalc = data.AirflowBalanceCalc
                            };
                            Devices.Add(device);
                            // Only Supply and Extract add to the totals; devices of any other type
                            // are listed but add no airflow. A supply device also sets
                            // IncludesSupplyDevice, which nothing here sets back to false.
                            switch (device.DeviceType)
                            {
                                case HoodDeviceType.Supply:
                                    suplyAirflow += data.Airflow;
                                    IncludesSupplyDevice = true;
                                    break;
                                case HoodDeviceType.Extract:
                                    extractAirflow += data.Airflow;
                                    break;
                            }
                        }
                    }
                    // A zero total leaves the current property untouched. Example: extract devices
                    // of 300 and 200 set ExtractAirflow to 500, while no supply device leaves
                    // SupplyAirflow as it was.
                    if (suplyAirflow != 0) SupplyAirflow = suplyAirflow;
                    if (extractAirflow != 0) ExtractAirflow = extractAirflow;
                }
                SetQmodelParams();
            }
            catch (Exception)
            {
                MessageBox.Show("Hood instance data could not be read", "Error");
            }
        }

        [JsonProperty("TopLevelOfTheHood")]
        public int TopLevelOfTheHood { get; set; }
        [JsonProperty("BottomLevelOfTheHood")]
        public int BottomLevelOfTheHood { get; set; }
        [JsonProperty("Height")]
        public int Height { get; set; }
        public int Width { get; set; }

        public double InstallationHeight { get; set; }

        public string ExhaustChamber1KValue { get; set; }

        public string ExhaustChamber2KValue { get; set; }

        public string SupplyChamber1KValue { get; set; }

        public string SupplyChamber2KValue { get; set; }

        [JsonProperty("ExtractAirflow")]
        public double ExtractAirflow { get; set; }
        [JsonProperty("SupplyAirflow")]
        public double SupplyAirflow { get; set; }
        public bool IncludesSupplyDevice { get; set; }

        public bool AddHoodText { get; set; }
        public bool CreateAssembly { get; set; }


        // Systems
        [JsonIgnore]
        public List<BelviLixProjectSystem> Systems { get; set; }

        /// <summary>
        /// Throws if Systems is null. Each read builds a new list, so changing the returned list
        /// does not change Systems.
        /// </summary>
        [JsonIgnore]
        public List<BelviLixProjectSystem> ExtractSystems
        { get { return Systems.Where(s => s.SystemTypeID == EWA_SystemType.EWA_ST_EXHAUST).ToList(); } }

        [JsonIgnore]
        public List<BelviLixProjectSystem> SupplySystems
        { get { return Systems.Where(s => s.SystemTypeID == EWA_SystemType.EWA_ST_OUTDOOR_AIR).ToList(); } }

        /// <summary>
        /// An empty string, not null, when no system is selected.
        /// </summary>
        [JsonIgnore]
        public string ExtractSystemID
        { get { return SelectedExtractSystem?.ID ?? ""; } }
        [JsonIgnore]
        public string SupplySystemID
        { get { return SelectedSupplySystem?.ID ?? ""; } }

        // Hood Product

        public BelviLixProjectSystem SelectedExtractSystem { get; set; }
        public string ProductCode
        {
            get
            {
                // Empty when the list is empty or its first entry is not a ProductDataCloud.
                // Throws if SelectionToolProductDatas is null.
                var code = (SelectionToolProductDatas.ProductDataList.FirstOrDefault() as ProductDataCloud)?.Code ?? "";
                return code;
            }
        }

        public BelviLixProjectSystem SelectedSupplySystem { get; set; }

        // Properties
        [JsonIgnore]
        public string SelectedLevel { get; set; }
        public enum eInstallationType
        {
            WallInstallation = 0,
            IslandInstallation = 1,
            FrameInstallation = 2
        }
        public enum eInsertionPoint
        {
            Top = 0,
            Center = 1
        }
        public eInstallationType InstallationType { get; set; }
        public string StoredEditData { get; set; }
        /// <summary>
        /// Semicolon-separated parameter string, filled by SetQmodelParams and compared by Compare.
        /// </summary>
        public string QmodelParams { get; set; }

        public string ObjectHandle { get; set; }
        public string AssemblyHandle { get; set; }
        public eInsertionPoint InsertionPoint { get; set; }
        public string HoodTextFormat { get; set; }

        // Compare Method
        public bool Compare(KitchenHood anotherHood)
        {
            // Different product codes end the comparison; each ProductCode reads the hood's first
            // product data entry.
            if (!this.ProductCode.Equals(anotherHood.ProductCode)) return false;
            // Throws if either QmodelParams is null; SetQmodelParams sets an empty one when it
            // finds nothing.
            var oldQmodelParams = this.QmodelParams.Split(';').ToList();
            var newQmodelParams = anotherHood.QmodelParams.Split(';').ToList();

            // Sorting both lists makes order irrelevant while duplicates still count: "a;b;a"
            // equals "a;a;b" but not "a;b".
            var qModelsNotEqual = !oldQmodelParams.OrderBy(oldParam => oldParam).SequenceEqual(newQmodelParams.OrderBy(newParam => newParam));
            if (qModelsNotEqual) return false;

            return true;
        }

        // Calculators
        public Point3D CalculateMainPartPosition(HoodDevice device, Point3D subDevicePosition)
        {
            Point3D mainDevicePos;
            double distance;
            // Top uses the device's YPos directly as the offset. Center first subtracts half the
            // width, using integer division: with Width 1200 and YPos 200 the distance is 200 -
            // 600 = -400, which moves against the rotated direction. The default branch is reached
            // only by an unnamed enum value.
            switch (InsertionPoint)
            {
                case eInsertionPoint.Top:
                    distance = device.YPos;
                    mainDevicePos = CalculatePosFromSubDevice(distance, subDevicePosition);
                    break;
                case eInsertionPoint.Center:
                    var halfWidth = Width / 2;
                    distance = device.YPos - halfWidth;
                    mainDevicePos = CalculatePosFromSubDevice(distance, subDevicePosition);
                    break;
                default:
                    mainDevicePos = new Point3D(0, 0, TopLevelOfTheHood);
                    break;
            }
            // Side effect: the hood's own Position is overwritten with the result, so calling this
            // once per device leaves the position of the last device.
            Position = mainDevicePos;
            return mainDevicePos;
        }

        public Point3D CalculatePosFromSubDevice(double distance, Point3D subDevicePosition)
        {
            // Mapping (X, Y, Z) to (-Y, X, Z) turns Direction a quarter turn in the XY plane and
            // keeps Z. Example: Direction (1,0,0), distance 500 and sub-device (0,0,0) give
            // (0,500,0). The move equals the distance only when Direction has unit length.
            Vector3D rotDir = new Vector3D(Direction.Y * -1, Direction.X, Direction.Z);
            Vector3D move = Vector3D.Multiply(rotDir, distance);
            Point3D mainDevicePos = Point3D.Add(subDevicePosition, move);       
            return mainDevicePos;
        }

        // Setter for the Qmodel-attribute
        private void SetQmodelParams()
        {
            try
            {
                // Throws when no "dOtherPartType" entry, modification or QModelParams attribute
                // exists; the catch then keeps a value already set, else sets an empty one.
                var dOtherPart = SelectionToolProductDatas.ProductDataList.First(pdList => pdList.ClassName.Equals("dOtherPartType"));
                // Only the first modification is read. The local variable shadows the property,
                // which is why the next line needs "this.".
                var QmodelParams = dOtherPart.Modifications[0].ProductAttributes.First(attr => attr.Name.Equals("QModelParams")).Value;
                this.QmodelParams = QmodelParams;
            }
            catch (Exception)
            {
                this.QmodelParams = this.QmodelParams ?? "";
            }
        }
    }

}
