namespace Caltavex {
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using System.Threading;
    using System.Text;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Data;
    using System.Reflection;
    
    using Caltavex.Utils;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Config;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.IIS;
    using Caltavex.Utils.WinOS;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Common.Cluster;
    using Caltavex.Common.InspectorEntities;
    using Caltavex.Common.Policy;
    using Caltavex.Common.Policy.Inspector;
    using Caltavex.Common.Policy.Publishing;
    using Caltavex.Backend.Server.Policy;
    using Caltavex.Backend.Server.DB;
    using DatabaseType = DatabaseTypeStep.DatabaseType;
    using Caltavex.Utils.Xml;
    using Caltavex.Backend.Server.Cluster;
    using Caltavex.Protector.Admin.App.ManagementServer;
    using Caltavex.ApplicationManagement;

	/// <summary>
	/// Summary description for InstallProgressStep.
	/// </summary>
    public class InstallProgressStep : BaseStep, IInstallerStatus {
       
        #region Members

        /// <summary>
        /// Msi command line for server installation
        /// </summary>
        const string SERVER_CMD_FORMAT = "/qn REBOOT=ReallySuppress INSTALLDIR=\"{0}\" ARPNOREPAIR=1 ALLUSERS={1} DomainPwd=\"{2}\" BackupPwd=\"{3}\" KeysPwd=\"{4}\" SchedBackupPwd=\"{5}\" User=\"{6}\" Domain=\"{7}\" EXTERNAL={8}";
        const string CONSOLE_CMD_FORMAT = "/qn REBOOT=ReallySuppress ALLUSERS={0}";
        const string DEBUG_CMD_FORMAT = "/l*v \"{0}\" ";
	        
        InstallModeStep _installModeStep;
        RestoreStep _restoreStep;
        DestinationStep _destinationStep;
        DomainCredentialsStep _domainCredentialsStep;
        CommunicationPortStep _communicationPortStep;
        ScheduledSystemBackupStep _scheduledSystemBackupStep;
        BackupStep _backupStep;
        DatabaseTypeStep _databaseTypeStep;
		private System.ComponentModel.IContainer components = null;
		
	    private const string SERVER_MSI_NAME = "ManagementServer.msi";
		
	    private const string EXE_NAME = "ManagementConsoleUpdater.exe";
       private const string EXE_RELATIVE_DIR = @"\Management Console\";

		internal const string EXTRA_FILE_FOLDER		= "ExtraFiles";

	    private ArrayList _iniSections;

		private readonly ArrayList _errors;
        
        private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
        private System.Windows.Forms.Panel progressPanel_;
		private System.Windows.Forms.Panel taskPanel_;
		private System.Windows.Forms.Label titleLabel_;
		private Syncfusion.Windows.Forms.Tools.BorderLayout progressBorderLayout_;
		private System.Windows.Forms.ProgressBar progressBar_;

		private System.Windows.Forms.Label progressLabel_;

		private bool _installationFinished;
		private string _installDir = "";

		private readonly IUpgrade _upgrade;

		private DBInfo _dbInfo;

	    private readonly string _availableCulturesStr;
	    
        // Websites Names
        private readonly IISNames _webNames;
   
        // WebSite Names - differents between versions
        private IISNames _oldWebNames;
        private bool isForEveryone_ = true;

      
     	        /// <summary>
        /// non_scrambled_files  classification name string 
        /// </summary>
	    private readonly string _nonScrambledFilesClassificationName;
	    
	    private const uint DEFAULT_CLUSTER_ACTIVE = 5;
	    private const string UPGRADING_TEMP_VERSION_STRING = "UPGRADING";
        private const string TEMP_CONFIG_BACKUP_FILE = "configBackup.syb";
        private const string TEMP_KEYS_BACKUP_FILE = "keysBackup.skb";
        const string TEMP_BACKUP_PASSWORD = "Password1";
		private const string BITS_INI_NAME = "InstallBITs.ini";


	    const string LocalizerResourceName = "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings";
        const string NonScrambledFilesClassificationName = "Prevent_Non_Encrypted_File_Transfers_Name";
        
        #endregion Members

        #region Construction and Destruction

        /// <summary>
        /// Constractor for start install server mode
        /// </summary>
        public InstallProgressStep() : this(null, null, null, null, null, null,null,null,null,string.Empty)
        {
		}

        /// <summary> 
        /// Constractor.
        /// </summary>
        /// <param name="installModeStep">Instal mode step</param>
        /// <param name="restoreStep">Restore step</param>
        /// <param name="destinationStep">Destination step</param>
        /// <param name="domainCredentialsStep">Domain credentials step</param>
        /// <param name="communicationPortStep">Communication port step</param>
        /// <param name="backupStep">Backup step</param>
        /// <param name="scheduledSystemBackupStep">Scheduled System Backup Step</param>
        /// <param name="databaseTypeStep">Database type step</param>
        /// <param name="upgrade">upgrade info</param>
        /// <param name="availableCulturesStr">Semi-colon(;) delimeted string of the languages supported in the installation (for example: en-US;es-ES;fr;ko)</param>
	    public InstallProgressStep(InstallModeStep installModeStep, RestoreStep restoreStep, DestinationStep destinationStep, 
                                    DomainCredentialsStep domainCredentialsStep, CommunicationPortStep communicationPortStep, 
                                    BackupStep backupStep, ScheduledSystemBackupStep scheduledSystemBackupStep, 
                                    DatabaseTypeStep databaseTypeStep, IUpgrade upgrade, string availableCulturesStr) {
            this._installModeStep = installModeStep;
            this._restoreStep = restoreStep;
            this._destinationStep = destinationStep;
            this._domainCredentialsStep = domainCredentialsStep;
            this._communicationPortStep = communicationPortStep;
            this._backupStep = backupStep;
            this._databaseTypeStep = databaseTypeStep;
            _upgrade = upgrade;
            this._scheduledSystemBackupStep = scheduledSystemBackupStep;
            _availableCulturesStr = availableCulturesStr;
            _webNames = new IISNames();

            ResourceManager resourceManagerPolicyEntitiesLocalizer = LocalizationUtils.OpenResource(LocalizerResourceName);
            // load all string used for classification checking for removing builtins with scramble
             _nonScrambledFilesClassificationName = LocalizationUtils.GetString(resourceManagerPolicyEntitiesLocalizer, 
                                                                         NonScrambledFilesClassificationName);
	        
            InitializeComponent();         

            Localize_();

            Status = InstallationStatus.MTW_NONE;
            // Init Errors
            _errors = new ArrayList();
            
        }
        	
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        #endregion Construction and Destruction
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
	    private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.progressPanel_ = new System.Windows.Forms.Panel();
            this.progressLabel_ = new System.Windows.Forms.Label();
            this.progressBar_ = new System.Windows.Forms.ProgressBar();
            this.taskPanel_ = new System.Windows.Forms.Panel();
            this.titleLabel_ = new System.Windows.Forms.Label();
            this.progressBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.progressPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBorderLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            this.mainBorderLayout_.BottomMargin = 80;
            this.mainBorderLayout_.ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.HorzFarMargin = 40;
            this.mainBorderLayout_.HorzNearMargin = 40;
            this.mainBorderLayout_.TopMargin = 15;
            this.mainBorderLayout_.VGap = 0;
            // 
            // progressPanel_
            // 
            this.progressPanel_.Controls.Add(this.progressLabel_);
            this.progressPanel_.Controls.Add(this.progressBar_);
            this.progressPanel_.Location = new System.Drawing.Point(40, 188);
            this.progressPanel_.Name = "_progressPanel";
            this.mainBorderLayout_.SetPosition(this.progressPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.mainBorderLayout_.SetPreferredSize(this.progressPanel_, new System.Drawing.Size(200, 100));
            this.progressPanel_.Size = new System.Drawing.Size(488, 100);
            this.progressPanel_.TabIndex = 0;
            // 
            // progressLabel_
            // 
            this.progressLabel_.Location = new System.Drawing.Point(0, 0);
            this.progressLabel_.Name = "_progressLabel";
            this.progressBorderLayout_.SetPosition(this.progressLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.progressBorderLayout_.SetPreferredSize(this.progressLabel_, new System.Drawing.Size(100, 23));
            this.progressLabel_.Size = new System.Drawing.Size(488, 77);
            this.progressLabel_.TabIndex = 1;
            this.progressLabel_.Text = "Progress:";
            this.progressLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar_
            // 
            this.progressBar_.Location = new System.Drawing.Point(0, 77);
            this.progressBar_.Maximum = 120;
            this.progressBar_.Name = "_progressBar";
            this.progressBorderLayout_.SetPosition(this.progressBar_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.progressBorderLayout_.SetPreferredSize(this.progressBar_, new System.Drawing.Size(100, 23));
            this.progressBar_.Size = new System.Drawing.Size(488, 23);
            this.progressBar_.Step = 1;
            this.progressBar_.TabIndex = 0;
            // 
            // taskPanel_
            // 
            this.taskPanel_.Location = new System.Drawing.Point(40, 63);
            this.taskPanel_.Name = "_taskPanel";
            this.mainBorderLayout_.SetPosition(this.taskPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.mainBorderLayout_.SetPreferredSize(this.taskPanel_, new System.Drawing.Size(200, 100));
            this.taskPanel_.Size = new System.Drawing.Size(488, 125);
            this.taskPanel_.TabIndex = 1;
            // 
            // titleLabel_
            // 
            this.titleLabel_.Location = new System.Drawing.Point(40, 15);
            this.titleLabel_.Name = "_titleLabel";
            this.mainBorderLayout_.SetPosition(this.titleLabel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this.mainBorderLayout_.SetPreferredSize(this.titleLabel_, new System.Drawing.Size(100, 48));
            this.titleLabel_.Size = new System.Drawing.Size(488, 48);
            this.titleLabel_.TabIndex = 2;
            this.titleLabel_.Text = "Please wait while...";
            this.titleLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBorderLayout_
            // 
            this.progressBorderLayout_.ContainerControl = this.progressPanel_;
            this.progressBorderLayout_.HGap = 0;
            this.progressBorderLayout_.VGap = 0;
            // 
            // InstallProgressStep
            // 
            this.Controls.Add(this.titleLabel_);
            this.Controls.Add(this.taskPanel_);
            this.Controls.Add(this.progressPanel_);
            this.Name = "InstallProgressStep";
            this.Size = new System.Drawing.Size(568, 368);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.progressPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressBorderLayout_)).EndInit();
            this.ResumeLayout(false);

		}
		
		#endregion

        #region Private Functions

	    void SetDbInfo_()
	    {
	        SetDbInfo_(true);
	    }

	    void SetDbInfo_(bool reload) {
	        if (reload) {
	            _dbInfo = null;
	        }
            if(_dbInfo == null)
            {
                // Get current db info
                _upgrade.ReloadDBInfo();
                XmlDocument dbInfoDoc = new XmlDocument();
                dbInfoDoc.LoadXml(GetDBInfoString_());
                _dbInfo = new DBInfo(dbInfoDoc.DocumentElement);
            }
		}
		
		DBMaintenanceManager GetDBMaintenanceManager_(IDBManagerFactory dbManagerFactory) {
		    SetDbInfo_();
            using (ClusterNodeDataSource nodeDataSource = new ClusterNodeDataSource(tracer_, dbManagerFactory, DEFAULT_CLUSTER_ACTIVE))
                {

                    DBMaintenanceTasksDataSource dataSource = new DBMaintenanceTasksDataSource(this.tracer_, 
                                                                                                "dbmaintenancetasks", 
                                                                                                nodeDataSource, 
                                                                                                dbManagerFactory,
                                                                                                _dbInfo);
                    return DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer_, dataSource);
                }			                                                         
		}

        bool DatabseUpgradeIsNeeded_()
        {
	        SetDbInfo_();
            bool res;
            using (DBManager dbManager = new DBManager(DBProviderFactory.GetDBProvider(tracer_, _dbInfo), tracer_))
            {
                using (IConfiguration config = GetEncryptedServerconfig_(dbManager))
                {
                    Version version = new Version((string)config["serverVersion"]);
                    tracer_.Info("Database version- {0}", version.ToString());
                    res = version < Assembly.GetExecutingAssembly().GetName().Version;
                }
            }
            return res; 
        }

        IConfiguration GetEncryptedServerconfig_(DBManager dbMgr)
        {
            return (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr).Unwrap();                                                                                                  
        }

        void RollbackDB_(Exception ex, string tempFolder) {
            if (ex.GetType().Equals(typeof(SOperationAbortedException)) && (ex as SOperationAbortedException).Error == Caltavex.Utils.Exceptions.Errors.E_GENERIC_INSTALLATION_ERROR) {
                return;
            }

            tracer_.Error(ex, ">> Rollback Database");
            tracer_.Error(ex, "Fatal Error during upgrade. reverting to version {0}", _upgrade.UpgradeVersion);
            SetDbInfo_();

	        string serviceName = _dbInfo.ServiceName;
	        if (serviceName == String.Empty) {
	            serviceName = GetDBServiceNameFromBranding_();
            }
 
            if (MySQLInstaller.IsServiceStopped(serviceName, tracer_)) {
                tracer_.Info("MySql is down - Start the DB");
                MySQLInstaller.StartDB(tracer_);
            }
            
            tracer_.Info("Drop corrupted schema");
            DBUtils.DeleteEmptySchema(_dbInfo, tracer_);
            RestoreFilesAndDB_(tempFolder);
            
            ServerInstallUtils.SetServerVersion(tracer_, _dbInfo, _upgrade.UpgradeVersion);
            
            tracer_.Error(ex, "<< Rollback Database");
        }
        
        void UpgradeDatabase_()
        {
            IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, _dbInfo));
            
            DBMaintenanceManager dbMaintenance = GetDBMaintenanceManager_(dbManagerFactory);
                    
            try {                
                tracer_.Info("Acquire external lock");
                dbMaintenance.AcquireExternalLock();
                
                ServerInstallUtils.SetServerVersion(tracer_, _dbInfo, UPGRADING_TEMP_VERSION_STRING);

                VersionHandlerUtils.DropViews(tracer_, _dbInfo);
                dbMaintenance.UpgradeSchema(new Version(_upgrade.UpgradeVersion));

		        SetDbInfo_();

                // update domain credentials pwd to new encryption algorithm in DB Credentials table
                tracer_.Info("Update domain user credentials");
                BackupRestoreUtils.UpdateDomainCredentialsToDB(tracer_, _dbInfo);

	            using (DBManager dbManager = new DBManager(DBProviderFactory.GetDBProvider(tracer_, _dbInfo), tracer_))
	            {
	                using (IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, null, Encoding.Unicode.GetBytes(_dbInfo.Password)).Unwrap())
	                {
                        using (DBPolicyDataSource policyDataSource = new DBPolicyDataSource(tracer_, dbManagerFactory, dbConfig["exportImportPlugIns"] as string))
		                {
                            // get the default policy name before it changed
                            string defaultPolicyName = GetDefaultPolicyName_(dbConfig, dbManager);

                            tracer_.Info("Add DLP policies elements");
                            VersionHandlerUtils.AddDLPPoliciesElements(this.tracer_, dbConfig, _dbInfo);

			                // resetting the default policy id - if the default policy is the one that changed then using its new id
			                UpdateDefaultPolicyId_(dbConfig, policyDataSource, defaultPolicyName);

							// resetting the BasePolicyChanged flag so clients won't download the new 'non scramble not related' policy
							UpdateBasePolicyChanged_(dbConfig);
		                }
	                }
	            }
                // update license information into DB Config table
		        //addition of new elements done before updateLicenseInfoInDBConfig_ because it needs the map that is build newly in VersionHandlerUtils.AddDLPPoliciesElements
                UpdateLicenseInfoInDBConfig_();
                
                VersionHandlerUtils.UpdateAvailableCulture(tracer_, _availableCulturesStr);
		        
                dbMaintenance.PostUpgradeSchema(new Version(_upgrade.UpgradeVersion)); 
                        
                ServerInstallUtils.SetServerVersion(tracer_, _dbInfo);
            } finally {
                if (dbMaintenance != null && dbMaintenance.HasExternalnLock) {
                    tracer_.Info("Release external lock");
                    dbMaintenance.ReleaseExternalLock();
                }
                dbMaintenance = null;
                if(dbManagerFactory != null) {
                    dbManagerFactory.Dispose();
                    dbManagerFactory = null;
                }
                
            }
            }

	    void UpdateBasePolicyChanged_(IConfiguration dbConfig)
	    {
	        dbConfig.AcquireModificationLock();
	        dbConfig["agentPolicyChanged"] = false.ToString();
	        dbConfig.ReleaseModificationLock();
		}
    
	    string GetDefaultPolicyName_(IConfiguration dbConfig, DBManager dbMgr) {
		    try {
                ulong oldDefaultPolicyId = Convert.ToUInt64(dbConfig["defaultPolicyId"]);
		        IQueryBuilder qb = dbMgr.QueryBuilder;
                
		        ISelect select = qb.Select(new IExpression[]{qb.FuncDistinct(qb.ColumnName(PoliciesTablesColumns.name.ToString()))}, new IFromClause[]{qb.FromClause("policies")}, qb.BinaryPred(BinOperators.EQ, qb.ColumnName(PoliciesTablesColumns.policyId.ToString()), qb.Value(oldDefaultPolicyId)));
                DataTable result = dbMgr.Select(select);
		        return (string) result.Rows[0][PoliciesTablesColumns.name.ToString()];
	        
		    } catch(Exception ex) {
		        tracer_.Error(ex, "failed to get the default policy name");
            }

	        return null;    	        
	    }

	    void UpdateDefaultPolicyId_(IConfiguration dbConfig, DBPolicyDataSource policyDataSource, string defaultPolicyName) {
	        ulong newDefaultPolicyId = Convert.ToUInt64(policyDataSource.ReservedId);

            if (defaultPolicyName != null) {
                try {
                    newDefaultPolicyId = Convert.ToUInt64(policyDataSource.GetPolicy(defaultPolicyName, false, false).Id);
                }catch(Exception ex) {
		            tracer_.Warning(ex, "couldn't find the old default policy by name: " + defaultPolicyName);
		        }
	        }

	        dbConfig.AcquireModificationLock();
	        dbConfig["defaultPolicyId"] = newDefaultPolicyId;
	        dbConfig.ReleaseModificationLock();		        
	    }

        void StopDBBeforeMsiUpgrade_()
        {
            if(_dbInfo.External == false)
            {
	            String serviceName = _dbInfo.ServiceName;
	            if (serviceName == String.Empty) {
	                serviceName = GetDBServiceNameFromBranding_();
                }
    
                if (MySQLInstaller.IsServiceStopped(serviceName, tracer_) == false)
                {
                    MySQLInstaller.StopDBService(serviceName, tracer_);
                }
            }
        }

        String GetDBServiceNameFromBranding_() {
            string serviceName = BrandingUtils.GetText("PRODUCT_NAME");

            string oldDBServiceNameBranding = BrandingUtils.GetText("InternalDB_ServiceName_3_4_SP2");
            string olderDBServiceNameBranding = BrandingUtils.GetText("InternalDB_ServiceName_3_3");

            if (ServiceUtils.IsServiceExist(oldDBServiceNameBranding + " DB")) {
                serviceName = oldDBServiceNameBranding;
            } else if (ServiceUtils.IsServiceExist( olderDBServiceNameBranding + " DB")) {
             serviceName = olderDBServiceNameBranding;
            }

            return serviceName;
        }
        
        //update License Information to database config table of old server
        private void UpdateLicenseInfoInDBConfig_()
        {
            if (_upgrade.LicensingData == null)
            {
                //If upgrading from a serverversion that wasn't versioned by license message no license message is saved
                return;
            }

            using (DBManager dbManager = new DBManager(DBProviderFactory.GetDBProvider(tracer_, _dbInfo), this.tracer_))
            {
                using (IConfiguration config = GetEncryptedServerconfig_(dbManager))
                {
                    config.AcquireModificationLock();
                    try
                    {
                        tracer_.Info("Insert License information into DB Config table");
                        config["licensingPublicKey"] = _upgrade.LicensingData.LicensingPublicKey;
                        config["licensingLicenseKey"] = _upgrade.LicensingData.LicensingKey64;
                        config["licensingInstallation"] = _upgrade.LicensingData.LicensingInstallationDate;
                        config["licensingSignatureAlgorithm"] = _upgrade.LicensingData.SignatureAlgorithmId;
                    }
                    finally
                    {
                        config.ReleaseModificationLock();
                    }
                }
            }
        }
        
    void BackupFilesAndDB_(string dbTempFolder)
    {
        // rename all installation files to old
        BackupRestoreUtils.RenameClientInstallFiles(tracer_, _upgrade.InstallationDir);
        
        // backup default policies
        tracer_.Info("backup default policies");          
        BackupRestoreUtils.BackupDefaultPolicies(tracer_, _upgrade.InstallationDir);
        // backup server config
        tracer_.Info("backup server config");
        BackupRestoreUtils.BackupServerConfigXml(tracer_, _upgrade.InstallationDir);
        // backup reporting dll
        tracer_.Info("backup reporting dll");
        BackupRestoreUtils.BackupReportingDll(tracer_, _upgrade.InstallationDir);
        // Read domain credentials from data base
        tracer_.Info("Read domain credentials from data base");
        BackupRestoreUtils.ReadDomainCredentialsFromDB(tracer_, _dbInfo);
        // backup DataSourceConfig
	    tracer_.Info("backup DataSourceConfig.xml");          
	    BackupRestoreUtils.BackupDataSourceConfig(tracer_, _upgrade.InstallationDir);
            
	    // source DB
		Version oldVersion = new Version(_upgrade.UpgradeVersion);
	    
        IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, _dbInfo));
	    DBMaintenanceManager dbMaintenance = GetDBMaintenanceManager_(dbManagerFactory);
        try
        {
            
            tracer_.Info("Acquire external lock");
            dbMaintenance.AcquireExternalLock();

            // backup keys
            tracer_.Info("backup config to {0}", dbTempFolder);
            dbMaintenance.BackupKeys(Path.Combine(dbTempFolder, TEMP_KEYS_BACKUP_FILE),TEMP_BACKUP_PASSWORD, oldVersion);
            // backup config
            tracer_.Info("backup keys");
            dbMaintenance.BackupSystemConfiguration(Path.Combine(dbTempFolder, TEMP_CONFIG_BACKUP_FILE), oldVersion, TEMP_BACKUP_PASSWORD);
        }
        finally {
            if (dbMaintenance != null && dbMaintenance.HasExternalnLock) {
                tracer_.Info("Release external lock");
                dbMaintenance.ReleaseExternalLock();
            }
            dbMaintenance = null;
            if(dbManagerFactory != null) {
                dbManagerFactory.Dispose();
                dbManagerFactory = null;
            }
        }
    }

        void CopyExtraFiles_() {
	        Array extraFilesTypes = Enum.GetValues(typeof(ExtraFilesPath));
            string installationDir = Path.Combine(_installDir, @"Management Server\");
	        foreach (ExtraFilesPath extraFileSection in extraFilesTypes) {
                CopyExtraFileSection_(extraFileSection, installationDir);
            }
	    }

        void CopyExtraFileSection_(ExtraFilesPath path, string targetDir) {
            string currentDir = Path.GetDirectoryName(GetType().Assembly.Location);
            string sourceDir = Path.Combine(Path.Combine(currentDir, EXTRA_FILE_FOLDER), path.ToString());
            string affectedDir;
	        switch (path) {
	                case ExtraFilesPath.INSTALLATION_PATH:
	                    affectedDir = targetDir;	                
	                    break;
	                case ExtraFilesPath.BUILT_IN_DLP_POLICY_PATH:
	                    affectedDir = Path.Combine(targetDir, "temp\\dlppolicies");
	                    break;
	                case ExtraFilesPath.BUILT_IN_QUERY_PATH:
	                    affectedDir = Path.Combine(targetDir, "temp\\queries");
	                    break;
                case ExtraFilesPath.REPORTS_PATH:
                    affectedDir = Path.Combine(targetDir, "temp\\" + path);
	                break;
                case ExtraFilesPath.DEFINITIION_PATH:
                    affectedDir = Path.Combine(targetDir, "temp\\" + path);
                break;
                default:
                    affectedDir = Path.Combine(targetDir, path.ToString());
                    break;
	        }

            string[] files = Directory.GetFiles(sourceDir);
            Directory.CreateDirectory(affectedDir);
	        foreach (string source in files) {
	            try
	            {
	                tracer_.Info("Copy files from {0} to {1}", source, affectedDir);
	                try {
	                    FileUtils.DeleteFileByPattern(affectedDir, Path.GetFileName(source));
	                }
	                catch (Exception ex) {
	                    tracer_.Error(ex, "Failed to delete {0} in {1}",Path.GetFileName(source),affectedDir);
	                }                 
	                FileUtils.CopyFiles(Path.GetDirectoryName(source), affectedDir, Path.GetFileName(source), true);
	            }
	            catch(Exception ex)
	            {
	                tracer_.Error(ex, "Failed to copy {0} to {1}", source, affectedDir);
	            }
	        }
        }
	    
        private void CreateEmptySchema_()
	    {
	        DBInfo dbInfo = new DBInfo(_dbInfo.User, _dbInfo.Password, _dbInfo.Domain, _dbInfo.DBHost, string.Empty, _dbInfo.Port, _dbInfo.MaxQueryLength, _dbInfo.DBProvider, _dbInfo.External, _dbInfo.ServiceName);
            DBUtils.CreateEmptySchema(dbInfo, tracer_, _dbInfo.DBName);
	    }
	    
		#region rollBack
		
		/// <summary>
		/// restoring  Files And DB
		/// </summary>
		/// <param name="dbTempFolder">Db Temp Folder</param>
		void RestoreFilesAndDB_(string dbTempFolder)
		{
			tracer_.Info("Create empty schema");
			CreateEmptySchema_();

			// create db maintenance for restore	
			tracer_.Info("Create new DB Maintenance & Acquire external lock");
            IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, _dbInfo));
            DBMaintenanceManager dbMaintenance = GetDBMaintenanceManager_(dbManagerFactory);
			
			// aquire external lock
			dbMaintenance.AcquireExternalLock();
	
			try {				
				//restore files
		        BackupRestoreUtils.RestoreClientInstallFiles(tracer_, _upgrade.InstallationDir);
				// restore reporting dll
                tracer_.Info("restore reporting dll");
                BackupRestoreUtils.RestoreReportingDll(tracer_, _upgrade.InstallationDir);
				// restore server config
				tracer_.Info("restore server config");
				BackupRestoreUtils.RestoreServerConfigXml(tracer_, _upgrade.InstallationDir);
				// restore default policies
				tracer_.Info("restore default policies");
				BackupRestoreUtils.RestoreDefaultPolicies(tracer_, _upgrade.InstallationDir);
                //Restore datasource
                tracer_.Info("Restore DataSourceConfig");
                BackupRestoreUtils.RestoreDataSourceConfig(tracer_, _upgrade.InstallationDir);
				
				Version oldVersion = new Version(_upgrade.UpgradeVersion);

				// create schema
				tracer_.Info("Create empty schema");
				dbMaintenance.CreateSchema(oldVersion, false);

				// restore config
				tracer_.Info("Restore config");						
				dbMaintenance.RestoreConfiguration(Path.Combine(dbTempFolder, TEMP_CONFIG_BACKUP_FILE), oldVersion, TEMP_BACKUP_PASSWORD);

                // update domain credentials pwd to new encryption algorithm in DB Credentials table
                tracer_.Info("Update domain user credentials");
                BackupRestoreUtils.UpdateDomainCredentialsToDB(tracer_, _dbInfo);
			}
			finally {
				dbMaintenance.ReleaseExternalLock();
		        dbManagerFactory.Dispose();

			}
		}
		#endregion rollBack

        /// <summary>
		/// Stop current application
		/// </summary>
		void StopServices_() {
			// Stop Local service
		    try{
		        tracer_.Info("Stop Local Service");
		        ServiceUtils.StopService("Caltavex.LocalService");
		    }
		    catch(Exception ex) {
		        // For the upgrade from the old server
                try 
                {
                    tracer_.Info("Stop the old service");
                    ServiceUtils.StopService("Caltavex.Protector.Admin.App.ManagementServer.LocalService");
                }
                catch
                {
                    tracer_.Error(ex, "Couldn't stop Local Service. Please stop manually and restart installation.");
                    throw;
                }
		    }
		    
			// Check all clustered servers are down
            tracer_.Info("Check all clustered servers are down");
			ClusterInstallationUtils.CheckAllServersAreDownStrings stringParameters = 
									new ClusterInstallationUtils.CheckAllServersAreDownStrings();

			stringParameters.Caption = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_Caption");
			stringParameters.ServersAreRunningPrefix = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_ServersAreRunningPrefix");
			stringParameters.ServerAreRunningSuffix = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_ServersAreRunningSuffix");
									
			ClusterInstallationUtils.CheckAllServersAreDown(tracer_, _dbInfo, stringParameters);
					

			// Stop all services
			IConfiguration serverConfig = ServerConfigurationUtils.GetServerConfig("common");
            IISInstaller.StopWebSites(tracer_, serverConfig);
		}

        [Conditional("DEBUG")]
	    void ShowDebugMessageBox_(string msg) {
	        MessageBox.Show("This Message shows only in debug mode- " + msg);
	    }

		protected void Localize_()
		{
			title_ = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep");

			titleLabel_.Text = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_titleLabel");
			progressLabel_.Text = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_progressLabel");
		}
        
		/// <summary>
		/// WorkerThread
		/// </summary>
		/// <param name="o"></param>
        void WorkerThread_(object o)
        {
            bool isUpgrade = _upgrade.UpgradeMode == InstallationMode.UPGRADE;
	        bool isDBBackedup = false;    // should rollback on errors
	        
	        string dbTempFolder = DBUtils.GetTempFolder();
            
            try
            {
                // check for valid data
                if(_installModeStep == null || _restoreStep == null || _destinationStep == null || _domainCredentialsStep == null ||
                    _communicationPortStep == null || _backupStep == null)
                {
                    return;
                }

				if(isUpgrade)
				{
					tracer_.Info(">> Upgrade DB to version {0}", Assembly.GetExecutingAssembly().GetName().Version);
					isForEveryone_ = CheckIsForEveryone_();
					InitDomainCredentials_();

					// get old sites name
					GetWebSiteNames_();

                    if (DatabseUpgradeIsNeeded_())
                    {
                        Restart = true;
                        StopServices_();

                        // backup
                        BackupFilesAndDB_(dbTempFolder);
                        
                        CopyExtraFiles_();
                        CopyDataSourceConfig_();
                        
                        isDBBackedup = true;

                        UpgradeDatabase_();
                        
                        StopDBBeforeMsiUpgrade_();
                    }
		            
					// create dbInfo.copy.xml
					CreateDBInfoCopy_();

					tracer_.Info("<< Upgrade DB to version {0}", Assembly.GetExecutingAssembly().GetName().Version);
				}
					// Install server BITS
				else
				{
					InstallBITS_();
				}

			
                // Generate Ini file
                GenerateIniFile_();
                
                if (OnlyIniFile)
                {
                    return;
                }
                // Run server and console installation
			    RunMsi_(isUpgrade);
                
                if(isUpgrade) {
                    RemoveScrambls_();
                }
			}
			catch (Exception ex)
			{		        
			    // Rollback All
			    if (isUpgrade) {
			        try {
		                // rollback database
			            if (isDBBackedup) {
		                    RollbackDB_(ex, dbTempFolder);
			            }
                    } catch(Exception ex2) {
                        tracer_.Fatal(ex2, "Error in rollback");
                        // Errors
                        _errors.Add(
                            new ErrorInfo(ErrorType.ERROR_TYPE_ERROR, 
                                String.Format(LocalizationUtils.GetString(resourceManager_, "RollbackError"), dbTempFolder),
                                ex2.Message));
                    } finally {
		                dbTempFolder = "";
			        }

                    // StartApplication
                    try 
                    {
                        IISInstaller.StartWebSites(tracer_, _oldWebNames.ConsoleSite, _oldWebNames.ClientSite);
                    }
                    catch(Exception ex2)
                    {
                        tracer_.Warning(ex2, "Error in starting WS");
                        // Errors
                        _errors.Add(
                            new ErrorInfo(ErrorType.ERROR_TYPE_WARNING, 
                                LocalizationUtils.GetString(resourceManager_, "UnknownError"), 
                                ex2.Message));
                    }

			    }
                
                tracer_.Fatal(ex);
                // Errors
                _errors.Add(
                    new ErrorInfo(ErrorType.ERROR_TYPE_ERROR, 
                            LocalizationUtils.GetString(resourceManager_, "UnknownError"), 
                            ex.Message));

                Status = InstallationStatus.MTW_FAIL;                
            }
            finally 
            {
                // Cleanup Temp Folders
                if (Directory.Exists(dbTempFolder)) {
	                Directory.Delete(dbTempFolder, true);
                    BackupRestoreUtils.DeleteBackupFiles(tracer_, _upgrade.InstallationDir);
                }
	            

                _installationFinished = true;				
            }
        }
        

       
        private void RemoveScrambls_() {
           
            IDBProvider provider = DBProviderFactory.GetDBProvider(this.tracer_, this._dbInfo);
            using (PooledDBManagerFactory pooledDbMgrFactory = PooledDBManagerFactory.Instance(this.tracer_, provider))
            {
                using (IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(this.tracer_, pooledDbMgrFactory.AcquireConnectedDBManager()).Unwrap())
                {
                    using (IConfiguration localPolicyConfig = new ReadWriteMemoryConfiguration())
                    {
                        localPolicyConfig.AcquireModificationLock();
                        // this replacement is needed only for building the final builtin policy list
                        localPolicyConfig["builtinPolicySettingsName"] = "Global Policy Settings";
                        localPolicyConfig.ReleaseModificationLock();
                       
                        using (IConfiguration layeredConfig = new ReadOnlyLayeredConfiguration(new IConfiguration[] { localPolicyConfig, dbConfig }))
                        {
                            using (DBPolicyDataSource policyDataSource = new DBPolicyDataSource(this.tracer_, pooledDbMgrFactory, dbConfig["exportImportPlugIns"] as string))
                            {
                                DBPolicyServerDataSource policyServerDataSource = new DBPolicyServerDataSource(this.tracer_, pooledDbMgrFactory);
                                using (PolicyPublisher policyPublisher = new PolicyPublisher(this.tracer_, new PublishChainProvider()))
                                {
                                    using (PolicyManagerServer policyManager = new PolicyManagerServer(this.tracer_,
                                                                                                        layeredConfig,
                                                                                                        policyDataSource,
                                                                                                        policyPublisher,
                                                                                                        policyServerDataSource))
                                    {
                                        DlpPolicy[] policiesMetadata =
                                            policyManager.GetPoliciesMetadata("$$$inspector");
                                        int discoveryIndex = policiesMetadata.Length;
                                        DlpPolicy[] discoveryPolicies =
                                            policyManager.GetPoliciesMetadata("$$$discovery");
                                        Array.Resize(ref policiesMetadata, policiesMetadata.Length + discoveryPolicies.Length);
                                        discoveryPolicies.CopyTo(policiesMetadata, discoveryIndex);
                                        RemoveBuiltinPoliciesWithScrambls_(policyManager, policiesMetadata);
                                        RemoveBuiltinScramblsClassifications_(policyManager);
                                        RemoveBuiltinScramblsFileType_(policyManager);
                                        RemoveScramblsEUMs_(policyManager);
                                        RemoveEncryptSecurityAction_(dbConfig, Channels.ADVANCED_FILE_SHARE);
                                        RemoveEncryptSecurityAction_(dbConfig, Channels.BIOMETRIC);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // remove Encrypt security action from policies channel configuration
        private void RemoveEncryptSecurityAction_(IConfiguration dbConfig, Channels channel) {
            string configurationString = (string) dbConfig["channelsConfig"];
            XmlDocument config = XmlUtils.LoadXml(configurationString, true);
            
            XmlNode securityActionNode =
                config.SelectSingleNode(string.Format("/{0}/{1}[@value='{2}']/{3}[@name='{4}']/{5}/{6}[@name='{7}']",
                                                        "ChannelsConfiguration",
                                                        "Feature",
                                                        "$$$inspector",
                                                        "channel",
                                                        channel,
                                                        "SecurityActions",
                                                        "SecurityAction",
                                                        SecurityActions.ENCRYPT));
            if (securityActionNode == null) {
                return;
            }
            securityActionNode.ParentNode.RemoveChild(securityActionNode);
            dbConfig.AcquireModificationLock();
            dbConfig["channelsConfig"] = config.OuterXml;
            dbConfig.ReleaseModificationLock();
        }

        private void RemoveBuiltinPoliciesWithScrambls_(PolicyManagerServer policyManagerServer, DlpPolicy[] policies)
        {
            bool hasScrambls;
	        IList<DataSecurityRule> securityRules;
	        IList<ClassificationRule> classificationRules;
            foreach (DlpPolicy policy in policies)
            {
                if (policy.BuiltIn)
                {
                    hasScrambls = false;
                    securityRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy, policyManagerServer);
                    foreach (DataSecurityRule securityRule in securityRules)
                    {
                        classificationRules = DlpPolicyUtils.GetSecurityRuleClassifications(securityRule);
                        foreach (ClassificationRule classificationRule in classificationRules)
                        {
                            if (IsScramblsRelated_(classificationRule))
                            {
                                hasScrambls = true;
                                break;
                            }
                        }
                        if (hasScrambls)
                        {
                            break;
                        }
                        if (HasScramblsEncryptAction_(policy, securityRule))
                        {
                            hasScrambls = true;
                            break;
                        }
                    }
                    if (hasScrambls)
                    {
                        UnsetBuiltin(policy);
                        policyManagerServer.DeletePolicy(policy);
                    }
                }
            }
        }

        private void RemoveBuiltinScramblsClassifications_(PolicyManagerServer policyManagerServer)
        {
	        IList<ClassificationRule> classificationRules = DlpPolicyUtils.GetAllClassificationRules(policyManagerServer);
            foreach (ClassificationRule classificationRule in classificationRules)
            {
                if (classificationRule.BuiltIn && IsScramblsRelated_(classificationRule))
                {
                    DefItem defItem = classificationRule.ToDefItem();
                    if(defItem != null)
                    {
                        RemoveBuiltinDefItem_(policyManagerServer, defItem);
                    }
                }
            }
        }
        
        private void RemoveBuiltinScramblsFileType_(PolicyManagerServer policyManagerServer)
        {
            string cspFileFormatValue = FileFormats.UD_MALEWARE.ToString();
            IList<ContextPredicate> contextPredicates = DlpPolicyUtils.GetAllContextPredicates(policyManagerServer);
            foreach (ContextPredicate contextPredicate in contextPredicates)
            {
                if (contextPredicate.ContextParameter == "DataFormat")
                {
                    DefItem toRemove = null;
                    foreach (DefItem child in contextPredicate.Values)
                    {
                        if (child.Value == cspFileFormatValue)
                        {
                            toRemove = child;
                            break;
                        }
                    }
                    if (toRemove != null)
                    {
                        contextPredicate.Values.Remove(toRemove);
						
						// need to commit the changes
						policyManagerServer.CommitItemTree(contextPredicate.ToDefItem(), true, true);
                    }
                }
            }
            DefItem fileFormatDefItem = DlpPolicyUtils.GetItemByValue(ReservedDefinitions.FILE_FORMATS, cspFileFormatValue, policyManagerServer);
            if (fileFormatDefItem != null)
            {
                RemoveBuiltinDefItem_(policyManagerServer, fileFormatDefItem);
            }

        }

        private void RemoveScramblsEUMs_(PolicyManagerServer policyManagerServer)
        {
            DlpPolicy settingsPolicy = policyManagerServer.GetPolicyMetadata(ReservedPolicyIds.ReservedIds.SETTINGS_DEFAULT_ID);
            SettingsPolicyBody settingsBody = (SettingsPolicyBody) settingsPolicy.GetBody("$$$settings");
            PolicyDefinition endUserMessagesPolicyDefinition =
                DlpPolicyUtils.GetPolicyDefinition(settingsBody, "$7-^$EndUserMsgs");
            IList<DefItem> endUserMessagesRules =
                DlpPolicyUtils.GetAllItems(endUserMessagesPolicyDefinition.Id, policyManagerServer);

            foreach (DefItem rootRuleDefItem in endUserMessagesRules)
            {
                foreach (KeyValuePair<string, IDefItemNode> nodesChild in rootRuleDefItem.Children)
                {
                    DefItem childDefItem = DlpPolicyUtils.GetDefItem(nodesChild.Value, policyManagerServer);
                    if (childDefItem != null)
                    {
                        if (childDefItem.Name == "ID_ENCRYPT_EMAIL" || 
                            childDefItem.Name == "ID_ENCRYPT_CLOUDSTORAGE" ||
                            childDefItem.Name == "ID_Missing_Encryption_Application")
                        {
                            endUserMessagesPolicyDefinition.ModificationsDescriptor.RemoveItem(rootRuleDefItem);
                            endUserMessagesPolicyDefinition.ModificationsDescriptor.RemoveItem(childDefItem);
                        }
                    }
                }
            }
            if (!endUserMessagesPolicyDefinition.ModificationsDescriptor.IsEmpty) {
                policyManagerServer.CommitPolicy(settingsPolicy, true, true);
            }
            
            DefItem encryptionEmailDefItem = DlpPolicyUtils.GetItemByName(ReservedDefinitions.ENCRYPT_EMAIL, "ID_ENCRYPT_EMAIL", policyManagerServer);
            if (encryptionEmailDefItem != null)
            {
                RemoveBuiltinDefItem_(policyManagerServer, encryptionEmailDefItem);
            }
            DefItem encryptCloudStorageDefItem = DlpPolicyUtils.GetItemByName(ReservedDefinitions.ENCRYPT_EMAIL, "ID_ENCRYPT_CLOUDSTORAGE", policyManagerServer);
            if (encryptCloudStorageDefItem != null)
            {
                RemoveBuiltinDefItem_(policyManagerServer, encryptCloudStorageDefItem);
            }

            DefItem missingEncryptionAppDefItem = DlpPolicyUtils.GetItemByName(ReservedDefinitions.ENCRYPT_EMAIL, "ID_Missing_Encryption_Application",
                                                                               policyManagerServer);
            if (missingEncryptionAppDefItem != null)
            {
                RemoveBuiltinDefItem_(policyManagerServer, missingEncryptionAppDefItem);
            }
        }
        
        private void RemoveBuiltinDefItem_(PolicyManagerServer policyManagerServer, DefItem defItem)
        {
            PolicyDefinition itemPolicyDefinition = defItem.Definition;
            UnsetBuiltin(defItem);
            UnsetBuiltin(itemPolicyDefinition);
            defItem.RemoveFromDefinition();
            policyManagerServer.CommitDef(itemPolicyDefinition, true, true);
        }

        private void UnsetBuiltin(object obj)
        {
            FieldInfo builtinFieldInfo = obj.GetType().GetField("builtin_",
                                                                     BindingFlags.NonPublic | BindingFlags.Instance);
            if (builtinFieldInfo != null)
            {
                    builtinFieldInfo.SetValue(obj, false);
                }
        }

        private bool HasScramblsEncryptAction_(DlpPolicy policy, DataSecurityRule rule)
        {
            object source;
            
            Channels? channel = DlpPolicyUtils.GetSecurityRuleChannel(rule, out source);
            if (channel != null)
            {
                if (channel == Channels.ADVANCED_FILE_SHARE || channel == Channels.BIOMETRIC)
                {
                    if (rule.Action == SecurityActions.ENCRYPT)
                    {
                                    return true;
                                }
                        }
                    }
            return false;
                }

        private bool HasScramblsFileTypePredicate_(BasePredicate predicate)
        {
            if (predicate.Type == PredicateTypes.PT_CONTEXT)
            {
                ContextPredicate contextPredicate = predicate as ContextPredicate;
                if (contextPredicate.ParameterValuesDefinition.Name == ReservedDefinitions.FILE_FORMATS.ToString())
                {
                    foreach (DefItem defItem in contextPredicate.Values)
                    {
                        if (defItem.Value == FileFormats.UD_MALEWARE.ToString())
                        {
                            return true;
                        }
                    }
                }
            }
            else if (predicate.Type == PredicateTypes.PT_COMPLEX)
            {
                ComplexPredicate complexPredicate = predicate as ComplexPredicate;
                foreach (BasePredicate child in complexPredicate.Children)
                {
                    if (HasScramblsFileTypePredicate_(child))
                    {
                                    return true;
                                }
                            }
                        }
   	        return false;
		}

        private bool IsScramblsRelated_(ClassificationRule classification)
            {
            if (classification.Name == _nonScrambledFilesClassificationName)
			{
                return true;
					}

            return HasScramblsFileTypePredicate_(classification.Predicate);
                }
                
    void GetWebSiteNames_()
        {
            string sourceWebSiteName, destWSName, sourceVDConsoleName, destVdClientName;
            ServerConfigurationUtils.GetWebAppInfo(out sourceWebSiteName, out destWSName, out sourceVDConsoleName, out destVdClientName);
        
            // Old Websites
            IISProvider iisProvider = IISInfo.GetIISProviderForLocalhost();
            
            _oldWebNames = new IISNames();
            _oldWebNames.Site = sourceWebSiteName;
            _oldWebNames.ClientApp = destVdClientName;
            _oldWebNames.ConsoleApp = sourceVDConsoleName;
            _oldWebNames.ClientAppPool = iisProvider.GetAppPoolName(destWSName);
            _oldWebNames.ConsoleAppPool = iisProvider.GetAppPoolName(sourceWebSiteName);
        }
		
		void CopyDataSourceConfig_()
		{
			string currentDir = Path.GetDirectoryName(GetType().Assembly.Location);
			string sourcePath = Path.Combine(currentDir, ManagementServerConstants.DatasourceConfigurationFileName);
            string destPath = Path.Combine(Path.Combine(_installDir, @"Management Server\"), ManagementServerConstants.DatasourceConfigurationFileName);
            
			File.Copy(sourcePath, destPath, true);
		}

        void InitDomainCredentials_()
        {
	        SetDbInfo_();
            _domainCredentialsStep.InitCredentials(_dbInfo);
        }

        void CreateDBInfoCopy_()
        {
            string installationBinDir = Path.Combine(Path.Combine(_installDir, @"Management Server\"), @"bin\");
            string sourcePath = Path.Combine(installationBinDir, "dbinfo.xml");
            string destPath = Path.Combine(installationBinDir, "dbinfo.copy.xml");

            File.Copy(sourcePath, destPath, true);
        }

		//InstallBITS
		private void InstallBITS_()
		{
			string currentDir = Path.GetDirectoryName(GetType().Assembly.Location);
			string bitsIni = Path.Combine(currentDir, BITS_INI_NAME);
			InstallationUtils.InstallBITS(bitsIni, tracer_);
		}


        void ProgressThreadInternal_() {
            if (InvokeRequired) {
                Invoke(new MethodInvoker(ProgressThreadInternal_));
                return;
            }

            if (progressBar_.Value + progressBar_.Step <= progressBar_.Maximum) {
                progressBar_.Value += progressBar_.Step;
            } else {
                progressBar_.Value = progressBar_.Minimum;
            }
        }

        private void ProgressThreadFinish_() {
            if(InvokeRequired)
            {
                Invoke(new MethodInvoker(ProgressThreadFinish_));
            }
            else
            {
                while(progressBar_.Value + progressBar_.Step <= progressBar_.Maximum)
                {
                    Thread.Sleep(10);
                    progressBar_.Value += progressBar_.Step;
                }
                Resume_();
            }
        }

        void ProgressThread_(object o)
        {
            while(!_installationFinished)
            {
                Thread.Sleep(500);
                ProgressThreadInternal_();
            }
            ProgressThreadFinish_();

        }

        void GenerateIniFile_() {
            tracer_.Debug(">> GenerateIniFile");
            
            // create INI content
            CreateSections_();
            
            // write INI
            string filePath = WriteSectionsToIniFile_(_iniSections);
            // Copy To Installation
            if(_upgrade.UpgradeMode == InstallationMode.UPGRADE)
                File.Copy(filePath, _upgrade.InstallationDir + @"\install.ini", true);

            tracer_.Debug("<< GenerateIniFile");
        }
        
        /// <summary>
        /// Write all INI File sections to file
        /// </summary>
        /// <param name="sections">sections list</param>
        /// <returns>Path of created file</returns>
        protected string WriteSectionsToIniFile_(ArrayList sections) {
            // Create File and write sections
            string dir = Path.GetDirectoryName(typeof(InstallProgressStep).Assembly.Location);
            String filePath = Path.Combine(dir, @"install.ini");
            tracer_.Debug("Ini file path- " + filePath);

            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
            
            using (IniFileWriter writer = new IniFileWriter(filePath)) {
                foreach (IniSection section in sections) {
                    section.Write(writer);
                }
                }

            return filePath;
        }
        /// <summary>
        /// Create sections and write in ini format
        /// </summary>
        void CreateSections_() {
            CreateCommonSections_();
            // Create Upgrade Sections
            if (_upgrade.UpgradeMode == InstallationMode.UPGRADE) {
                CreateUpgradeSections_();
            } else {
                CreateInstallSections_();
            }
        }

        private void CreateCommonSections_()
        {
            _iniSections = new ArrayList(5);
            // Localization section
            IniSection section = GenerateLocalizationSection_();
            _iniSections.Add(section);

            // Backup section
            section = new IniSection { Name = "Backup" };
            section.Values.Add("filePath", _backupStep.BackupFilePath);

            int installMode = _installModeStep.Result;
            if (_scheduledSystemBackupStep != null && _scheduledSystemBackupStep.ScheduledBackupSet)
            {
                if (installMode == 0 || installMode == 1)
                {
                     section.Values.Add("scheduledBackupConfig", _scheduledSystemBackupStep.ScheduledBackupConfiguration);
                }
            }

            _iniSections.Add(section);

            // Extening files Section
            section = GenerateExtraFilesSection_();
            if (_upgrade.UpgradeMode == InstallationMode.UPGRADE)
            {
                section.Values.Add("clientExe", "");
                section.Values.Add("clientMsi", "");
                section.Values.Add("userHelp", "");
                section.Values.Add("userManual", "");
            }
            _iniSections.Add(section);
            
            // Help Section
            section = new IniSection { Name = "Help" };
            section.Values.Add("helpFile", LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_HelpFileName"));
            _iniSections.Add(section);

            // IIS Section
            section = new IniSection { Name = "IIS" };
            section.Values.Add("webSiteName", _webNames.Site);
            section.Values.Add("webSiteSslPort", _communicationPortStep.SSLPort.ToString());
            section.Values.Add("consoleWebSiteSslPort", _communicationPortStep.ConsoleSSLPort.ToString());
            section.Values.Add("vdConsoleName", _webNames.ConsoleApp);
            section.Values.Add("vdClientName", _webNames.ClientApp);
            section.Values.Add("applicationPoolName", IniDefaultValue.IISAppPoolName);
			section.Values.Add("applicationPoolNameWS", IniDefaultValue.IISAppPoolNameWS);
            if (WizardManager.IPAddress != null) {
                section.Values.Add("useIp", WizardManager.IPAddress);
            }
            _iniSections.Add(section);
        }

	    /// <summary>
        /// Create extening file section
        /// </summary>
        protected IniSection GenerateExtraFilesSection_()
        {
            IniSection section = new IniSection { Name = EXTRA_FILE_FOLDER };
            section.Values.Add("consoleUpdaterPath", GetExtraFilePath_(ExtraFilesPath.CONSOLE_UPDATER_PATH));
			section.Values.Add("consolePath", GetExtraFilePath_(ExtraFilesPath.CONSOLE_PATH));
			section.Values.Add("clientPath", GetExtraFilePath_(ExtraFilesPath.CLIENT_PATH));
			section.Values.Add("installationPath", GetExtraFilePath_(ExtraFilesPath.INSTALLATION_PATH));
			section.Values.Add("binPath", GetExtraFilePath_(ExtraFilesPath.BIN_PATH));
            //Do not copy pre-built policies. Server will create them internally
            section.Values.Add("builtinPolicyPath", string.Empty);
            section.Values.Add("builtinDlpPolicyPath", GetExtraFilePath_(ExtraFilesPath.BUILT_IN_DLP_POLICY_PATH));
			section.Values.Add("builtinQueryPath", GetExtraFilePath_(ExtraFilesPath.BUILT_IN_QUERY_PATH));
			section.Values.Add("toolsPath", GetExtraFilePath_(ExtraFilesPath.TOOLS_PATH));
            section.Values.Add("reportsPath", GetExtraFilePath_(ExtraFilesPath.REPORTS_PATH));
            section.Values.Add("definitionsPath", GetExtraFilePath_(ExtraFilesPath.DEFINITIION_PATH));

            return section;
        }

        /// <summary>
        /// Create localization section
        /// </summary>
        protected IniSection GenerateLocalizationSection_() {
            IniSection section = new IniSection { Name = "Localization" };
            section.Values.Add("defaultLocal", LocalizationUtils.CultureInfo.Name);
            section.Values.Add("dictionary", GetLocalizationDictionaryString_());
            section.Values.Add("branding", GetBrandingDictionaryString_());

            return section;
        }
        
        private void CreateUpgradeSections_()
        {
            // Mode Section
            IniSection section = new IniSection { Name = "Mode" };
            section.Values.Add("installMode", InstallationMode.UPGRADE.ToString());
            section.Values.Add("upgradeVersion", _upgrade.UpgradeVersion);
            _iniSections.Add(section);

            // DataBase section
            section = new IniSection { Name = "DataBase" };
            section.Values.Add("dbInfo", GetDBInfoStringFromFile_());
            _iniSections.Add(section);

            // Old IIS Section sites namesWhen version is 3.3
            section = new IniSection { Name = "IIS_UPGRADE" };
            section.Values.Add("oldWebSiteName", _oldWebNames.Site);
            section.Values.Add("oldVDConsoleName", _oldWebNames.ConsoleApp);
            section.Values.Add("oldVDClientName", _oldWebNames.ClientApp);
            section.Values.Add("oldApplicationPoolName", _oldWebNames.ConsoleAppPool);
            section.Values.Add("oldApplicationPoolNameWS", _oldWebNames.ClientAppPool);
            _iniSections.Add(section);
        }
        
        /// <summary>
        /// Get the DBInfo string from the copied dbinfo file
        /// </summary>
        /// <returns>xml string</returns>
        string GetDBInfoStringFromFile_()
        {
            string dbInfoFilePath = 
                Path.Combine(
                    Path.Combine(
                        Path.Combine(_installDir, @"Management Server\"),
                        @"bin\"),
                    "dbinfo.copy.xml");

            using(StreamReader fileStreamReader = new StreamReader(dbInfoFilePath))
            {
                return fileStreamReader.ReadToEnd();
            }

        }

        /// <summary>
        /// Get the Localization dictionary string in XML format
        /// </summary>
        /// <returns>xml string</returns>
        string GetLocalizationDictionaryString_() {
            string returnValue = "";
            try {
                using (ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration()) {
                    foreach (ResourceManager resourceManager in LocalizationUtils.OpenResources(tracer_)) {
                        LocalizationUtils.ResourceToConfiguration(config, resourceManager);
                    }
                    returnValue = XmlUtils.ToString(ConfigurationUtils.ToXml(config).DocumentElement, false);
                    returnValue = IniUtils.NormalizeXmlToIni(returnValue);
                }
            }
            catch (Exception ex) {
                tracer_.Error(ex, "Failed to generate resources dictionary");
            }
            return returnValue;
        }

        /// <summary>
        /// Get the Branding dictionary string in XML format
        /// </summary>
        /// <returns>xml string</returns>
        string GetBrandingDictionaryString_() {
            String returnValue = "";
            try {
                IDictionary dictionary = BrandingUtils.BrandedStringsDictionary;

                ReadWriteMemoryConfiguration config = ConfigurationUtils.CreateFromDictionary(dictionary);
                returnValue = XmlUtils.ToString(ConfigurationUtils.ToXml(config).DocumentElement, false);
                returnValue = IniUtils.NormalizeXmlToIni(returnValue);
            }
            catch (Exception ex) {
                tracer_.Error(ex, "Failed to generate branding dictionary");
            }
            return returnValue;
        }
        
        /// <summary>
        /// Get the DBInfo string in XML fomat
        /// </summary>
        /// <returns>xml string</returns>
        string GetDBInfoString_() 
        {
            try 
            {
		        if (_installModeStep.Result == (int)InstallationMode.RESTORE_COMPLETE && _databaseTypeStep.Result == (int)DatabaseType.INTERNAL_DB) 
		        {
			        if (_restoreStep == null){
				        tracer_.Warning("_restoreStep is null");
			        }
			        if (_restoreStep.DBInfo == null){
				        tracer_.Warning("_restoreStep.DBInfo is null");
			        }
			        if (_restoreStep.DBInfo.External) {
				        return _databaseTypeStep.GetIntrenalDBInfo();
			        } else {
				        return XmlUtils.ToString(_restoreStep.DBInfo.ToXml(true).DocumentElement, false);
			        }
		        } else if (_upgrade.UpgradeMode == InstallationMode.UPGRADE) {
                    return _upgrade.DBInfoString;
                }
                return _databaseTypeStep.DBInfoString;
            } catch (Exception ex) {
                tracer_.Error(ex, ex.ToString());
                throw;
            }
        }
        
        /// <summary>
        /// Create Install and Restore mode sections
        /// </summary>
        private void CreateInstallSections_()
        {
            // DB Section
            IniSection section = new IniSection { Name = "DataBase" };
            section.Values.Add("prefix", IniDefaultValue.DatabasePrefix);
            section.Values.Add("dbInfo", GetDBInfoString_());
            section.Values.Add("deleteExistDB", _databaseTypeStep.DeleteExistDB.ToString());
            _iniSections.Add(section);
            
            // Domain Section
            section = new IniSection { Name = "Domain" };
            section.Values.Add("user", _domainCredentialsStep.UserName);
            section.Values.Add("domain", _domainCredentialsStep.Domain);
            _iniSections.Add(section);

            // Keys file Section
            section = new IniSection { Name = "Import" };
            if (_installModeStep.Result == (int)InstallationMode.RESTORE_COMPLETE) {
                section.Values.Add("filePath", _restoreStep.KeysFilePath);
            } else {
                section.Values.Add("filePath", string.Empty);
                section.Values.Add("dbFilePath", string.Empty);
            }
            _iniSections.Add(section);

            // Mode Section
            section = new IniSection { Name = "Mode" };
            section.Values.Add("installMode", ((InstallationMode)_installModeStep.Result).ToString());
            section.Values.Add("upgradeVersion", "");
            _iniSections.Add(section);
        }

	    /// <summary>
	    /// return extra file section paths
	    /// </summary>
	    /// <param name="path">Dest installation section</param>
	    /// <returns>Semi-colon delimited list of the section files</returns>
	    string GetExtraFilePath_(ExtraFilesPath path) {
	        string currentDir = Path.GetDirectoryName(GetType().Assembly.Location);
	        string sourceDir = Path.Combine(Path.Combine(currentDir, EXTRA_FILE_FOLDER), path.ToString());
	        string[] files = Directory.GetFiles(sourceDir);
	        return TextUtils.ConcatStrings(";", files);
	    }

        void RunMsi_(bool isUpgrade)
        {
            tracer_.Debug(">> RunMsi");
            bool invalideErrorCode;
		    int exitCode;
			RunServerMsi_(isUpgrade, out invalideErrorCode, out exitCode);
            
			ParseErrorFile_();

            if (invalideErrorCode)
            {
                _errors.Add(
                    new ErrorInfo(
						ErrorType.ERROR_TYPE_ERROR,
						LocalizationUtils.GetString(resourceManager_, "UnknownError"),
						exitCode == (int)MsiExitCode.GeneralError ? String.Empty : exitCode.ToString()));
            }

            if (Status == InstallationStatus.MTW_OK && _errors.Count > 0)
            {
                Status = InstallationStatus.MTW_WARNING;
            }
            tracer_.Info("Status: " + Status);

            // Install console msi
			if (Status == InstallationStatus.MTW_OK  || Status == InstallationStatus.MTW_WARNING )
            {
				if (_upgrade.UpgradeMode != InstallationMode.UPGRADE)
				{
					exitCode = RunConsoleMsi_(exitCode);
				}
            }

            if (Status == InstallationStatus.MTW_FAIL && _upgrade.UpgradeMode != InstallationMode.UPGRADE)
            {
                // If failed, delete installation folder
                DeleteFolder_(_installDir + @"\Management Server\", "*.*");
            }
            tracer_.Debug("<< RunMsi");
            if (Status == InstallationStatus.MTW_FAIL || Status == InstallationStatus.MTW_NONE)
            {
                // Restore database only when doing upgrade
                if (isUpgrade)
                {
                    throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.E_INSTALLATION_FAILED,"Run Server MSI failed");
                }
            }
        }

        int RunConsoleMsi_(int exitCode) {
			string consoleMsi = GetConsoleMsiPath_();

            if (File.Exists(consoleMsi)) {
                tracer_.Info("Run Console msi- " + consoleMsi);
			    exitCode = ExecUtils.ExecuteFile(consoleMsi, true, true, false, GetConsoleMsiCommandLine_(isForEveryone_));
				tracer_.Info("Console installation exit code- " + exitCode.ToString());
            }
            return exitCode;
        }
        enum MsiExitCode { 
            Success = 0, 
            Canceled = 1602,
            GeneralError = 1603,
            SuccessWithRestart = 3010
        }
		/// <summary>
		/// Run the server msi file.
		/// </summary>
		/// <param name="isUpgrade"> boolean indicates if this is an upgrade</param>
		/// <param name="invalideErrorCode">True if a valid error code was returned</param>
		/// <param name="exitCode">The error code returned by the execution</param>
        void RunServerMsi_(bool isUpgrade, out bool invalideErrorCode, out int exitCode)
        {
			string tempFile = Path.Combine(
				Path.GetDirectoryName(GetType().Assembly.Location),
				SERVER_MSI_NAME);

			string msiFile = LocalizationUtils.GetLocalizedFileName(tempFile);
			if (!File.Exists(msiFile))
			{
				msiFile = tempFile;
			}
            tracer_.Info("Msi: " + msiFile);
            invalideErrorCode = false;

			exitCode = ExecUtils.ExecuteFile(msiFile, true, true, false, GetServerMsiCommandLine_(isForEveryone_, IsExternal_(isUpgrade)));
            tracer_.Info("return: " + exitCode);

            switch ((MsiExitCode) exitCode)
            {
                case MsiExitCode.Success:
                    Restart = _upgrade.UpgradeMode == InstallationMode.UPGRADE || _restoreStep.IsSYB;
                    Status = InstallationStatus.MTW_OK;
                    break;
                case MsiExitCode.Canceled: // Installation Cancled
                    Status = InstallationStatus.MTW_NONE;
                    break;
                case MsiExitCode.SuccessWithRestart:
                    Restart = true;
                    Status = InstallationStatus.MTW_OK;
                    break;
                default: // Other Errors
                    Status = InstallationStatus.MTW_FAIL;
                    invalideErrorCode = true;
                    // if we did an upgrade we need to rollback on error. in order for OSM not to delete our setup folder we need to restart the server
                    Restart = _upgrade.UpgradeMode == InstallationMode.UPGRADE;
                    break;
            }
        }

	    bool IsExternal_(bool isUpgrade)
        {
            if (isUpgrade == false)
            {
                return _databaseTypeStep.External;
            }

            return _dbInfo.External;
        }

		/// <summary>
		/// In case of upgrade reads install for all users registry in db Config table.
		/// </summary>
		bool CheckIsForEveryone_()
		{
			if(_upgrade.UpgradeMode != InstallationMode.UPGRADE)
			{
				return true;
			}

			tracer_.Info("Start _CheckIsForEveryone for upgrade");
			// Read current dbInfo.xml
			XmlDocument dbInfoDoc = new XmlDocument();
			string oldDBFilePath = 
				Path.Combine(
					Path.Combine(
						Path.Combine(_installDir, @"Management Server\"),
						@"bin\"),
					"dbinfo.xml");

            tracer_.Info("dbInfoFilePath = " + oldDBFilePath);
            dbInfoDoc.Load(oldDBFilePath);
			DBInfo oldDbInfo = new DBInfo(dbInfoDoc.DocumentElement);
            
			// Read install for all users from db Config table
			using (DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(tracer_, oldDbInfo), this.tracer_))
			{
			    using (IConfiguration oldDBConfig = (IConfiguration) ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null, Encoding.Unicode.GetBytes(oldDbInfo.Password)).Unwrap())
			    {
			        oldDBConfig.AcquireModificationLock();
			        try
			        {
			            return (bool) oldDBConfig["isInstalledForAllUsers"];
			        }
			        catch
			        {
			            tracer_.Info("Cannot find IsInstalledForAllUsers in serverConfig getting it from registry");
			            //for upgrade from 4.3 (or above) we look at 2 registry keys: one for old naming and one for new
			            return ProductUtils.IsApplicationForAllUsers(LocalizationUtils.GetString(resourceManager_, "OldProductDisplayName")) ||
			                   ProductUtils.IsApplicationForAllUsers(LocalizationUtils.GetString(resourceManager_, "ProductDisplayName"));
					}
			        finally
			        {
			            oldDBConfig.ReleaseModificationLock();
			        }
			    }
			}
		}
		
		string GetConsoleMsiPath_()
        {
            string tempFile = Path.Combine(
			    Path.Combine(Path.Combine(_installDir, @"Management Server\"), ManagementServerConstants.ConsoleInstallDirectoryName),
                LocalizationUtils.GetLocalizedFileName(ManagementServerConstants.ConsoleMsiName));
            return tempFile;
        }

		string GetConsoleMsiCommandLine_(bool forEveryone)
        {
		    string consoleMsiCommand = string.Format(DEBUG_CMD_FORMAT, Path.Combine(WizardManager.TRACE_DIR, "ConsoleMsiLog.txt"));
		    consoleMsiCommand += string.Format(CONSOLE_CMD_FORMAT, forEveryone ? "1" : "\"\"");
            tracer_.Debug("Console msi Command- " + consoleMsiCommand);
            return consoleMsiCommand;
        }

		#region Delete folder files
        
		/// <summary>
		/// Delete all files at path <paramref name="folder"/> deletes all files in folder
		/// than deletes all sub folders and their files recursivly than deletes the folder
		/// it self.
		/// </summary>
		/// <param name="folder">Directory to delete</param>
		/// <param name="pattern">File pattern</param>
		void DeleteFolder_(string folder, string pattern)
		{
            try {
                // no directory no need to go on.
                if (!Directory.Exists(folder) || folder.ToLower().EndsWith("logs".ToLower()))
                    return;

                // Get all folders that match the pattern, list will be empty if non found
                string[] directorys = new string[0];
                directorys = Directory.GetDirectories(folder, pattern);

                // for each of the sub folders run the DeleteFolder_ 
                foreach (string subDir in directorys) {
                    // log
                    tracer_.Info("Delete- " + subDir);

                    // try to delete the sub folder and it's files
                    try {
                        DeleteFolder_(subDir, pattern);
                    } catch (Exception ex) {
                        tracer_.Info("Failed to delete file- " + ex.Message);
                    }
                }

                // delete files in directory with specific pattern
                DeleteFolderFiles_(folder, pattern);

                Directory.Delete(folder, false);
            }
            catch (Exception ex) {
                tracer_.Info("Failed to delete file- " + ex.Message);
            }
		}

        void DeleteFolderFiles_(string folder, string pattern) {
            try {
                // Get all files
                string[] files = new string[0];
                files = Directory.GetFiles(folder, pattern);

                // Delete every file in directory
                foreach (string file in files) {
                    try {
                        File.Delete(file);
                    } catch (Exception ex) {
                        tracer_.Info("Failed to delete file- " + ex.Message);
                    }
                }
            }
            catch (Exception ex) {
                tracer_.Info("Failed to delete file- " + ex.Message);
            }
        }
		#endregion
        
        /// <summary>
        /// Parse server error file to get errors
        /// </summary>
        void ParseErrorFile_()
        {
            string fileName = _installDir + @"\Management Server\logs\ErrorLog.log";
            try
            {
                if (File.Exists(fileName) == false)
                {
                    return;
                }

                using (StreamReader file = new StreamReader(fileName))
                {
                    string line = file.ReadLine();
                    while (line != null)
                    {
                        ErrorInfo error = new ErrorInfo(line);
                        
						// if it's the auto pub error
						InstallErrors errorType;
						try
						{
							errorType = (InstallErrors)Enum.Parse(typeof(InstallErrors), error.Description, true);
						}
						catch
						{
							errorType = InstallErrors.E_DLP_POLICY_DEPLOY_SCEME_MISTMATCH;
						}

						// always show any error not related to the auto-pub in case of upgrade error
						// if on upgrade then show ONLY the auto-publish error if there is one
						if ((errorType != InstallErrors.E_AUTO_PUB_ADD_EVENT) || 
							(_upgrade.UpgradeMode != InstallationMode.UPGRADE))
						{
							error.Description = ErrorId2Description_(error.Description);
							
							// MT don't ignore errors, other messages, such as rule activation
							if (errorType == InstallErrors.E_GENERIC_AUDIT_ERROR)
							{
								_errors.Clear();
								_errors.Add(error);
								break;
							}
						
							_errors.Add(error);
						}
                        line = file.ReadLine();
					}

                    file.Close();
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed to read errors file: " + fileName);
			}
        }

        /// <summary>
        /// Convert an error id to the corresponding error description text
        /// </summary>
        /// <param name="errorId"> string containing the error id</param>
        /// <returns>string containing the error descriptions</returns>
        string ErrorId2Description_(string errorId) {
            return LocalizationUtils.GetString(resourceManager_, errorId);
        }

        static string EscapeMsiValue_(string value) {
            return value == null ? null : value.Replace("\"", "\"\"");
        }
        
		/// <summary>
		/// Get the command line for the msi.
		/// </summary>
        /// <remarks>
        /// Notice the order of parameters of the format.
        /// </remarks>
        string GetServerMsiCommandLine_(bool forEveryone, bool isExternal)
        {
            string destinationDir = Path.Combine(_installDir, @"Management Server\");

            string cmd = string.Format(DEBUG_CMD_FORMAT, Path.Combine(WizardManager.TRACE_DIR, "ServerMsiLog.txt"));
		    string keysPwd = _installModeStep.Result == (int)InstallationMode.RESTORE_COMPLETE ? _restoreStep.KeysFilePassword : "AAA";

            cmd += String.Format(SERVER_CMD_FORMAT, 
		    destinationDir, 
		    forEveryone ? "1" : "\"\"", 
		    EscapeMsiValue_(_domainCredentialsStep.Password),
		    EscapeMsiValue_(_backupStep.BackupFilePassword),
            EscapeMsiValue_(keysPwd),
		    EscapeMsiValue_(_scheduledSystemBackupStep.ScheduledBackupPassword),
		    EscapeMsiValue_(_domainCredentialsStep.UserName),
		    EscapeMsiValue_(_domainCredentialsStep.Domain),
		    Convert.ToInt32(isExternal));

		    tracer_.Info("Server msi Command- " + String.Format(DEBUG_CMD_FORMAT, Path.Combine(WizardManager.TRACE_DIR, "ServerMsiLog.txt")) + String.Format(SERVER_CMD_FORMAT, 
		        destinationDir, 
		        forEveryone ? "1" : "\"\"", 
		        "[Password]",
		        "[BackupFilePassword]",
                "[KeysFilePassword]",
		        "[ScheduledBackupPassword]",
		        _domainCredentialsStep.UserName,
		        _domainCredentialsStep.Domain,
		        Convert.ToInt32(isExternal)));

            return cmd;
        }

        /// <summary>
        /// Resume.
        /// </summary>
        private void Resume_()
        {
            tracer_.Info("Installation done");
            // Notify next pressing
            if(OnlyIniFile)
            {
                cancel_.Enabled = true;
            }
            else
            {
                next_.Enabled = true;
            }
            next_.PerformClick(false);
        }

        # endregion Private Functions

        #region Public methods

        /// <summary>
        /// Sets the objects state to Activated
        /// </summary>
		public override void Activate()
		{	
			next_.Enabled = false;
			back_.Enabled = false;
			cancel_.Enabled = false;

			_installationFinished = false;
		    if (_upgrade.UpgradeMode == InstallationMode.UPGRADE) {
            _installDir = _upgrade.InstallationDir;
                titleLabel_.Text = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_titleLabel_upgrade");
		    }
		    else {
                _installDir = _destinationStep.InstallationFolder;
		        titleLabel_.Text = LocalizationUtils.GetString(resourceManager_, "InstallProgressStep_titleLabel");
		    }

			// spawn a thread to do the work
			ThreadPool.QueueUserWorkItem(new WaitCallback(WorkerThread_));
			ThreadPool.QueueUserWorkItem(new WaitCallback(ProgressThread_));
		}
        #endregion  Public methods

        #region Public properties

        /// <summary>
        /// Gets/Sets the if generate ini file only
        /// </summary>
        public bool OnlyIniFile { private get; set; }

        /// <summary>
        /// Gets the errors
        /// </summary>
        public IList Errors
        {
            get {
                return _errors;
            }
        }
        /// <summary>
        /// Gets the status
        /// </summary>
        public InstallationStatus Status {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the Application exe path
        /// </summary>
        public string ApplicationExePath {
            get {
                return _installDir + @"\Management Console\" + EXE_NAME;
            }
        }

        /// <summary>
        /// Gets the Application exe directory
        /// </summary>
        public string ApplicationExeDirectory
        {
            get
            {
                return _installDir + EXE_RELATIVE_DIR;
            }
        }

		/// <summary>
		/// Gets a value indicating if we should reset after install
		/// </summary>
		public bool Restart
		{
			get;
			private set;
		}

        class IISNames {
            public string Site;
            public string ConsoleApp;
            public string ClientApp;
            public string ConsoleAppPool;
            public string ClientAppPool;

		    public IISNames() {
                this.Site = IniDefaultValue.IISWebsiteName;
		        ConsoleApp = IniDefaultValue.IISVDConsoleName;
		        ClientApp = IniDefaultValue.IISVDClientName;
                
                ConsoleAppPool = IniDefaultValue.IISAppPoolName;
                ClientAppPool = IniDefaultValue.IISAppPoolNameWS;  
		    }

		    public string ConsoleSite {
		        get { return this.Site; }
		    }

		    public string ClientSite {
		        get { return this.Site + " WS"; }
		    }
        }
        #endregion Public properties
        
        private static class Strings
        {
            public const string UnknownError = "UnknownError";
            public const string RollbackError = "RollbackError";
            public const string InstallProgressStep = "InstallProgressStep";
            public const string InstallProgressStep_titleLabel = "InstallProgressStep_titleLabel";
            public const string InstallProgressStep_titleLabel_upgrade = "InstallProgressStep_titleLabel_upgrade";
            public const string InstallProgressStep_progressLabel = "InstallProgressStep_progressLabel";
			public const string InstallProgressStep_HelpFileName = "InstallProgressStep_HelpFileName";
            public const string InstallProgressStep_Caption = "InstallProgressStep_Caption";
            public const string InstallProgressStep_ServersAreRunningPrefix = "InstallProgressStep_ServersAreRunningPrefix";
            public const string InstallProgressStep_ServersAreRunningSuffix = "InstallProgressStep_ServersAreRunningSuffix";
            public const string OldProductDisplayName = "OldProductDisplayName";
			public const string ProductDisplayName = "ProductDisplayName";
		}
    }
}
