/*
 * Runs a built TaskRuntime. Steps execute in order, and each step's input document and deployment
 * configs are evaluated just before it runs. Each result is stored on its step, so later steps can
 * read it, and the last step's output is the task's result. Progress goes both to trace and to the
 * callbacks' debug output.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.Runtime;
    using CloudStairsFramework.Domain;
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Diagnostics;

    internal class TaskInstance : IDisposable
    {
        public TaskInstance(TaskRuntime taskRuntime, TaskRuntimeCallbacks taskCallbacks)
        {
            if (taskRuntime == null)
            {
                throw new ArgumentNullException("taskRuntime");
            }

            this._taskRuntime = taskRuntime;

            // Each debug message goes to trace between start and end markers and is also passed to
            // the task's DebugOutputCallback.
            _debugOutputCallback = (text) =>
            {
                Trace.TraceInformation("Debug output started");
                Trace.TraceInformation(text);
                taskCallbacks.DebugOutputCallback.Invoke(text);
                Trace.TraceInformation("Debug output ended");
            };
        }

        public void Dispose()
        {
            // A failure while disposing one runtime is logged and the loop continues, so the
            // remaining runtimes are still disposed.
            foreach (var step in _taskRuntime.RuntimeSteps)
            {
                var disposableRuntime = step.EnvironmentRuntime as IDisposable;
                try
                {
                    if (disposableRuntime != null)
                    {
                        disposableRuntime.Dispose();
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
            }
        }

        public virtual string Run()
        {
            _debugOutputCallback("TaskInstance.Run() started");
            // A task with no steps returns this empty string.
            var outputDocument = String.Empty;

            foreach (var step in _taskRuntime.RuntimeSteps)
            {
                _debugOutputCallback("Processing: " + step.Name + "(" + step.EnvironmentRuntime.GetType().Name + ")");
                // The delegates are invoked here, after earlier steps have stored their output, so
                // a sourced input resolves. An exception from any step ends the run, and the steps
                // after it do not execute.
                step.OutputDocument = step.EnvironmentRuntime.Run(
                    step.InputDocument(),
                    step.DeploymentConfigs(),
                    step.InputVariables,
                    step.InputInitVariables);
                Trace.TraceInformation("Result: " + (step.OutputDocument ?? "NULL"));
                // Overwritten by each step, so only the last step's output is returned.
                outputDocument = step.OutputDocument;
            }

            _debugOutputCallback("TaskInstance.Run() ended");
            return outputDocument;
        }

        private Action<string> _debugOutputCallback;
        private readonly TaskRuntime _taskRuntime;
    }
}
