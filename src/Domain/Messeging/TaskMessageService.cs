/*
 * Turns each incoming command into a task run. The payload is deserialized into a TaskRunTemplate,
 * bound to the stored on-premises settings, built into a task runtime, and run inside a
 * TaskInstance that is disposed afterwards. Every text the task reports is sent back as a reply
 * addressed to the command's sender, by raising OnMessageProduced. The result or the innermost
 * error message follows as the last reply.
 */
namespace CloudStairsEndPointCore.Domain.Messeging
{
    using CloudStairsEndPointCore.Domain.BusinessTasks;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Runtime;
    using CloudStairsEndPointCore.Domain.BusinessTasks.Template;
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using CloudStairsEndPointCore.Domain.Repositories.Environments;
    using CloudStairsEndPointCore.Infrastructure;
    using CloudStairsFramework.Domain;
    using CloudStairsRuntime.Infrastructure;
    using System;

    /// <summary>
    /// The endpoint's own side: runs the task that each command carries and answers the command's
    /// ReplyTo with each debug line and then with the task's output, or with its error.
    /// </summary>
    internal class TaskMessageService : IMessageService
    {
        public TaskMessageService(
            IEnvironmentConfigRepository environmentConfigRepository,
            IEnvironmentRuntimeFactory environmentRuntimeFactory,
            IXmlSerializerService xmlSerializerService)
        {
            _environmentConfigRepository = environmentConfigRepository;
            _environmentRuntimeFactory = environmentRuntimeFactory;
            _xmlSerializerService = xmlSerializerService;
        }

        public bool IsExternal
        {
            // False puts this service on the internal side, so it receives the messages that
            // external services produce.
            get { return false; }
        }

        public event EventHandler<MessageEventArgs> OnMessageProduced;

        public void ConsumeMessage(CommandMessage message)
        {
            var command = new Command(message);
            string result;
            try
            {
                // Type.GetType with throwOnError true makes an unknown PayloadType fail here, so
                // it ends up as an error reply rather than a null cast.
                var runTemplate = (TaskRunTemplate)_xmlSerializerService.Deserialize(command.PayloadData, Type.GetType(command.PayloadType, true));
                var taskConfig = new TaskRunTemplateBoundedOnPremisesConfigs(runTemplate, _environmentConfigRepository);
                // Debug lines are sent at once as replies of their own, each ahead of the final
                // result.
                var taskCallbacks = new TaskRuntimeCallbacks(text => Reply(command, text));
                var taskRuntime = new TaskRuntimeModel(taskConfig, _environmentRuntimeFactory).ToTaskRuntime(taskCallbacks);
                // The using block disposes the instance before the result is sent; after that, a
                // step's runtime can no longer run.
                using (var taskInstance = new TaskInstance(taskRuntime, taskCallbacks))
                {
                    result = taskInstance.Run();
                }
            }
            catch (Exception e)
            {
                // The innermost exception's message becomes the reply. For example, an unknown
                // environment id gives "Cannot find config for 's1', EnvironmentId: 'nope'".
                result = e.GetBaseException().Message;
            }

            Reply(command, result);
        }

        private void Reply(Command command, string text)
        {
            // The reply goes back to ReplyTo, comes from the address the command was sent to, and
            // carries plain text typed as System.String.
            var reply = new CommandMessage
            {
                To = command.ReplyTo,
                From = command.To,
                PayloadType = typeof(string).FullName,
                PayloadData = text,
            };
            // With no subscriber, the reply is dropped.
            OnMessageProduced?.Invoke(this, new MessageEventArgs(reply));
        }

        private readonly IEnvironmentConfigRepository _environmentConfigRepository;
        private readonly IEnvironmentRuntimeFactory _environmentRuntimeFactory;
        private readonly IXmlSerializerService _xmlSerializerService;
    }
}
