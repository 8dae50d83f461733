/*
 * Exercises JTXUtilities helpers that need no database: naming enum values and parsing names back,
 * escaping control characters for XML, round-tripping string and byte encryption, and giving each
 * component category its CATID string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using ESRI.ArcGIS.JTX;
using Xunit;

namespace ESRI.ArcGIS.JTX.Utilities.Tests
{
    public class JTXUtilitiesTests
    {
        [Fact]
        public void NamesEnumValues()
        {
            // Every state must survive being named and parsed back, so both mappings must change
            // together when a state is added.
            foreach (jtxJobTypeState eState in Enum.GetValues(typeof(jtxJobTypeState)))
            {
                Assert.Equal(eState, JTXUtilities.JobTypeStateFromString(JTXUtilities.JobTypeStateToString(eState)));
            }
            Assert.Equal("Draft", JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateDraft));
            Assert.Equal(Constants.JOBTYPE_STATE_RETIRED, JTXUtilities.JobTypeStateToString(jtxJobTypeState.jtxJobTypeStateRetired));
            Assert.Equal("Custom Step Object", JTXUtilities.ExecutionTypeToString(jtxExecutionType.jtxExecutionTypeCustomStep));
            Assert.Equal("URL", JTXUtilities.ExecutionTypeToString(jtxExecutionType.jtxExecutionTypeURL));
            Assert.Equal("Desktop", JTXUtilities.StepTypePlatformToString(jtxStepTypePlatform.jtxStepPlatformDesktop));
        }

        [Fact]
        public void UnknownEnumValuesAndNames()
        {
            // Unknown input never throws here: an unrecognised name falls back to Active, and a
            // value outside the enum such as 99 is named Unknown.
            Assert.Equal(jtxJobTypeState.jtxJobTypeStateActive, JTXUtilities.JobTypeStateFromString("Obsolete"));
            Assert.Equal("Unknown", JTXUtilities.JobTypeStateToString((jtxJobTypeState)99));
            Assert.Equal("Unknown", JTXUtilities.ExecutionTypeToString((jtxExecutionType)99));
            Assert.Equal("Unknown", JTXUtilities.StepTypePlatformToString((jtxStepTypePlatform)99));
        }

        [Fact]
        public void MakesTextSafeForXml()
        {
            StringBuilder builder = new StringBuilder();
            JTXUtilities.GetXMLSafeString(builder, new StringReader("<a>x\u0001y\u001Fz\t</a>"));
            Assert.Equal("<a>x&#x1;y&#x1F;z\t</a>", builder.ToString());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(builder.ToString());
            Assert.Equal("x\u0001y\u001Fz\t", doc.DocumentElement.InnerText);

            // A null reader appends nothing to the builder.
            JTXUtilities.GetXMLSafeString(builder, null);
            Assert.Equal("<a>x&#x1;y&#x1F;z\t</a>", builder.ToString());
        }

        [Fact]
        public void EncryptsAndDecrypts()
        {
            string strCipher = JTXUtilities.Encrypt("secret text", "pass");
            Assert.NotEqual("secret text", strCipher);
            Assert.Equal("secret text", JTXUtilities.Decrypt(strCipher, "pass"));
            // A wrong pass phrase must throw instead of returning other text.
            Assert.ThrowsAny<Exception>(() => JTXUtilities.Decrypt(strCipher, "other"));

            byte[] key = new byte[32], iv = new byte[16];
            byte[] cipher = JTXUtilities.Encrypt(new byte[] { 1, 2, 3 }, key, iv);
            // Three bytes of plain text come out as 16 bytes of cipher text, and decrypting with
            // the same key and IV restores them.
            Assert.Equal(16, cipher.Length);
            Assert.Equal(new byte[] { 1, 2, 3 }, JTXUtilities.Decrypt(cipher, key, iv));
        }

        [Fact]
        public void GivesTheCATIDOfEachCategory()
        {
            Assert.Equal("{55B90903-2384-481e-98A4-E787431E4A49}", JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.CustomSteps));
            Assert.Equal("{8DB27BC6-F7FA-4C12-9880-B9FEBB3729DD}", JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.JobCallbacks));
            Assert.Equal("{AE97F1E7-72F3-477f-8882-A6AB28B01C42}", JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.SpatialNotifiers));
            Assert.Equal("{BA0CB1BF-028F-4624-AC2F-724445E61688}", JTXUtilities.GetJTXCATIDString(JTXUtilities.JTXCATIDType.SpatialNotifierEditors));
            // Any value outside the four categories, such as 9, throws with this fixed message.
            Exception ex = Assert.Throws<Exception>(() => JTXUtilities.GetJTXCATIDString((JTXUtilities.JTXCATIDType)9));
            Assert.Equal("Requested Invalid CATID", ex.Message);
        }
    }
}
