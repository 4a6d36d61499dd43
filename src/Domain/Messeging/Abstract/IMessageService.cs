namespace CloudStairsEndPointCore.Domain.Messeging.Abstract
{
    using CloudStairsEndPointCore.Domain.Commands;
    using System;

    /// <summary>
    /// A side of the endpoint that produces and consumes command messages; MessageRouter joins the
    /// external ones to the internal ones.
    /// </summary>
    public interface IMessageService
    {
        bool IsExternal { get; }

        event EventHandler<MessageEventArgs> OnMessageProduced;

        void ConsumeMessage(CommandMessage message);
    }
}
