namespace BelviLix.Modify.UI
{
	/// <summary>
	/// The fitting choices of the segment-connect dialog: which add-in reducers and tees to force,
	/// and whether the joined systems are drainage systems.
	/// </summary>
	public class BelviLixFittings
	{
		public bool IsCheckDuctReducer { get; set; }
		public bool IsCheckRoundDuctReducer { get; set; }
		public bool IsCheckCableTrayReducer { get; set; }
		public bool IsCheckDrainageTee { get; set; }
		public bool IsDrainageFunctionSystem1 { get; set; }
		public bool IsDrainageFunctionSystem2 { get; set; }
	}
}
