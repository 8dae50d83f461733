/*
 * Exercises how StepUtilities splits a step's argument string into /name:value tokens, reads
 * single, repeated and two-part arguments from them, checks argument names, and builds argument
 * strings that parse back.
 */
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class StepUtilitiesTests
    {
        [Fact]
        public void ParsesAStepsArguments()
        {
            object[] args = StepUtilities.SplitArguments(@"/version:""Job 12"" /fire /layer:Roads /layer:Rivers /map:Roads:""Road Centerlines""");

            string strVersion;
            // With the third argument true, VERSION finds /version and the quotes around the value
            // are removed.
            Assert.True(StepUtilities.GetArgument(ref args, "VERSION", true, out strVersion));
            Assert.Equal("Job 12", strVersion);
            string strFlag;
            Assert.True(StepUtilities.GetArgument(ref args, "fire", true, out strFlag));
            // A flag without a value reads as an empty string.
            Assert.Equal("", strFlag);
            string[] layers;
            Assert.True(StepUtilities.GetArguments(ref args, "layer", true, out layers));
            // A repeated name gives every value in order.
            Assert.Equal(new[] { "Roads", "Rivers" }, layers);
            string[] names, values;
            // The two-part token splits at its second colon into a name and a quoted value.
            Assert.True(StepUtilities.GetDoubleArguments(ref args, "map", true, out names, out values));
            Assert.Equal(new[] { "Roads" }, names);
            Assert.Equal(new[] { "Road Centerlines" }, values);
            Assert.True(StepUtilities.AreArgumentNamesValid(ref args, new[] { "version", "fire", "layer", "map" }));
        }

        [Fact]
        public void MissingArgumentsAreNotFound()
        {
            object[] args = new object[] { "/fire" };
            string strValue;
            string[] values, names;
            // Each getter returns false when the name is absent, GetArguments leaves its array
            // null, and a flag with no value is no two-part argument.
            Assert.False(StepUtilities.GetArgument(ref args, "version", true, out strValue));
            Assert.False(StepUtilities.GetArguments(ref args, "layer", true, out values));
            Assert.Null(values);
            Assert.False(StepUtilities.GetDoubleArguments(ref args, "fire", true, out names, out values));
        }

        [Fact]
        public void MalformedArgumentsAreSkippedOrRefused()
        {
            string strName, strValue;
            // A token without a leading slash is refused with an empty name, and a hyphen in the
            // name is refused too.
            Assert.False(StepUtilities.ParseArgument("version:1", out strName, out strValue));
            Assert.Equal("", strName);
            Assert.False(StepUtilities.ParseArgument("/my-flag", out strName, out strValue));

            object[] args = new object[] { "version:1", "/version:2" };
            // The token without a slash is skipped and the next one is read, but it makes name
            // checking fail.
            Assert.True(StepUtilities.GetArgument(ref args, "version", true, out strValue));
            Assert.Equal("2", strValue);
            Assert.False(StepUtilities.AreArgumentNamesValid(ref args, new[] { "version" }));
        }

        [Fact]
        public void QuotedValuesKeepTheirSpaces()
        {
            string[] parts = StepUtilities.SplitArguments(@"/a:""x y""  /b");
            // Splitting happens at each space outside quotes, so the double space yields an empty
            // token, and the quotes stay until GetArgument removes them.
            Assert.Equal(new[] { @"/a:""x y""", "", "/b" }, parts);

            object[] args = parts;
            string strValue;
            Assert.True(StepUtilities.GetArgument(ref args, "a", true, out strValue));
            Assert.Equal("x y", strValue);
        }

        [Fact]
        public void ArgumentNamesAreValidatedWithCase()
        {
            object[] args = new object[] { "/Version:1" };
            // Name checking compares with case, unlike the lookups above.
            Assert.False(StepUtilities.AreArgumentNamesValid(ref args, new[] { "version" }));
            Assert.True(StepUtilities.AreArgumentNamesValid(ref args, new[] { "Version" }));
        }

        [Fact]
        public void CreatesArgumentsThatParseBack()
        {
            object[] args = new object[]
            {
                StepUtilities.CreateFlagArgument("fire"),
                StepUtilities.CreateSingleArgument("version", "Job 12"),
                StepUtilities.CreateSingleArgument("user", "gis"),
                StepUtilities.CreateDoubleArgument("map", "Road Lines", "Roads 2")
            };
            // A value is quoted only when it holds a space, and each part of a two-part argument
            // is quoted on its own.
            Assert.Equal(new object[] { "/fire", @"/version:""Job 12""", "/user:gis", @"/map:""Road Lines"":""Roads 2""" }, args);

            string strValue;
            Assert.True(StepUtilities.GetArgument(ref args, "version", true, out strValue));
            Assert.Equal("Job 12", strValue);
            string[] names, values;
            Assert.True(StepUtilities.GetDoubleArguments(ref args, "map", true, out names, out values));
            Assert.Equal("Road Lines", names[0]);
            Assert.Equal("Roads 2", values[0]);
        }
    }
}
