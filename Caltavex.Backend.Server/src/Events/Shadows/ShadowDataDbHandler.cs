/*
 * Stores and reads per-shadow records in the shadowdata table and the shadowdataview view through
 * the caller's DBManager and its QueryBuilder. Each method builds column lists, a ShadowUID
 * equality predicate and one select, update or insert, and the write methods return false when the
 * write reports no affected row. InsertShadowNotExist records a shadow's name with Status false.
 * UpdateShadowArrived fills in repository location and encryption data with Status true, inserting
 * the row itself if none exists, so the two calls work in either order. GetShadowInfo decodes such
 * a row back into a ShadowInfo. The existence checks before writes read the table, while the
 * lookups read the view.
 */
using System;
using Caltavex.Utils.DB;
using Caltavex.Common.InspectorEntities;
using System.Collections;
using System.Data;
using static Caltavex.Utils.CompressionUtils;
using Caltavex.Utils.Exceptions;

namespace Caltavex.Backend.Server.Events.Shadows
{
    public static class ShadowDataDbHandler
    {
        /// <summary>
        /// Upserts a shadow's name: a select on the table decides between updating Name and
        /// TimeStamp on existing rows or inserting a new row. Returns false only when the chosen
        /// write reports fewer than one affected row, and true otherwise.
        /// </summary>
        public static bool InsertShadowNotExist(string shadowUid, string name, DBManager manager)
        {
            ArrayList selectColumns = new ArrayList();
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid));

            ArrayList fromList = new ArrayList();
            fromList.Add(manager.QueryBuilder.FromClause(DbFieldsNames.Shadow_Data_Table_Name));

            // The same predicate object later serves as the WHERE clause of the update, so the
            // select and the update match the same rows.
            IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                manager.QueryBuilder.Value(shadowUid));

            ISelect selectQuery = manager.QueryBuilder.Select(selectColumns, fromList, pred, null, null);

            DataTable result = manager.Select(selectQuery);

            // Any match, even several rows, takes the update path, and the update then changes
            // every row with that uid.
            if (result.Rows.Count > 0)
            {
                ArrayList setColumns = new ArrayList();
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_Name,
                    manager.QueryBuilder.Value(name)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_TimeStamp,
                    manager.QueryBuilder.Value(DateTime.UtcNow)));

                IUpdateFromValues update = manager.QueryBuilder.UpdateFromValues(
                    DbFieldsNames.Shadow_Data_Table_Name, setColumns, pred);
                int x = manager.Update(update);
                if (x < 1)
                {
                    return false;
                }
            }
            else
            {

                // Columns and values are matched by position, so both lists must be appended in
                // the same order.
                ArrayList columnsCollection = new ArrayList();
                ArrayList valuesCollection = new ArrayList();

                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_Name));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_Status));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_TimeStamp));

                valuesCollection.Add(manager.QueryBuilder.Value(shadowUid));
                valuesCollection.Add(manager.QueryBuilder.Value(name));
                // New rows start with Status false; only UpdateShadowArrived sets it to true,
                // after the data has been written.
                valuesCollection.Add(manager.QueryBuilder.Value(false));
                valuesCollection.Add(manager.QueryBuilder.Value(DateTime.UtcNow));

                IInsertFromValues insert = manager.QueryBuilder.InsertFromValues(DbFieldsNames.Shadow_Data_Table_Name,
                    columnsCollection, valuesCollection);
                int x = manager.Insert(insert);
                if (x < 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Records where a shadow's data was written and how it is encrypted, with Status true. The
        /// status argument picks the write: EventArrived updates the existing row, and any other
        /// value inserts a new row. Unknown is first checked against the table and becomes
        /// EventArrived if a row for the uid exists. For example, the handler passes Unknown when
        /// no name was found; if a row exists anyway, the update runs instead of a second insert.
        /// </summary>
        public static bool UpdateShadowArrived(string shadowUid, string repositoryPath,
            string repositoryGuid, EncryptionData encryptionData, ShadowArrivalStatus status, DBManager manager)
        {
            if (status == ShadowArrivalStatus.Unknown)
            {
                ArrayList selectColumns = new ArrayList();
                selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid));

                ArrayList fromList = new ArrayList();
                fromList.Add(manager.QueryBuilder.FromClause(DbFieldsNames.Shadow_Data_Table_Name));

                IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                    manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                    manager.QueryBuilder.Value(shadowUid));

                ISelect selectQuery = manager.QueryBuilder.Select(selectColumns, fromList, pred, null, null);

                DataTable result = manager.Select(selectQuery);

                // One or more matching rows are enough to switch to the update path.
                if (result.Rows.Count > 0)
                {
                    status = ShadowArrivalStatus.EventArrived;
                }
            }

            if (status == ShadowArrivalStatus.EventArrived)
            {
                ArrayList setColumns = new ArrayList();
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_RepositoryPath,
                    manager.QueryBuilder.Value(repositoryPath)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_RepositoryGuid,
                    manager.QueryBuilder.Value(repositoryGuid)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_Status,
                    manager.QueryBuilder.Value(true)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_EncryptionAlgorithm,
                    manager.QueryBuilder.Value(encryptionData.CryptoAlgorithm)));
                // The compression enum is stored as its integer value, which GetShadowInfo parses
                // back.
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_CompressionAlgorithm,
                     manager.QueryBuilder.Value((int)encryptionData.CompressionAlgorithm)));
            
                // Key and IV are written only when CryptoAlgorithm is not -1, the value that marks
                // unencrypted data. On update with -1, any stored key and IV columns keep their
                // previous contents. When they are written, Key and IV must be non-null, because
                // Convert.ToBase64String throws ArgumentNullException on null.
                if (encryptionData.CryptoAlgorithm != -1)
                {
                    setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                        DbFieldsNames.Column_EncryptionKey,
                        manager.QueryBuilder.Value(Convert.ToBase64String(encryptionData.Key))));
                    setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                        DbFieldsNames.Column_EncryptionIV,
                        manager.QueryBuilder.Value(Convert.ToBase64String(encryptionData.IV))));
                }
                // DataStart is stored as 0 in both paths, whatever encryptionData.DataStart holds.
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                       DbFieldsNames.Column_DataStart,
                       manager.QueryBuilder.Value(0)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                       DbFieldsNames.Column_DataSize,
                       manager.QueryBuilder.Value(encryptionData.DataSize)));
                setColumns.Add(manager.QueryBuilder.ColumnAssignment(
                    DbFieldsNames.Column_TimeStamp,
                    manager.QueryBuilder.Value(DateTime.UtcNow)));

                // A new predicate is built because the one from the existence check exists only
                // inside that block.
                IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                manager.QueryBuilder.Value(shadowUid));


                IUpdateFromValues update = manager.QueryBuilder.UpdateFromValues(
                    DbFieldsNames.Shadow_Data_Table_Name, setColumns, pred);
                int x = manager.Update(update);
                if (x < 1)
                {
                    return false;
                }
            }
            else
            {
                // Reached for every status other than EventArrived, including Unknown when the
                // select found no row.
                ArrayList columnsCollection = new ArrayList();
                ArrayList valuesCollection = new ArrayList();

                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_RepositoryPath));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_RepositoryGuid));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_Status));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionAlgorithm));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_CompressionAlgorithm));
                // The optional key and IV columns are added under the same condition as their
                // values below. Changing one condition without the other shifts every later value
                // onto the wrong column.
                if (encryptionData.CryptoAlgorithm != -1)
                {
                    columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionKey));
                    columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionIV));
                }
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_DataStart));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_DataSize));
                columnsCollection.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_TimeStamp));

                valuesCollection.Add(manager.QueryBuilder.Value(shadowUid));
                valuesCollection.Add(manager.QueryBuilder.Value(repositoryPath));
                valuesCollection.Add(manager.QueryBuilder.Value(repositoryGuid));
                valuesCollection.Add(manager.QueryBuilder.Value(true));
                valuesCollection.Add(manager.QueryBuilder.Value(encryptionData.CryptoAlgorithm));
                valuesCollection.Add(manager.QueryBuilder.Value((int)encryptionData.CompressionAlgorithm));
                if (encryptionData.CryptoAlgorithm != -1)
                {
                    valuesCollection.Add(manager.QueryBuilder.Value(Convert.ToBase64String(encryptionData.Key)));
                    valuesCollection.Add(manager.QueryBuilder.Value(Convert.ToBase64String(encryptionData.IV)));
                }
                valuesCollection.Add(manager.QueryBuilder.Value(0));
                valuesCollection.Add(manager.QueryBuilder.Value(encryptionData.DataSize));
                valuesCollection.Add(manager.QueryBuilder.Value(DateTime.UtcNow));

                IInsertFromValues insert = manager.QueryBuilder.InsertFromValues(DbFieldsNames.Shadow_Data_Table_Name,
                    columnsCollection, valuesCollection);
                int x = manager.Insert(insert);
                if (x < 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads Name from the view for the uid. Returns null when no row matches, and also when
        /// the cell is DBNull or not a string, because of the as-cast. With several matches, the
        /// first returned row is used.
        /// </summary>
        public static string GetShadowName(string shadowUid, DBManager manager)
        {
            ArrayList selectColumns = new ArrayList();
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_Name));

            ArrayList fromList = new ArrayList();
            fromList.Add(manager.QueryBuilder.FromClause(DbFieldsNames.Shadow_Data_View_Name));

            IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                manager.QueryBuilder.Value(shadowUid));

            ISelect selectQuery = manager.QueryBuilder.Select(selectColumns, fromList, pred, null, null);

            DataTable result = manager.Select(selectQuery);

            if (result.Rows.Count == 0)
            {
                return null;
            }

            return result.Rows[0][DbFieldsNames.Column_Name] as string;
        }

        /// <summary>
        /// Returns the repository location and decoded encryption data for a shadow. Returns null
        /// when the view holds zero or several rows for the uid, or when the status check below
        /// fails.
        /// </summary>
        public static ShadowInfo GetShadowInfo(string shadowUid, DBManager manager)
        {
            ArrayList selectColumns = new ArrayList();
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_RepositoryPath));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_RepositoryGuid));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionAlgorithm));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_CompressionAlgorithm));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionKey));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_EncryptionIV));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_DataStart));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_DataSize));
            selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_Status));

            ArrayList fromList = new ArrayList();
            fromList.Add(manager.QueryBuilder.FromClause(DbFieldsNames.Shadow_Data_View_Name));

            IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                manager.QueryBuilder.Value(shadowUid));

            ISelect selectQuery = manager.QueryBuilder.Select(selectColumns, fromList, pred, null, null);

            DataTable result = manager.Select(selectQuery);

            if (result.Rows.Count != 1)
            {
                return null;
            }

            DataRow row = result.Rows[0];

            // Status is compared as text, so the result depends on how the provider boxes the
            // column; only a value whose ToString is "0" is rejected.
            string status = row[DbFieldsNames.Column_Status].ToString();

            if (status == "0")
            {
                return null;
            }

            // These direct casts throw InvalidCastException if the column is DBNull, so rows
            // passing the status check need both values set.
            string repositoryPath = (string)row[DbFieldsNames.Column_RepositoryPath];
            string repositoryGuid = (string)row[DbFieldsNames.Column_RepositoryGuid];

            EncryptionData encryptionData = new EncryptionData();
            

            //In the case of a shadow that was written before this feature was activated, it does not
            // have an encryption data saved with it, so we'll mock the old behavior of copying files without
            // encryption
            if (row.IsNull(DbFieldsNames.Column_EncryptionAlgorithm) ||
                row.IsNull(DbFieldsNames.Column_CompressionAlgorithm))
            {
                // -1 marks these rows as unencrypted. Key, IV, DataStart and DataSize keep whatever
                // EncryptionData's constructor gives them.
                encryptionData.CryptoAlgorithm = -1;
                encryptionData.CompressionAlgorithm = CompressionType.NONE;
            }
            else 
            {
                // EncryptionAlgorithm must come back boxed as int for this cast.
                // CompressionAlgorithm is turned into text and parsed, and Enum.Parse accepts a
                // numeric string: a stored 2 becomes "2" and then the CompressionType whose value
                // is 2.
                encryptionData.CryptoAlgorithm = (int)row[DbFieldsNames.Column_EncryptionAlgorithm];
                encryptionData.CompressionAlgorithm = (CompressionType)Enum.Parse(typeof(CompressionType), 
                    Convert.ToString(row[DbFieldsNames.Column_CompressionAlgorithm]));
                // Convert.ToInt64 accepts whichever integral type the provider returns for these
                // columns.
                encryptionData.DataStart = Convert.ToInt64(row[DbFieldsNames.Column_DataStart]);
                encryptionData.DataSize = Convert.ToInt64(row[DbFieldsNames.Column_DataSize]);
                if (encryptionData.CryptoAlgorithm != -1)
                {
                    // Key and IV were stored as Base64 by UpdateShadowArrived and are decoded back
                    // to bytes here.
                    encryptionData.IV = Convert.FromBase64String((string)row[DbFieldsNames.Column_EncryptionIV]);
                    encryptionData.Key = Convert.FromBase64String((string)row[DbFieldsNames.Column_EncryptionKey]);
                }
                else
                {
                    // A stored -1 means unencrypted, as for the old rows above. Key and IV are set
                    // to null so no constructor default is left behind.
                    encryptionData.Key = null;
                    encryptionData.IV = null;
                }
            }
            

            return new ShadowInfo(repositoryPath, repositoryGuid, encryptionData);
        }

        /// <summary>
        /// Generates a random GUID string and counts view rows whose ShadowUID equals it. It draws
        /// again while that count is above one and returns the last GUID drawn. Only the row count
        /// is used, not the selected RepositoryGuid column.
        /// </summary>
        public static string GetNewGuid(DBManager manager)
        {
            string guid;
            DataTable result;

            do
            {
                guid = Guid.NewGuid().ToString();

                ArrayList selectColumns = new ArrayList();
                selectColumns.Add(manager.QueryBuilder.ColumnName(DbFieldsNames.Column_RepositoryGuid));

                ArrayList fromList = new ArrayList();
                fromList.Add(manager.QueryBuilder.FromClause(DbFieldsNames.Shadow_Data_View_Name));

                IBinaryPred pred = manager.QueryBuilder.BinaryPred(BinOperators.EQUALTS,
                    manager.QueryBuilder.ColumnName(DbFieldsNames.Column_ShadowUid),
                    manager.QueryBuilder.Value(guid));

                ISelect selectQuery = manager.QueryBuilder.Select(selectColumns, fromList, pred, null, null);

                result = manager.Select(selectQuery);
            }
            while (result.Rows.Count > 1);

            return guid;
        }

        #region DbFields
        /// <summary>
        /// Table, view and column names used by every query here. Renaming a constant changes the
        /// generated SQL, so it must still match the database schema.
        /// </summary>
        public abstract class DbFieldsNames
        {
            public const string Shadow_Data_Table_Name = "shadowdata";
            public const string Shadow_Data_View_Name = "shadowdataview";
            public const string Column_ShadowUid = "ShadowUID";
            public const string Column_RepositoryPath = "RepositoryPath";
            public const string Column_RepositoryGuid = "RepositoryGuid";
            public const string Column_Name = "Name";
            public const string Column_Status = "Status";
            public const string Column_EncryptionKey = "EncryptionKey";
            public const string Column_TimeStamp = "TimeStamp";
            public const string Column_EncryptionAlgorithm = "EncryptionAlgorithm";
            public const string Column_CompressionAlgorithm = "CompressionAlgorithm";
            public const string Column_EncryptionIV = "EncryptionIV";
            public const string Column_DataStart = "DataStart";
            public const string Column_DataSize = "DataSize";
        }
        #endregion
    }
}
