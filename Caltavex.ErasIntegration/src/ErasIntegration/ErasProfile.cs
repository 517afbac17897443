using System;

namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// A plain container; each part below is optional and may be null.
    /// </summary>
    public class ErasProfile
    {
        /// <summary>
        /// this constructor is to be called when trying to build an ERAS profile.
        /// </summary>
        /// <remarks>
        /// an ErasProfile without a TPM data and network token can be used to
        /// deactivate an existing ERAS profile.
        /// </remarks>
        public ErasProfile(string fullHostName)
        {
            // FullHostName can only be set here; it matches the FULL_HOST_NAME key column.
            FullHostName = fullHostName;
        }
                
        /// <summary>
        /// gets the full host name of the profile
        /// </summary>
        public string FullHostName { get; private set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets the network token this ERAS profile will present to the network BIOS (if needed)
        /// </summary>
        /// <remarks>
        /// this property is optional and can be set for catalog queries for profiles related to a certain network device/TPM.
        /// can also be constructed from 'includenetworktoken=true' samData service query.
        /// </remarks>
        public string NetBootGuid { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets the Eras profile's activation status            
        /// </summary>
        /// <remarks>
        /// a profile will be marked as active when it is being activated and
        /// no TPM data is present.
        /// To distinguish an inactive profile from an activating one just check if TPM data is null
        /// </remarks>
        public bool Active { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets the date when the last log was added to the profile by users authenticated as that profile
        /// </summary>
        /// <remarks>
        /// this property is mostly used to indicate which of the existing active profiles is most likely to be
        /// the actual owner of the device
        /// </remarks>                
        public DateTime? LastAccessTime { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets all the TPM data of the Eras profile
        /// </summary>
        /// <remarks>
        /// this property may contain: tpm settings, tpm enabled and activated flags and users list
        /// </remarks>                
        public ErasTPMData TPMData { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets all the TrustedDrives data of the Eras profile
        /// </summary>
        /// <remarks>
        /// this property may contain Drives list and Users list
        /// </remarks>                
        public ErasTrustedDriveData TrustedDrivesData { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets all the BitLocker data of the Eras profile
        /// </summary>
        /// <remarks>
        /// this property may contain drives list
        /// </remarks>                
        public ErasBitLockerData BitLockerData { get; set; }

        /// <summary>
        /// ERAS-OPTIONAL:
        /// gets or sets BIOS data of the Eras profile
        /// </summary>
        /// <remarks>
        /// this property may contain bios name, version, manufacturer, smbios version and management status
        /// </remarks>                
        public ErasBIOSData BIOSData { get; set; }
    }
}
