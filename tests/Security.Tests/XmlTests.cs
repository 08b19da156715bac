/*
 * Tests the XML helpers: XPath navigation, round-trip serialization, schema validation through
 * each validator entry point, and export of objects as data set XML. A small Host type and a
 * schema requiring a string Name followed by an int Port are shared by the tests. The Read helper
 * is called fresh each time because an XmlReader is forward-only and is consumed by a single
 * validation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using Alvovio.VELMERIX.Reusables.Misc;
using Alvovio.VELMERIX.Reusables.Xml;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Nullable Seen lets one exported row carry a timestamp while the other omits it.
    /// </summary>
    public class Host
    {
        public string Name { get; set; }
        public int Port { get; set; }
        public DateTime? Seen { get; set; }
    }

    public class XmlTests
    {
        /// <summary>
        /// Port is typed xs:int, so a non-numeric Port such as "many" breaks the schema.
        /// </summary>
        private const string Schema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
            "<xs:element name='Host'><xs:complexType><xs:sequence>" +
            "<xs:element name='Name' type='xs:string'/><xs:element name='Port' type='xs:int'/>" +
            "</xs:sequence></xs:complexType></xs:element></xs:schema>";

        private static XmlReader Read(string xml)
        {
            return XmlReader.Create(new StringReader(xml));
        }

        [Fact]
        public void NavigatorAnswersXPathQueries()
        {
            var navigator = XmlNavigator.Create("<Host><Name>db</Name><Port>1433</Port></Host>");
            Assert.Equal("db", navigator.SelectSingleNode("/Host/Name").Value);
            // An empty document string is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => XmlNavigator.Create(""));
        }

        [Fact]
        public void SerializerRoundTripsThroughStringAndStream()
        {
            var serializer = new XmlSerializer<Host>();
            string xml = serializer.Serialize(new Host { Name = "db", Port = 1433 });
            Assert.Contains("<Host>", xml);
            Assert.Equal(1433, serializer.Deserialize(xml).Port);

            var stream = new MemoryStream();
            serializer.Serialize(stream, new Host { Name = "web", Port = 80 });
            // The stream must be rewound, or deserialization would start reading at its end.
            stream.Position = 0;
            Assert.Equal("web", serializer.Deserialize(stream).Name);
        }

        [Fact]
        public void ValidatorAcceptsAValidDocumentThroughEachOverload()
        {
            const string valid = "<Host><Name>db</Name><Port>1433</Port></Host>";
            string schemaPath = Path.GetTempFileName();
            File.WriteAllText(schemaPath, Schema);
            var schemaSet = new XmlSchemaSet();
            // A null target namespace lets the set take the namespace from the schema itself.
            schemaSet.Add(null, Read(Schema));

            XmlValidator.Validate(Read(valid), Read(Schema));
            XmlValidator.Validate(Read(valid), schemaPath);
            new XmlValidator(schemaPath).Validate(Read(valid));
            XmlValidator.Validate(Read(valid), schemaSet);
            File.Delete(schemaPath);
        }

        [Fact]
        public void ValidatorRejectsADocumentThatBreaksTheSchema()
        {
            const string invalid = "<Host><Name>db</Name><Port>many</Port></Host>";
            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(null, Read(Schema));

            Assert.Throws<XmlSchemaValidationException>(() => XmlValidator.Validate(Read(invalid), Read(Schema)));
            Assert.Throws<XmlSchemaValidationException>(() => XmlValidator.Validate(Read(invalid), schemaSet));
            // An empty schema set raises no validation exception, so the invalid document passes.
            XmlValidator.Validate(Read(invalid), new XmlSchemaSet());
            // The constructor loads the schema file immediately, so a missing path fails here.
            Assert.Throws<FileNotFoundException>(() => new XmlValidator("/no/such/schema.xsd"));
        }

        [Fact]
        public void DataSetXmlHoldsOneRowPerObject()
        {
            var hosts = new[]
            {
                new Host { Name = "db", Port = 1433, Seen = new DateTime(2020, 1, 2, 3, 4, 5, 678) },
                new Host { Name = "web", Port = 80 }
            };

            string all = XmlDataSetGenerator<Host>.Generate(hosts);
            // The root element is the plural of the type name.
            Assert.Contains("<Hosts>", all);
            // Dates are written in ISO form with milliseconds, so 678 ms appears as .678.
            Assert.Contains("<Seen>2020-01-02T03:04:05.678</Seen>", all);
            Assert.Contains("<Name>web</Name>", all);

            // Naming a property limits output to that column, so Name is left out.
            string named = XmlDataSetGenerator<Host>.Generate(hosts, "Port");
            Assert.Contains("<Port>80</Port>", named);
            Assert.DoesNotContain("<Name>", named);

            var culture = Thread.CurrentThread.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar, where 2020 would print as 2563, so matching
            // the same text proves the date format is culture-invariant.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Contains("<Seen>2020-01-02T03:04:05.678</Seen>", XmlDataSetGenerator<Host>.Generate(hosts));
            }
            finally
            {
                // Restores the thread culture so other tests are not affected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
