// Stand-in for Autodesk.Revit.DB.Events.UndoOperation of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.Events;

public enum UndoOperation
{
	TransactionCommitted = 0,
	TransactionUndone = 1,
	TransactionRedone = 2,
	TransactionGroupRolledBack = 3,
	TransactionRolledBack = 4
}
