/*
 * Validates an XML document against an XSD schema, reporting failure by exception and returning
 * normally when the document is valid. Static overloads take the schema as a reader, a file path
 * or a prepared schema set; an instance holds a schema file path checked at construction and
 * reopens that file on each call. The reader and path overloads build a one-schema set in
 * ValidateXmlAgainstSchema. Validation happens by reading the document through a validating reader
 * to its end.
 */
namespace Alvovio.VELMERIX.Reusables.Xml
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using Alvovio.VELMERIX.Reusables.Validation;

    public sealed class XmlValidator
    {
        /// <summary>
        /// Checked to exist by the constructor; the file is reopened on every instance Validate
        /// call.
        /// </summary>
        private string _xmlSchemaFilePath;

        /// <summary>
        /// Validates an Xml against a given set of schema
        /// </summary>
        /// <param name="xmlDocumentReader">Xml document reader</param>
        /// <param name="xmlSchemaReader">Xml schema reader</param>
        public static void Validate(XmlReader xmlDocumentReader, XmlReader xmlSchemaReader)
        {
            if (xmlDocumentReader == null)
            {
                throw new ArgumentNullException("xmlDocumentReader");
            }

            if (xmlSchemaReader == null)
            {
                throw new ArgumentNullException("xmlSchemaReader");
            }

            ValidateXmlAgainstSchema(xmlDocumentReader, xmlSchemaReader);
        }

        /// <summary>
        /// Validates a Xml against a given schema present on a file system
        /// </summary>
        /// <param name="xmlDocumentReader">Xml document reader</param>
        /// <param name="schemaFilePath">Schema file path</param>
        public static void Validate(XmlReader xmlDocumentReader, string schemaFilePath)
        {
            if (xmlDocumentReader == null)
            {
                throw new ArgumentNullException("xmlDocumentReader");
            }

            if (String.IsNullOrEmpty(schemaFilePath))
            {
                throw new ArgumentException("schemaFilePath");
            }

            // The schema reader is opened from the path and disposed once validation finishes or
            // throws.
            using (XmlReader xmlSchemaReader = new XmlTextReader(schemaFilePath))
            {
                ValidateXmlAgainstSchema(xmlDocumentReader, xmlSchemaReader);
            }
        }

        public XmlValidator(string xmlSchemaFilePath)  
        {
            // Only existence is checked here; an unreadable or invalid schema fails later, in
            // Validate.
            if (!File.Exists(xmlSchemaFilePath))
            {
                throw new FileNotFoundException(string.Empty, xmlSchemaFilePath);
            }

            _xmlSchemaFilePath = xmlSchemaFilePath;            
        }

        public void Validate(XmlReader xmlDocumentReader)
        {
            using (XmlReader xmlSchemaReader = new XmlTextReader(_xmlSchemaFilePath))
            {
                ValidateXmlAgainstSchema(xmlDocumentReader, xmlSchemaReader);
            }
        }
        
        public static void Validate(XmlReader xmlDocumentReader, XmlSchemaSet schemaSet)
        {
            if (xmlDocumentReader == null)
            {
                throw new ArgumentNullException("xmlDocumentReader");
            }

            if (schemaSet == null)
            {
                throw new ArgumentNullException("schemaSet");
            }

            // If nothing is present to schema then just return since there is no validation needed
            if (schemaSet.Count <= 0)
            {
                return;
            }
 
            XmlReaderSettings settings = new XmlReaderSettings();
            // A null resolver stops the set from fetching external resources such as schema
            // includes or imports.
            settings.Schemas.XmlResolver = null; 
            // A DTD in the document makes reading fail with an XmlException.
            settings.ProhibitDtd = true;
            // No validation event handler is attached, so the first schema error is thrown as an
            // XmlSchemaValidationException.
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(schemaSet);

            bool readerResult = true;
            using (XmlReader reader = XmlReader.Create(xmlDocumentReader, settings))
            {
                // Validation happens only as nodes are read, so the loop reads to the end of the
                // document.
                do
                {
                    readerResult = reader.Read();
                } 
                while (readerResult);
            }
        }

        private static void ValidateXmlAgainstSchema(XmlReader xmlDocumentReader, XmlReader xmlSchemaReader)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // A null namespace makes the set use the schema's own target namespace; an invalid
            // schema throws here.
            schemaSet.Add(null, xmlSchemaReader);
 
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ProhibitDtd = true;
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(schemaSet);

            bool readerResult = true;
            using (XmlReader reader = XmlReader.Create(xmlDocumentReader, settings))
            {
                do
                {
                    readerResult = reader.Read();
                } 
                while (readerResult);
            }
        }
    }
}
