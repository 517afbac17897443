using System;
using System.Data;
using System.IO;
using Caltavex.ErasIntegration;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.ErasIntegration
{
    /// <summary>
    /// A sync run stores each host's ERAS profile as XML in the ErasProfiles table (on an SQLite
    /// file here) and drops the profiles the run did not see.
    /// </summary>
    public class ErasDBWriterTests
    {
        private static readonly Tracer tracer_ = new Tracer(new NullTraceWriter());

        [Fact]
        public void SyncStoresProfilesAsXmlAndDropsTheUnseenOnes()
        {
            string path = Path.GetTempFileName();
            try
            {
                DBInfo info = new DBInfo(string.Empty, path, DBProviders.SQLite);
                using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(new SQLiteDBProvider(tracer_, info)))
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    db.ExecuteNonQuery("CREATE TABLE ErasProfiles (FullHostName TEXT PRIMARY KEY, NetBootGuid TEXT, Active INTEGER, " +
                        "LastAccessTime DATETIME, TPM TEXT, TrustedDrivesData TEXT, BitLocker TEXT, BIOS TEXT, Synched INTEGER)");
                    db.ExecuteNonQuery("INSERT INTO ErasProfiles (FullHostName, Synched) VALUES ('gone.corp', 1)");
                    factory.ReleaseDBManager(db);

                    ErasDBWriter writer = new ErasDBWriter(factory);
                    writer.BeginSync(false);
                    ErasProfile profile = new ErasProfile("pc1.corp");
                    profile.BitLockerData = new ErasBitLockerData();
                    ErasBitLockerData.Drive drive = profile.BitLockerData.AddDrive();
                    drive.Volume = "C:";
                    drive.Encrypted = false;
                    profile.TPMData = new ErasTPMData();
                    profile.TPMData.Enabled = true;
                    profile.BIOSData = new ErasBIOSData();
                    profile.BIOSData.Version = "A05";
                    writer.StoreErasProfile(profile);
                    drive.Encrypted = true;
                    writer.StoreErasProfile(profile);
                    writer.EndSync();

                    db = factory.AcquireConnectedDBManager();
                    DataTable rows = db.Select(db.QueryBuilder.Select(db.QueryBuilder.AllColumns,
                        new[] { db.QueryBuilder.FromClause("ErasProfiles") }));
                    factory.ReleaseDBManager(db);
                    Assert.Equal("pc1.corp", ((DataRow)Assert.Single(rows.Rows))["FullHostName"]);
                    ErasBitLockerData.Drive stored = Assert.Single(new ErasBitLockerData((string)rows.Rows[0]["BitLocker"]).GetDrives());
                    Assert.Equal("C:", stored.Volume);
                    Assert.True(stored.Encrypted);
                    Assert.Throws<ArgumentException>(() => new ErasBitLockerData("<bios/>"));
                    // The TPM and BIOS data stored side by side are each read only as their own kind.
                    Assert.True(new ErasTPMData((string)rows.Rows[0]["TPM"]).Enabled);
                    Assert.Equal("A05", new ErasBIOSData((string)rows.Rows[0]["BIOS"]).Version);
                    Assert.Throws<ArgumentException>(() => new ErasTPMData((string)rows.Rows[0]["BIOS"]));
                    Assert.Throws<ArgumentException>(() => new ErasBIOSData((string)rows.Rows[0]["TPM"]));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
