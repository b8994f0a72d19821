using System;
using System.Globalization;

namespace MELLALOR.GALVARA
{
	/// <summary>
	/// Reads coordinates from text such as "1.5, 2" or "(1,5; 2)" where the decimal separator is
	/// a comma.
	/// </summary>
	public static class Text
	{
		public static bool TryParse2D(string text, IFormatProvider formatProvider, out double x, out double y)
		{
			x = y = 0;
			var parts = Split(text, formatProvider, 2);
			return parts != null && TryParse(parts[0], formatProvider, out x) && TryParse(parts[1], formatProvider, out y);
		}

		public static bool TryParse3D(string text, IFormatProvider formatProvider, out double x, out double y, out double z)
		{
			x = y = z = 0;
			var parts = Split(text, formatProvider, 3);
			return parts != null && TryParse(parts[0], formatProvider, out x) && TryParse(parts[1], formatProvider, out y)
				&& TryParse(parts[2], formatProvider, out z);
		}

		/// <summary>
		/// Drops one pair of parentheses around the whole and splits on ',' (on ';' where the
		/// decimal separator is ','); null unless there are exactly count parts.
		/// </summary>
		private static string[] Split(string text, IFormatProvider formatProvider, int count)
		{
			if (text == null) return null;
			text = text.Trim();
			if (text.Length >= 2 && text[0] == '(' && text[text.Length - 1] == ')')
				text = text.Substring(1, text.Length - 2);
			char separator = NumberFormatInfo.GetInstance(formatProvider).NumberDecimalSeparator == "," ? ';' : ',';
			var parts = text.Split(separator);
			return parts.Length == count ? parts : null;
		}

		private static bool TryParse(string text, IFormatProvider formatProvider, out double value)
		{
			return double.TryParse(text, NumberStyles.Float, formatProvider, out value);
		}
	}
}
