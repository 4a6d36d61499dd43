/*
 * Contract for turning objects into XML text and back, given the target type.
 */
namespace CloudStairsEndPointCore.Infrastructure
{
    using System;

    internal interface IXmlSerializerService
    {
        string Serialize(object obj);

        object Deserialize(string xml, Type type);
    }
}
