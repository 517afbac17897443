using System.Collections.Generic;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The console's virtual OUs, kept by the domain manager's data source in the containers table.</summary>
    public class DBDomainManagerDataSourceTests
    {
        [Fact]
        public void CreatesRenamesAndDeletesVirtualOUs()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS containers", "DROP TABLE IF EXISTS computers",
                "CREATE TABLE containers (PK INT AUTO_INCREMENT PRIMARY KEY, GUID VARCHAR(64), Name VARCHAR(255), DN VARCHAR(255), " +
                "Type VARCHAR(64), IsVirtual TINYINT, LevelType INT, PathPKs VARCHAR(255), Types VARCHAR(255))",
                "CREATE TABLE computers (PK INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), DN INT, FullDN VARCHAR(255))",
                "INSERT INTO computers (Name, DN, FullDN) VALUES ('pc1', 0, '')"))
            {
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(new Tracer(new NullTraceWriter()), factory);
                DirectoryObject ou = domain.CreateVirtualOU("Laptops");
                DBManager db = factory.AcquireConnectedDBManager();
                Assert.Equal("$$$Laptops,Not In Domain", Scalar_(db, "SELECT DN FROM containers WHERE PK = " + ou.Id));
                Assert.Equal(ou.Id + ",2,1", Scalar_(db, "SELECT PathPKs FROM containers"));

                domain.RenameVirtualOU(ou.Id, "Desktops");
                Assert.Equal("Desktops", Scalar_(db, "SELECT Name FROM containers"));
                Assert.Throws<KeyNotFoundException>(() => domain.RenameVirtualOU(ou.Id + 1, "Other"));

                db.ExecuteNonQuery("UPDATE computers SET DN = " + ou.Id);
                domain.DeleteVirtualOUs(new[] { ou.Id });
                Assert.Equal(0L, (long)Scalar_(db, "SELECT COUNT(*) FROM containers"));
                Assert.Equal(2, (int)Scalar_(db, "SELECT DN FROM computers"));
                factory.ReleaseDBManager(db);
            }
        }

        private static object Scalar_(DBManager db, string sql)
        {
            return db.Execute(sql).Rows[0][0];
        }
    }
}
