using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Endpoint behavior that runs the version exchange (<see cref="VersionMessageInspector"/>) and
    /// adjusts Tag parameters to the peer's version (<see cref="TagParameterInspector"/>) on every
    /// operation, on the client and on the dispatch side.
    /// </summary>
    public class VersionHeaderBehavior : IEndpointBehavior
    {
        private readonly ServerConnection _connection;

        /// <summary>
        /// The connection keys the session version on the client; a service passes null and the
        /// inspector uses the ambient operation context.
        /// </summary>
        public VersionHeaderBehavior(ServerConnection connection)
        {
            _connection = connection;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(new VersionMessageInspector());
            foreach (ClientOperation operation in clientRuntime.Operations)
                operation.ParameterInspectors.Add(new TagParameterInspector(_connection));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new VersionMessageInspector());
            foreach (DispatchOperation operation in endpointDispatcher.DispatchRuntime.Operations)
                operation.ParameterInspectors.Add(new TagParameterInspector(_connection));
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
