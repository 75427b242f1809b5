/*
 * Carries paging state for WCF operations in SOAP headers. PagedOperation is placed on an
 * operation as an attribute and installs itself as a message inspector on the client runtime and
 * the dispatch runtime. On the server, each incoming request gets a PagedOperationInfo in the
 * OperationContext, filled from the token and page-size headers when they are present, and the
 * token is echoed back on the reply. On the client, the headers are sent only when the current
 * OperationContext already holds a PagedOperationInfo, and the returned token is written back into
 * that same object. When WSDL is exported, the inspector also declares these headers so the
 * contract shows them.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml.Schema;

namespace Oblafen.Historian.ClientAccess.API.Internal
{
    using Message = System.ServiceModel.Channels.Message;

    internal class PagedOperation : Attribute, IOperationBehavior, IDispatchMessageInspector, IClientMessageInspector, IWsdlExportExtension
    {
        public const string Namespace = "http://www.historian-vendor.example/Oblafen/Historian/2011/03";
        public const string PageTokenHeader = "PageToken";
        public const string PageSizeHeader = "PageSize";

        /// <summary>
        /// Used only to lower the client runtime's MaxFaultSize. It is not applied to the binding
        /// itself.
        /// </summary>
        public long MaxReceivedMessageSize { get; set; }

        // IOperationBehavior implementation
        #region IOperationBehavior

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
            // The cast fits in an int because this branch runs only when the value is below
            // MaxFaultSize, which is itself an int.
            if (clientOperation.Parent.MaxFaultSize > MaxReceivedMessageSize)
            {
                clientOperation.Parent.MaxFaultSize = (int)MaxReceivedMessageSize;
            }
            // Inspectors belong to the shared runtime (Parent) rather than to the single
            // operation. Without this check, one instance applied to several operations would
            // inspect every message several times.
            if (!clientOperation.Parent.MessageInspectors.Contains(this))
            {
                clientOperation.Parent.MessageInspectors.Add(this);
            }
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            if (!dispatchOperation.Parent.MessageInspectors.Contains(this))
            {
                dispatchOperation.Parent.MessageInspectors.Add(this);
            }
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        #endregion 

        #region IDispatchMessageInspector

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext context)
        {
            OperationContext op = OperationContext.Current;
            // Returns early when there is no current operation context, so no paging info is
            // attached.
            if (op == null)
            {
                return null;
            }

            // Added even when the request carries no paging headers. In that case Token and
            // PageSize stay 0, and BeforeSendReply still echoes a token of 0.
            PagedOperationInfo opInfo = new PagedOperationInfo();

            // If paging header available, set the OperationInfo to use it
            if (request.Headers.FindHeader(PageTokenHeader, Namespace) >= 0)
            {
                // Only the token header is checked for presence. The size header is then read as
                // required, so the two headers must arrive together.
                opInfo.Token = request.Headers.GetHeader<int>(PageTokenHeader, Namespace);
                opInfo.PageSize = request.Headers.GetHeader<int>(PageSizeHeader, Namespace);
            }

            op.Extensions.Add(opInfo);
            return null;
        }

        /// <summary>
        /// The token sent back is whatever the operation left in the extension. This lets server
        /// code advance the token for the next page.
        /// </summary>
        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (reply == null)
            {
                return;
            }

            OperationContext op = OperationContext.Current;
            if (op == null)
            {
                return;
            }

            PagedOperationInfo opInfo = op.Extensions.Find<PagedOperationInfo>();
            if (opInfo != null)
            {
                reply.Headers.Add(MessageHeader.CreateHeader(PageTokenHeader, Namespace, opInfo.Token));
            }
        }

        #endregion 

        #region IClientMessageInspector

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            OperationContext op = OperationContext.Current;
            if (op == null)
            {
                return;
            }

            // The client sees this info only if the caller placed it in the same OperationContext
            // before the call. The token is then overwritten with the value from the reply, ready
            // for the next request.
            PagedOperationInfo opInfo = op.Extensions.Find<PagedOperationInfo>();
            if (opInfo != null)
            {
                // Get the Token off the message
                opInfo.Token = reply.Headers.GetHeader<int>(PageTokenHeader, Namespace);
            }
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            OperationContext op = OperationContext.Current;
            if (op == null)
            {
                return null;
            }

            PagedOperationInfo opInfo = op.Extensions.Find<PagedOperationInfo>();
            if (opInfo != null)
            {
                // Add headers
                request.Headers.Add(MessageHeader.CreateHeader(PageTokenHeader, Namespace, opInfo.Token));
                request.Headers.Add(MessageHeader.CreateHeader(PageSizeHeader, Namespace, opInfo.PageSize));
            }

            return null;
        }

        #endregion

        #region IWsdlExportExtension

        public void ExportContract(WsdlExporter exporter, WsdlContractConversionContext context)
        {
            AddCustomHeaderDescriptions(context.Contract.Operations);
        }

        public void ExportEndpoint(WsdlExporter exporter, WsdlEndpointConversionContext context)
        {
            AddCustomHeaderDescriptions(context.Endpoint.Contract.Operations);
        }

        private void AddCustomHeaderDescriptions(OperationDescriptionCollection operations)
        {
            Type t = typeof(int);
            foreach (OperationDescription od in operations)
            {
                if (od.Behaviors.Find<PagedOperation>() != null)
                {
                    // We know that PagedOperation exists on this OperationDescription.
                    // Check if it exists on the request or reply and add a new header
                    // description if it does not exist already.
                    foreach (MessageDescription md in od.Messages)
                    {
                        // Requests declare both the token and the page size, while replies declare
                        // only the token, which matches what the inspectors send in each
                        // direction.
                        if (md.Direction == MessageDirection.Input)
                        {
                            // Skips a header that has already been declared, so exporting both the
                            // contract and the endpoint does not add duplicates.
                            if (md.Headers.Where(h => h.Name == PageTokenHeader && h.Namespace == Namespace).Count() == 0)
                            {
                                md.Headers.Add(new MessageHeaderDescription(PageTokenHeader, Namespace) { Type = t, MustUnderstand = true, TypedHeader = false });
                            }
                            if (md.Headers.Where(h => h.Name == PageSizeHeader && h.Namespace == Namespace).Count() == 0)
                            {
                                md.Headers.Add(new MessageHeaderDescription(PageSizeHeader, Namespace) { Type = t, MustUnderstand = true, TypedHeader = false });
                            }
                        }
                        else if (md.Direction == MessageDirection.Output)
                        {
                            if (md.Headers.Where(h => h.Name == PageTokenHeader && h.Namespace == Namespace).Count() == 0)
                            {
                                md.Headers.Add(new MessageHeaderDescription(PageTokenHeader, Namespace) { Type = t, MustUnderstand = true, TypedHeader = false });
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Per-call paging state held in OperationContext.Extensions. Attach and Detach do nothing
    /// because the object needs no link back to its owner.
    /// </summary>
    public class PagedOperationInfo : IExtension<OperationContext>
    {
        public int Token { get; set; }
        public int PageSize { get; set; }

        public void Attach(OperationContext owner)
        {
        }

        public void Detach(OperationContext owner)
        {
        }

        public override string ToString()
        {
            // A token of 0 means no paging is in progress, so the result is empty. For example,
            // Token=5 and PageSize=100 give "Token=5, PageSize=100, ", with the trailing separator
            // included.
            if (Token != 0)
            {
                return string.Format("Token={0}, PageSize={1}, ", Token, PageSize);
            }

            return string.Empty;
        }
    }
}
