using System;
using System.Runtime.Serialization;
using System.Text;

namespace Oblafen.Historian.ClientAccess.API
{ 
    /// <summary>
    /// Represents the class DataStore.  
    /// This class includes all information specific to the DataStore on CRUD operations.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DataStore")]
    public class DataStore : IExtensibleDataObject
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DataStore"/> class. 
        /// </summary>
        public DataStore()
        {
        } // DataStore()        
        #endregion

        /// <summary>
        /// Gets or sets the extension data of the instance.
        /// </summary>
        public virtual System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            // ExtensionData keeps members the serializer does not recognize, so a round trip
            // through this type does not drop fields sent by a newer server.
            get
            {
                return theData;
            }
            set
            {
                theData = value;
            }
        }

        #region Fields
        /// <summary>
        /// Backing store for ExtensionData; it stays null until the serializer fills it in.
        /// </summary>
        private System.Runtime.Serialization.ExtensionDataObject theData;
        #endregion

        #region Properties
        /// <summary>
        /// A value containing Name.  
        /// </summary>
        /// <value>Contains the Name.</value>
        [DataMember(Name = "Name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// A value containing Description.  
        /// </summary>
        /// <value>Contains the Description.</value>
        [DataMember(Name = "Description")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// A value containing the DataStore StorageType.  
        /// </summary>
        /// <value>Contains the DataStore StorageType.</value>
        [DataMember(Name = "StorageType")]
        public DataStorageType StorageType
        {
            get;
            set;
        }

        /// <summary>
        /// A value containing IsSystem.  
        /// </summary>
        /// <value>Contains the IsSystem.</value>
        [DataMember(Name = "IsSystem")]
        public bool IsSystem
        {
            get;
            set;
        }

        /// <summary>
        /// A value containing Id.  
        /// </summary>
        /// <value>Contains the Id.</value>
        [DataMember(Name = "Id")]
        public Guid Id
        {
            // Id is a Guid; a DataStore built with the default constructor has Guid.Empty until it
            // is assigned.
            get;
            set;
        }

        /// <summary>
        /// A value containing State.  
        /// </summary>
        /// <value>Contains the State.</value>
        [DataMember(Name = "State")]
        public DataStoreState State
        {
            // State defaults to DataStoreStopped, the first enum member, when it is never set.
            get;
            set;
        }

        /// <summary>
        /// A value containing NumberOfTags.  
        /// </summary>
        /// <value>Contains the NumberOfTags.</value>
        [DataMember(Name = "NumberOfTags")]
        public int NumberOfTags
        {
            get;
            set;
        }

        /// <summary>
        /// A value containing IsDefault.  
        /// </summary>
        /// <value>Contains the IsDefault.</value>
        [DataMember(Name = "IsDefault")]
        public bool IsDefault
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Enum for Data store storage type used in <see cref="DataStore"/>    
        /// </summary>
        public enum DataStorageType
        {            
            /// <summary>
            /// The store type is Historical store..
            /// </summary>
            HistoricalStore,      

            /// <summary>
            /// The store type is Scada Buffer.
            /// </summary> 
            ScadaBufferStore
        }

        /// <summary>
        /// Enum for Data store state used in <see cref="DataStore"/>    
        /// </summary>
        public enum DataStoreState
        {
            /// <summary>
            /// The store is stopped.
            /// </summary>
            DataStoreStopped,           

            /// <summary>
            /// The store is starting.
            /// </summary>
            DataStoreStarting,           

            /// <summary>
            /// The store is running.
            /// </summary>
            DataStoreRunning,        

            /// <summary>
            /// The store is in error.
            /// </summary>
            DataStoreInError
        }
                
        /// <summary>
        /// Method to get the string representation of the object.
        /// </summary>
        public override string ToString()
        {
            // The text ends with "\n" rather than the platform newline, unlike the configuration
            // text.
            StringBuilder sb = new StringBuilder();

            // A null Name or Description appears as an empty string after "Name= " or
            // "Description= ".
            sb.AppendFormat(@"Name= {0}, Description= {1}, StorageType= {2}, " +
                                  "IsSystem= {3}, Id= {4}, State= {5}, NumberOfTags={6}, IsDefault= {7}.\n",
                                      this.Name,
                                      this.Description,
                                      this.StorageType,
                                      this.IsSystem,
                                      this.Id.ToString(),
                                      this.State,
                                      this.NumberOfTags,
                                      this.IsDefault);

            return sb.ToString();
        }
    }
}
