/*
 * Mutable message with addressing and a typed payload. CreatedAt is stamped with the current UTC
 * time at construction and can be overwritten afterwards.
 */
namespace CloudStairsEndPointCore.Domain.Commands
{
    using System;

    public class CommandMessage
    {
        public CommandMessage()
        {
            CreatedAt = DateTime.UtcNow;
        }

        public string To { get; set; }

        public string ReplyTo { get; set; }

        public string From { get; set; }

        public string PayloadType { get; set; }

        public string PayloadData { get; set; }

        public DateTime CreatedAt { get; set; }
    }
}
