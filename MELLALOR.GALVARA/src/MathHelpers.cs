using Rhino.Geometry;

namespace MELLALOR.GALVARA
{
	///<summary>Provides some common math functions</summary>
	public static class MathHelpers
	{
		/// <summary>Performs very fast inverse square root operation as defined in
		/// https://en.wikipedia.org/wiki/Fast_inverse_square_root </summary>
		/// <param name="x">Number, whose inverse square root is to be found</param>
		/// <returns>1/√x</returns>
		public static unsafe double InverseSqrtFast(this double x)
		{
			// Taken before x is overwritten, because the Newton step below needs half the original
			// input.
			double xhalf = 0.5 * x;
			long i = *(long*)&x;         // reinterpret the floating point bits as an integer
			i = 0x5FE6EB50C7B537A9 - (i >> 1);
			x = *(double*)&i;
			// Only one Newton step is applied, so the result stays approximate.
			x *= (1.5 - xhalf * x * x);                    // 1st iteration
			return x;
		}
	}
}
