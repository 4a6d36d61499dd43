/*
 * Lives inside a separate application domain and drives an environment runtime loaded there.
 * Initialize loads base64-encoded assemblies, finds a type that implements the environment factory
 * interface, and builds the runtime through that type's Runtime method. SetSettings and Run then
 * forward calls by reflection to that runtime, so Initialize must be called first. As a
 * MarshalByRefObject, it is reached from other domains through a proxy.
 */
namespace CloudStairsEndPointCore.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    public sealed class AppDomainEnvironmentRuntime : MarshalByRefObject, IDisposable
    {
        private object _runtimeObject;

        /// <summary>
        /// Every assembly is loaded into this domain, but only the last one is searched for the
        /// factory type. An empty sequence leaves asm null, so GetTypes throws
        /// NullReferenceException.
        /// </summary>
        public void Initialize(IEnumerable<String> assemblies)
        {
            Assembly asm = null;
            foreach (var asmEncoded in assemblies)
            {
                asm = AppDomain.CurrentDomain.Load(Convert.FromBase64String(asmEncoded));
            }

            // First throws InvalidOperationException when no type implements the interface. When
            // several do, the first one returned is used.
            var factoryType = asm.GetTypes().Where(type => type.GetInterface("CloudStairsFramework.Domain.Environments.IEnvironmentFactory") != null).First();

            // The factory type needs a public Runtime method and a public parameterless
            // constructor for Activator.CreateInstance.
            MethodInfo creationMethod = factoryType.GetMethod("Runtime");
            object factory = Activator.CreateInstance(factoryType);

            _runtimeObject = creationMethod.Invoke(factory, new object[] { });
        }

        public void SetSettings(string templateSettings, string onPremisesSettings)
        {
            MethodInfo setSettingsMethod = _runtimeObject.GetType().GetMethod("SetSettings");
            setSettingsMethod.Invoke(_runtimeObject, new object[] { templateSettings, onPremisesSettings });
        }

        public string Run(
            string inputDocument,
            IDictionary<string, IEnumerable<string>> deploymentConfigs = null,
            IDictionary<string, Object> inputVariables = null,
            IDictionary<string, Object> inputInitVariables = null)
        {
            // Exceptions thrown inside the runtime's Run reach the caller wrapped in
            // TargetInvocationException.
            MethodInfo runMethod = _runtimeObject.GetType().GetMethod("Run");
            return (string)runMethod.Invoke(
                _runtimeObject,
                new object[] { inputDocument, deploymentConfigs, inputVariables, inputInitVariables });
        }

        /// <summary>
        /// No lease, so the proxy stays connected however long it waits between calls; unloading
        /// the domain on dispose releases the object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Dispose()
        {
            // Exchange clears the field atomically, so repeated or concurrent Dispose calls
            // dispose the runtime at most once.
            var oldRuntimeObject = Interlocked.Exchange(ref _runtimeObject, null);
            if (oldRuntimeObject != null && oldRuntimeObject is IDisposable)
            {
                ((IDisposable)oldRuntimeObject).Dispose();
            }
        }
    }
}
