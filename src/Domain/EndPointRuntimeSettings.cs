/*
 * Holds the endpoint's own certificate, which Program loads from a file.
 */
namespace CloudStairsEndPointCore.Domain
{
    using System.Security.Cryptography.X509Certificates;

    public class EndPointRuntimeSettings
    {
        public X509Certificate2 EndPointKey { get; set; }
    }
}
