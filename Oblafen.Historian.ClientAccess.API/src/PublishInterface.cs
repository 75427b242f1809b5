using System.Collections.Generic;
using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// PublishAddTagHandler
    /// </summary>
    public delegate void PublishAddTagHandler(Status status);

    /// <summary>
    /// PublishRemoveTagHandler
    /// </summary>
    /// <param name="status"></param>
    public delegate void PublishRemoveTagHandler(Status status);

    /// <summary>
    /// PublishGetTagPropertiesHandler
    /// </summary>
    /// <param name="status"></param>
    /// <param name="tags"></param>
    public delegate void PublishGetTagPropertiesHandler(bool final, Status status, List<Tag> tags);

    /// <summary>
    /// PublishSetTagPropertiesHandler
    /// </summary>
    /// <param name="status"></param>
    public delegate void PublishSetTagPropertiesHandler(Status status);

    /// <summary>
    /// PublishGetDestinationServerHandler
    /// </summary>
    /// <param name="status"></param>
    /// <param name="destinationServer"></param>
    public delegate void PublishGetDestinationServerHandler(Status status, string destinationServer);

    /// <summary>
    /// PublishSetDestinationServerHandler
    /// </summary>
    /// <param name="status"></param>
    public delegate void PublishSetDestinationServerHandler(Status status);

    /// <summary>
    /// Publish interface
    /// </summary>
    public interface IPublish
    {
        /// <summary>Occurs when an add tags request is processed.</summary>
        event PublishAddTagHandler PublishAddTagEvent;

        /// <summary>Occurs when a remove tags request is processed.</summary>
        event PublishRemoveTagHandler PublishRemoveTagEvent;

        /// <summary>Occurs when a get tag properties request is processed.</summary>
        event PublishGetTagPropertiesHandler PublishGetTagPropertiesEvent;

        /// <summary>Occurs when a set tag properties request is processed.</summary>
        event PublishSetTagPropertiesHandler PublishSetTagPropertiesEvent;

        /// <summary>Occurs when a get destination server request is processed.</summary>
        event PublishGetDestinationServerHandler PublishGetDestinationServerEvent;

        /// <summary>Occurs when a set destination server request is processed.</summary>
        event PublishSetDestinationServerHandler PublishSetDestinationServerEvent;

        /// <summary>Requests a number of tags from a specified destination server.</summary>
        void AddTag(string collectorname, string sourceTagname, string destinationTagname, Tag tag);

        /// <summary>Requests a number of tags owned be the collector to exist on the destination server.</summary>
        void RemoveTag(string collectorname, string destinationTagname);

        /// <summary>Retrieves tag configuration information about a tag</summary>
        void GetTagProperties(string collectorname, string destinationTagnameOrMask, Tag.Categories categories);

        /// <summary>Changes the properties of a published tag.</summary>
        void SetTagProperties(string collectorname, string destinationTagname, Tag tag);

        /// <summary>Gets the name of the server that the tags are being published to.</summary>
        void GetDestinationServer(string collectorname);

        /// <summary>Sets the name of the server that the tags are being published to.</summary>
        void SetDestinationServer(string collectorname, string destinationServer);

    }
}
