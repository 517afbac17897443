using System;
using System.Collections.Generic;
using System.Linq;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Common.Secrets;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The server's secrets table on MariaDB (made by .ci/run on 127.0.0.1), as the secret manager uses it.</summary>
    public class DBSecretDSTests
    {
        [Fact]
        public void StoresOverridesAndRemovesSecretsOfEntities()
        {
            DBInfo info = new DBInfo("caltavex_test", "caltavex_test", "", "127.0.0.1", "caltavex_test", IniDefaultValue.MYSQL_DATABASE_PORT, 1000000,
                                     DBProviders.MySql, false, "");
            using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(
                DBProviderFactory.GetDBProvider(new Tracer(new NullTraceWriter()), info)))
            {
                DBManager db = factory.AcquireConnectedDBManager();
                db.ExecuteNonQuery("DROP TABLE IF EXISTS secrets");
                db.ExecuteNonQuery("CREATE TABLE secrets (SecretPK INT AUTO_INCREMENT PRIMARY KEY, SecretIdentifier VARCHAR(255), " +
                                   "SecretData MEDIUMTEXT, EntityId INT NULL, EntityType INT)");
                factory.ReleaseDBManager(db);

                DBSecretDS secrets = new DBSecretDS(factory);
                secrets.InsertSecret("key", "one", 5, BoundEntityType.Computer, false);
                secrets.InsertSecret("key", "other", 6, BoundEntityType.Computer, false);
                secrets.InsertSecret("key", "two", 5, BoundEntityType.Computer, true);
                secrets.InsertSecret("global", "all", 7, BoundEntityType.Global, false);

                Assert.Equal(new[] { "two" }, secrets.GetSecrets("key", 5, BoundEntityType.Computer).Select(s => s.SecretData));
                Secret global = secrets.GetSecrets("global", null, BoundEntityType.Global).Single();
                Assert.Null(global.EntityId);
                Assert.Equal(2, secrets.GetSecrets(new[] { "key", "global" }, new int?[] { 6, null },
                    new[] { BoundEntityType.Computer, BoundEntityType.Global }).Count);
                Assert.Throws<ArgumentNullException>(() => secrets.GetSecrets("key", null, BoundEntityType.User));
                Assert.Equal(1, secrets.RemoveAllSecrets(5, BoundEntityType.Computer));
                Assert.Empty(secrets.GetSecrets("key", 5, BoundEntityType.Computer));
            }
        }
    }
}
