namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A view model that tells which discipline is active.
	/// </summary>
	public interface IRevDisciplineVM
	{
		bool ventilationActive { get; }
		bool pipingActive { get; }
		bool electricalActive { get; }
	}
}
