/*
 * Holds what one step of a task needs in order to run: the environment runtime that executes it,
 * its name and variables, and two deferred sources for its input document and deployment configs.
 * TaskRuntimeModel fills these in, and TaskInstance reads them and stores each step's result in
 * OutputDocument.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.Runtime
{
    using CloudStairsFramework.Domain;
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Collections.Generic;

    internal class StepRuntime
    {
        public StepRuntime(IEnvironmentRuntime environmentRuntime, string name)
        {
            // Only the runtime is required. Name may be null.
            if (environmentRuntime == null)
            {
                throw new ArgumentNullException("environmentRuntime");
            }

            this.Name = name;
            this.EnvironmentRuntime = environmentRuntime;
        }

        public string Name { get; private set; }

        public IEnvironmentRuntime EnvironmentRuntime { get; private set; }

        public Func<String> InputDocument { get; set; }

        public String OutputDocument { get; set; }

        public Func<IDictionary<string, IEnumerable<string>>> DeploymentConfigs { get; set; }

        public Dictionary<string, Object> InputVariables { get; set; }

        public Dictionary<string, Object> InputInitVariables { get; set; }
    }
}
