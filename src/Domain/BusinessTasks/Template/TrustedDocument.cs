namespace CloudStairsEndPointCore.Domain.BusinessTasks.Template
{
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// A document of the run template, carried as its XML element and read on demand.
    /// </summary>
    public abstract class TrustedDocument<T>
    {
        [XmlAnyElement]
        public XmlElement Document { get; set; }

        public T ToObjectModel()
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new XmlNodeReader(Document));
        }
    }
}
