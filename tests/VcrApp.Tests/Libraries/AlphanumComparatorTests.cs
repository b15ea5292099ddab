/*
 * Checks three helpers from the utility library. The alphanumeric comparer orders embedded numbers
 * by value, and the string helpers handle case and paths without dots. The generic id comparer
 * matches two objects by their Id values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrUtilsLib.Comparers;
using VcrUtilsLib.Helpers.Optimization;
using Xunit;

namespace VcrApp.Tests.Libraries
{
    public class AlphanumComparatorTests
    {
        [Fact]
        public void OrdersNumbersInsideNamesByValue()
        {
            var names = new List<string> { "img10.jpg", "img2.jpg", "img1.jpg" };
            // Plain ordinal sorting would put img10 before img2, so the comparer must read 10 as a
            // number larger than 2.
            var sorted = names.OrderBy(x => x, new AlphanumComparator()).ToList();
            Assert.Equal(new[] { "img1.jpg", "img2.jpg", "img10.jpg" }, sorted);
        }

        [Fact]
        public void StringsHelperTakesTextWithoutDotsOrAsciiLetters()
        {
            // Case-insensitive comparison must cover non-ASCII letters, not only A to Z.
            Assert.True("\u00C4rger".AreEqualInLowCase("\u00E4rger"));
            // With no dot in the last path segment, GetFileNameFromPath returns that whole segment
            // and GetExtension gives an empty string.
            Assert.Equal("file", StringsHelper.GetFileNameFromPath(@"C:\dir\file"));
            Assert.Equal("", StringsHelper.GetExtension(@"C:\dir\file"));
        }

        private class Stamp
        {
            public DateTime Id { get; set; }
        }

        // Ids of a type with no Compare overload of its own (DateTime) are compared by value, not by reference.
        [Fact]
        public void IdComparerComparesIdsByValue()
        {
            Assert.True(IdComparer<Stamp>.Default.Equals(new Stamp { Id = new DateTime(2024, 3, 2) }, new Stamp { Id = new DateTime(2024, 3, 2) }));
        }
    }
}
