// Stand-in for Autodesk.Revit.DB.MEPSystemClassification of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum MEPSystemClassification
{
	UndefinedSystemClassification = 0,
	SupplyAir = 1,
	ReturnAir = 2,
	ExhaustAir = 3,
	SupplyHydronic = 4,
	ReturnHydronic = 5,
	DomesticHotWater = 6,
	DomesticColdWater = 7,
	Sanitary = 8,
	Vent = 9,
	Storm = 10,
	FireProtectWet = 11,
	FireProtectDry = 12,
	FireProtectPreaction = 13,
	FireProtectOther = 14,
	Fitting = 15,
	Global = 16,
	OtherPipe = 17,
	DataCircuit = 18,
	PowerCircuit = 19,
	Communication = 20,
	CommunicationDevice = 21,
	Controls = 22,
	Data = 23,
	ElectricalCircuit = 24,
	FireAlarm = 25,
	NurseCall = 26,
	Security = 27,
	Telephone = 28
}
