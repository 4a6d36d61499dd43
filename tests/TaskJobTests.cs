/*
 * Tests the task pipeline from bound template to finished run with the example environment. They
 * also cover the rules for binding settings and step order, disposal of runtimes when one fails,
 * and the XML settings store. Runs go through TaskRunTemplateBoundedOnPremisesConfigs,
 * TaskRuntimeModel.ToTaskRuntime and TaskInstance in that order, as the task service does.
 */
namespace CloudStairsEndPointCore.Tests
{
    using CloudStairsEndPointCore.Domain.BusinessTasks;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Runtime;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Template;
    using CloudStairsEndPointCore.Infrastructure;
    using CloudStairsEndPointCore.Repositories;
    using CloudStairsFramework.Domain;
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting;
    using Xunit;

    public class TaskJobTests
    {
        [Fact]
        public void RunsTheStepsInTheirEnvironments()
        {
            var config = Bind(Example.Template("env-1"));
            // s1's id env-1 binds to stored settings, but s2's id dummy binds to none, which the
            // run shows as "no settings".
            Assert.Null(config.StepsOnPremisesEnvironmentConfig["s2"]);
            var lines = new List<string>();
            var callbacks = new TaskRuntimeCallbacks(lines.Add);
            var taskRuntime = new TaskRuntimeModel(config, Example.Factory).ToTaskRuntime(callbacks);
            // A lease would disconnect a runtime that waits some minutes for its step.
            var inDomain = typeof(DynamicEnvironmentRuntime).GetField("_runtimeObject", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reflection reaches the object in the other domain, because a step's
            // EnvironmentRuntime is the DynamicEnvironmentRuntime wrapper.
            Assert.Null(RemotingServices.GetLifetimeService((MarshalByRefObject)inDomain.GetValue(taskRuntime.RuntimeSteps.Last().EnvironmentRuntime)));

            using (var task = new TaskInstance(taskRuntime, callbacks))
            {
                // The output matches Example.Output, so s2 received s1's output as its input.
                Assert.Equal(Example.Output, task.Run());
            }

            // Attach names each step together with its runtime's type, which here is the wrapper
            // rather than the example's EnvironmentRuntime.
            Assert.Contains("Attached: second(DynamicEnvironmentRuntime)", lines);
            // Once the task instance is disposed, a step's runtime can no longer run.
            Assert.ThrowsAny<Exception>(() => taskRuntime.RuntimeSteps.First().EnvironmentRuntime.Run("again"));
        }

        [Fact]
        public void BindingAndOrderRules()
        {
            // An unknown environment id for s1 fails at binding, before any runtime is made.
            var unknown = Assert.Throws<ApplicationException>(() => Bind(Example.Template("nope")));
            Assert.Equal("Cannot find config for 's1', EnvironmentId: 'nope'", unknown.Message);

            var callbacks = new TaskRuntimeCallbacks(line => { });
            // Here s1 reads the output of s2, which comes after it.
            var taskRuntime = new TaskRuntimeModel(Bind(Example.Template("env-1", "s2")), Example.Factory).ToTaskRuntime(callbacks);
            using (var task = new TaskInstance(taskRuntime, callbacks))
            {
                // The step order rule is checked when the task runs, not when the runtime is
                // built.
                Assert.StartsWith("Invalid task definition, first(s1)", Assert.Throws<ApplicationException>(() => task.Run()).Message);
            }
        }

        [Fact]
        public void DisposeGoesOnPastAFailingRuntime()
        {
            // The first runtime throws from Dispose.
            var failing = new DisposableRuntime { Fails = true };
            var next = new DisposableRuntime();
            // TaskInstance takes null callbacks here, since only Dispose is called.
            new TaskInstance(new TaskRuntime(new[] { new StepRuntime(failing, "a"), new StepRuntime(next, "b") }), null).Dispose();
            // The second runtime is still disposed, and Dispose itself did not throw.
            Assert.True(failing.Disposed && next.Disposed);
        }

        [Fact]
        public void TheStoreKeepsSettingsInItsFile()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var first = new XmlEnvironmentConfigRepository(file);
            // A file that does not exist yet reads as empty.
            Assert.Empty(first.All());
            first.Save(new OnPremisesEnvironmentSettings("a", "A", "T", "old"));
            first.Save(new OnPremisesEnvironmentSettings("b", "B", "T", "<x/>", "second"));
            // Saving id a again replaces its settings and moves it behind b.
            first.Save(new OnPremisesEnvironmentSettings("a", "A", "T", "new"));

            // A second repository on the same file sees every change, since each call reads the
            // file.
            var second = new XmlEnvironmentConfigRepository(file);
            Assert.Equal(new[] { "b", "a" }, second.All().Select(s => s.SettingsId));
            var found = second.Find("b");
            // A settings text holding markup such as <x/> is stored as element text and reads back
            // unchanged.
            Assert.Equal(new[] { "B", "T", "<x/>", "second" }, new[] { found.DisplayName, found.EnvironmentType, found.Settings, found.Description });
            Assert.Equal("new", second.Find("a").Settings);
            // The re-saved a has no description, so that field was left out of the file and reads
            // back as null.
            Assert.Null(second.Find("a").Description);
            second.Remove("a");
            // A removal made through second is seen by first.
            Assert.Null(first.Find("a"));
            Assert.Single(first.All());
        }

        private static TaskRunTemplateBoundedOnPremisesConfigs Bind(string template)
        {
            var runTemplate = (TaskRunTemplate)new XmlSerializerService().Deserialize(template, typeof(TaskRunTemplate));
            return new TaskRunTemplateBoundedOnPremisesConfigs(runTemplate, Example.Repository());
        }

        private class DisposableRuntime : IEnvironmentRuntime, IDisposable
        {
            public bool Fails { get; set; }

            public bool Disposed { get; private set; }

            /// <summary>
            /// Echoes the input so the class can stand in for a step runtime.
            /// </summary>
            public string Run(string inputDocument, IDictionary<string, IEnumerable<string>> deploymentConfigs, IDictionary<string, object> inputVariables, IDictionary<string, object> inputInitVariables)
            {
                return inputDocument;
            }

            public void SetSettings(string templateSettings, string onPremisesSettings)
            {
            }

            public void Dispose()
            {
                // Disposed is set before the throw, so the test can tell that the failing Dispose
                // was reached.
                Disposed = true;
                if (Fails)
                {
                    throw new InvalidOperationException("dispose failed");
                }
            }
        }
    }
}
