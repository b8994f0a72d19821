/*
 * Parses text into a Rhino Vector2d through Text.TryParse2D, with a try-style pair of methods and
 * a Parse that throws on failure.
 */
using System;
using Rhino.Geometry;

namespace MELLALOR.GALVARA
{
    public static class Vector2dParser
    {
        /// <summary>
        /// A null format provider is passed on unchanged.
        /// </summary>
        public static bool TryParse(string text, out Vector2d result) => TryParse(text, null, out result);

        public static bool TryParse(string text, IFormatProvider formatProvider, out Vector2d result)
        {
            if (Text.TryParse2D(text, formatProvider, out double x, out double y))
            {
                result = new Vector2d(x, y);
                return true;
            }
            // On failure the result is the zero vector, so callers must check the return value.
            result = new Vector2d();
            return false;
        }

        public static Vector2d Parse(string value, IFormatProvider formatProvider = null)
        {
            if (TryParse(value, formatProvider, out var result))
                return result;
            // The message includes the rejected input text.
            throw new FormatException("Could not parse a Vector2D from the string " + value);
        }
    }
}
