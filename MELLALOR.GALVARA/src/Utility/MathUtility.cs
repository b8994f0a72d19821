/*
 * Extension wrappers over System.Math for rounding, absolute values and powers, plus
 * piecewise-linear lookup in tables, relative equality and angle conversion. Lagrange finds the
 * table interval that holds x and passes it to LinearInterpolating.
 */
using System;

namespace MELLALOR.GALVARA.Utility
{
    public static class MathUtility
    {
        /// <summary>
        /// The double and float versions round midpoints to even, but the decimal version rounds
        /// away from zero: 2.5 gives 2 here and 3 as a decimal.
        /// </summary>
        public static double Round(this double value, int decimals = 0) => Math.Round(value, decimals);
        public static float Round(this float value, int decimals = 0) => (float)Math.Round(value, decimals);
        public static decimal Round(this decimal value, int decimals = 0, MidpointRounding mode = MidpointRounding.AwayFromZero) => Math.Round(value, decimals, mode);

        public static int Abs(this int value) => Math.Abs(value);
        public static double Abs(this double value) => Math.Abs(value);
        public static float Abs(this float value) => Math.Abs(value);
        public static decimal Abs(this decimal value) => Math.Abs(value);

        public static double Pow(this int value, double pow) => Math.Pow(value, pow);
        public static double Pow(this double value, double pow) => Math.Pow(value, pow);
        public static float Pow(this float value, float pow) => (float)Math.Pow(value, pow);
        /// <summary>
        /// The result is computed in double, and the cast back throws OverflowException if it
        /// exceeds the decimal range.
        /// </summary>
        public static decimal Pow(this decimal value, decimal pow) => (decimal)Math.Pow((double)value, (double)pow);
        public static double LinearInterpolating(double x, double x0, double x1, double y0, double y1)
        {
            // When both x-values are equal, the midpoint of y is returned: y0=1 and y1=3 give 2.
            if (x1 - x0 == 0)
                return (y0 + y1) / 2;

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        public static double Lagrange(double x, double[] xValues, double[] yValues)
        {
            if (xValues.Length != yValues.Length)
            {
                throw new ArgumentException("Arrays must be of equal length.");
            }

            // The x-values must be in ascending order. For xs {1,2} and ys {10,20}, x=1.5 falls in
            // [1,2) and returns 15.
            for (int i = 0; i < xValues.Length - 1; i++)
            {
                if (x - xValues[i] == 0)
                    return yValues[i];
                else if (x >= xValues[i] && x < xValues[i + 1])
                {
                    return LinearInterpolating(x, xValues[i], xValues[i + 1], yValues[i], yValues[i + 1]);
                }
            }

            // The last point matches only exactly; x beyond either end, or empty arrays, reach the
            // throw.
            if (xValues.Length > 0 && x - xValues[xValues.Length - 1] == 0)
                return yValues[yValues.Length - 1];

            throw new System.ArgumentException("x-value are out of bounds");
        }

        /// <summary>
        /// Machine-epsilon precision comparison.
        /// </summary>
        public static bool EpsilonEqual(this double x, double y)
        {
            // The tolerance grows with the larger magnitude. Comparing 0 with 1e-300 gives false,
            // while 0 with 0 gives true.
            double epsilon = Math.Max(Math.Abs(x), Math.Abs(y)) * 1e-15;
            return Math.Abs(x - y) <= epsilon;
        }

        public static double ToRadians(this double valueInDegrees) => valueInDegrees * Math.PI / 180;

        public static double ToDegrees(this double valueInRadians) => 180.0 / Math.PI * valueInRadians;
    }


}
