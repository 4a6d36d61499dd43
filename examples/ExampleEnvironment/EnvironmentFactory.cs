/*
 * Hands the framework a new EnvironmentRuntime of the example environment on every call to
 * Runtime.
 */
namespace ExampleEnvironment
{
    using CloudStairsFramework.Domain.Environments;

    public class EnvironmentFactory : IEnvironmentFactory
    {
        public IEnvironmentRuntime Runtime()
        {
            return new EnvironmentRuntime();
        }
    }
}
