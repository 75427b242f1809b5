using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void UserDefinedTypeAdd(UserDefinedType customType)
        {
            throw NotYet();
        }

        public void UserDefinedTypeDelete(string customTypeName)
        {
            throw NotYet();
        }

        public void UserDefinedTypeRename(string customTypeName, string newCustomTypeName)
        {
            throw NotYet();
        }

        public void UserDefinedTypeSet(UserDefinedType customDataType)
        {
            throw NotYet();
        }

        public void UserDefinedTypeGet(string customTypeName, out UserDefinedType customType)
        {
            throw NotYet();
        }

        public void UserDefinedTypeQuery(string mask, out List<UserDefinedType> listOfCustomDataTypes)
        {
            throw NotYet();
        }

        public void UserDefinedTypeSubscribe(string customTypeName)
        {
            throw NotYet();
        }

        public void CustomDataTypeUnsubscribe(string customTypeName)
        {
            throw NotYet();
        }
    }
}
