// Part of the stand-in for the historian server (see HistorianService.cs): the Tags operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        /// <summary>A copy of a stored tag, so what is sent cannot change under another session.</summary>
        static Tag Copy(Tag tag)
        {
            var copy = new Tag();
            foreach (var property in tag)
                copy[property.Key] = property.Value;
            return copy;
        }

        /// <summary>The stored tag of that name or alias; call it under Lock.</summary>
        static Tag Find(string tagname)
        {
            if (tagname != null && aliases.TryGetValue(tagname, out var name))
                tagname = name;
            if (tagname == null || !tags.TryGetValue(tagname, out var tag))
                throw HistorianFault.Create(Status.InvalidTagname, "No such tag: " + tagname);
            return tag;
        }

        static bool NameInUse(string tagname)
        {
            return string.IsNullOrEmpty(tagname) || tags.ContainsKey(tagname) || aliases.ContainsKey(tagname);
        }

        static void Touch(Tag tag)
        {
            tag[Tag.Property.LastModified] = DateTime.UtcNow;
            tag[Tag.Property.LastModifiedUser] = User;
        }

        public void TagAdd(Tag tag)
        {
            Tag added;
            lock (Lock)
            {
                if (NameInUse(tag.Name))
                    throw HistorianFault.Create(Status.InvalidTagname, "Tag name missing or already in use: " + tag.Name);
                tags[tag.Name] = Copy(tag);
                Touch(tags[tag.Name]);
                added = Copy(tags[tag.Name]);
            }
            Notify("tag", added.Name, c => c.OnTagChanged(ChangeType.Added, new List<Tag> { added }));
        }

        public void TagMultiAdd(List<Tag> tags, out ItemErrors errors)
        {
            errors = new ItemErrors();
            var added = new List<Tag>();
            lock (Lock)
            {
                foreach (var tag in tags ?? new List<Tag>())
                {
                    if (NameInUse(tag.Name))
                    {
                        errors[tag.Name ?? ""] = Status.InvalidTagname;
                        continue;
                    }
                    var stored = HistorianService.tags[tag.Name] = Copy(tag);
                    Touch(stored);
                    added.Add(Copy(stored));
                }
            }
            foreach (var tag in added)
                Notify("tag", tag.Name, c => c.OnTagChanged(ChangeType.Added, new List<Tag> { tag }));
        }

        public void TagDelete(string tagname, bool trueDelete)
        {
            // The stand-in keeps nothing of a deleted tag, so a true delete is the same as any other.
            Tag deleted;
            lock (Lock)
            {
                deleted = Find(tagname);
                tags.Remove(deleted.Name);
                samples.Remove(deleted.Name);
                foreach (var alias in aliases.Where(a => string.Equals(a.Value, deleted.Name, StringComparison.OrdinalIgnoreCase)).ToList())
                    aliases.Remove(alias.Key);
                deleted = Copy(deleted);
            }
            Notify("tag", deleted.Name, c => c.OnTagChanged(ChangeType.Deleted, new List<Tag> { deleted }));
        }

        public bool TagNameAvailable(string tagname)
        {
            lock (Lock)
                return !NameInUse(tagname);
        }

        public void TagRename(string tagname, string newtagname, bool trueRename)
        {
            Tag renamed;
            lock (Lock)
            {
                var tag = Find(tagname);
                string oldname = tag.Name;
                bool sameTag = string.Equals(oldname, newtagname, StringComparison.OrdinalIgnoreCase)
                    || (newtagname != null && aliases.TryGetValue(newtagname, out var owner) && string.Equals(owner, oldname, StringComparison.OrdinalIgnoreCase));
                if (!sameTag && NameInUse(newtagname))
                    throw HistorianFault.Create(Status.InvalidTagname, "Tag name missing or already in use: " + newtagname);

                aliases.Remove(newtagname);
                tags.Remove(oldname);
                tag.Name = newtagname;
                Touch(tag);
                tags[newtagname] = tag;
                foreach (var alias in aliases.Where(a => string.Equals(a.Value, oldname, StringComparison.OrdinalIgnoreCase)).ToList())
                    aliases[alias.Key] = newtagname;
                if (!trueRename && !string.Equals(oldname, newtagname, StringComparison.OrdinalIgnoreCase))
                    aliases[oldname] = newtagname;
                if (samples.TryGetValue(oldname, out var series))
                {
                    samples.Remove(oldname);
                    samples[newtagname] = series;
                }
                // Subscriptions to the old name follow the tag.
                foreach (var session in sessions)
                {
                    if (session.subscriptions.Remove("tag:" + oldname))
                        session.subscriptions.Add("tag:" + newtagname);
                }
                renamed = Copy(tag);
            }
            Notify("tag", renamed.Name, c => c.OnTagChanged(ChangeType.Renamed, new List<Tag> { renamed }));
        }

        public void TagGetAlias(List<string> tagnames, out List<TagAlias> aliases)
        {
            // An asked name may be an alias or a tag name; either way its alias pairs are returned.
            var asked = new HashSet<string>(tagnames ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            lock (Lock)
                aliases = HistorianService.aliases.Where(a => asked.Contains(a.Key) || asked.Contains(a.Value))
                    .OrderBy(a => a.Value, StringComparer.OrdinalIgnoreCase).ThenBy(a => a.Key, StringComparer.OrdinalIgnoreCase)
                    .Select(a => new TagAlias { Tagname = a.Value, Alias = a.Key }).ToList();
        }

        public void TagQuery(TagCriteria criteria, Tag.Categories categories, bool includeInternal, out List<Tag> tags)
        {
            // The stand-in keeps every property of a tag and has no internal tags, so categories and
            // includeInternal change nothing.
            criteria = criteria ?? new TagCriteria();
            List<Tag> found;
            lock (Lock)
                found = HistorianService.tags.Values.Where(t => criteria.All(c => Matches(t, c.Key, c.Value)))
                    .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase).Select(Copy).ToList();
            if (criteria.MaxTagsToRetrieve > 0)
                found = found.Take(criteria.MaxTagsToRetrieve).ToList();
            tags = Page(found);
        }

        /// <summary>
        /// Whether a tag meets one criterion: the two masks match the name and description, and any
        /// other criterion must equal the tag property of the same name (an unset property reads as
        /// its default); strings are compared ignoring case.
        /// </summary>
        static bool Matches(Tag tag, TagCriteria.Criteria criterion, object wanted)
        {
            switch (criterion)
            {
                case TagCriteria.Criteria.TagnameMask:
                    return Like(tag.Name, wanted as string);
                case TagCriteria.Criteria.DescriptionMask:
                    return Like(tag.Description, wanted as string);
                case TagCriteria.Criteria.MaxTagsToRetrieve:
                case TagCriteria.Criteria.IncludeFields:
                    // A limit, applied after matching; the stand-in has no multi-field tags.
                    return true;
            }
            if (!Enum.TryParse<Tag.Property>(criterion.ToString(), out var property))
                throw HistorianFault.Create(Status.NotSupported, "Criterion not supported by the stand-in server: " + criterion);
            if (!tag.TryGetValue(property, out var value))
            {
                var typed = typeof(Tag).GetProperty(property.ToString());
                value = typed != null ? typed.GetValue(tag) : wanted != null && wanted.GetType().IsValueType ? Activator.CreateInstance(wanted.GetType()) : null;
            }
            if (value is string text && wanted is string wantedText)
                return string.Equals(text, wantedText, StringComparison.OrdinalIgnoreCase);
            return Equals(value, wanted);
        }

        public Tag TagGet(string tagname, Tag.Categories categories)
        {
            lock (Lock)
                return Copy(Find(tagname));
        }

        public void TagSet(Tag tag)
        {
            // Only the properties sent change; the name picks the tag and stays as it is.
            Tag modified;
            lock (Lock)
            {
                var stored = Find(tag.Name);
                foreach (var property in tag.Where(p => p.Key != Tag.Property.Name))
                    stored[property.Key] = property.Value;
                Touch(stored);
                modified = Copy(stored);
            }
            Notify("tag", modified.Name, c => c.OnTagChanged(ChangeType.Modified, new List<Tag> { modified }));
        }

        public void TagSubscribe(string tagname)
        {
            if (string.IsNullOrEmpty(tagname))
                throw HistorianFault.Create(Status.InvalidTagname, "A tag name is needed to subscribe");
            lock (Lock)
            {
                // Changes go out under the tag's own name, so an alias subscribes to its tag.
                if (aliases.TryGetValue(tagname, out var name))
                    tagname = name;
            }
            Subscribe("tag", tagname);
        }

        public void TagUnsubscribe(string tagname)
        {
            Unsubscribe("tag", tagname);
        }

        public void TagSubscribeAny()
        {
            Subscribe("tag", "*");
        }

        public void TagUnsubscribeAny()
        {
            Unsubscribe("tag", "*");
        }

        public void TagDropSubscriptions()
        {
            DropSubscriptions("tag");
        }
    }
}
