using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void DataAdd(DataSet dataset, bool errorOnReplace, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void DataDelete(string[] tagnames, DateTime[] times, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void DataComment(string tagname, DateTime time, string username, string datatypeHint, byte[] data)
        {
            throw NotYet();
        }

        public void DataQuery(DataCriteria criteria, DataFields fields, out DataSet dataset, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void DataSubscribe(DataSubscriptionInfo tag)
        {
            throw NotYet();
        }

        public void DataUnsubscribe(string tagname)
        {
            throw NotYet();
        }

        public void DataDropSubscriptions()
        {
            throw NotYet();
        }
    }
}
