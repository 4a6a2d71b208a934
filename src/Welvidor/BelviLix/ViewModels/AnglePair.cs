using System;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A pair of fitting angles that connects a device, with the index of the route it belongs to;
	/// pairs sort by first angle, then second angle.
	/// </summary>
	public partial class AnglePair : IComparable<AnglePair>
	{
		public AnglePair(double angle1, double angle2, int routeIndex, bool isSolutionForAll)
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

		public int CompareTo(AnglePair other)
		{
			int result = Angle1.CompareTo(other.Angle1);
			return result != 0 ? result : Angle2.CompareTo(other.Angle2);
		}
	}
}
