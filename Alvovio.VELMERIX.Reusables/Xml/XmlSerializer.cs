namespace Alvovio.VELMERIX.Reusables.Xml
{
    using System.IO;
    using System.Xml.Serialization;  

    public class XmlSerializer<T>
    {
        /// <summary>
        /// The factory is shared by every closed generic type; each instance still asks it for its
        /// own serializer for T.
        /// </summary>
        private static XmlSerializerFactory _xmlSerializerFactory = new XmlSerializerFactory();

        private XmlSerializer _xmlSerializer;
        
        // Note: Exceptions are caught by the caller of serialize/deserialize    
        public XmlSerializer()
        {
            _xmlSerializer = XmlSerializer<T>._xmlSerializerFactory.CreateSerializer(typeof(T));
        }

        public void Serialize(Stream stream, T value)
        {
            // The stream stays open, and the caller keeps ownership of it.
            _xmlSerializer.Serialize(stream, value, GetEmptyNamespacesDeclaration());
        }

        // Removed exception handling on 23 Oct 2012 - will not be able to trap any deep rooted
        // defects without this else if we catch exception here - if any case arises where it
        // is required we will take a call on adding it back - until then defects which
        // can be easily trapped will happen
        public string Serialize(T value)
        {
            using (StringWriter stringWriter = new StringWriter())
            { 
                _xmlSerializer.Serialize(stringWriter, value, GetEmptyNamespacesDeclaration());
                // The StringWriter reports UTF-16, so the XML declaration produced here says
                // utf-16.
                return stringWriter.ToString();
            }  
        }

        public T Deserialize(Stream stream)
        {
            // Throws InvalidOperationException when the XML does not match T; the cast fails if
            // the root maps to some other type.
            return (T)_xmlSerializer.Deserialize(stream);
        }

        // Removed exception handling on 23 Oct 2012 - will not be able to trap any deep rooted
        // defects without this else if we catch exception here - if any case arises where it
        // is required we will take a call on adding it back - until then defects which
        // can be easily trapped will happen
        public T Deserialize(string xml)
        {
            // A null xml makes the StringReader constructor throw ArgumentNullException.
            using (StringReader stringReader = new StringReader(xml))
            {
                return (T)_xmlSerializer.Deserialize(stringReader);
            }
        }

        private XmlSerializerNamespaces GetEmptyNamespacesDeclaration()
        {
            // Add empty namespace so we do not emit dummy namespace delaration in xml content
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the default xsi and xsd
            // namespace declarations from being written on the root.
            namespaces.Add(string.Empty, string.Empty);

            return namespaces;
        }
    }
}
