// Part of the stand-in for the historian server (see HistorianService.cs): the Messages operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;
using Oblafen.Historian.ClientAccess.API.Internal;

namespace HistorianServer
{
    public partial class HistorianService
    {
        /// <summary>The single topics a topic value holds, as subscription names.</summary>
        static IEnumerable<string> Topics(Message.MessageTopic topic)
        {
            return Enum.GetValues(typeof(Message.MessageTopic)).Cast<Message.MessageTopic>()
                .Where(t => ((int)t & ((int)t - 1)) == 0 && (topic & t) != 0).Select(t => t.ToString());
        }

        /// <summary>
        /// The messages that match the criteria, by time. A criterion counts when it is given (a
        /// time other than MinValue, a topic, user, text or number other than none or 0) and
        /// Properties selects it; Properties of none or All selects every criterion. User and text
        /// are masks of '*' and '?'.
        /// </summary>
        public void MessageQuery(MessageCriteria criteria, out List<Message> messages)
        {
            var c = criteria ?? new MessageCriteria();
            Func<MessageCriteria.PropertyFields, bool> selects = f => c.Properties == 0 || (c.Properties & (MessageCriteria.PropertyFields.All | f)) != 0;
            bool time = selects(MessageCriteria.PropertyFields.Time);
            lock (Lock)
                messages = Page(HistorianService.messages
                    .Where(m => !time || c.Start == DateTime.MinValue || m.Time >= c.Start)
                    .Where(m => !time || c.End == DateTime.MinValue || m.Time <= c.End)
                    .Where(m => !selects(MessageCriteria.PropertyFields.Topic) || c.Topic == 0 || (m.Topic & c.Topic) != 0)
                    .Where(m => !selects(MessageCriteria.PropertyFields.Username) || Like(m.Username, c.Username))
                    .Where(m => !selects(MessageCriteria.PropertyFields.Number) || c.Number == 0 || m.Number == c.Number)
                    .Where(m => !selects(MessageCriteria.PropertyFields.Text) || Like(m.Text, c.Text))
                    .OrderBy(m => m.Time));
        }

        public void MessageAdd(Message message)
        {
            if (message == null)
                throw HistorianFault.Create(Status.ArgumentNullException, "No message given");
            if (message.Time == default(DateTime))
                message.Time = DateTime.UtcNow;
            lock (Lock)
                messages.Add(message);
            // A session subscribed to several of the message's topics gets it once. Callbacks are
            // compared by reference: under Mono a callback proxy does not equal itself.
            var sent = new List<IHistorianCallbacks>();
            foreach (var topic in Topics(message.Topic))
                Notify("message", topic, c => { if (!sent.Any(s => ReferenceEquals(s, c))) { sent.Add(c); c.OnMessageAdded(message); } });
        }

        public void MessageSubscribe(Message.MessageTopic messageTopic)
        {
            foreach (var topic in Topics(messageTopic))
                Subscribe("message", topic);
        }

        public void MessageUnsubscribe(Message.MessageTopic messageTopic)
        {
            foreach (var topic in Topics(messageTopic))
                Unsubscribe("message", topic);
        }

        public void MessageDropSubscriptions()
        {
            DropSubscriptions("message");
        }
    }
}
