namespace CloudStairsEndPointCore.Domain.BusinessTasks.Template
{
    /// <summary>
    /// What a command asks the endpoint to run: the task's steps and the parameters of this run.
    /// </summary>
    public class TaskRunTemplate
    {
        public TrustedTaskTemplate TrustedTaskTemplate { get; set; }

        public TrustedTaskParameters TrustedTaskParameters { get; set; }
    }
}
