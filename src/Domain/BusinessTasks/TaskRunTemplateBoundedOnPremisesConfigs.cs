/*
 * Binds each step of a run template to its on-premises environment settings once, at construction.
 * For every step parameter, it finds the settings by EnvironmentId in the repository and stores
 * them under the parameter's StepId. Parameters whose EnvironmentId is "dummy" get a null entry
 * instead, and an id the repository cannot find makes construction throw. TaskRuntimeModel later
 * reads the resulting map by StepId.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks
{
    using System;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Template;
    using CloudStairsEndPointCore.Domain.Repositories.Environments;
    using CloudStairsFramework.Domain.Environments;
    using System.Collections.Generic;

    internal class TaskRunTemplateBoundedOnPremisesConfigs
    {
        public TaskRunTemplateBoundedOnPremisesConfigs(TaskRunTemplate runTemplate, IEnvironmentConfigRepository environmentConfigRepository)
        {
            if (runTemplate == null)
            {
                throw new ArgumentNullException("runTemplate");
            }

            if (environmentConfigRepository == null)
            {
                throw new ArgumentNullException("environmentConfigRepository");
            }

            this.RunTemplate = runTemplate;
            _environmentConfigRepository = environmentConfigRepository;

            var bindings = new Dictionary<string, OnPremisesEnvironmentSettings>();

            foreach (var templateParam in runTemplate.TrustedTaskParameters.ToObjectModel().StepParameters)
            {
                OnPremisesEnvironmentSettings config = null;
                // The literal "dummy" skips the lookup, yet its null entry still occupies the key,
                // so TaskRuntimeModel finds it and passes null settings.
                if ("dummy" != templateParam.EnvironmentId)
                {
                    config = environmentConfigRepository.Find(templateParam.EnvironmentId);
                    if (config == null)
                    {
                        throw new ApplicationException("Cannot find config for '" + templateParam.StepId + "', EnvironmentId: '" + templateParam.EnvironmentId + "'");
                    }
                }

                // If two parameters share a StepId, the later parameter's settings replace the
                // earlier ones.
                bindings[templateParam.StepId] = config;
            }

            this.StepsOnPremisesEnvironmentConfig = bindings;
        }

        public TaskRunTemplate RunTemplate { get; private set; }
        public IDictionary<string, OnPremisesEnvironmentSettings> StepsOnPremisesEnvironmentConfig { get; private set; }

        private IEnvironmentConfigRepository _environmentConfigRepository;
    }
}
