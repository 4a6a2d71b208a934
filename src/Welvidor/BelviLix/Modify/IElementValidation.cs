namespace Welvidor.BelviLix.Modify
{
	/// <summary>
	/// One rule that a picked element must pass; the selection filters apply every rule they hold.
	/// </summary>
	public interface IElementValidation
	{
		bool IsValid(Autodesk.Revit.DB.Element elem);
	}
}
