using System.Collections.Generic;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// TagChangedHandler
    /// </summary> 
    public delegate void TagChangedHandler(ChangeType changetype, List<Tag> tags);

    /// <summary>
    /// Tag Management interface.
    /// </summary>
    public interface ITags
    {
        /// <summary>Occurs when one or more tags change.</summary>
        event TagChangedHandler TagChangedEvent;

        /// <summary>Adds new Tags.</summary>
        void Add(Tag tag);

        /// <summary>Adds new Tags</summary>
        void MultiAdd(List<Tag> tags, out ItemErrors errors);

        /// <summary>Deletes the specified tag.</summary>
        void Delete(string tagname, bool trueDelete = false);

        /// <summary>Determines if a tag name has already been used.</summary>
        bool NameAvailable(string tagname);

        /// <summary>Changes the specified tag's name.</summary>
        void Rename(string oldname, string newname, bool trueRename = false);

        /// <summary>Resolves tag aliases if they exist for the given tagname.</summary>
        void GetAlias(List<string> tagnames, out List<TagAlias> aliases);

        /// <summary>Retrieves information about a tag.</summary>
        Tag Get(string tagname, Tag.Categories categories);

        /// <summary>Changes specific properties of a tag.</summary>
        void Set(Tag tag);

        /// <summary>Requests a list of all tags meeting the query filters provided.</summary>
        bool Query(ref TagQueryParams query, out List<Tag> tags);

        /// <summary>Sends a request to the server to subscribe to tag changed events.</summary>
        void Subscribe(string tagname);

        /// <summary>Sends a request to the server to unsubscribe to tag changed events.</summary>
        void Unsubscribe(string tagname);

        /// <summary>Sends a request to the server to subscribe to tag changed events while any other attributes of a tag changes.</summary>
        void SubscribeAny();

        /// <summary>Sends a request to the server to unsubscribe to tag changed events while any other attributes of a tag changes.</summary>
        void UnsubscribeAny();

        /// <summary>Sends a request to the server to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropSubscriptions();
    }
}
