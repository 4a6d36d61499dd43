/*
 * Supplies the tests' shared fixtures: a factory that reads environment assemblies from the test
 * directory, a fresh settings file holding env-1 of type ExampleEnvironment, and a two-step
 * TaskRunTemplate XML. Output is the text that running the template against env-1 must produce, as
 * derived from EnvironmentRuntime.Run.
 */
namespace CloudStairsEndPointCore.Tests
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using CloudStairsEndPointCore.Infrastructure;
    using CloudStairsEndPointCore.Repositories;
    using System;
    using System.IO;

    /// <summary>
    /// The example environment as the tests use it: a two-step run template, a settings file and
    /// the environments folder.
    /// </summary>
    internal static class Example
    {
        /// <summary>
        /// Step s1 runs with t1 and cfg-1 on hello and yields "[t1|cfg-1] hello
        /// deploy(A=a1,a2;B=b1) vars(x=1) init(y=2)", with its A items a1 and a2 grouped together.
        /// Step s2 runs with t2, no settings, and s1's output as its input, so it adds "[t2|no
        /// settings] " in front and empty deploy, vars and init after.
        /// </summary>
        public const string Output = "[t2|no settings] [t1|cfg-1] hello deploy(A=a1,a2;B=b1) vars(x=1) init(y=2) deploy() vars() init()";

        /// <summary>
        /// ExampleEnvironment.dll must be in the test base directory, since the factory reads
        /// &lt;folder&gt;/&lt;type&gt;.dll.
        /// </summary>
        public static EnvironmentRuntimeFactory Factory { get; } = new EnvironmentRuntimeFactory(AppDomain.CurrentDomain.BaseDirectory);

        public static XmlEnvironmentConfigRepository Repository()
        {
            // A new file for each call keeps tests from sharing settings.
            var repository = new XmlEnvironmentConfigRepository(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            // env-1 gets cfg-1 as its settings text and no description.
            repository.Save(new OnPremisesEnvironmentSettings("env-1", "Example", "ExampleEnvironment", "cfg-1"));
            return repository;
        }

        /// <summary>
        /// Step s1 is bound to firstEnvironmentId and reads firstSource's output when that is set;
        /// step s2, bound to "dummy", reads the output of s1.
        /// </summary>
        public static string Template(string firstEnvironmentId, string firstSource = "")
        {
            // Step s1 takes t1 as its template settings and three deployment items, two of them of
            // type A; s2 has no deployment items or variables.
            return $@"<TaskRunTemplate>
  <TrustedTaskTemplate><TaskTemplate><Steps>
    <StepTemplate><StepId>s1</StepId><Name>first</Name><EnvironmentType>ExampleEnvironment</EnvironmentType>
      <EnvironmentRuntimeConfigXml>t1</EnvironmentRuntimeConfigXml>
      <InputDocument><SourceStepId>{firstSource}</SourceStepId><DeploymentItems>
        <DeploymentItem><DeploymentType>A</DeploymentType><DeploymentConfigXml>a1</DeploymentConfigXml></DeploymentItem>
        <DeploymentItem><DeploymentType>B</DeploymentType><DeploymentConfigXml>b1</DeploymentConfigXml></DeploymentItem>
        <DeploymentItem><DeploymentType>A</DeploymentType><DeploymentConfigXml>a2</DeploymentConfigXml></DeploymentItem>
      </DeploymentItems></InputDocument></StepTemplate>
    <StepTemplate><StepId>s2</StepId><Name>second</Name><EnvironmentType>ExampleEnvironment</EnvironmentType>
      <EnvironmentRuntimeConfigXml>t2</EnvironmentRuntimeConfigXml><InputDocument><SourceStepId>s1</SourceStepId></InputDocument></StepTemplate>
  </Steps></TaskTemplate></TrustedTaskTemplate>
  <TrustedTaskParameters><TaskParameters><StepParameters>
    <StepParameter><StepId>s1</StepId><EnvironmentId>{firstEnvironmentId}</EnvironmentId><InputDocument>hello</InputDocument>
      <InputVariables><Variable><Name>x</Name><Value>1</Value></Variable></InputVariables>
      <InputInitVariables><Variable><Name>y</Name><Value>2</Value></Variable></InputInitVariables></StepParameter>
    <StepParameter><StepId>s2</StepId><EnvironmentId>dummy</EnvironmentId></StepParameter>
  </StepParameters></TaskParameters></TrustedTaskParameters>
</TaskRunTemplate>";
        }
    }
}
