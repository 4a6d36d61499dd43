/*
 * Reads the environment type's assembly bytes from the configured folder, hands them as Base64
 * text to a DynamicEnvironmentRuntime, then sets that runtime's settings.
 */
namespace CloudStairsEndPointCore.Infrastructure
{
    using CloudStairsFramework.Domain.Environments;
    using CloudStairsRuntime.Infrastructure;
    using System;
    using System.IO;

    /// <summary>
    /// Loads an environment type from its assembly, &lt;folder&gt;/&lt;EnvironmentType&gt;.dll, into a
    /// domain of its own.
    /// </summary>
    internal class EnvironmentRuntimeFactory : IEnvironmentRuntimeFactory
    {
        public EnvironmentRuntimeFactory(string environmentsFolder)
        {
            _environmentsFolder = environmentsFolder;
        }

        public IEnvironmentRuntime CreateRuntime(string environmentType, string onPremisesSettings, string templateSettings)
        {
            // A missing DLL makes File.ReadAllBytes throw, so an unknown environment type fails
            // the task.
            var assembly = File.ReadAllBytes(Path.Combine(_environmentsFolder, environmentType + ".dll"));
            var runtime = new DynamicEnvironmentRuntime(new[] { Convert.ToBase64String(assembly) });
            // SetSettings takes the template settings first, the reverse of CreateRuntime's
            // parameter order.
            runtime.SetSettings(templateSettings, onPremisesSettings);
            return runtime;
        }

        private readonly string _environmentsFolder;
    }
}
