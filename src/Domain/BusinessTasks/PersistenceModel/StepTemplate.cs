/*
 * Describes one step of a task template: its id and name, the environment type whose assembly runs
 * it, that runtime's template settings text, and where the step's input document comes from.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    using System.Collections.Generic;

    public class StepTemplate
    {
        public string StepId { get; set; }

        public string Name { get; set; }

        public string EnvironmentType { get; set; }

        public List<string> EnvironmentAssemblies { get; set; } = new List<string>();

        public string EnvironmentRuntimeConfigXml { get; set; }

        public StepInputDocument InputDocument { get; set; } = new StepInputDocument();
    }
}
