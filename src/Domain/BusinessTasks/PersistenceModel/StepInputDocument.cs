namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    using System.Collections.Generic;

    /// <summary>
    /// Where a step's input comes from: an earlier step's output when SourceStepId is set, else the
    /// step's parameters.
    /// </summary>
    public class StepInputDocument
    {
        public string SourceStepId { get; set; }

        public List<DeploymentItem> DeploymentItems { get; set; } = new List<DeploymentItem>();
    }
}
