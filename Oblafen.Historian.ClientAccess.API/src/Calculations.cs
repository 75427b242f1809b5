using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// The server's calculation library: each named calculation and its text.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "Calculations", ItemName = "I", KeyName = "K", ValueName = "V")]
    public class Calculations : Dictionary<string, string>
    {
    }
}
