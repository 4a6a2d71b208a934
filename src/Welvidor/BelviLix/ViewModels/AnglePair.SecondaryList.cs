using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class AnglePair
	{
		/// <summary>The pairs that can follow this pair on the route's second fitting.</summary>
		public List<AnglePair> SecondaryList { get; } = new List<AnglePair>();
	}
}
