namespace CloudStairsEndPointCore.Infrastructure
{
    using System;

    /// <summary>
    /// Converts objects to XML and back; Deserialize needs the target type.
    /// </summary>
    internal interface IXmlSerializerService22
    {
        string Serialize(object obj);

        object Deserialize(string xml, Type type);
    }
}
