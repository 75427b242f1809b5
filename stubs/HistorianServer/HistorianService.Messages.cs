using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void MessageQuery(MessageCriteria criteria, out List<Message> messages)
        {
            throw NotYet();
        }

        public void MessageAdd(Message message)
        {
            throw NotYet();
        }

        public void MessageSubscribe(Message.MessageTopic messageTopic)
        {
            throw NotYet();
        }

        public void MessageUnsubscribe(Message.MessageTopic messageTopic)
        {
            throw NotYet();
        }

        public void MessageDropSubscriptions()
        {
            throw NotYet();
        }
    }
}
