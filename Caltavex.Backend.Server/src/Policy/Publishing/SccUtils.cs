using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Crypto;
using Caltavex.Common;

namespace Caltavex.Backend.Server.Policy.Publishing
{
	///<summary>
	/// SccSink is an IPublishSink that can be used to export policy file as SCC client configuration file located on local file system.
	/// This SCC file can be used later to install CaltavexDPS client manually .
	///</summary>
	public class SccSink : IPublishSink
    {
		///<summary>
		/// SccSink predefined configuration item names.
		///</summary>
		public static class ConfigItems
        {
			/// <summary>SCC full path file name.</summary>
			public const string SccFileName = "sccFileName";

            /// <summary>Install or Upgrade method value.</summary>
            public const string InstallMethodValue = "installMethodVal";

            /// <summary>Install or Upgrade Dll value.</summary>
            public const string DllValue = "dllValue";

            /// <summary>Used to store the result of the publish operation.</summary>
            public const string Output = "output";
		}

        /// <summary>
        /// Section and value names below form the layout of the SCC file;
        /// ParseCaltavexClientConfigFile reads the same names back, so renaming one here breaks
        /// reading files written by this sink.
        /// </summary>
        private const string InitialPolicySectionName_ = "InitialPolicy";
        private const string SuspendPolicySectionName_ = "SuspendPolicy";
        private const string UpgradePolicySectionName_ = "UpgradePolicy";
        private const string PolicyKeysSectionName_ = "PolicyKeys";
        /// <summary>
        /// Protected so that a subclass overriding WriteInstallParamsSection_ can keep the same
        /// section and value names.
        /// </summary>
        protected const string InstallParamsSectionName_ = "InstallParams";
        private const string PolicySizeValueName_ = "PolicySize";
        private const string PolicyValueName_ = "Policy";
        private const string SignatureValueName_ = "Signature";
        private const string PolicyPublicKeyValueName_ = "PolicyPublicKey";
        private const string PolicySymKeyValueName_ = "PolicySymKey";
        protected const string InstallMethodKeyValueName_ = "InstallMethod";
        protected const string DllKeyValueName_ = "Dll";

        ///<summary>
        /// SccSink Constructor.
        ///</summary>
        public SccSink(string policyPublicKey, byte[] policySymKey)
        {
            // Both keys are written verbatim into the PolicyKeys section, so a null would produce
            // a file without keys rather than fail later.
            if (null == policyPublicKey)
                throw new ArgumentNullException("policyPublicKey");

            if (null == policySymKey)
                throw new ArgumentNullException("policySymKey");
 
            policyPublicKey_ = policyPublicKey;
            policySymKey_ = policySymKey;
        }

        /// <summary>
        /// Clean unmanaged and optionally managed resources.
        /// </summary>
        public void Dispose()
        { }

        /// <summary>
        /// Sink unique name.
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// IsMandatory is not relevant for SccSink.
        /// </summary>
        public bool IsMandatory { get { return false; } }

        /// <summary>
        /// SCC publish process will export initial, upgrade, polcieKeys and InstallParams policy to the SCC file.
        /// These exported policy could be used for custom installation step.
        /// </summary>
        /// <param name="config">All the sink configuration.</param>
		/// <param name="master">The master policy to be published.</param>
        /// <param name="policies">The encoded policies to be published</param>
        /// <param name="persist">Unused.</param>
        /// <param name="targetCulture">Unused.</param>
        public void Publish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetCulture, IConfiguration persist)
        {
            // Stays null when writing to a file; a non-null builder later signals that the INI
            // text must be stored in the configuration.
            StringBuilder modifiedconfig = null;

            Caltavex.Utils.WinOS.IniWriter iniWriter;
			// With an SCC file name configured, the INI goes to disk; otherwise it is built in
			// memory and returned through the Output item.
			if (config.HasItem(ConfigItems.SccFileName))
			{
                iniWriter = new Caltavex.Utils.WinOS.IniFileWriter((string)config[ConfigItems.SccFileName]);
            }
            else
            {
                modifiedconfig = new StringBuilder();
                iniWriter = new Caltavex.Utils.WinOS.StringIniWriter(modifiedconfig);
            }

            // Disposing the writer flushes and closes it before the in-memory text is read below.
            using (iniWriter)
			{
                //Publish Initial policy
                if (policies.ContainsKey(PolicyTypes.Initial))
                {
                    // Initial, Suspend and Upgrade policies are each written when present in the
                    // dictionary; an absent one gives the reader null for its section.
                    WritePolicySection_(iniWriter, InitialPolicySectionName_, policies[PolicyTypes.Initial]);
                }

                //Publish Suspend policy
                if (policies.ContainsKey(PolicyTypes.Suspend))
                {
                    WritePolicySection_(iniWriter, SuspendPolicySectionName_, policies[PolicyTypes.Suspend]);
                }

                //Publish Upgrade policy
                if (policies.ContainsKey(PolicyTypes.Upgrade))
                {
                    WritePolicySection_(iniWriter, UpgradePolicySectionName_, policies[PolicyTypes.Upgrade]);
                }

                // Keys and install parameters are always written, even when the dictionary holds
                // no Initial or Upgrade policy.
                WritePolicyKeysSection_(iniWriter, config);
            WriteInstallParamsSection_(iniWriter, config);
            }

            if (modifiedconfig != null)
            {
                // Writing to the configuration requires its modification lock; an exception
                // between acquire and release would leave the lock held.
                config.AcquireModificationLock();
                // The literal matches ConfigItems.Output, which GenerateSccUpgradeSection reads
                // back.
                config["output"] = modifiedconfig.ToString();
                config.ReleaseModificationLock();
            }
        }

		/// <summary>
		///unpublish does nothing
		/// </summary>
		public void Unpublish(IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist)
        {
        }

        #region Non Public Methods

        private void WritePolicySection_(IniWriter iniWriter, string sectionName, PublishedPolicy publishedPolicy)
        {
            iniWriter.WriteSection(sectionName);
			// The payload is stored as Base64 text, and PolicySize is the length of that text, not
			// of the raw bytes; the reader relies on this to know when all chunks are joined. For
			// example a 300 byte payload gives 400 characters.
			string base64Payload = Convert.ToBase64String(publishedPolicy.Payload);
            iniWriter.WriteValue(PolicySizeValueName_, base64Payload.Length);
            // The Base64 text is split across numbered entries no longer than POLICY_CHUNK_SIZE;
            // the reader rebuilds it from Policy1, Policy2 and so on.
            iniWriter.WriteMultiEntriesValue(PolicyValueName_, base64Payload, ClientConstants.POLICY_CHUNK_SIZE);
            iniWriter.WriteValue(SignatureValueName_, publishedPolicy.Signature);
        }

        private void WritePolicyKeysSection_(IniWriter iniWriter, IConfiguration config)
        {
            iniWriter.WriteSection(PolicyKeysSectionName_);
            iniWriter.WriteValue(PolicyPublicKeyValueName_, policyPublicKey_);
            iniWriter.WriteValue(PolicySymKeyValueName_, policySymKey_);
        }

         /// <summary>
        /// InstallParamsSectionName_ write. Could be overide to give different implementation.
        /// </summary>
        /// <param name="iniWriter"></param>
        /// <param name="config"></param>
        protected virtual void WriteInstallParamsSection_(IniWriter iniWriter, IConfiguration config)
        {
            iniWriter.WriteSection(InstallParamsSectionName_);
            // Both items must be present in config and boxed as int, or the cast throws; callers
            // in SccUtils always set them.
            iniWriter.WriteValue(InstallMethodKeyValueName_, (int)config[ConfigItems.InstallMethodValue]);
            iniWriter.WriteValue(DllKeyValueName_, (int)config[ConfigItems.DllValue]);
		}

		#endregion Non Public Methods

        #region Members
        private string policyPublicKey_; 
        private byte[] policySymKey_;

        #endregion Members
    }

    /// <summary>
    /// SccUtils is a static class with utility functions to work with SCC file,
    /// which is a custom configuration file.
    /// </summary>
    public class SccUtils
    {
        #region Policy Methods

        /// <summary>
        /// SCC_DEFAULT_POLICY_SECTION_ is not read by any method here.
        /// </summary>
        private const string SCC_DEFAULT_POLICY_SECTION_ = "DefaultPolicy";
        private const string SCC_POLICY_KEYS_SECTION_ = "PolicyKeys";
        private const string SCC_PUBLICKEY_KEY_ = "PolicyPublicKey";
        private const string SCC_SYMKEY_KEY_ = "PolicySymKey";

        /// <summary>
        /// Install parameter values that both generator methods put into every SCC they build.
        /// </summary>
        private const int INSTALL_METHOD = 2;
        private const int DLL_VALUE = 3;

        public const string PolicySizeKey = "PolicySize";
        public const string PolicyKey = "Policy";
        public const string SignatureKey = "Signature";

       
        /// <summary>
        /// Prevent the compiler from generating default constructor.
        /// </summary>
        private SccUtils() {}

       /// <summary>
        /// Receive upgrade policy data as parameter.
        /// Encode and encrypt the received policy data to string.
        /// Create a memory SCC INI file with the given upgrade policy.
        /// </summary>
        /// <param name="upgradePolicy">The encrypted policy data.</param>
        /// <param name="prvkey">The private key for signature.</param>
        /// <param name="symkey">The symmetric key for encryption.</param>
        public static string GenerateSccUpgradeSection(
                                                CultureInfo cultureInfo,
                                                string upgradePolicy,
                                                string prvkey,
                                                byte[] symkey)
        {
            Dictionary<PolicyTypes, PublishedPolicy> policies =
                new Dictionary<PolicyTypes, PublishedPolicy>();

            // Only an Upgrade policy is published, so the output holds UpgradePolicy, PolicyKeys
            // and InstallParams sections only.
            policies[PolicyTypes.Upgrade] = new PublishedPolicy(upgradePolicy);

            // No SccFileName item is set, which makes SccSink write to memory and place the text
            // in the Output item.
            IConfiguration config = new ReadWriteMemoryConfiguration();
            config.AcquireModificationLock();
            config[SccSink.ConfigItems.InstallMethodValue] = INSTALL_METHOD;
            config[SccSink.ConfigItems.DllValue] = DLL_VALUE;
            config.ReleaseModificationLock();

            // Sinks run in a fixed order on the same dictionary: encode, then encrypt and sign,
            // then write the SCC text; each step works on what the previous one left in the
            // policies.
            IPublishSink encoding = new EncodingSink();
            encoding.Publish(config, null, policies, cultureInfo, null);

            IPolicyCryptoService cryptoService =
                                new LegacyPolicyCryptoService();
            // The crypto service takes the symmetric key as Base64 text, while SccSink gets the
            // raw bytes and writes them itself.
            cryptoService.SetEncryptionKey(Convert.ToBase64String(symkey));
            cryptoService.SetSignatureKey(prvkey);

            // Here the first constructor argument is null, while GenerateLegacySccFile passes the
            // crypto service for both.
            IPublishSink encryption = new EncryptionSink(null,cryptoService);
            encryption.Publish(config, null, policies, cultureInfo, null);

            // The public key is derived from the private key, so the file carries the key that
            // verifies signatures made with prvkey.
            IPublishSink scc = new SccSink(BasicCryptoUtils.GetPublicRsaKey(prvkey), symkey);
            scc.Publish(config, null, policies, cultureInfo, null);

            // Returns null if SccSink did not store a string under Output.
            return config[SccSink.ConfigItems.Output] as string;
        }

        /// <summary>
        /// Generate SCC file.
        /// </summary>
        /// <param name="initialPolicy">The initial policy data to be put in the SCC file.</param>
        /// <param name="prvkey">The private key for signing the initial policy.</param>
        /// <param name="symkey">The symmetric key for encrypting the initial policy.</param>
        /// <param name="sccFileName">The SCC file name.</param>
        public static void GenerateLegacySccFile(
												CultureInfo cultureInfo, 
                                                string initialPolicy,
                                                string suspendPolicy,
                                                string upgradePolicy,
                                                string prvkey,
                                                byte[] symkey,
                                                string sccFileName)
        {
            Dictionary<PolicyTypes, PublishedPolicy> policies =
                new Dictionary<PolicyTypes, PublishedPolicy>();

            // Save policies in map
            if (null != initialPolicy)
                policies[PolicyTypes.Initial] = new PublishedPolicy(initialPolicy);

            if (null != suspendPolicy)
                policies[PolicyTypes.Suspend] = new PublishedPolicy(suspendPolicy);

            if (null != upgradePolicy)
                policies[PolicyTypes.Upgrade] = new PublishedPolicy(upgradePolicy);

            IConfiguration config = new ReadWriteMemoryConfiguration();
            config.AcquireModificationLock();
            // Setting the file name makes SccSink write straight to disk; nothing is returned to
            // the caller.
            config[SccSink.ConfigItems.SccFileName] = sccFileName;
            config[SccSink.ConfigItems.InstallMethodValue] = INSTALL_METHOD;
            config[SccSink.ConfigItems.DllValue] = DLL_VALUE;
            config.ReleaseModificationLock();

            IPolicyCryptoService cryptoService =
                                new LegacyPolicyCryptoService();
            cryptoService.SetEncryptionKey(Convert.ToBase64String(symkey));
            cryptoService.SetSignatureKey(prvkey);

            IPublishSink encoding = new EncodingSink();
            encoding.Publish(config, null, policies, cultureInfo, null);

            IPublishSink encryption = new EncryptionSink(cryptoService, cryptoService);
            encryption.Publish(config, null, policies, cultureInfo, null);

            // The encryption sink is disposed before SCC writing, so anything SccSink needs is
            // already in the policies dictionary.
            encryption.Dispose();

            IPublishSink scc = new SccSink(BasicCryptoUtils.GetPublicRsaKey(prvkey), symkey);
            scc.Publish(config, null, policies, cultureInfo, null);
        }
        #endregion Policy Methods

		/// <summary>
		/// Parse an "SCC"  configuration file.
		/// </summary>
        public static void ParseCaltavexClientConfigFile(
            										string sccFileName,
                                                    out byte[] initialPolicyPayload,
                                                    out byte[] initialPolicySignature,
                                                    out byte[] suspendPolicyPaylod,
                                                    out byte[] suspendPolicySignature,
                                                    out byte[] upgradePolicyPayload,
                                                    out byte[] upgradePolicySignature,
                                                    out string publicKey,
                                                    out byte[] symKey,
                                                    out Dictionary<string,string> installParams)
        { 
			// Checked up front so a missing file is reported as FileNotFound rather than as a
			// generic load error.
			FileInfo sccFile = new FileInfo(sccFileName);
			if (!sccFile.Exists)
			{
				throw new SOperationAbortedException(Errors.FileNotFound, sccFile.FullName);
			}

            // Any failure while reading, such as a missing key, bad Base64 or a bad size, is
            // wrapped as a ConfigLoad error naming the file.
            try
            {
                // Read public and symetric key.
                Dictionary<string, string> section = IniFileUtils.GetSection(sccFile.FullName, SCC_POLICY_KEYS_SECTION_);
                // Indexing throws when the PolicyKeys section or either value is missing, so a
                // file without keys fails as a whole.
                publicKey = section[SCC_PUBLICKEY_KEY_];
                symKey = Convert.FromBase64String(section[SCC_SYMKEY_KEY_]);
                section = null;

                //Read encrypted policies from server
                ParseSccPolicy_(sccFile.FullName, "InitialPolicy", out initialPolicyPayload, out initialPolicySignature);
                ParseSccPolicy_(sccFile.FullName, "SuspendPolicy", out suspendPolicyPaylod, out suspendPolicySignature);
                ParseSccPolicy_(sccFile.FullName, "UpgradePolicy", out upgradePolicyPayload, out upgradePolicySignature);

                //Read SCC properties
                ParseInstallParams_(sccFile.FullName, "InstallParams", out installParams);
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.ConfigLoad, sccFileName);
            }
        }

        /// <summary>
        /// Read installation parameters from SCC filehsince client installs use those parameters.
        /// </summary>
        /// <param name="fileName">The SCC name.</param>
        /// <param name="sectionName">The section in the SCC.</param>
        /// <param name="installParams">installation parameters.</param>
        private static void ParseInstallParams_(
    							string fileName, 
    							string sectionName, 
    							out Dictionary<string,string> installParams)
        {
            // The raw section is passed on as strings with no conversion; values such as
            // InstallMethod stay text.
            installParams = IniFileUtils.GetSection(fileName, sectionName);             
        }


        /// <summary>
        /// parse a policy Section.
        /// </summary>
        /// <param name="fileName">The SCC name.</param>
        /// <param name="sectionName">The section in the SCC.</param>
        /// <param name="payload">The policy payload.</param>
        /// <param name="signature">the policy signature.</param>
        private static void ParseSccPolicy_(string fileName, string sectionName, out byte[] payload, out byte[] signature)
        {
            // Read Values
            Dictionary<string, string> section = IniFileUtils.GetSection(fileName, sectionName);
            // A null section means the policy is absent and not an error; both outputs must still
            // be assigned before returning.
            if (null == section)
			{
				payload = null;
				signature = null;
				return;
			}

            // PolicySize is the length of the Base64 text, as written by SccSink, and also sets
            // the builder's capacity and maximum.
            int policiysize = int.Parse(section[PolicySizeKey]);
            // Max capacity equals the size, so chunks totalling more than PolicySize make Append
            // throw instead of producing a longer string.
            StringBuilder policyStr = new StringBuilder(policiysize, policiysize);

            // Chunk entries are numbered from 1, so the first one read is Policy1.
            int chunk = 1;
            // Reads chunks until the declared length is reached; a missing chunk entry makes the
            // indexer throw.
            while (policyStr.Length < policiysize)
            {
                policyStr.Append(section[PolicyKey + (chunk)]);
                ++chunk;
            }
            payload = Convert.FromBase64String(policyStr.ToString());

            signature = Convert.FromBase64String(section[SignatureKey]);
        }
    }
}
