/*
 * Turns a run template bound to on-premises configs into a TaskRuntime. For each template step it
 * creates an environment runtime through the factory, attaches the callbacks, copies the step's
 * variables from the template parameters, and sets deferred delegates for the input document and
 * deployment configs. The input-document delegate finds its source step through a map and a list
 * that the loop fills, and reads them only when invoked, by which time every step is registered.
 * If building any step throws, every runtime created so far is disposed before the exception goes
 * on.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.Runtime
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.PersistenceModel;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Template;
    using CloudStairsFramework.Domain;
    using CloudStairsFramework.Domain.Environments;
    using CloudStairsRuntime.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal class TaskRuntimeModel
    {
        public TaskRuntimeModel(TaskRunTemplateBoundedOnPremisesConfigs taskConfig, IEnvironmentRuntimeFactory environmentRuntimeFactory)
        {
            if (taskConfig == null)
            {
                throw new ArgumentNullException("taskConfig");
            }

            if (environmentRuntimeFactory == null)
            {
                throw new ArgumentNullException("environmentRuntimeFactory");
            }

            this._taskConfig = taskConfig;
            _environmentRuntimeFactory = environmentRuntimeFactory;
        }

        /// <summary>
        /// Template steps and parameters are matched by position: the step at index i uses
        /// StepParameters[i]. Both lists must therefore be in the same order, and there must be at
        /// least as many parameters as steps, or the indexing throws.
        /// </summary>
        public TaskRuntime ToTaskRuntime(TaskRuntimeCallbacks taskCallbacks)
        {
            var steps = new List<StepRuntime>();
            var templatePersistence = this._taskConfig.RunTemplate.TrustedTaskTemplate.ToObjectModel();
            var templateParams = this._taskConfig.RunTemplate.TrustedTaskParameters.ToObjectModel();

            var stepIndex = 0;

            // The map and list are captured by every step's delegates, so steps added later in the
            // loop are still visible when a delegate runs.
            var stepIdToStepRuntime = new Dictionary<string, StepRuntime>();
            var environmentRuntimes = new List<IEnvironmentRuntime>();
            try
            {
                foreach (var step in templatePersistence.Steps)
                {
                    OnPremisesEnvironmentSettings onPremSetting = null;
                    // A missing entry only logs a warning, and onPremSetting stays null, so the
                    // factory receives null settings. Steps bound to the dummy environment are
                    // present with a null value, so they reach the same null settings without any
                    // warning.
                    if (!this._taskConfig.StepsOnPremisesEnvironmentConfig.TryGetValue(step.StepId, out onPremSetting))
                    {
                        Trace.TraceWarning("No on-premisses configuration found");
                    }

                    // Any step with assemblies aborts the whole build, and the catch below
                    // disposes the runtimes already created.
                    if (step.EnvironmentAssemblies.Count > 0)
                    {
                        throw new NotImplementedException("Passing assemblies is not supported yet");
                    }

                    var environmentRuntime = _environmentRuntimeFactory.CreateRuntime(step.EnvironmentType, onPremSetting?.Settings, step.EnvironmentRuntimeConfigXml);
                    // The runtime is recorded before Attach, so if Attach throws, the catch still
                    // disposes it.
                    environmentRuntimes.Add(environmentRuntime);
                    taskCallbacks.Attach(environmentRuntime, step.Name);

                    var stepRuntime = new StepRuntime(environmentRuntime, step.Name);

                    // stepIndex keeps changing after this iteration, so each closure captures its
                    // own copy of the index and the step.
                    var localStepIndex = stepIndex;
                    var localStep = step;
                    stepRuntime.InputVariables = new Dictionary<string, Object>();
                    stepRuntime.InputInitVariables = new Dictionary<string, Object>();
                    // If two variables share a name, the later one overwrites the earlier.
                    foreach (var variable in templateParams.StepParameters[stepIndex].InputVariables)
                    {
                        stepRuntime.InputVariables[variable.Name] = variable.Value;
                    }

                    foreach (var variable in templateParams.StepParameters[stepIndex].InputInitVariables)
                    {
                        stepRuntime.InputInitVariables[variable.Name] = variable.Value;
                    }

                    // Evaluated only when the step runs, so an earlier step's output is there by then.
                    stepRuntime.InputDocument = () =>
                    {
                        // With no source step, the step uses the literal input document from its
                        // parameters. For example, if step 2 names step 0 as its source, it
                        // receives step 0's OutputDocument, which TaskInstance stored when step 0
                        // ran. A step that names itself passes the position check and receives its
                        // own OutputDocument, which is null before it has run.
                        if (string.IsNullOrEmpty(localStep.InputDocument.SourceStepId))
                        {
                            return templateParams.StepParameters[localStepIndex].InputDocument;
                        }
                        else if (!stepIdToStepRuntime.ContainsKey(step.InputDocument.SourceStepId)
                            || steps.IndexOf(stepIdToStepRuntime[localStep.InputDocument.SourceStepId]) > localStepIndex)
                        {
                            // Every step is registered before any runs, so a source that is later in
                            // the sequence is told apart by its position.
                            throw new ApplicationException($"Invalid task definition, {localStep.Name}({localStep.StepId}) output of the step {localStep.InputDocument.SourceStepId} that is later in the execution sequence or doesn't exist");
                        }
                        else
                        {
                            return stepIdToStepRuntime[localStep.InputDocument.SourceStepId].OutputDocument;
                        }
                    };

                    // Built anew on each call, this groups the step's deployment items by
                    // DeploymentType and keeps them in item order. For example, (T1,x), (T2,y),
                    // (T1,z) gives T1 mapped to [x, z] and T2 mapped to [y].
                    stepRuntime.DeploymentConfigs = () =>
                    {
                        var configMap = new Dictionary<string, IEnumerable<string>>();
                        foreach (var deploymentItem in
                            templatePersistence.Steps[localStepIndex].InputDocument.DeploymentItems)
                        {
                            if (!configMap.ContainsKey(deploymentItem.DeploymentType))
                            {
                                configMap[deploymentItem.DeploymentType] = new List<string>();
                            }

                            ((List<string>)configMap[deploymentItem.DeploymentType]).Add(deploymentItem.DeploymentConfigXml);
                        }

                        return configMap;
                    };

                    // If two steps share a StepId, the later one replaces the earlier in the map,
                    // so a source lookup resolves to the later step.
                    stepIdToStepRuntime[step.StepId] = stepRuntime;
                    steps.Add(stepRuntime);
                    stepIndex++;
                }
            }
            catch
            {
                // No TaskRuntime is returned to dispose them, so the runtimes already created are
                // released here.
                foreach (var environmentRuntime in environmentRuntimes)
                {
                    (environmentRuntime as IDisposable)?.Dispose();
                }

                // The bare throw keeps the original exception and its stack trace.
                throw;
            }

            // From here on, the caller owns the runtimes and releases them through TaskRuntime or
            // TaskInstance disposal.
            return new TaskRuntime(steps);
        }

        private readonly TaskRunTemplateBoundedOnPremisesConfigs _taskConfig;
        private readonly IEnvironmentRuntimeFactory _environmentRuntimeFactory;
    }
}
