/*
 * Supplies the default author certificate, which is the endpoint key from the runtime settings.
 * The key is read from the settings object on every call, so the current value is always returned.
 */
namespace CloudStairsEndPointCore.Repositories
{
    using CloudStairsEndPointCore.Domain;
    using CloudStairsRuntime.Repositories;
    using System.Security.Cryptography.X509Certificates;

    internal class EndPointConfigDefaultAuthorRepository : IDefaultAuthorRepository
    {
        public EndPointConfigDefaultAuthorRepository(EndPointRuntimeSettings endPointRuntimeSettings)
        {
            _endPointRuntimeSettings = endPointRuntimeSettings;
        }

        public X509Certificate2 GetDefaultAuthor()
        {
            return _endPointRuntimeSettings.EndPointKey;
        }

        private EndPointRuntimeSettings _endPointRuntimeSettings;
    }
}
