/*
 * Maps a directory object type to the column names exported for its table in this schema
 * generation. Computers list EndpointStatus where older sets give the Served column, containers
 * include LevelType and IsVirtual, and users include PkiToken. Any other type gets an empty array,
 * and each call builds a fresh array.
 */
using System;

namespace Caltavex
{

    public class ColumnFilterVisitor_3470 :  IColumnFilterVisitor
    {
        #region IColumnFilterVisitor implementation
        /// <summary>
        /// Four object types are mapped; any other value falls through the switch to an empty array
        /// rather than an exception.
        /// </summary>
        public string[] ColumnNamesByEntityType_( Caltavex.Common.Domain.DirectoryObject.ObjectType entityType )
        {
            switch (entityType)
            {
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER):
                    //"Served" column does not exists
                    return GetComputerColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_GROUP):
                    return GetGroupsColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_USER):
                    return GetUsersColumns_();
                case (Caltavex.Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_CONTAINER):
                    // there is new "IsVirtual" column
                    return GetContainerColumns_();
            }
            return new string[0];
        }
        
        #endregion
        #region Private implementation
        
        /// <summary>
        /// Ten columns; the last two, LevelType and IsVirtual, are absent from the
        /// ColumnFilterVisitor_3350 and ColumnFilterVisitor_3410 container sets.
        /// </summary>
        private string[] GetContainerColumns_()
        {
            // there is new "IsVirtual" column
            return new string[] {
                "PK",
                "GUID",
                "Type",
                "PathPKs",
                "DN",
                "Name",
                "Types",
                "Synched",
                "LevelType",
                "IsVirtual" };
        }
        
        private string[] GetUsersColumns_()
        {
            return new string[] { "PK",
                "SID",
                "Name",
                "DN",
                "AuthenticationToken",
                "AuthenticationSymmetricKey",
                "UserId",
                "GUID",
                "AuthenticationStatus",
                "FullDN",
                "GroupsValid",
                "Synched",
                "PkiToken" };
        }
        
        private string[] GetGroupsColumns_()
        {
            return new string[] { "PK",
                "GUID",
                "Name",
                "DN",
                "SID",
                "Description",
                "Synched" };
        }
        
        /// <summary>
        /// Differs from the ColumnFilterVisitor_3460 computer set in one entry only: EndpointStatus
        /// stands where that class uses OldServedColumn.
        /// </summary>
        private string[] GetComputerColumns_()
        {
            return new string[] { "PK",
                "GUID",
                "Name",
                "DN",
                "FullDN",
                "Groups",
                "GroupsValid",
                "EndpointStatus",
                "Synched",
                "AccessibleName",
                "AuthenticationToken",
                "AuthenticationSymmetricKey",
                "ClientId",
                "EncryptionMachineKey",
                "EncryptionSecret1",
                "EncryptionSecret2",
                "AuthenticationStatus",
                "EncryptionStatus",
                "EncryptionCompletedOn",
                "EncryptionStartedOn" };
        }
        #endregion
    }
}
