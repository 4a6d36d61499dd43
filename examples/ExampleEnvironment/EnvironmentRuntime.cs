/*
 * Builds a one-line trace of a step's call. SetSettings stores the two settings texts, and Run
 * writes them in brackets, then the input document, then each of the three dictionaries as
 * rendered by Join. A run's output therefore shows exactly what the host passed in, and the tests
 * compare that output with a fixed string.
 */
namespace ExampleEnvironment
{
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Answers with a text made of all it was given, so that a run shows what reached the step.
    /// </summary>
    public class EnvironmentRuntime : IEnvironmentRuntime
    {
        public string Run(
            string inputDocument,
            IDictionary<string, IEnumerable<string>> deploymentConfigs = null,
            IDictionary<string, Object> inputVariables = null,
            IDictionary<string, Object> inputInitVariables = null)
        {
            // With settings t1 and cfg-1, input hello and deploy A=[a1,a2], B=[b1], the result is
            // "[t1|cfg-1] hello deploy(A=a1,a2;B=b1) vars() init()". A null on-premises setting
            // prints as "no settings".
            return "[" + _templateSettings + "|" + (_onPremisesSettings ?? "no settings") + "] " + inputDocument
                + " deploy(" + Join(deploymentConfigs, configs => string.Join(",", configs)) + ")"
                + " vars(" + Join(inputVariables, value => value.ToString()) + ")"
                + " init(" + Join(inputInitVariables, value => value.ToString()) + ")";
        }

        public void SetSettings(string templateSettings, string onPremisesSettings)
        {
            _templateSettings = templateSettings;
            _onPremisesSettings = onPremisesSettings;
        }

        private static string Join<T>(IDictionary<string, T> values, Func<T, string> format)
        {
            // A null dictionary renders as nothing, the same as an empty one. Pairs appear in the
            // dictionary's own enumeration order, joined by semicolons.
            return values == null ? string.Empty : string.Join(";", values.Select(pair => pair.Key + "=" + format(pair.Value)));
        }

        private string _templateSettings;
        private string _onPremisesSettings;
    }
}
