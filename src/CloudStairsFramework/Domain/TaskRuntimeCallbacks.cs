namespace CloudStairsFramework.Domain
{
    using CloudStairsFramework.Domain.Environments;
    using System;

    /// <summary>
    /// Carries a task's debug lines to whoever runs the task.
    /// </summary>
    public class TaskRuntimeCallbacks
    {
        public TaskRuntimeCallbacks(Action<string> debugOutputCallback)
        {
            if (debugOutputCallback == null)
            {
                throw new ArgumentNullException("debugOutputCallback");
            }

            this.DebugOutputCallback = debugOutputCallback;
        }

        public Action<string> DebugOutputCallback { get; private set; }

        /// <summary>
        /// Tells the debug output which runtime serves the named step.
        /// </summary>
        public void Attach(IEnvironmentRuntime environmentRuntime, string stepName)
        {
            DebugOutputCallback.Invoke("Attached: " + stepName + "(" + environmentRuntime.GetType().Name + ")");
        }
    }
}
