/*
 * Copies the addressing fields and payload of a CommandMessage into a read-only command. CreatedAt
 * is not carried over.
 */
namespace CloudStairsEndPointCore.Domain.Commands
{
    internal class Command
    {
        /// <summary>
        /// A null message throws NullReferenceException at the first property read.
        /// </summary>
        public Command(CommandMessage commandMessage)
        {
            To = commandMessage.To;
            From = commandMessage.From;
            ReplyTo = commandMessage.ReplyTo;
            PayloadType = commandMessage.PayloadType;
            PayloadData = commandMessage.PayloadData;
        }

        public string To { get; private set; }

        public string From { get; private set; }

        public string ReplyTo { get; private set; }

        public string PayloadType { get; private set; }

        public string PayloadData { get; private set; }
    }
}
