using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// MessageSubscriptionHandler
    /// </summary>
    /// <param name="message"></param>
    public delegate void MessageAddedHandler(Message message);

    /// <summary>
    /// IMessages
    /// </summary>
    public interface IMessages
    {
        /// <summary>Event handler to receive all message added events.</summary> 
        event MessageAddedHandler MessageAddedEvent;

        /// <summary>Method to add a message to the historian database for collector, archive or maintenance messages</summary>
        void Add(Message message);

        /// <summary>
        /// Method which queries Archive, Collector, or Maintenance Messages from the Historian database using the provided query filters
        /// </summary>
        /// <param name="query">Indicates the parameters for query filter.</param>
        /// <param name="messages">Indicates a list of messages retrieved by the results of the query.</param>
        bool Query(ref MessageQueryParams query, out List<Message> messages);

        /// <summary>Subscribes to new messages added of the specified message type.</summary>
        void Subscribe(Message.MessageTopic topic);

        /// <summary>Unsubscribes to new messages added of the specified message type.</summary>
        void Unsubscribe(Message.MessageTopic topic);

        /// <summary>Sends a request to the server to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropSubscriptions();
    }
}
