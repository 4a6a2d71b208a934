// Stand-in for Autodesk.Revit.DB.Plumbing.PipeSystemType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Plumbing;

public enum PipeSystemType
{
	UndefinedSystemType = 0,
	SupplyHydronic = 1,
	ReturnHydronic = 2,
	DomesticHotWater = 3,
	DomesticColdWater = 4,
	Sanitary = 5,
	Vent = 6,
	Storm = 7,
	FireProtectWet = 8,
	FireProtectDry = 9,
	FireProtectPreaction = 10,
	FireProtectOther = 11,
	Fitting = 12,
	OtherPipe = 13,
	GasPiping = 14,
	Heating = 15,
	Supply = 16
}
