using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Custom datatype changed/subscription handler
    /// </summary> 
    public delegate void CustomDataTypeChangedHandler(ChangeType changetype, List<UserDefinedType> customDataTypes);

    /// <summary>
    /// Custom datatype manager interface.
    /// </summary> 
    public interface IUserDefinedTypes
    {
        /// <summary>Method to Add a Custom DataType to the Historian database</summary>
        /// <param name="userDefType">Object containing all information needed for adding a Custom DataType</param>
        void Add(UserDefinedType userDefType);

        /// <summary>Method to modify all properties of an existing CustomDataType defined in the Hisorian database</summary>
        /// <param name="userDefType">Object containing all information needed for setting a Custom DataType</param>
        void Set(UserDefinedType userDefType);

        /// <summary>Method to Retrieve the entire definition of a specific Custom DataType</summary>
        /// <param name="userDefTypeName">Indicates the unique name for the custom data type</param>
        /// <param name="userDefType">Object containing all information of a Custom DataType</param>
        void Get(string userDefTypeName, out UserDefinedType userDefType);

        /// <summary>Method to change the name of an existing Custom DataType</summary>
        /// <param name="oldTypename">Indicates the old name for the TypeName</param>
        /// <param name="newTypename">Indicates the new name for the TypeName</param>
        void Rename(string oldTypename, string newTypename);

        /// <summary>Method to obtain all the Custom DataTypes specified by a name mask </summary>
        /// <param name="mask">Indicates the mask used for retrieving custom data type. Empty string indicates all.</param>
        /// <param name="userDefTypes">Customdata type objects containing the info for the CustomDataTypes</param>
        void Query(string mask, out List<UserDefinedType> userDefTypes);

        /// <summary>Delete a CustomDataType</summary>
        /// <param name="userDefTypeName">Indicates the UserDefinedType(unique name) to be deleted</param>
        void Delete(string userDefTypeName);
    }
}
