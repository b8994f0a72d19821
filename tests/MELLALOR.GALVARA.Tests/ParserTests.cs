/*
 * Tests the text parsers for 2D and 3D points and vectors: optional parentheses and spaces,
 * separators that change with the culture, and how TryParse and Parse fail on bad text.
 */
using System;
using System.Globalization;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class ParserTests
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        /// <summary>
        /// This culture uses a comma as the decimal separator.
        /// </summary>
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        [Fact]
        public void Parsers_read_points_and_vectors_from_text()
        {
            Assert.Equal(new Point2d(1.5, -2), Point2dParser.Parse("1.5, -2", Invariant));
            // Spaces outside the parentheses and exponent notation are accepted.
            Assert.Equal(new Point3d(1, 2, 3e2), Point3dParser.Parse(" (1,2,3e2) ", Invariant));
            Assert.True(Vector2dParser.TryParse("( 0.5 , 4 )", Invariant, out var vector));
            Assert.Equal(new Vector2d(0.5, 4), vector);
        }

        [Fact]
        public void A_comma_decimal_culture_separates_numbers_with_semicolons()
        {
            // When the comma is the decimal mark, semicolons separate the numbers.
            Assert.Equal(new Point3d(1.5, 2, -3), Point3dParser.Parse("1,5; 2; -3", German));
            Assert.False(Point2dParser.TryParse("1,5,2", German, out _));
            // In the invariant culture "1,2" holds only two numbers, too few for a 3D point.
            Assert.Throws<FormatException>(() => Point3dParser.Parse("1,2", Invariant));

            // The overload without a culture reads CurrentCulture; the finally block restores it
            // so that later tests do not run in German.
            var current = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = German;
                Assert.True(Point2dParser.TryParse("(2,5;1)", out var point));
                Assert.Equal(new Point2d(2.5, 1), point);
            }
            finally
            {
                CultureInfo.CurrentCulture = current;
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("1")]
        [InlineData("1,2,3")]
        [InlineData("a,2")]
        [InlineData("1,,2")]
        [InlineData("(1,2")]
        [InlineData("((1,2))")]
        [InlineData("1;2")]
        public void Bad_text_answers_false_and_Parse_throws_with_the_text(string text)
        {
            Assert.False(Point2dParser.TryParse(text, Invariant, out var point));
            // On failure the out value is the default point (0, 0).
            Assert.Equal(new Point2d(), point);
            Assert.False(Vector2dParser.TryParse(text, Invariant, out _));
            var error = Assert.Throws<FormatException>(() => Point2dParser.Parse(text, Invariant));
            // The message ends with the text that was passed in, or with an empty string when it
            // was null.
            Assert.EndsWith(text ?? "", error.Message);
            Assert.Throws<FormatException>(() => Vector2dParser.Parse(text, Invariant));
        }
    }
}
