/*
 * Converts text to a Rhino Point2d. Both TryParse overloads hand the coordinate work to
 * Text.TryParse2D, and Parse wraps TryParse and throws instead of returning false.
 */
using System;
using System.Linq;
using Rhino.Geometry;

namespace MELLALOR.GALVARA
{
	public static class Point2dParser
	{
		public static bool TryParse(string text, out Point2d result)
		{
			// A null provider is passed straight through to Text.TryParse2D.
			return TryParse(text, null, out result);
		}

		public static bool TryParse(string text, IFormatProvider formatProvider, out Point2d result)
		{
			if (Text.TryParse2D(text, formatProvider, out double x, out double y))
			{
				result = new Point2d(x, y);
				return true;
			}
			// On failure the out value is set to a default point, as C# requires of every out
			// parameter.
			result = new Point2d();
			return false;
		}

		public static Point2d Parse(string value, IFormatProvider formatProvider = null)
		{
			if (TryParse(value, formatProvider, out Point2d result))
			{
				return result;
			}
			throw new FormatException("Could not parse a Point2D from the string " + value);
		}
	}
}
