/*
 * Holds the parameters of one run, one entry for each step.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    using System.Collections.Generic;

    public class TaskParameters
    {
        public List<StepParameter> StepParameters { get; set; } = new List<StepParameter>();
    }
}
