/*
 * Starts the endpoint. It reads the certificate file, settings file and environments folder from
 * the app settings, builds the task service and the console cloud service, and lets a
 * MessageRouter join the two. Commands then flow from standard input through the router to the
 * task service, and its replies flow back out to standard output. This continues until the input
 * ends.
 */
namespace CloudStairsEndPointCore
{
    using CloudStairsEndPointCore.Domain;
    using CloudStairsEndPointCore.Domain.Messeging;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using CloudStairsEndPointCore.Infrastructure;
    using CloudStairsEndPointCore.Repositories;
    using CloudStairsEndPointCore.Stubs;
    using System;
    using System.Configuration;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Joins the endpoint's task service to the cloud side and serves commands until the cloud
    /// side's input ends.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var appSettings = ConfigurationManager.AppSettings;
            // The certificate path comes from EndPointKeyFile; a missing or unreadable file throws
            // here and stops the endpoint.
            var endPointRuntimeSettings = new EndPointRuntimeSettings { EndPointKey = new X509Certificate2(appSettings["EndPointKeyFile"]) };
            var defaultAuthorRepository = new EndPointConfigDefaultAuthorRepository(endPointRuntimeSettings);
            // This goes to standard error because standard output carries the reply messages as
            // XML.
            Console.Error.WriteLine("Endpoint running as " + defaultAuthorRepository.GetDefaultAuthor().Subject);

            var xmlSerializerService = new XmlSerializerService();
            var taskService = new TaskMessageService(
                new XmlEnvironmentConfigRepository(appSettings["EnvironmentSettingsFile"]),
                new EnvironmentRuntimeFactory(appSettings["EnvironmentsFolder"]),
                xmlSerializerService);
            var cloudService = new ConsoleCloudService(Console.In, Console.Out, xmlSerializerService);
            // Constructing the router is enough to join the services, as the router tests show, so
            // no reference to it is kept.
            new MessageRouter(new IMessageService[] { taskService, cloudService });
            // Blocks while reading commands until standard input ends, after which Main returns.
            cloudService.Run();
        }
    }
}
