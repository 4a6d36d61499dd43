/*
 * Checks how MessageRouter joins services: a message produced on one side reaches every service on
 * the other side and none on its own side, the producer included.
 */
namespace CloudStairsEndPointCore.Tests
{
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging;
    using Xunit;

    public class MessageRouterTests
    {
        [Fact]
        public void MessagesCrossToTheOtherSideOnly()
        {
            var internalService = new RecordingMessageService(false);
            var firstExternal = new RecordingMessageService(true);
            var otherInternal = new RecordingMessageService(false);
            // Registered after internalService, which must still hear it.
            var laterExternal = new RecordingMessageService(true);
            new MessageRouter(new[] { internalService, firstExternal, otherInternal, laterExternal });

            var toCloud = new CommandMessage { PayloadData = "to cloud" };
            internalService.Produce(toCloud);
            var fromCloud = new CommandMessage { PayloadData = "from cloud" };
            laterExternal.Produce(fromCloud);

            // internalService's message reaches both external services and neither internal one.
            Assert.Equal(new[] { toCloud }, firstExternal.Consumed);
            Assert.Equal(new[] { toCloud }, laterExternal.Consumed);
            // laterExternal's message reaches both internal services, while firstExternal, on the
            // same side, gets nothing from it.
            Assert.Equal(new[] { fromCloud }, internalService.Consumed);
            Assert.Equal(new[] { fromCloud }, otherInternal.Consumed);
        }
    }
}
