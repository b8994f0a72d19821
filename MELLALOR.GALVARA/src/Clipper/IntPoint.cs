namespace Clipper
{
	/// <summary>
	/// A point on Clipper's integer grid.
	/// </summary>
	public struct IntPoint
	{
		public long X;
		public long Y;

		public IntPoint(double x, double y)
		{
			X = (long)x;
			Y = (long)y;
		}
	}
}
