/*
 * Wraps the ordered step runtimes of one task. On disposal, it disposes each step's environment
 * runtime that implements IDisposable.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.Runtime
{
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Collections.Generic;

    internal class TaskRuntime : IDisposable
    {
        /// <summary>
        /// The sequence is stored as given, and its order is the order in which TaskInstance runs
        /// the steps.
        /// </summary>
        public TaskRuntime(IEnumerable<StepRuntime> runtimeSteps)
        {
            this.RuntimeSteps = runtimeSteps;
        }

        public IEnumerable<StepRuntime> RuntimeSteps { get; private set; }

        public void Dispose()
        {
            foreach (var step in RuntimeSteps)
            {
                if (step.EnvironmentRuntime != null)
                {
                    var disposable = step.EnvironmentRuntime as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }
}
