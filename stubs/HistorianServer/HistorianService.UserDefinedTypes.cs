// Part of the stand-in for the historian server (see HistorianService.cs): the UserDefinedTypes operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void UserDefinedTypeAdd(UserDefinedType customType)
        {
            var fields = FieldsOf(customType);
            lock (Lock)
            {
                if (userDefinedTypes.ContainsKey(fields.Name))
                    throw HistorianFault.Create(Status.InvalidCustomDataType, "User-defined type name already in use: " + fields.Name);
                Stamp(fields);
                userDefinedTypes[fields.Name] = customType;
            }
        }

        public void UserDefinedTypeDelete(string customTypeName)
        {
            lock (Lock)
            {
                FindUserDefinedType(customTypeName);
                userDefinedTypes.Remove(customTypeName);
            }
        }

        public void UserDefinedTypeRename(string customTypeName, string newCustomTypeName)
        {
            lock (Lock)
            {
                var type = FindUserDefinedType(customTypeName);
                if (string.IsNullOrEmpty(newCustomTypeName) || (userDefinedTypes.ContainsKey(newCustomTypeName) && !string.Equals(customTypeName, newCustomTypeName, StringComparison.OrdinalIgnoreCase)))
                    throw HistorianFault.Create(Status.InvalidCustomDataType, "New user-defined type name missing or already in use: " + newCustomTypeName);
                userDefinedTypes.Remove(customTypeName);
                var fields = (MultiField)type.Type;
                fields.Name = newCustomTypeName;
                Stamp(fields);
                userDefinedTypes[newCustomTypeName] = type;
            }
        }

        public void UserDefinedTypeSet(UserDefinedType customDataType)
        {
            var fields = FieldsOf(customDataType);
            lock (Lock)
            {
                FindUserDefinedType(fields.Name);
                Stamp(fields);
                userDefinedTypes[fields.Name] = customDataType;
            }
        }

        public void UserDefinedTypeGet(string customTypeName, out UserDefinedType customType)
        {
            lock (Lock)
                customType = Counted(FindUserDefinedType(customTypeName));
        }

        public void UserDefinedTypeQuery(string mask, out List<UserDefinedType> listOfCustomDataTypes)
        {
            lock (Lock)
                listOfCustomDataTypes = Page(userDefinedTypes.Where(t => Like(t.Key, mask))
                    .OrderBy(t => t.Key, StringComparer.OrdinalIgnoreCase).Select(t => Counted(t.Value)));
        }

        public void UserDefinedTypeSubscribe(string customTypeName)
        {
            Subscribe("udt", customTypeName);
        }

        public void CustomDataTypeUnsubscribe(string customTypeName)
        {
            Unsubscribe("udt", customTypeName);
        }

        /// <summary>
        /// The multi-field definition a user-defined type carries, which holds its name; any other
        /// type faults InvalidCustomDataType. The field count is taken from the fields sent, since
        /// the client leaves it as it was when the list is empty.
        /// </summary>
        static MultiField FieldsOf(UserDefinedType type)
        {
            var fields = type?.Type as MultiField;
            if (type?.DataType != Tag.NativeDataType.MultiField || string.IsNullOrEmpty(fields?.Name))
                throw HistorianFault.Create(Status.InvalidCustomDataType, "A user-defined type must be a named multi-field type");
            fields.NumberOfFields = fields.Fields?.Count ?? 0;
            return fields;
        }

        /// <summary>The stored type of that name, or an InvalidCustomDataType fault; call under Lock.</summary>
        static UserDefinedType FindUserDefinedType(string name)
        {
            if (name == null || !userDefinedTypes.TryGetValue(name, out var type))
                throw HistorianFault.Create(Status.InvalidCustomDataType, "No such user-defined type: " + name);
            return type;
        }

        static void Stamp(MultiField fields)
        {
            fields.LastModified = DateTime.UtcNow;
            fields.LastModifiedUser = User;
        }

        /// <summary>The type with its count of the tags that name it; call under Lock.</summary>
        static UserDefinedType Counted(UserDefinedType type)
        {
            ((MultiField)type.Type).NumberOfTagReferences = References(Tag.Property.UserDefinedTypeName, ((MultiField)type.Type).Name);
            return type;
        }
    }
}
