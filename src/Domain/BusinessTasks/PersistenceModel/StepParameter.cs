/*
 * Holds one step's run parameters, matched to a template step by StepId: the id of the environment
 * settings to bind, the input document text, and two lists of name-value variables.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    using System.Collections.Generic;

    public class StepParameter
    {
        public string StepId { get; set; }

        public string EnvironmentId { get; set; }

        public string InputDocument { get; set; }

        public List<Variable> InputVariables { get; set; } = new List<Variable>();

        public List<Variable> InputInitVariables { get; set; } = new List<Variable>();
    }
}
