using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class AnglePairItemVM
	{
		/// <summary>The items of the pairs that can follow this pair.</summary>
		public List<AnglePairItemVM> SecondaryAngleList { get; } = new List<AnglePairItemVM>();
	}
}
