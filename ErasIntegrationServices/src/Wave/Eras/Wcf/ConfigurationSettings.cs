/*
 * Reads typed configuration values from a string dictionary that an IErasService supplies. The
 * constructor asks the service for the dictionary once and keeps it. Each property then looks up
 * its own key and converts the stored string each time it is read; parsed results are not cached.
 * Any failed lookup or conversion surfaces as an exception from the property getter rather than
 * from the constructor.
 */
using System;
using System.Collections.Generic;

using Wave.Eras.Data;
using Admin.App.ErasIntegration.Service.ProxyLayer.ErasService;


namespace Wave.Eras.Wcf
{
    /// <summary>
    /// A convenience wrapper for accessing the ConfigurationProperty dictionary. Provides typesafe accesss
    /// to the underlying data.
    /// </summary>
    public class ConfigurationSettings
    {
        #region Member Data

        /// <summary>
        /// Key-to-property map from the service, set once in the constructor; every getter indexes
        /// into it, so a key absent from it throws KeyNotFoundException when read.
        /// </summary>
        private IDictionary<string, ConfigurationProperty> propertyCollection_;

        #endregion Member Data

        #region Public Methods

        /// <summary>
        /// Object constructor.
        /// </summary>
        /// <param name="service">
        /// An IErasService instance.
        /// </param>
        public ConfigurationSettings(IErasService service)
        {
            // The only service call; an exception here, or a null service, fails construction.
            this.propertyCollection_ = service.GetConfigurationPropertyDictionary();
        }

        #endregion Public Methods

        #region Public Properties

        public bool ManageTpm
        {
            get
            {
                // bool.Parse ignores case and surrounding white space, so "True" and " false "
                // parse; "1", "yes" or an empty string throw FormatException, and a null Value
                // throws ArgumentNullException.
                return bool.Parse(this.propertyCollection_["ManageTpm"].Value);
            }
        }

        public bool ManageTdm
        {
            get
            {
                // Follows the same lookup-then-parse rule as ManageTpm; each Manage flag fails on
                // its own, so one bad entry does not affect the others.
                return bool.Parse(this.propertyCollection_["ManageTdm"].Value);
            }
        }

        public bool ManageControlVault
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ManageControlVault"].Value);
            }
        }

        public bool ManageBios
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ManageBios"].Value);
            }
        }

        public bool ManageBitLocker
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ManageBitLocker"].Value);
            }
        }

        public bool ManageProtectDrive
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ManageProtectDrive"].Value);
            }
        }

        public bool ManageRemotePowerOnOff
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ManageRemotePowerOnOff"].Value);
            }
        }

        public bool EnableFumc
        {
            get
            {
                return bool.Parse(this.propertyCollection_["EnableFumc"].Value);
            }
        }

        public bool TDMPwdFilter
        {
            get
            {
                return bool.Parse(this.propertyCollection_["TDMPwdFilter"].Value);
            }
        }

        public bool InitFirstDrive
        {
            get
            {
                return bool.Parse(this.propertyCollection_["InitFirstDrive"].Value);
            }
        }

        public bool StandbySleepMode
        {
            get
            {
                return bool.Parse(this.propertyCollection_["StandbySleepMode"].Value);
            }
        }

        public bool CheckPasswordComplexity
        {
            get
            {
                return bool.Parse(this.propertyCollection_["CheckPasswordComplexity"].Value);
            }
        }

        public bool PostponeOperation
        {
            get
            {
                return bool.Parse(this.propertyCollection_["PostponeOperation"].Value);
            }
        }

        public int OperationTimeout
        {
            get
            {
                // int.Parse uses the current culture; "30" gives 30, "" or "30s" throws
                // FormatException, and "3000000000" throws OverflowException.
                return int.Parse(this.propertyCollection_["OperationTimeout"].Value);
            }
        }

        public int MaxSearchResults
        {
            get
            {
                // Follows the same parsing rules as OperationTimeout; no range check is applied,
                // so zero or negative values pass through.
                return int.Parse(this.propertyCollection_["MaxSearchResults"].Value);
            }
        }

        public bool ShowFailedPendingOperations
        {
            get
            {
                return bool.Parse(this.propertyCollection_["ShowFailedPendingOperations"].Value);
            }
        }

        public string ForeignClientContainerName
        {
            get
            {
                // Returned unparsed, so a null or empty stored value comes back as is; only a
                // missing key throws.
                return this.propertyCollection_["ForeignClientContainerName"].Value;
            }
        }

        public bool DefaultAllowTemporaryPassword
        {
            get
            {
                return bool.Parse(this.propertyCollection_["DefaultAllowTemporaryPassword"].Value);
            }
        }

        public bool DefaultSEDAuthenticationFactorToSmartCard
        {
            get
            {
                // Like the other flags, the key here matches the property name exactly, with no
                // prefix or mapping.
                return bool.Parse(this.propertyCollection_["DefaultSEDAuthenticationFactorToSmartCard"].Value);
            }
        }

        public bool DefaultEnableFullMBRMeasurement
        {
            get
            {
                // The key differs from the property name: this reads "MBRMeasurement". Renaming
                // the property leaves the key unchanged, and the service's dictionary must use
                // this key.
                return bool.Parse(this.propertyCollection_["MBRMeasurement"].Value);
            }
        }

        #endregion Public Properties
    }
}
