using System;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Pairs a tag name with one of its aliases, as returned by <see cref="ITags.GetAlias"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TagAlias")]
    public class TagAlias
    {
        [DataMember(Name = "Tagname")]
        public string Tagname { get; set; }

        [DataMember(Name = "Alias")]
        public string Alias { get; set; }
    }
}
