/*
 * A plain data holder for one space or room: its identifiers and name, design heating and cooling
 * loads, DB and ESBO airflow and load values, two area fields, and a useDB selector.
 */
namespace Welvidor.BelviLix
{
    public class CRevSpaceRoomInformation
    {
        public string guid;
        public string name;
        public string number;
        public double designHeatLoad;
        public double designCoolingLoad;
        public double specifiedSupplyAirflowDB;
        public double specifiedReturnAirflowDB;
        public double specifiedExhaustAirflowDB;
        public double specifiedSupplyAirflowESBO;
        public double specifiedReturnAirflowESBO;
        public double specifiedHeatDry;
        public double specifiedCoolDry;
        public double specifiedTotSensibleESBO;
        public double specifiedSupplyAirDryESBO;
        public double area;
        public double spaceArea;
        public bool useDB;
    }
}
