using System.Linq;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// A helper class to allow support for older protocols. This class uses the IParameterInspector to inspect
    /// the Tag objects passed to and returned from service calls, and removes any new
    /// properties if the protocol in use doesn't support it. The Tag object then becomes forwards-compatible.
    /// </summary>
    public class TagParameterInspector : IParameterInspector
    {
        private ServerConnection _clientServerConnection;

        /// <summary>
        /// Creates a new tag parameter inspector.
        /// </summary>
        public TagParameterInspector() : this(null)
        {
        }
        
        /// <summary>
        /// Creates a new tag parameter inspector with the given reference to an active connection.
        /// </summary>
        /// <param name="clientServerConnection">Reference to an active connection.</param>
        public TagParameterInspector(ServerConnection clientServerConnection)
        {
            _clientServerConnection = clientServerConnection;
        }

        /// <summary>
        /// Inspects call to process Tag object before invoking proxy call.
        /// </summary>
        /// <param name="operationName">The name of the operation to dispatch on the remote endpoint.</param>
        /// <param name="inputs">An array of objects passed to the operation.</param>
        /// <returns>A user-defined correlation object. </returns>
        public object BeforeCall(string operationName, object[] inputs)
        {
            // A Tag input is not checked for null here, but the 'is' test already rejects null
            // values.
            foreach (object obj in inputs)
            {
                if (obj is Tag)
                {
                    (obj as Tag).MakeCollectionSafe(GetVersion());
                }

                // A Tag is never also an IEnumerable<Tag>, so at most one of these branches runs
                // for each object.
                if (obj is IEnumerable<Tag>)
                {
                    foreach (Tag tag in (obj as IEnumerable<Tag>))
                    {
                        if (tag != null)
                        {
                            // GetVersion is looked up again for each tag, and it can return null
                            // before the version exchange has happened.
                            tag.MakeCollectionSafe(GetVersion());
                        }
                    }
                }
            }

            return null;
        }

        private Version GetVersion()
        {
            string sessionId = string.Empty;
            // A connection passed in takes priority over the ambient context. When neither is
            // available, the session is an empty string and the version comes back null.
            if (_clientServerConnection != null)
            {
                // We have a specific channel to work with
                sessionId = _clientServerConnection.SessionId;
            }
            else if (OperationContext.Current != null)
            {
                // Use the ambient operation context to derive a session
                sessionId = OperationContext.Current.SessionId;
            }

            return ClientMessageContext.GetServerVersion(sessionId);
        }

        /// <summary>
        /// Inspects results to process Tag object after the proxy call returns.
        /// </summary>
        /// <param name="operationName">The name of the operation to dispatch on the remote endpoint.</param>
        /// <param name="outputs">An array of objects to be returned by reference.</param>
        /// <param name="returnValue">An object representing the return value of the operation</param>
        /// <param name="correlationState">A user-defined correlation object</param>
        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
        {
            // Out parameters and the return value are handled in the same way, so tags are
            // adjusted for the server version in both directions.
            foreach (object obj in outputs)
            {
                if (obj is Tag)
                {
                    (obj as Tag).MakeCollectionSafe(GetVersion());
                }

                if (obj is IEnumerable<Tag>)
                {
                    foreach (Tag tag in (obj as IEnumerable<Tag>))
                    {
                        if (tag != null)
                        {
                            tag.MakeCollectionSafe(GetVersion());
                        }
                    }
                }
            }

            // The return value is inspected separately because it is not part of outputs.
            if (returnValue != null)
            {
                Tag tag = returnValue as Tag;
                if (tag != null)
                {
                    tag.MakeCollectionSafe(GetVersion());
                }

                IEnumerable<Tag> tags = returnValue as IEnumerable<Tag>;
                if (tags != null)
                {
                    foreach (Tag t in tags)
                    {
                        if (t != null)
                        {
                            t.MakeCollectionSafe(GetVersion());
                        }
                    }
                }
            }
        }
    }
}
