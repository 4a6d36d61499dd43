// Stand-in for the cloud side, the server that commands this endpoint, which is not rebuilt here:
// it reads CommandMessage XML documents from a reader (standard input) and produces each, and
// writes each message that it consumes as XML to a writer (standard output).
namespace CloudStairsEndPointCore.Stubs
{
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using CloudStairsEndPointCore.Infrastructure;
    using System;
    using System.IO;
    using System.Xml;

    internal class ConsoleCloudService : IMessageService
    {
        public ConsoleCloudService(TextReader input, TextWriter output, IXmlSerializerService xmlSerializerService)
        {
            _input = input;
            _output = output;
            _xmlSerializerService = xmlSerializerService;
        }

        public bool IsExternal
        {
            get { return true; }
        }

        public event EventHandler<MessageEventArgs> OnMessageProduced;

        public void ConsumeMessage(CommandMessage message)
        {
            _output.WriteLine(_xmlSerializerService.Serialize(message));
            _output.Flush();
        }

        /// <summary>
        /// Produces the commands one by one until the input ends.
        /// </summary>
        public void Run()
        {
            var reader = XmlReader.Create(_input, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
            reader.Read();
            while (!reader.EOF)
            {
                if (!reader.IsStartElement("CommandMessage"))
                {
                    reader.Read();
                    continue;
                }

                var message = (CommandMessage)_xmlSerializerService.Deserialize(reader.ReadOuterXml(), typeof(CommandMessage));
                OnMessageProduced?.Invoke(this, new MessageEventArgs(message));
            }
        }

        private readonly TextReader _input;
        private readonly TextWriter _output;
        private readonly IXmlSerializerService _xmlSerializerService;
    }
}
