namespace CloudStairsFramework.Domain.Environments
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Runs one step of a task in its environment.
    /// </summary>
    public interface IEnvironmentRuntime
    {
        string Run(
            string inputDocument,
            IDictionary<string, IEnumerable<string>> deploymentConfigs = null,
            IDictionary<string, Object> inputVariables = null,
            IDictionary<string, Object> inputInitVariables = null);

        void SetSettings(string templateSettings, string onPremisesSettings);
    }
}
