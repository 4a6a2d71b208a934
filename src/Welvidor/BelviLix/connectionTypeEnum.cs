namespace Welvidor.BelviLix
{
	/// <summary>
	/// The connection of an installed fitting whose size is asked: the two main ends and the two branches.
	/// </summary>
	public enum connectionTypeEnum
	{
		CONNECTION_MAIN,
		CONNECTION_MAIN_2,
		CONNECTION_SECONDARY_1,
		CONNECTION_SECONDARY_2
	}
}
