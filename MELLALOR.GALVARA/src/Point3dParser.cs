/*
 * Converts text to a Rhino Point3d. Both TryParse overloads hand the coordinate work to
 * Text.TryParse3D, and Parse wraps TryParse and throws instead of returning false.
 */
using System;
using System.Linq;
using Rhino.Geometry;

namespace MELLALOR.GALVARA
{
	public static class Point3dParser
	{
		public static bool TryParse(string text, out Point3d result)
		{
			// A null provider is passed straight through to Text.TryParse3D.
			return TryParse(text, null, out result);
		}

		public static bool TryParse(string text, IFormatProvider formatProvider, out Point3d result)
		{
			if (Text.TryParse3D(text, formatProvider, out double x, out double y, out double z))
			{
				result = new Point3d(x, y, z);
				return true;
			}
			// On failure the out value is set to a default point, as C# requires of every out
			// parameter.
			result = new Point3d();
			return false;
		}

		public static Point3d Parse(string value, IFormatProvider formatProvider = null)
		{
			if (TryParse(value, formatProvider, out Point3d result))
			{
				return result;
			}
			throw new FormatException("Could not parse a Point3D from the string " + value);
		}
	}
}
