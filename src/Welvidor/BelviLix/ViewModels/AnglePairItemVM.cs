/*
 * A list item for an angle pair: its two angles, route index and solution flag, with equality
 * comparing all four values.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// List item of an angle pair; two items are equal when they hold the same pair.
	/// </summary>
	public partial class AnglePairItemVM : SimpleItemVM
	{
		public AnglePairItemVM(double angle1, double angle2, int routeIndex, bool isSolutionForAll)
		{
			Angle1 = angle1;
			Angle2 = angle2;
			RouteIndex = routeIndex;
			IsSolutionForAll = isSolutionForAll;
		}

		public double Angle1 { get; private set; }
		public double Angle2 { get; private set; }
		public int RouteIndex { get; private set; }
		public bool IsSolutionForAll { get; private set; }

		public override bool Equals(object obj)
		{
			AnglePairItemVM other = obj as AnglePairItemVM;
			return other != null && other.Angle1 == Angle1 && other.Angle2 == Angle2
				&& other.RouteIndex == RouteIndex && other.IsSolutionForAll == IsSolutionForAll;
		}

		public override int GetHashCode()
		{
			// IsSolutionForAll is left out of the hash, which still keeps equal items hashing
			// alike, since they also share the three values hashed.
			return Angle1.GetHashCode() ^ Angle2.GetHashCode() ^ RouteIndex;
		}
	}
}
