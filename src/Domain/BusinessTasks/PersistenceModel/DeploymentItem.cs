/*
 * Holds one deployment entry: its type and its configuration XML text.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel
{
    public class DeploymentItem
    {
        public string DeploymentType { get; set; }

        public string DeploymentConfigXml { get; set; }
    }
}
