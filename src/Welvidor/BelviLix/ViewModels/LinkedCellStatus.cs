namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// State of a cell in the schematic and element link tables.
	/// </summary>
	public enum LinkedCellStatus
	{
		empty,
		elementData,
		linkElement,
		selectionOngoing,
		NOLINK,
		ERROR
	}
}
