/*
 * Unit tests pin down the app's file persistence and screen-text helpers through fixed input and
 * expected output pairs. One test round-trips a temporary file through FileService. The rest check
 * StringHelper and DateTimeHelper formatting and validation rules. Nothing is shared between
 * tests, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dralenix.App.Services.Helpers;
using Dralenix.Services;
using Xunit;

namespace Dralenix.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void FileServiceWritesThenReadsBackAndAMissingFileReadsEmpty()
        {
            // A fresh GUID name means the file does not exist at first, and parallel runs cannot
            // collide.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                Assert.Equal(string.Empty, FileService.ReadAll(path));
                FileService.Overwrite(path, "first");
                // The second write must replace the first text rather than append to it, or the
                // read-back would not match.
                FileService.Overwrite(path, "{\"Id\":\"7\"}");
                Assert.Equal("{\"Id\":\"7\"}", FileService.ReadAll(path));
            }
            finally
            {
                // Runs even when an assertion fails, and File.Delete does not throw if the file
                // was never created.
                File.Delete(path);
            }
        }

        [Theory]
        [InlineData("High St", "Stand A", "N", "High St (Stand A)")]
        [InlineData("High St", "opp", "N", "High St (N)")]
        [InlineData("High St", "->", "---", "High St ")]
        [InlineData(null, "Stand A", "N", "Stand A")]
        public void StopNamesSkipPlaceholderIndicators(string locality, string indicator, string bearing, string expected)
        {
            Assert.Equal(expected, StringHelper.LocalityIndicatorOrBearing(locality, indicator, bearing));
        }

        [Theory]
        [InlineData(1, "km", "1 kilometre away")]
        [InlineData(1.2, "KM", "2 kilometres away")]
        [InlineData(3, "miles", "3 miles away")]
        public void DistancesRoundUpInTheirUnit(double distance, string unit, string expected)
        {
            Assert.Equal(expected, StringHelper.DistanceToShortString((decimal)distance, unit));
        }

        [Fact]
        public void ScreenTextRules()
        {
            Assert.Equal("X1", StringHelper.FriendlyLineName(" X1 | Express"));
            // Three characters are kept, then "..." is appended.
            Assert.Equal("Abc...", StringHelper.TrimWithEllipse("Abcdef", 3));
            Assert.Equal("first", StringHelper.ErrorMessage(new List<string> { "first", "second" }));
            Assert.Equal("There has been an error (1)", StringHelper.ErrorMessage(null));
            Assert.True(StringHelper.IsEmailValid("ann.lee@example.com"));
            Assert.False(StringHelper.IsEmailValid("ann.lee@"));
            Assert.Equal("Not set", DateTimeHelper.DisplayDate(null));
            // The expected text uses the same format string, so the test passes under any culture.
            Assert.Equal(new DateTime(2026, 3, 4).ToString("dd MMM yyyy"), DateTimeHelper.DisplayDate(new DateTime(2026, 3, 4)));
            // 90 seconds is 1.5 minutes, which comes back as 1.
            Assert.Equal(1, DateTimeHelper.Minutes(90, "Second"));
            Assert.Equal(90, DateTimeHelper.Minutes(90, "minute"));
        }
    }
}
