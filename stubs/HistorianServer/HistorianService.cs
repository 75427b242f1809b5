// Stand-in for the historian server, which this machine does not have. It hosts the client
// library's own contract (Internal.IHistorian) and answers from one in-memory store shared by all
// sessions; it has no security, licences or persistence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Oblafen.Historian.ClientAccess.API;
using Oblafen.Historian.ClientAccess.API.Internal;

namespace HistorianServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class HistorianService : IHistorian
    {
        /// <summary>One sample of a tag's series.</summary>
        internal class Sample
        {
            public DateTime Time;
            public object Value;
            public IDataQuality Quality;
            public List<Comment> Comments = new List<Comment>();
        }

        // The store, shared by all sessions and guarded by Lock.
        static readonly object Lock = new object();
        static readonly List<HistorianService> sessions = new List<HistorianService>();
        static readonly Dictionary<string, Tag> tags = new Dictionary<string, Tag>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, List<Sample>> samples = new Dictionary<string, List<Sample>>(StringComparer.OrdinalIgnoreCase);
        static readonly List<Message> messages = new List<Message>();
        static readonly Dictionary<string, Collector> collectors = new Dictionary<string, Collector>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, DataStore> dataStores = new Dictionary<string, DataStore>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, EnumeratedSet> enumeratedSets = new Dictionary<string, EnumeratedSet>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, UserDefinedType> userDefinedTypes = new Dictionary<string, UserDefinedType>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static Calculations calculations = new Calculations();

        IHistorianCallbacks callback;
        // This session's subscriptions, as "kind:name"; "kind:*" subscribes to every name.
        readonly HashSet<string> subscriptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Opens the service on the unsecured endpoint of this machine.</summary>
        public static ServiceHost Open()
        {
            var host = new ServiceHost(typeof(HistorianService));
            var endpoint = host.AddServiceEndpoint(typeof(IHistorian), new UnsecuredBinding(), HistorianAddress.UnsecuredNetTcp("localhost"));
            endpoint.Behaviors.Add(new VersionHeaderBehavior(null));
            endpoint.Behaviors.Add(new MonoFaultAction());
            host.Open();
            return host;
        }

        /// <summary>The user a change is recorded under; the stand-in has no security.</summary>
        static string User => Environment.UserName;

        /// <summary>Free space of this machine's disk where the stand-in runs.</summary>
        static uint FreeSpaceMB()
        {
            return (uint)(new DriveInfo(Path.GetPathRoot(Path.GetFullPath("."))).AvailableFreeSpace / (1024 * 1024));
        }

        /// <summary>Matches a name against a mask of '*' and '?', ignoring case; no mask matches all.</summary>
        static bool Like(string value, string mask)
        {
            if (string.IsNullOrEmpty(mask))
                return true;
            var pattern = "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(value ?? "", pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// One page of a paged operation: the token is the index to start at and page size 0 means
        /// all; the token sent back is the next index, or 0 when done.
        /// </summary>
        static List<T> Page<T>(IEnumerable<T> items)
        {
            var all = items.ToList();
            var info = OperationContext.Current?.Extensions.Find<PagedOperationInfo>();
            if (info == null)
                return all;
            int start = Math.Min(Math.Max(info.Token, 0), all.Count);
            int size = info.PageSize > 0 ? info.PageSize : all.Count - start;
            var page = all.Skip(start).Take(size).ToList();
            info.Token = start + page.Count < all.Count ? start + page.Count : 0;
            return page;
        }

        void Subscribe(string kind, string name)
        {
            lock (Lock)
                subscriptions.Add(kind + ":" + name);
        }

        void Unsubscribe(string kind, string name)
        {
            lock (Lock)
                subscriptions.Remove(kind + ":" + name);
        }

        void DropSubscriptions(string kind)
        {
            lock (Lock)
                subscriptions.RemoveWhere(s => s.StartsWith(kind + ":", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Sends a change to every session subscribed to that name of that kind.</summary>
        static void Notify(string kind, string name, Action<IHistorianCallbacks> send)
        {
            List<IHistorianCallbacks> targets;
            lock (Lock)
                targets = sessions.Where(s => s.callback != null && (s.subscriptions.Contains(kind + ":*") || s.subscriptions.Contains(kind + ":" + name)))
                    .Select(s => s.callback).ToList();
            foreach (var target in targets)
            {
                try
                {
                    send(target);
                }
                catch (CommunicationException)
                {
                    // A session that went away gets no more changes.
                }
            }
        }

        public void Connect()
        {
            callback = OperationContext.Current.GetCallbackChannel<IHistorianCallbacks>();
            OperationContext.Current.Channel.Closed += (sender, e) => EndSession();
            OperationContext.Current.Channel.Faulted += (sender, e) => EndSession();
            lock (Lock)
                sessions.Add(this);
        }

        public void Disconnect()
        {
            EndSession();
        }

        void EndSession()
        {
            lock (Lock)
                sessions.Remove(this);
        }

        public void SetOption(HistorianOption option, string value, string datastoreName)
        {
            lock (Lock)
                options[option + "|" + datastoreName] = value;
        }

        public string GetOption(HistorianOption option, string datastoreName)
        {
            lock (Lock)
                return options.TryGetValue(option + "|" + datastoreName, out var value) ? value : null;
        }

        public void ArchiverGetStatistics(out ArchiveStatistics archiveStatistics)
        {
            lock (Lock)
                archiveStatistics = new ArchiveStatistics
                {
                    TotalEvents = (uint)samples.Values.Sum(s => s.Count),
                    TotalMessages = (uint)messages.Count,
                    FreeSpaceMB = FreeSpaceMB()
                };
        }

        public HistorianConfiguration GetConfiguration()
        {
            lock (Lock)
            {
                var lastTag = tags.Values.Where(t => t.ContainsKey(Tag.Property.LastModified))
                    .OrderBy(t => (DateTime)t[Tag.Property.LastModified]).LastOrDefault();
                var lastCollector = collectors.Values.OrderBy(c => c.LastModified).LastOrDefault();
                var lastSet = enumeratedSets.Values.OrderBy(s => s.LastModifiedTime).LastOrDefault();
                return new HistorianConfiguration
                {
                    ServerVersion = typeof(HistorianService).Assembly.GetName().Version.ToString(),
                    ActualUsers = (uint)sessions.Count,
                    ActualTags = tags.Count,
                    ActualDataStores = dataStores.Count,
                    TagsLastModifiedTime = lastTag == null ? default(DateTime) : (DateTime)lastTag[Tag.Property.LastModified],
                    TagsLastModifiedUser = lastTag == null ? null : lastTag[Tag.Property.LastModifiedUser] as string,
                    CollectorsLastModifiedTime = lastCollector == null ? default(DateTime) : lastCollector.LastModified,
                    CollectorsLastModifiedUser = lastCollector?.LastModifiedUser,
                    EnumeratedSetLastModifiedTime = lastSet == null ? default(DateTime) : lastSet.LastModifiedTime,
                    EnumeratedSetLastModifiedUser = lastSet?.LastModifiedUser
                };
            }
        }

        public DateTime GetCurrentServerTime()
        {
            return DateTime.UtcNow;
        }

        public string GetTimeZoneStandardName()
        {
            return TimeZoneInfo.Local.StandardName;
        }

        public List<string> GetSecurityGroupNames()
        {
            return Enum.GetNames(typeof(HistorianGroupMembership)).ToList();
        }

        public HistorianGroupMembership GetSecurityGroupMembership()
        {
            // With no security every session is in every group.
            return Enum.GetValues(typeof(HistorianGroupMembership)).Cast<HistorianGroupMembership>().Aggregate((a, b) => a | b);
        }

        public Calculations GetCalcLibrary()
        {
            lock (Lock)
                return calculations;
        }

        public void SetCalcLibrary(Calculations calculations)
        {
            lock (Lock)
                HistorianService.calculations = calculations ?? new Calculations();
        }

        public void DropAllSubscriptions()
        {
            lock (Lock)
                subscriptions.Clear();
        }
    }
}
