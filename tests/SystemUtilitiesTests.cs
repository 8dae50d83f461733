/*
 * Tests pin how SystemUtilities turns geodatabase property sets and field text into .NET values.
 * The property-set test expects only string-valued entries to survive, and the conversion tests
 * fix the boxed type produced for each esriFieldType. The type-mapping test compares
 * TypeFromFieldType with those boxed types. ConvertTextToValue reports success through its return
 * value and writes through its ref parameter, so each assertion reads the value left by the call
 * just before it.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class SystemUtilitiesTests
    {
        [Fact]
        public void PropertySetToDictionaryKeepsTheTextProperties()
        {
            // PORT is passed as the int 5151, so the expected count of 2 shows that non-string
            // values are dropped rather than turned into text.
            Dictionary<string, string> dict = SystemUtilities.PropertySetToDictionary(Data.Props("SERVER", "gis", "PORT", 5151, "USER", "editor"));
            Assert.Equal(2, dict.Count);
            Assert.Equal("gis", dict["SERVER"]);
            Assert.Equal("editor", dict["USER"]);
        }

        [Fact]
        public void ConvertsTextToFieldValues()
        {
            // One variable is reused across every call, and Assert.Equal on object compares boxed
            // types too, so a boxed int 12 would not equal (short)12.
            object value = null;
            Assert.True(SystemUtilities.ConvertTextToValue("12", esriFieldType.esriFieldTypeSmallInteger, ref value));
            Assert.Equal((short)12, value);
            Assert.True(SystemUtilities.ConvertTextToValue("12", esriFieldType.esriFieldTypeInteger, ref value));
            Assert.Equal(12, value);
            // OID text yields an int here, while TypeFromFieldType maps OID to long, so the two
            // mappings differ for this field type.
            Assert.True(SystemUtilities.ConvertTextToValue("7", esriFieldType.esriFieldTypeOID, ref value));
            Assert.Equal(7, value);
            Assert.True(SystemUtilities.ConvertTextToValue("1.5", esriFieldType.esriFieldTypeSingle, ref value));
            Assert.Equal(1.5f, value);
            Assert.True(SystemUtilities.ConvertTextToValue("2.25", esriFieldType.esriFieldTypeDouble, ref value));
            Assert.Equal(2.25, value);
            Assert.True(SystemUtilities.ConvertTextToValue("abc", esriFieldType.esriFieldTypeString, ref value));
            Assert.Equal("abc", value);
            Assert.True(SystemUtilities.ConvertTextToValue("2024-03-04", esriFieldType.esriFieldTypeDate, ref value));
            Assert.Equal(new DateTime(2024, 3, 4), value);
            Assert.True(SystemUtilities.ConvertTextToValue("{0F8FAD5B-D9CB-469F-A165-70867728950E}", esriFieldType.esriFieldTypeGUID, ref value));
            Assert.Equal("{0F8FAD5B-D9CB-469F-A165-70867728950E}", value);
            // GlobalID text is not checked for GUID form: the test expects any text to come back
            // unchanged.
            Assert.True(SystemUtilities.ConvertTextToValue("any", esriFieldType.esriFieldTypeGlobalID, ref value));
            Assert.Equal("any", value);
            // Empty text counts as success and stores DBNull.Value rather than null.
            Assert.True(SystemUtilities.ConvertTextToValue("", esriFieldType.esriFieldTypeInteger, ref value));
            Assert.Equal(DBNull.Value, value);
        }

        [Fact]
        public void TextThatIsNotAValueOfTheFieldTypeIsRefused()
        {
            // The value starts as null and is expected to still be null after every refused call
            // below.
            object value = null;
            // Only the braced upper-case form of the GUID accepted earlier passes; the same GUID
            // without braces or in lower-case hex is refused, as is non-GUID text.
            Assert.False(SystemUtilities.ConvertTextToValue("0f8fad5b-d9cb-469f-a165-70867728950e", esriFieldType.esriFieldTypeGUID, ref value));
            Assert.False(SystemUtilities.ConvertTextToValue("{0f8fad5b-d9cb-469f-a165-70867728950e}", esriFieldType.esriFieldTypeGUID, ref value));
            Assert.False(SystemUtilities.ConvertTextToValue("not a guid", esriFieldType.esriFieldTypeGUID, ref value));
            // 70000 is above short.MaxValue (32767), so a small-integer conversion fails instead
            // of wrapping.
            Assert.False(SystemUtilities.ConvertTextToValue("70000", esriFieldType.esriFieldTypeSmallInteger, ref value));
            Assert.False(SystemUtilities.ConvertTextToValue("x", esriFieldType.esriFieldTypeGeometry, ref value));
            Assert.Null(value);
        }

        [Fact]
        public void GivesTheSystemTypeOfAFieldType()
        {
            Assert.Equal(typeof(DateTime), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeDate));
            Assert.Equal(typeof(double), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeDouble));
            Assert.Equal(typeof(int), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeInteger));
            Assert.Equal(typeof(long), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeOID));
            object value = null;
            Assert.True(SystemUtilities.ConvertTextToValue("1.5", esriFieldType.esriFieldTypeSingle, ref value));
            // The single-precision case is checked against the runtime type of the converted
            // value, so both methods must agree on the same type (float for "1.5").
            Assert.Equal(value.GetType(), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeSingle));
            Assert.Equal(typeof(short), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeSmallInteger));
            // GUID maps to string, which matches the text ConvertTextToValue keeps for GUID
            // fields.
            Assert.Equal(typeof(string), SystemUtilities.TypeFromFieldType(esriFieldType.esriFieldTypeGUID));
        }
    }
}
