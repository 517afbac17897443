using System;
using System.Collections.Generic;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Hands out connected DB managers of one provider, keeping released ones connected for
    /// the next caller. Thread safe.
    /// </summary>
    public class PooledDBManagerFactory : IDBManagerFactory
    {
        private readonly IDBProvider provider_;
        private readonly Stack<DBManager> idle_ = new Stack<DBManager>();
        private Tracer tracer_;
        private bool disposed_;

        /// <summary>
        /// A factory of managers of the provider's database, traced by the provider's tracer.
        /// </summary>
        public PooledDBManagerFactory(IDBProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            provider_ = provider;
            tracer_ = ((BaseDBProvider)provider).Tracer;
        }

        /// <summary>
        /// A new factory of managers of the provider's database.
        /// </summary>
        public static PooledDBManagerFactory Instance(IDBProvider provider)
        {
            return new PooledDBManagerFactory(provider);
        }

        /// <summary>
        /// A new factory of managers of the provider's database, traced by the tracer.
        /// </summary>
        public static PooledDBManagerFactory Instance(Tracer tracer, IDBProvider provider)
        {
            PooledDBManagerFactory factory = new PooledDBManagerFactory(provider);
            factory.Tracer = tracer;
            return factory;
        }

        /// <summary>
        /// The tracer of the managers made from now on.
        /// </summary>
        public Tracer Tracer
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                tracer_ = value;
            }
        }

        /// <summary>
        /// A connected manager: a released one that is still connected, else a new one.
        /// </summary>
        public DBManager AcquireConnectedDBManager()
        {
            lock (idle_)
            {
                while (idle_.Count > 0)
                {
                    DBManager idle = idle_.Pop();
                    if (idle.IsConnected)
                    {
                        return idle;
                    }
                    idle.Dispose();
                }
            }
            DBManager manager = new DBManager(provider_, tracer_);
            manager.Connect();
            return manager;
        }

        /// <summary>
        /// Takes a manager back for reuse, rolling back a transaction left open.
        /// </summary>
        public void ReleaseDBManager(DBManager dbManager)
        {
            if (dbManager == null)
            {
                return;
            }
            dbManager.Rollback();
            lock (idle_)
            {
                if (!disposed_ && !idle_.Contains(dbManager))
                {
                    idle_.Push(dbManager);
                    return;
                }
            }
            dbManager.Dispose();
        }

        /// <summary>
        /// Runs the method with an acquired manager, released afterwards.
        /// </summary>
        public T ExecuteDBMethod<T>(Func<DBManager, IQueryBuilder, T> method)
        {
            DBManager manager = AcquireConnectedDBManager();
            try
            {
                return method(manager, manager.QueryBuilder);
            }
            finally
            {
                ReleaseDBManager(manager);
            }
        }

        /// <summary>
        /// Disconnects the idle managers; managers released later are disconnected too. The
        /// factory still hands out new managers (the agent's first run reopens a disposed data
        /// source's factory).
        /// </summary>
        public void Dispose()
        {
            lock (idle_)
            {
                disposed_ = true;
                while (idle_.Count > 0)
                {
                    idle_.Pop().Dispose();
                }
            }
        }
    }
}
