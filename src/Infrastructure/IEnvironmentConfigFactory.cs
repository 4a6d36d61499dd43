/*
 * Contract for getting an environment configuration by handler name.
 */
namespace CloudStairsEndPointCore.Infrastructure
{
    using CloudStairsFramework.Domain.Environments;

    public interface IEnvironmentConfigFactory
    {
        IEnvironmentConfig EnvConfig(string handlerName);
    }
}
