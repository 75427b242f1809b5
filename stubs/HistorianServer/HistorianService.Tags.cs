using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void TagAdd(Tag tag)
        {
            lock (Lock)
            {
                if (string.IsNullOrEmpty(tag.Name) || tags.ContainsKey(tag.Name) || aliases.ContainsKey(tag.Name))
                    throw HistorianFault.Create(Status.InvalidTagname, "Tag name missing or already in use: " + tag.Name);
                tag[Tag.Property.LastModified] = DateTime.UtcNow;
                tag[Tag.Property.LastModifiedUser] = User;
                tags[tag.Name] = tag;
            }
            Notify("tag", tag.Name, c => c.OnTagChanged(ChangeType.Added, new List<Tag> { tag }));
        }

        public void TagMultiAdd(List<Tag> tags, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void TagDelete(string tagname, bool trueDelete)
        {
            throw NotYet();
        }

        public bool TagNameAvailable(string tagname)
        {
            throw NotYet();
        }

        public void TagRename(string tagname, string newtagname, bool trueRename)
        {
            throw NotYet();
        }

        public void TagGetAlias(List<string> tagnames, out List<TagAlias> aliases)
        {
            throw NotYet();
        }

        public void TagQuery(TagCriteria criteria, Tag.Categories categories, bool includeInternal, out List<Tag> tags)
        {
            throw NotYet();
        }

        public Tag TagGet(string tagname, Tag.Categories categories)
        {
            throw NotYet();
        }

        public void TagSet(Tag tag)
        {
            throw NotYet();
        }

        public void TagSubscribe(string tagname)
        {
            throw NotYet();
        }

        public void TagUnsubscribe(string tagname)
        {
            throw NotYet();
        }

        public void TagSubscribeAny()
        {
            throw NotYet();
        }

        public void TagUnsubscribeAny()
        {
            throw NotYet();
        }

        public void TagDropSubscriptions()
        {
            throw NotYet();
        }
    }
}
