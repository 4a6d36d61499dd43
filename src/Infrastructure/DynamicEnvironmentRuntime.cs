/*
 * Isolates an environment runtime in its own application domain. The constructor creates a domain
 * with this domain's application base, creates an AppDomainEnvironmentRuntime inside it, and
 * initializes it with the given assemblies. Run and SetSettings forward calls by reflection
 * through the cross-domain proxy. Dispose first disposes the inner runtime and then unloads the
 * domain. After Dispose, the proxy field is null, so Run and SetSettings throw
 * NullReferenceException.
 */
namespace CloudStairsEndPointCore.Infrastructure
{
    using CloudStairsFramework.Domain.Environments;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;

    public class DynamicEnvironmentRuntime : MarshalByRefObject, IEnvironmentRuntime, IDisposable
    {
        private AppDomain _runtimeAppDomain;
        private AppDomainEnvironmentRuntime _runtimeObject;

        public DynamicEnvironmentRuntime(IEnumerable<string> assemblies)
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The new domain shares this domain's application base, so it looks for the assembly
            // holding AppDomainEnvironmentRuntime in the same folder.
            _runtimeAppDomain = AppDomain.CreateDomain("AppDomainEnvironmentRuntime", null, setup);
            try
            {
                Type runtimeType = typeof(AppDomainEnvironmentRuntime);
                _runtimeAppDomain.Load(runtimeType.Assembly.FullName);
                // The object is created inside the new domain, and what returns here is a proxy,
                // so every later call crosses the domain boundary.
                _runtimeObject = (AppDomainEnvironmentRuntime)_runtimeAppDomain.CreateInstanceAndUnwrap(runtimeType.Assembly.FullName, runtimeType.FullName);
                var initializeMethod = runtimeType.GetMethod("Initialize");
                // A failure inside Initialize arrives as TargetInvocationException and triggers
                // the catch below.
                initializeMethod.Invoke(_runtimeObject, new object[] { assemblies });
            }
            catch
            {
                // No caller gets this object to dispose, so the domain is unloaded here.
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // The inner runtime is disposed before the domain is unloaded, because the proxy stops
            // working once its domain is gone. Exchange turns repeated calls into no-ops.
            var oldRuntimeObject = Interlocked.Exchange(ref _runtimeObject, null);
            if (oldRuntimeObject != null)
            {
                oldRuntimeObject.Dispose();
            }

            var oldRuntimeAppDomain = Interlocked.Exchange(ref _runtimeAppDomain, null);
            if (oldRuntimeAppDomain != null)
            {
                AppDomain.Unload(oldRuntimeAppDomain);
            }
        }

        public string Run(
            string inputDocument,
            IDictionary<string, IEnumerable<string>> deploymentConfigs = null,
            IDictionary<string, Object> inputVariables = null,
            IDictionary<string, Object> inputInitVariables = null)
        {
            MethodInfo runMethod = _runtimeObject.GetType().GetMethod("Run");
            return (string)runMethod.Invoke(_runtimeObject, new object[] { inputDocument, deploymentConfigs, inputVariables, inputInitVariables });
        }

        public void SetSettings(string templateSettings, string onPremisesSettings)
        {
            MethodInfo setSettingsMethod = _runtimeObject.GetType().GetMethod("SetSettings");
            setSettingsMethod.Invoke(_runtimeObject, new object[] { templateSettings, onPremisesSettings });
        }
    }
}
