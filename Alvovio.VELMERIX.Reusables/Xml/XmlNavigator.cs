namespace Alvovio.VELMERIX.Reusables.Xml
{
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using Alvovio.VELMERIX.Reusables.Validation;

    public static class XmlNavigator
    {
        /// <summary>
        /// Creates an XPath navigator.  The XPath navigator can be used to query for information
        /// in an XML using x-path queries
        /// </summary>
        public static XPathNavigator Create(string xml)
        {
            // Null or empty xml throws ArgumentException before any parsing is done.
            ArgumentValidator.NotNullOrEmpty("xml", xml);
            
            XPathNavigator navigator = null;

            try
            {
                // Badly formed xml throws XmlException, which is not caught here, and then the
                // string reader is not disposed.
                StringReader stringReader = new StringReader(xml);
                XmlReader reader = XmlReader.Create(stringReader);
                XPathDocument document = new XPathDocument(reader);
                navigator = document.CreateNavigator();
                stringReader.Dispose();
            }
            catch (XmlSchemaValidationException)
            {
                return navigator;
            }

            return navigator;
        }
    }
}
