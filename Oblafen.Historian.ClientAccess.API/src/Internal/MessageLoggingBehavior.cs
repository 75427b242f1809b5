/*
 * Logs every WCF message that a client endpoint sends or receives by adding a message inspector to
 * the client runtime. The inspector buffers each request and reply, writes one copy to the trace
 * log through Tracer, and hands a fresh copy back to the pipeline. A Message can be read only
 * once, so the buffered copy keeps the logged message usable.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API.Internal
{
    using Message = System.ServiceModel.Channels.Message;

    class MessageLoggingBehavior : IEndpointBehavior
    {
        #region IEndpointBehavior Members

        void IEndpointBehavior.AddBindingParameters(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection paramCollection)
        {   
        }

        void IEndpointBehavior.ApplyClientBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime)
        {
            // Only the client runtime gets the inspector; the dispatch and validation hooks are
            // left empty, so a service-side endpoint logs nothing.
            clientRuntime.MessageInspectors.Add(new MessageLogger());
        }

        void IEndpointBehavior.ApplyDispatchBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
        {
        }

        void IEndpointBehavior.Validate(System.ServiceModel.Description.ServiceEndpoint endpoint)
        {
        }

        #endregion
    }

    class MessageLogger : IClientMessageInspector
    {
        private Message Inspect(Message message)
        {
            if (message == null)
                return message;
            // A Message body can be consumed only once, so it is buffered here; Int32.MaxValue as
            // the size cap means no practical buffer limit.
            MessageBuffer buffer = message.CreateBufferedCopy(Int32.MaxValue);
            // Logging reads one copy, and a second fresh copy replaces the caller's message so the
            // pipeline never sees an already-read message.
            WriteLine(buffer.CreateMessage());
            return  buffer.CreateMessage();
        }

        private void WriteLine(Object message)
        {
            // String.Empty is passed as the subject, so a timestamp line is written first and the
            // message body follows it without a timestamp.
            Tracer.WriteLine(String.Empty, message);
        }

        #region IClientMessageInspector Members

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            reply = Inspect(reply);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            request = Inspect(request);
            // Null is the correlation state, and WCF passes it back to AfterReceiveReply, which
            // ignores it.
            return null;
        }

        #endregion
    }
}
