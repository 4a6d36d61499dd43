/*
 * Wraps the command message that a message service raises through OnMessageProduced, so handlers
 * receive the message as the event's content.
 */
namespace CloudStairsEndPointCore.Domain.Messeging.Abstract
{
    using CloudStairsEndPointCore.Domain.Commands;
    using System;

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(CommandMessage content)
        {
            this.Content = content;
        }

        public CommandMessage Content { get; private set; }
    }
}
