namespace CloudStairsEndPointCore.Tests
{
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A message service of the tests: produces what a test gives it and keeps what it consumes.
    /// </summary>
    internal class RecordingMessageService : IMessageService
    {
        public RecordingMessageService(bool isExternal)
        {
            IsExternal = isExternal;
        }

        public bool IsExternal { get; private set; }

        public List<CommandMessage> Consumed { get; } = new List<CommandMessage>();

        public event EventHandler<MessageEventArgs> OnMessageProduced;

        public void ConsumeMessage(CommandMessage message)
        {
            Consumed.Add(message);
        }

        public void Produce(CommandMessage message)
        {
            OnMessageProduced(this, new MessageEventArgs(message));
        }
    }
}
