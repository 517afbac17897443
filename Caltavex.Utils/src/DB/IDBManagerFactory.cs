using System;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Hands out connected DB managers of one database and takes them back.
    /// </summary>
    public interface IDBManagerFactory : IDisposable
    {
        /// <summary>
        /// A DB manager with an open connection; give it back with ReleaseDBManager.
        /// </summary>
        DBManager AcquireConnectedDBManager();

        /// <summary>
        /// Takes back a DB manager (null is ignored); a transaction left open is rolled back.
        /// </summary>
        void ReleaseDBManager(DBManager dbManager);

        /// <summary>
        /// Runs the method with an acquired DB manager and its query builder, and releases the
        /// manager afterwards.
        /// </summary>
        T ExecuteDBMethod<T>(Func<DBManager, IQueryBuilder, T> method);
    }
}
