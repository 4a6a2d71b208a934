namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Where the install tool bar places a face-based product.
	/// </summary>
	public enum CRevFacePlacement
	{
		Undefined,
		Face,
		VerticalFace,
		WorkPlane
	}
}
