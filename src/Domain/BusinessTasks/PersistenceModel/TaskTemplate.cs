/*
 * Holds a task's step templates, kept in the order they are listed.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    using System.Collections.Generic;

    public class TaskTemplate
    {
        public List<StepTemplate> Steps { get; set; } = new List<StepTemplate>();
    }
}
