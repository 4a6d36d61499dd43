/*
 * Carries the run's TaskParameters as XML, read back with ToObjectModel.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.Template
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel;

    public class TrustedTaskParameters : TrustedDocument<TaskParameters>
    {
    }
}
