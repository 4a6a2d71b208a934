namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// What the install tool bar is doing.
	/// </summary>
	public enum CRevToolbarState
	{
		NormalExitState,
		PlacingGenericElement,
		CreatingByBelviLixSize,
		CreatingOnConnection,
		CreatingArray,
		CreatingArrayWithProduct,
		ModifyingProperties
	}
}
