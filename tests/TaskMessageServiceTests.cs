/*
 * Runs the task service behind a MessageRouter with a recording cloud service and checks the
 * replies. A valid command gets its debug lines and then the task output, addressed back to its
 * sender; a failing one gets its error message.
 */
namespace CloudStairsEndPointCore.Tests
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.Template;
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using CloudStairsEndPointCore.Infrastructure;
    using System.Linq;
    using Xunit;

    public class TaskMessageServiceTests
    {
        [Fact]
        public void ACommandFromTheCloudIsAnsweredWithTheTaskOutputOrItsError()
        {
            var cloud = new RecordingMessageService(true);
            new MessageRouter(new IMessageService[] { new TaskMessageService(Example.Repository(), Example.Factory, new XmlSerializerService()), cloud });

            cloud.Produce(Command(Example.Template("env-1")));
            var reply = cloud.Consumed.Last();
            // The last reply goes to the command's ReplyTo (cloud), comes from its To (endpoint),
            // and carries Example.Output.
            Assert.Equal(new[] { "cloud", "endpoint", Example.Output }, new[] { reply.To, reply.From, reply.PayloadData });
            // Debug lines reach the cloud as messages of their own.
            Assert.Contains(cloud.Consumed, message => message.PayloadData == "Processing: first(DynamicEnvironmentRuntime)");

            cloud.Produce(Command(Example.Template("nope")));
            // A binding error is not thrown out of the service but sent as the last reply.
            Assert.Equal("Cannot find config for 's1', EnvironmentId: 'nope'", cloud.Consumed.Last().PayloadData);
        }

        private static CommandMessage Command(string template)
        {
            // PayloadType is the template's full type name, which the service resolves with
            // Type.GetType.
            return new CommandMessage { To = "endpoint", ReplyTo = "cloud", PayloadType = typeof(TaskRunTemplate).FullName, PayloadData = template };
        }
    }
}
