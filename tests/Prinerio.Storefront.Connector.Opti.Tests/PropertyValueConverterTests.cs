/*
 * Pins down both halves of each value converter. CanConvert pairs an incoming PropertyType with
 * the kind of property on the content, and Convert turns the raw value into what gets assigned.
 * Properties come from a TypedNode with bool, string, int, double and DateTime members. Each
 * converter is tried against a matching and a non-matching property.
 */
using System;
using System.Globalization;
using System.Threading;
using EPiServer.Commerce.Catalog.ContentTypes;
using EPiServer.Core;
using Prinerio.Storefront.Connector.Common.Catalog;
using Prinerio.Storefront.Connector.Opti.Catalog;
using Xunit;

namespace Prinerio.Storefront.Connector.Opti.Tests
{
    public class PropertyValueConverterTests
    {
        private class TypedNode : NodeContent
        {
            public bool Flag { get; set; }
            public string Text { get; set; }
            public int Count { get; set; }
            public double Price { get; set; }
            public DateTime Released { get; set; }
        }

        /// <summary>
        /// Looks up the PropertyData by property name on a new TypedNode.
        /// </summary>
        private static PropertyData Property(string name) => new TypedNode().Property[name];

        [Fact]
        public void BooleanConverter_ReadsNumbersAsIntegersAndNeedsBooleanProperty()
        {
            var converter = new BooleanPropertyValueConverter();
            var flag = Property("Flag");

            // Numeric text is read as an integer, with zero giving false and any other number
            // true, so -1 is true.
            Assert.False((bool)converter.Convert(PropertyType.Text, "0", flag));
            Assert.True((bool)converter.Convert(PropertyType.Text, "-1", flag));
            Assert.False((bool)converter.Convert(PropertyType.Boolean, "False", flag));
            // Boolean-typed input is parsed as a boolean word, so yes fails with FormatException.
            Assert.Throws<FormatException>(() => converter.Convert(PropertyType.Boolean, "yes", flag));

            // CanConvert accepts Integer input on a boolean property but not Text, even though
            // Convert handled Text above. It refuses any input on a non-boolean property.
            Assert.True(converter.CanConvert(PropertyType.Integer, "1", flag));
            Assert.False(converter.CanConvert(PropertyType.Text, "1", flag));
            Assert.False(converter.CanConvert(PropertyType.Boolean, "1", Property("Count")));
        }

        [Fact]
        public void TextConverter_PassesNullAndWritesNumbersInvariantly()
        {
            var converter = new TextPropertyValueConverter();
            var previous = Thread.CurrentThread.CurrentCulture;
            try
            {
                // sv-SE uses a comma as decimal separator, so 1.5 coming back with a dot shows the
                // invariant culture is used. The finally block restores the thread's culture for
                // later tests.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
                Assert.Null(converter.Convert(PropertyType.Text, null, Property("Text")));
                Assert.Equal("1.5", converter.Convert(PropertyType.Number, 1.5, Property("Text")));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }

            Assert.True(converter.CanConvert(PropertyType.Number, 1.5, Property("Text")));
            Assert.False(converter.CanConvert(PropertyType.Number, 1.5, Property("Count")));
        }

        [Fact]
        public void DateTimeConverter_TakesDatesOnDateProperties()
        {
            var converter = new DateTimePropertyValueConverter();

            Assert.True(converter.CanConvert(PropertyType.Date, "2024-02-01", Property("Released")));
            Assert.False(converter.CanConvert(PropertyType.Text, "2024-02-01", Property("Released")));
            Assert.False(converter.CanConvert(PropertyType.Date, "2024-02-01", Property("Text")));
            // The year-month-day string parses to that day at midnight.
            Assert.Equal(new DateTime(2024, 2, 1), converter.Convert(PropertyType.Date, "2024-02-01", Property("Released")));
        }

        [Fact]
        public void DecimalConverter_TakesDecimalsAndNumbersOnFloatProperties()
        {
            var converter = new DecimalPropertyValueConverter();

            // Decimal and Number input both fit a double property, and Convert returns a decimal
            // value.
            Assert.True(converter.CanConvert(PropertyType.Decimal, "1.5", Property("Price")));
            Assert.True(converter.CanConvert(PropertyType.Number, "1.5", Property("Price")));
            Assert.False(converter.CanConvert(PropertyType.Decimal, "1.5", Property("Count")));
            Assert.Equal(1.5m, converter.Convert(PropertyType.Decimal, "1.5", Property("Price")));
        }

        [Fact]
        public void IntegerConverter_TakesIntegersAndNumbersOnNumberProperties()
        {
            var converter = new IntegerPropertyValueConverter();

            Assert.True(converter.CanConvert(PropertyType.Integer, "42", Property("Count")));
            Assert.True(converter.CanConvert(PropertyType.Number, "42", Property("Count")));
            Assert.False(converter.CanConvert(PropertyType.Long, "42", Property("Count")));
            Assert.False(converter.CanConvert(PropertyType.Integer, "42", Property("Price")));
            Assert.Equal(42, converter.Convert(PropertyType.Integer, "42", Property("Count")));
            // The value is above int.MaxValue, 2147483647, so parsing overflows instead of
            // wrapping.
            Assert.Throws<OverflowException>(() => converter.Convert(PropertyType.Integer, "9999999999", Property("Count")));
        }

        [Fact]
        public void LongConverter_TakesLongsOnNumberProperties()
        {
            var converter = new LongPropertyValueConverter();

            // Long input is accepted on the int Count property, and Convert returns a long.
            // Integer input is refused.
            Assert.True(converter.CanConvert(PropertyType.Long, "9999999999", Property("Count")));
            Assert.False(converter.CanConvert(PropertyType.Integer, "1", Property("Count")));
            Assert.False(converter.CanConvert(PropertyType.Long, "1", Property("Text")));
            Assert.Equal(9999999999L, converter.Convert(PropertyType.Long, "9999999999", Property("Count")));
        }
    }
}
