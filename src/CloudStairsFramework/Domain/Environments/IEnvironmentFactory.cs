namespace CloudStairsFramework.Domain.Environments
{
    /// <summary>
    /// Implemented once in each environment's assembly; AppDomainEnvironmentRuntime finds it by its
    /// full name and asks it for the runtime.
    /// </summary>
    public interface IEnvironmentFactory
    {
        IEnvironmentRuntime Runtime();
    }
}
