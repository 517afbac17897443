using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Caltavex.Backend.Server.Reporting;
using Caltavex.ErasIntegration;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.ErasIntegration
{
    /// <summary>
    /// The ERAS report generators, made by generator id from a reports manifest as the server and
    /// its scheduler make them, add the ERAS profiles' computers to the encryption reports.
    /// </summary>
    public class ErasReportGeneratorsTests
    {
        /// <summary>A layout that keeps the data set it is given.</summary>
        public class DataSetLayout : IReportLayout
        {
            public static DataSet Last;
            public event LayoutHtmlEventHandler HtmlLayoutItemCreated { add { } remove { } }
            public void SetReportDatasource(DataSet ds) { Last = ds; }
            public void GenerateHtml(string dirPath) { }
            public void Export(ReportLayoutExportFormats format, string dirPath) { }
            public void AddLogo(LogoTypes type, MemoryStream imageStream) { }
            public void SetLocalizedCaptions(IDictionary captions) { }
            public void Dispose() { }
        }

        /// <summary>A licence of the ERAS feature alone.</summary>
        private class ErasLicence_ : LicensingInfo, ILicensingInfo
        {
            bool ILicensingInfo.IsFeatureEnabled(string feature) { return feature == "ERAS"; }
        }

        private static DataSet Generate_(string generatorType, string filter, ILicensingInfo licence, params string[] moreRows)
        {
            IDBManagerFactory factory = ServerDB.Open(new[] { "DROP TABLE IF EXISTS computers, ErasProfiles, containers",
                "CREATE TABLE containers (PK INT AUTO_INCREMENT PRIMARY KEY, DN TEXT, Name VARCHAR(255), Type VARCHAR(64))",
                "CREATE TABLE computers (PK INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), DN INT, FullDN TEXT, AccessibleName VARCHAR(255), " +
                "EndpointStatus INT NOT NULL DEFAULT 0, EncryptionStatus INT, EncryptionCompletedOn DATETIME, LastLogSubmissionTime DATETIME)",
                "CREATE TABLE ErasProfiles (FullHostName VARCHAR(255) NOT NULL PRIMARY KEY, LastAccessTime DATETIME, TrustedDrivesData TEXT, BitLocker TEXT)",
                "INSERT INTO computers (Name, FullDN, AccessibleName, EndpointStatus, LastLogSubmissionTime) VALUES " +
                "('pc1', 'CN=pc1,OU=Sales,DC=corp,DC=local', 'pc1.corp.local', 1, NOW()), ('pc2', 'CN=pc2,OU=IT,DC=corp,DC=local', 'pc2.corp.local', 0, NOW())",
                "INSERT INTO ErasProfiles (FullHostName, LastAccessTime, BitLocker) VALUES ('pc2.corp.local', NOW(), '" + BitLocker_() + "')" }.Concat(moreRows).ToArray());
            BasicServiceRegistry registry = new BasicServiceRegistry();
            registry.RegisterService<ILicensingInfo>(licence);
            DIUtils.InitializeContainer();
            DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
            // The server's brand (its reports' logos), as the server processes find it.
            BrandingUtils.BrandAssembly = typeof(ManifestReportsFactory).Assembly;
            try
            {
                ManifestReportsFactory manifest = new ManifestReportsFactory("<reportGenerators version=\"1\"><generator id=\"Eras\" " +
                    "generatorModule=\"Caltavex.ErasIntegration." + generatorType + ", ErasIntegrationServices\" layoutModule=\"" +
                    typeof(DataSetLayout).FullName + ", Caltavex.Tests\" accessRights=\"\" licensedFeatures=\"\" compartmentalization=\"False\">" +
                    "<config/></generator></reportGenerators>", new Tracer(new NullTraceWriter()));
                DBManager db = factory.AcquireConnectedDBManager();
                try
                {
                    DataSetLayout.Last = null;
                    Assert.True(manifest.GetReportGenerator("Eras", null).GenerateReportDocument(filter, false, db));
                    return DataSetLayout.Last;
                }
                finally
                {
                    factory.ReleaseDBManager(db);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
                BrandingUtils.BrandAssembly = null;
            }
        }

        /// <summary>A profile's BitLocker data: one drive, not encrypted.</summary>
        private static string BitLocker_()
        {
            ErasBitLockerData data = new ErasBitLockerData();
            data.AddDrive().Encrypted = false;
            return data.ToString();
        }

        private const string TimeFrame_ = "<timeFrame type=\"0\" between=\"false\"><last>1,2</last></timeFrame>";

        [Fact]
        public void NotEncryptedMachinesListsTheErasComputersOnlyUnderTheErasLicence()
        {
            const string filter = "<filter><common><containers/>" + TimeFrame_ + "</common><specific/><settings><selectencrypted>False</selectencrypted></settings></filter>";
            DataTable machines = Generate_("ErasNotEncryptedMachinesReportGenerator", filter, new ErasLicence_()).Tables["Machines"];
            Assert.Equal(new object[] { "pc1", "pc2" }, new object[] { machines.Rows[0]["ComputerName"], machines.Rows[1]["ComputerName"] });
            Assert.Equal("corp.local", machines.Rows[1]["DomainName"]);
            Assert.Equal(1, Generate_("ErasNotEncryptedMachinesReportGenerator", filter, new LicensingInfo()).Tables["Machines"].Rows.Count);
        }

        /// <summary>A profile whose host is not among the computers is listed under its own host name.</summary>
        [Fact]
        public void NotEncryptedMachinesNamesAnErasComputerMissingFromTheComputersByItsProfile()
        {
            const string filter = "<filter><common><containers/>" + TimeFrame_ + "</common><specific/><settings><selectencrypted>False</selectencrypted></settings></filter>";
            DataTable machines = Generate_("ErasNotEncryptedMachinesReportGenerator", filter, new ErasLicence_(),
                "INSERT INTO ErasProfiles (FullHostName, LastAccessTime, BitLocker) VALUES ('pc3.corp.local', NOW(), '" + BitLocker_() + "')").Tables["Machines"];
            Assert.Equal(new object[] { "pc1", "pc2", "pc3" }, machines.Rows.Cast<DataRow>().Select(row => row["ComputerName"]).OrderBy(name => name).ToArray());
        }

        [Fact]
        public void EncryptionStatusCountsTheErasComputers()
        {
            DataTable details = Generate_("ErasEncryptionStatusReportGenerator", "<filter><common><containers/>" + TimeFrame_ + "</common></filter>",
                new ErasLicence_()).Tables["EncryptionDataDetails"];
            Assert.Equal(2, Convert.ToInt32(details.Rows[0]["Count"]));
            Assert.Equal(0, Convert.ToInt32(details.Rows[1]["Count"]));
        }
    }
}
