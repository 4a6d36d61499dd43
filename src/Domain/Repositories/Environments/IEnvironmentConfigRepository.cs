/*
 * Store of on-premises environment settings, keyed by settings id.
 * TaskRunTemplateBoundedOnPremisesConfigs calls Find and treats a null result as a missing config.
 */
namespace CloudStairsEndPointCore.Domain.Repositories.Environments
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using System.Collections.Generic;

    internal interface IEnvironmentConfigRepository
    {
        IEnumerable<OnPremisesEnvironmentSettings> All();
        void Save(OnPremisesEnvironmentSettings data);
        void Remove(string environmentConfigId);
        OnPremisesEnvironmentSettings Find(string environmentConfigId);
    }
}
