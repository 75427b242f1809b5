/*
 * Exchanges an API version between client and service over WCF and remembers the peer's version
 * per session. On the sending side, a Connect request and its ConnectResponse reply each get a
 * header carrying this assembly's version. On the receiving side, any message with that header has
 * its version stored in ClientMessageContext under the current OperationContext session ID.
 * GetServerVersion then answers later lookups by session and returns null until such a header has
 * been seen.
 */
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Static context class to hold session-level reference to server version.
    /// </summary>
    public static class ClientMessageContext
    {
        /// <summary>
        /// This static map is shared by all threads, so every access locks it. Entries are never
        /// removed, so it grows by one entry per session.
        /// </summary>
        private static readonly Dictionary<string, System.Version> _serverVersions = new Dictionary<string, System.Version>();

        /// <summary>
        /// Null or empty session IDs are ignored, so nothing is stored without a session; a repeat
        /// call for the same session overwrites the earlier version.
        /// </summary>
        public static void SetServerVersion(string session, System.Version version)
        {
            if (!string.IsNullOrEmpty(session))
            {
                lock (_serverVersions)
                    _serverVersions[session] = version;
            }
        }

        /// <summary>
        /// Returns null for a null or empty session or for a session with no stored version, so
        /// callers must handle a missing version.
        /// </summary>
        public static System.Version GetServerVersion(string session)
        {
            System.Version version = null;
            if (!string.IsNullOrEmpty(session))
            {
                lock (_serverVersions)
                    _serverVersions.TryGetValue(session, out version);
            }

            return version;
        }
    }

    /// <summary>
    /// Provides a mechanism to inject API version info in messages.
    /// </summary>
    public class VersionMessageInspector : IDispatchMessageInspector, IClientMessageInspector
    {
        object IDispatchMessageInspector.AfterReceiveRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (request == null)
            {
                return null;
            }

            // The Any check runs first because MessageHeaders.GetHeader throws when the header is
            // absent; messages without it leave stored versions unchanged.
            if (request.Headers.Any(hdr => hdr.Namespace == VersionHeader.HeaderNameSpace
                && hdr.Name == VersionHeader.HeaderName))
            {
                // Use the version header to determine client version
                VersionHeader header = request.Headers.GetHeader<VersionHeader>(VersionHeader.HeaderName, VersionHeader.HeaderNameSpace);
                // Without a current operation context there is no session ID to key the version
                // on, so the header is read but not stored.
                if (header != null && OperationContext.Current != null)
                {
                    ClientMessageContext.SetServerVersion(OperationContext.Current.SessionId, header.Version);
                }
            }

            return null;
        }

        void IDispatchMessageInspector.BeforeSendReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            if (reply == null)
            {
                return;
            }

            // Operation name, not path
            string operation = reply.Headers.Action.Substring(reply.Headers.Action.LastIndexOf('/') + 1);
            // The operation name is the Action text after its last '/', so "Svc/ConnectResponse"
            // gives "ConnectResponse"; an Action with no '/' is used whole because LastIndexOf
            // returns -1. The name is matched without regard to case.
            if (!string.IsNullOrEmpty(operation) && string.Equals(operation, "ConnectResponse", StringComparison.InvariantCultureIgnoreCase))
            {
                // Add version header to the message
                var header = new MessageHeader<VersionHeader>(new VersionHeader(typeof(VersionHeader).Assembly.GetName().Version));
                // The value is the version of the assembly that defines VersionHeader, sent under
                // the fixed name and namespace that the receiving side searches for.
                reply.Headers.Add(header.GetUntypedHeader(VersionHeader.HeaderName, VersionHeader.HeaderNameSpace));
            }
        }

        void IClientMessageInspector.AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            if (reply == null)
            {
                return;
            }

            if (reply.Headers.Any(hdr => hdr.Namespace == VersionHeader.HeaderNameSpace
                && hdr.Name == VersionHeader.HeaderName))
            {
                // Use the version header to determine server version
                VersionHeader header = reply.Headers.GetHeader<VersionHeader>(VersionHeader.HeaderName, VersionHeader.HeaderNameSpace);
                // The version is keyed by the current session ID, the same key that
                // TagParameterInspector.GetVersion reads when no connection was supplied to it.
                if (header != null && OperationContext.Current != null)
                {
                    ClientMessageContext.SetServerVersion(OperationContext.Current.SessionId, header.Version);
                }
            }
        }

        object IClientMessageInspector.BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
        {
            if (request == null)
            {
                return null;
            }

            // Operation name, not path
            string operation = request.Headers.Action.Substring(request.Headers.Action.LastIndexOf('/') + 1);
            // On the client, only a request whose operation is "Connect" carries the version
            // header, so the service learns the client version when the connection is set up.
            if (!string.IsNullOrEmpty(operation) && string.Equals(operation, "Connect", StringComparison.InvariantCultureIgnoreCase))
            {
                // Add version header to the message
                var header = new MessageHeader<VersionHeader>(new VersionHeader(typeof(VersionHeader).Assembly.GetName().Version));
                request.Headers.Add(header.GetUntypedHeader(VersionHeader.HeaderName, VersionHeader.HeaderNameSpace));
            }

            return null;
        }
    }
}
