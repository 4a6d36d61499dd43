/*
 * Relays messages between two groups of message services. Content produced by an external service
 * is passed to every internal service, and content produced by an internal service is passed to
 * every external one. Services are sorted at construction by IsExternal. Each one gets a handler
 * on OnMessageProduced that forwards message content to the opposite group.
 */
namespace CloudStairsEndPointCore.Domain.Messeging
{
    using CloudStairsEndPointCore.Domain.Commands;
    using CloudStairsEndPointCore.Domain.Messeging.Abstract;
    using System.Collections.Generic;

    internal class MessageRouter
    {
        public MessageRouter(IEnumerable<IMessageService> messageServices)
        {
            foreach (var service in messageServices)
            {
                if (service.IsExternal)
                {
                    RegisterExternalService(service);
                }
                else
                {
                    RegisterInternalService(service);
                }
            }
        }

        private void RegisterExternalService(IMessageService externalService)
        {
            RegisterService(externalService, _externalServices, _internalServices);
        }

        private void RegisterInternalService(IMessageService internalService)
        {
            RegisterService(internalService, _internalServices, _externalServices);
        }

        /// <summary>
        /// The handler captures the opposite list itself, so services registered after this one are
        /// still reached. For example, if external E is registered before internal I1 and I2, a
        /// message from E reaches both. Services in the same group never receive each other's
        /// messages.
        /// </summary>
        private void RegisterService(IMessageService service, List<IMessageService> services, List<IMessageService> complementaryServices)
        {
            services.Add(service);

            service.OnMessageProduced += (sender, message) =>
                                         {
                                             foreach (var complementaryService in complementaryServices)
                                             {
                                                 complementaryService.ConsumeMessage(message.Content);
                                             }
                                         };
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both lists exist when
        /// registration starts.
        /// </summary>
        private List<IMessageService> _internalServices = new List<IMessageService>();
        private List<IMessageService> _externalServices = new List<IMessageService>();
    }
}
