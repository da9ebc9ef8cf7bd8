using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace LordeTro.XtraBanner.CpServiceHost.Service
{
    /// <summary>
    /// Mono's TCP transport puts no caller address on incoming messages (the
    /// RemoteEndpointMessageProperty that .NET's transport sets), while the configuration point
    /// service reads it to tell local callers from remote ones. This behaviour adds the property
    /// from the address of the caller's session channel.
    /// </summary>
    public sealed class RemoteEndpointBehavior : IServiceBehavior, IDispatchMessageInspector
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null) continue;
                foreach (var endpointDispatcher in channelDispatcher.Endpoints)
                    endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
            }
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            var remoteAddress = channel?.RemoteAddress?.Uri;
            if (remoteAddress != null && !request.Properties.ContainsKey(RemoteEndpointMessageProperty.Name))
                request.Properties.Add(RemoteEndpointMessageProperty.Name,
                    new RemoteEndpointMessageProperty(remoteAddress.Host, remoteAddress.Port));
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }
    }
}
