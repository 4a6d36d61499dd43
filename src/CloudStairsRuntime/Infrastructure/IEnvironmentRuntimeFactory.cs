namespace CloudStairsRuntime.Infrastructure
{
    using CloudStairsFramework.Domain.Environments;

    /// <summary>
    /// Creates the runtime of an environment type with its settings already set.
    /// </summary>
    public interface IEnvironmentRuntimeFactory
    {
        IEnvironmentRuntime CreateRuntime(string environmentType, string onPremisesSettings, string templateSettings);
    }
}
