namespace CloudStairsEndPointCore.Infrastructure
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Writes each object as one XML element with no declaration, so that documents can follow one
    /// another in a stream.
    /// </summary>
    internal class XmlSerializerService : IXmlSerializerService
    {
        public string Serialize(object obj)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }

            return text.ToString();
        }

        public object Deserialize(string xml, Type type)
        {
            return new XmlSerializer(type).Deserialize(new StringReader(xml));
        }
    }
}
