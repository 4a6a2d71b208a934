// Stand-in for Autodesk.Revit.DB.TransactionStatus of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public enum TransactionStatus
{
	Uninitialized = 0,
	Started = 1,
	RolledBack = 2,
	Committed = 3,
	Pending = 4,
	Error = 5,
	Proceed = 6
}
