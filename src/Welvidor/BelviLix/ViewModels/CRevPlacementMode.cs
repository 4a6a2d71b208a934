namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// How the install tool bar places a product; the placement mode panel's buttons report these
	/// values as their ids.
	/// </summary>
	public enum CRevPlacementMode
	{
		Undefined,
		Free,
		FreeVerticalRotation,
		Auto,
		Smart,
		SmartCollar,
		Continuous,
		EndOfDuct,
		SideOfDuct,
		SelectedSize,
		Ceiling,
		ArrayDrawLine,
		ArrayPickLine,
		ArrayCeiling,
		ArrayDefineArea,
		ArrayDrawArea,
		ArrayPickSpace
	}
}
