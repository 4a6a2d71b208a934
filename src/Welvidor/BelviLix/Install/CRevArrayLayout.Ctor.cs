namespace Welvidor.BelviLix.Install
{
	public partial class CRevArrayLayout
	{
		/// <summary>
		/// The layout keeps its own copy of the point array (each layout frees its array when
		/// disposed); the points themselves are shared.
		/// </summary>
		public unsafe CRevArrayLayout(CGmPointArray* points, int columnDistance, int rowDistance, int wallDistance, CRevArrayLayout.WarningFlags warningFlags)
		{
			if (points != null)
			{
				this.points = NativeHeap.New<CGmPointArray>();
				*this.points = *points;
			}
			this.columnDistance = columnDistance;
			this.rowDistance = rowDistance;
			this.wallDistance = wallDistance;
			this.warningFlags = warningFlags;
		}
	}
}
