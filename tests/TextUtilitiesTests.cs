/*
 * Tests pin the TextUtilities string helpers: QA response parsing, comma-delimited lists, string
 * and stream round trips, file path and name checks, quote stripping, argument joining and
 * description formatting, including null and empty inputs.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class TextUtilitiesTests
    {
        [Fact]
        public void TextHelpers()
        {
            // An entry with no ":n" gets a number not already in use: "Maybe" gets 2 because 1 and
            // 0 are taken.
            Dictionary<string, int> responses = TextUtilities.ParseQAResponseStream("Yes:1|No:0|Maybe");
            Assert.Equal(1, responses["Yes"]);
            Assert.Equal(0, responses["No"]);
            Assert.Equal(2, responses["Maybe"]);

            Assert.Equal("1,2,3", TextUtilities.ConvertListToCommaDelimitedString(new List<int> { 1, 2, 3 }));
            Assert.Equal(new List<string> { "a", "b" }, TextUtilities.ConvertCommaDelimitedStringToList("a,b"));
            Assert.Equal("abc", TextUtilities.ConvertStreamToString(TextUtilities.ConvertStringToStream("abc")));
            // The non-ASCII é survives the round trip through the UTF-8 stream.
            Assert.Equal("h\u00e9", TextUtilities.ConvertStreamToString(TextUtilities.ConvertUTF8StringToStream("h\u00e9")));
            Assert.True(TextUtilities.IsFilePathFormatValid(Path.Combine("maps", "job.mxd")));
            // '?' does not count as invalid here, while an apostrophe does (see
            // FilePathsAndNamesAreChecked).
            Assert.False(TextUtilities.ContainsInvalidCharacters("Job 12?"));
            Assert.Equal("x y", TextUtilities.StripQuotes("\"x y\""));
            Assert.Equal("/a:1 /b", TextUtilities.VariantsToString(new object[] { "/a:1", "/b" }));
            // The literal backslash-n and backslash-t sequences become a newline and a tab.
            Assert.Equal("a" + System.Environment.NewLine + "\tb", TextUtilities.FormatArgDescription(@"a\n\tb"));
        }

        [Fact]
        public void QAResponsesDoNotShareNumbersOrNames()
        {
            // A repeated name keeps its first number and later entries for it are dropped. B's
            // number 1 is already taken, so B gets 2, and C then gets 3. The keys are expected in
            // the order they first appear.
            Dictionary<string, int> responses = TextUtilities.ParseQAResponseStream("A:1|B:1|A:5|C");
            Assert.Equal(new[] { "A", "B", "C" }, new List<string>(responses.Keys));
            Assert.Equal(1, responses["A"]);
            Assert.Equal(2, responses["B"]);
            Assert.Equal(3, responses["C"]);
        }

        [Fact]
        public void EmptyTextGivesEmptyResults()
        {
            Assert.Equal("", TextUtilities.ConvertListToCommaDelimitedString(new List<string>()));
            Assert.Empty(TextUtilities.ConvertCommaDelimitedStringToList(null));
            Assert.Equal("", TextUtilities.StripQuotes(null));
            // A trailing quote is removed even when there is no leading one.
            Assert.Equal("x", TextUtilities.StripQuotes("x\""));
        }

        [Fact]
        public void FilePathsAndNamesAreChecked()
        {
            Assert.False(TextUtilities.IsFilePathFormatValid(""));
            // A path that ends in a separator has no file name, so it is rejected.
            Assert.False(TextUtilities.IsFilePathFormatValid("maps" + Path.DirectorySeparatorChar));
            Assert.True(TextUtilities.ContainsInvalidCharacters("Bob's map"));
            Assert.True(TextUtilities.ContainsInvalidCharacters("a" + Path.GetInvalidFileNameChars()[0]));
        }
    }
}
