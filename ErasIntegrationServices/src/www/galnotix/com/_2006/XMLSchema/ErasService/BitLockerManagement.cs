using System;
using System.Runtime.Serialization;

using Wave.Eras.Data;


namespace www.galnotix.com._2006.XMLSchema.ErasService
{
    /// <summary>
    /// Normalized BitLocker drive initialization options read from the group policy
    /// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="BitLockerEncryptionGroupPolicy", Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
	public class BitLockerEncryptionGroupPolicy : System.Runtime.Serialization.IExtensibleDataObject {
		
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
		
		private bool AllowEnhancedPINforOSField;
		
		private Wave.Eras.Data.BitLockerInitOptionFlags AllowedField;
		
		private Wave.Eras.Data.BitLockerInitOptionFlags AlwaysAllowedField;
		
		private int CheckPasswordComplexityForDataField;
		
		private string DefaultRecoveryFolderPathField;
		
		private Wave.Eras.Data.BitLockerDriveDistinction DriveTypeField;
		
		private bool FIPSEnabledField;
		
		private int PasswordLengthForDataField;
		
		private System.Nullable<Wave.Eras.Data.BitLockerInitOptionFlags> RequiredField;
		
		private bool RequiredFieldsConflictedField;
		
		public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
			get {
				return this.extensionDataField;
			}
			set {
				this.extensionDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool AllowEnhancedPINforOS {
			get {
				return this.AllowEnhancedPINforOSField;
			}
			set {
				this.AllowEnhancedPINforOSField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Wave.Eras.Data.BitLockerInitOptionFlags Allowed {
			get {
				return this.AllowedField;
			}
			set {
				this.AllowedField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Wave.Eras.Data.BitLockerInitOptionFlags AlwaysAllowed {
			get {
				return this.AlwaysAllowedField;
			}
			set {
				this.AlwaysAllowedField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public int CheckPasswordComplexityForData {
			get {
				return this.CheckPasswordComplexityForDataField;
			}
			set {
				this.CheckPasswordComplexityForDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DefaultRecoveryFolderPath {
			get {
				return this.DefaultRecoveryFolderPathField;
			}
			set {
				this.DefaultRecoveryFolderPathField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Wave.Eras.Data.BitLockerDriveDistinction DriveType {
			get {
				return this.DriveTypeField;
			}
			set {
				this.DriveTypeField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool FIPSEnabled {
			get {
				return this.FIPSEnabledField;
			}
			set {
				this.FIPSEnabledField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public int PasswordLengthForData {
			get {
				return this.PasswordLengthForDataField;
			}
			set {
				this.PasswordLengthForDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Nullable<Wave.Eras.Data.BitLockerInitOptionFlags> Required {
			get {
				return this.RequiredField;
			}
			set {
				this.RequiredField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool RequiredFieldsConflicted {
			get {
				return this.RequiredFieldsConflictedField;
			}
			set {
				this.RequiredFieldsConflictedField = value;
			}
		}
		
		public BitLockerEncryptionGroupPolicy() {
		}
	}
	
    /// <summary>
    /// Name and content of a BitLocker key file
    /// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Runtime.Serialization.DataContractAttribute(Name="BitLockerKeyFileInformation", Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	public class BitLockerKeyFileInformation : System.Runtime.Serialization.IExtensibleDataObject {
		
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
		
		private byte[] ContentField;
		
		private string FilenameField;
		
		public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
			get {
				return this.extensionDataField;
			}
			set {
				this.extensionDataField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public byte[] Content {
			get {
				return this.ContentField;
			}
			set {
				this.ContentField = value;
			}
		}
		
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Filename {
			get {
				return this.FilenameField;
			}
			set {
				this.FilenameField = value;
			}
		}
		
		public BitLockerKeyFileInformation() {
		}
	}
}

    /// <summary>
    /// Client class of the IBitLockerService WCF interface automatically created by svcutil.exe
    /// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	public class BitLockerServiceClient : System.ServiceModel.ClientBase<IBitLockerService>, IBitLockerService {
		
		public BitLockerServiceClient() {
		}
		
		public BitLockerServiceClient(string endpointConfigurationName) : 
				base(endpointConfigurationName) {
		}
		
		public BitLockerServiceClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress) {
		}
		
		public BitLockerServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress) {
		}
		
		public BitLockerServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress) {
		}
		/// <summary>
        /// Checks whether the TPM chip is available on the endpoint computer.
        /// </summary>
        /// <param name="fullHostName"> Client full host name </param>
        /// <returns> True if available, otherwise false </returns>
		public bool IsTPMAvailable(string fullHostName) {
			return base.Channel.IsTPMAvailable(fullHostName);
		}
		
        /// <summary>
        /// Returns the data drive normalized init options policy from the GPO
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose GPO to look at </param>
        /// <returns> Data drive init options policy </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerEncryptionGroupPolicy GetBitLockerDataDriveInitOptions(string fullHostName) {
			return base.Channel.GetBitLockerDataDriveInitOptions(fullHostName);
		}
		
        /// <summary>
        /// Returns the OS drive normalized init options policy from the GPO
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose GPO to look at </param>
        /// <returns> OS drive init options policy </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerEncryptionGroupPolicy GetBitLockerOSDriveInitOptions(string fullHostName) {
			return base.Channel.GetBitLockerOSDriveInitOptions(fullHostName);
		}
		
        /// <summary>
        /// Resumes drive conversion on the drive with the specified Windows volume letter.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive is being converted </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResumeConversionByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.ResumeConversionByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Locks the specified volume (internal and external, removable or not) 
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to lock </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int Lock(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.Lock(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Locks the drive of the Windows volume letter (internal and external, removable or not)
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to lock </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int LockByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.LockByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Unlocks the specified volume (internal and external, removable or not)
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to unlock </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int Unlock(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.Unlock(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Unlocks the drive with the specified Windows volume letter (internal and external, removable or not)
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to unlock </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int UnlockByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.UnlockByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Sets auto-unlock on for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to auto-unlock </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int EnableAutoUnlock(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.EnableAutoUnlock(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Sets auto-unlock on for the drive with the Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to auto-unlock </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int EnableAutoUnlockByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.EnableAutoUnlockByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Sets auto-unlock off for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive not to auto-unlock </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int DisableAutoUnlock(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.DisableAutoUnlock(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Sets auto-unlock off for the drive with the specified volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive not to auto-unlock </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int DisableAutoUnlockByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.DisableAutoUnlockByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Forces generation of a new recovery password for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose recovery password to generate anew </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResetRecoveryPassword(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.ResetRecoveryPassword(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Forces generation of a new recovery password for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose recovery password to generate anew </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResetRecoveryPasswordByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.ResetRecoveryPasswordByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Forces generation of a new recovery key for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose recovery key to generate anew </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResetRecoveryKey(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.ResetRecoveryKey(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Forces generation of a new recovery key for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose recovery key to generate anew </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResetRecoveryKeyByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.ResetRecoveryKeyByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Changes the drive's PIN for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive PIN to change </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="newPin"> The new PIN </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ChangeUnlockPin(string fullHostName, string winDeviceID, string volumeID, string newPin) {
			return base.Channel.ChangeUnlockPin(fullHostName, winDeviceID, volumeID, newPin);
		}
		
        /// <summary>
        /// Changes the drive's PIN for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive PIN to change </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <param name="newPin"> The new PIN </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ChangeUnlockPinByVolumeLetter(string fullHostName, string volumeLetter, string newPin) {
			return base.Channel.ChangeUnlockPinByVolumeLetter(fullHostName, volumeLetter, newPin);
		}
		
        /// <summary>
        /// Changes the drive's PassPhrase for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive PassPhrase to change </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="newPassPhrase"> The new PassPhrase </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ChangeUnlockPassPhrase(string fullHostName, string winDeviceID, string volumeID, string newPassPhrase) {
			return base.Channel.ChangeUnlockPassPhrase(fullHostName, winDeviceID, volumeID, newPassPhrase);
		}
		
        /// <summary>
        /// Changes the drive's PassPhrase for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive PassPhrase to change </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <param name="newPassPhrase"> The new PassPhrase </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ChangeUnlockPassPhraseByVolumeLetter(string fullHostName, string volumeLetter, string newPassPhrase) {
			return base.Channel.ChangeUnlockPassPhraseByVolumeLetter(fullHostName, volumeLetter, newPassPhrase);
		}
		
        /// <summary>
        /// Retrieves the recovery key file content and name for the drive at the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's recovery key to retrieve </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Recovery key file information instance </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetRecoveryKeyFileByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.GetRecoveryKeyFileByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Retrieves the recovery key file content and name for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's recovery key to retrieve </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Recovery key file information instance </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetRecoveryKeyFile(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.GetRecoveryKeyFile(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Retrieves the startup key file content and name for the drive at the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's startup key to retrieve </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <returns> Startup key file information instance </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetStartupKeyFileByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.GetStartupKeyFileByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Retrieves the startup key file content and name for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's startup key to retrieve </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Startup key file information instance </returns>
		public www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetStartupKeyFile(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.GetStartupKeyFile(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Retrieves the recovery password for the drive with the specified device ID and volume ID
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's recovery password to retrieve </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Recovery password for the drive </returns>
		public string GetRecoveryPassword(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.GetRecoveryPassword(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Temporarily suspends encryption/decryption for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's key protectors to suspend </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int SuspendKeyProtectors(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.SuspendKeyProtectors(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Temporarily suspends encryption/decryption for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's key protectors to suspend </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int SuspendKeyProtectorsByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.SuspendKeyProtectorsByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Restores temporarily suspended encryption/decryption for the drive with the specified volume
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's key protectors to resume </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResumeKeyProtectors(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.ResumeKeyProtectors(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Restores temporarily suspended encryption/decryption for the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive's key protectors to resume </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResumeKeyProtectorsByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.ResumeKeyProtectorsByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Refreshes the state of the drive with the specified volume 
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to refresh </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int RefreshBitLockerVolume(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.RefreshBitLockerVolume(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Refreshes the state of the drive with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to refresh </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int RefreshBitLockerVolumeByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.RefreshBitLockerVolumeByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Retrieves all the internal hard disks of the client computer
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose internal hard disks to retrieve </param>
        /// <returns> All the client's internal hard disks with their BitLocker volumes </returns>
		public DiskDrive[] GetDrives(string fullHostName) {
			return base.Channel.GetDrives(fullHostName);
		}
		
        /// <summary>
        /// Retrieves the drive on the client computer with the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to retrieve </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> The drive with its BitLocker volume </returns>
		public DiskDrive GetDrive(string fullHostName, string volumeLetter) {
			return base.Channel.GetDrive(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Retrieves the BitLocker volume for the drive at the specified Windows volume letter
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose BitLocker volume to retrieve </param>
        /// <param name="volumeLetter"> Volume letter</param>
        /// <returns> The BitLocker volume associated with the drive </returns>
		public BitLockerVolume GetVolume(string fullHostName, string volumeLetter) {
			return base.Channel.GetVolume(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Determines whether the client has any BitLocker-capable drives
        /// </summary>
        /// <param name="fullHostName"> Client full host name to check </param>
        /// <returns> True if BitLocker-capable drives exist, otherwise false </returns>
		public bool HasCapableVolume(string fullHostName) {
			return base.Channel.HasCapableVolume(fullHostName);
		}
		
        /// <summary>
        /// Checks whether the drive with the specified Windows volume letter is an OS drive
        /// </summary>
        /// <param name="fullHostName"> Client full host name to check </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> True if it is an OS drive, otherwise false </returns>
		public bool IsOSVolume(string fullHostName, string volumeLetter) {
			return base.Channel.IsOSVolume(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Initializes the data drive with the specified volume with the PassPhrase unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="passPhrase"> The PassPhrase to use for unlocking the drive </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithPassPhrase(string fullHostName, string winDeviceID, string volumeID, string passPhrase, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithPassPhrase(fullHostName, winDeviceID, volumeID, passPhrase, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the drive with the specified volume letter with the PassPhrase unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <param name="passPhrase"> The PassPhrase to use for unlocking the drive </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithPassPhraseByVolumeLetter(string fullHostName, string volumeLetter, string passPhrase, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithPassPhraseByVolumeLetter(fullHostName, volumeLetter, passPhrase, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the drive with the specified volume with the Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithStartupKey(string fullHostName, string winDeviceID, string volumeID, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithStartupKey(fullHostName, winDeviceID, volumeID, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the drive with the specified volume letter with the Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithStartupKeyByVolumeLetter(string fullHostName, string volumeLetter, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithStartupKeyByVolumeLetter(fullHostName, volumeLetter, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the drive with the specified volume with the Startup Password unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithStartupPassword(string fullHostName, string winDeviceID, string volumeID, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithStartupPassword(fullHostName, winDeviceID, volumeID, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the drive with the specified volume letter with the Startup Password unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <param name="enableAutoUnlock"> Whether to turn auto-unlock on after successful drive initialization so that password does not need to be entered when the volume becomes unlocked in the future</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeDataVolumeWithStartupPasswordByVolumeLetter(string fullHostName, string volumeLetter, bool enableAutoUnlock) {
			return base.Channel.InitializeDataVolumeWithStartupPasswordByVolumeLetter(fullHostName, volumeLetter, enableAutoUnlock);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithStartupKey(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.InitializeOSVolumeWithStartupKey(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithStartupKeyByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.InitializeOSVolumeWithStartupKeyByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the Startup Password unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithStartupPassword(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.InitializeOSVolumeWithStartupPassword(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the Startup Password unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithStartupPasswordByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.InitializeOSVolumeWithStartupPasswordByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the TPM unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpm(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.InitializeOSVolumeWithTpm(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the TPM unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.InitializeOSVolumeWithTpmByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the TPM + Pin unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="pin"> Tpm PIN to use for unlocking the drive</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndPin(string fullHostName, string winDeviceID, string volumeID, string pin) {
			return base.Channel.InitializeOSVolumeWithTpmAndPin(fullHostName, winDeviceID, volumeID, pin);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the TPM + Pin unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <param name="pin"> Tpm PIN to use for unlocking the drive</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndPinByVolumeLetter(string fullHostName, string volumeLetter, string pin) {
			return base.Channel.InitializeOSVolumeWithTpmAndPinByVolumeLetter(fullHostName, volumeLetter, pin);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the TPM + Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndStartupKey(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.InitializeOSVolumeWithTpmAndStartupKey(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the TPM + Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume with the TPM+PIN+Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="pin"> Tpm PIN to use for unlocking the drive</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndPinAndStartupKey(string fullHostName, string winDeviceID, string volumeID, string pin) {
			return base.Channel.InitializeOSVolumeWithTpmAndPinAndStartupKey(fullHostName, winDeviceID, volumeID, pin);
		}
		
        /// <summary>
        /// Initializes the OS drive with the specified volume letter with the TPM+PIN+Startup Key unlocking method.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to initialize </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <param name="pin"> Tpm PIN to use for unlocking the drive</param>
        /// <returns> Success or failure HRESULT code</returns>
		public int InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetter(string fullHostName, string volumeLetter, string pin) {
			return base.Channel.InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetter(fullHostName, volumeLetter, pin);
		}
		
        /// <summary>
        /// Uninitializes the drive with the specified volume to remove its BitLocker protection 
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to uninialize </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <param name="clearTpm"> If true and the drive at the specified volume is the OS drive, the TPM will be cleared. Irrelevant otherwise. </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int Uninitialize(string fullHostName, string winDeviceID, string volumeID, bool clearTpm) {
			return base.Channel.Uninitialize(fullHostName, winDeviceID, volumeID, clearTpm);
		}
		
        /// <summary>
        /// Uninitializes the BitLocker protection for the drive with the specified Windows volume letter 
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive to uninialize </param>
        /// <param name="volumeLetter"> Volume letter </param>
        /// <param name="clearTpm"> If true and the drive at the specified volume is the OS drive, the TPM will be cleared. Irrelevant otherwise. </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int UninitializeByVolumeLetter(string fullHostName, string volumeLetter, bool clearTpm) {
			return base.Channel.UninitializeByVolumeLetter(fullHostName, volumeLetter, clearTpm);
		}
		
        /// <summary>
        /// Pauses the BitLocker initialization/encryption of the drive accoring to the specified volume.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive conversion to pause </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int PauseConversion(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.PauseConversion(fullHostName, winDeviceID, volumeID);
		}
		
        /// <summary>
        /// Pauses the BitLocker initialization/encryption of the drive with the specified Windows volume letter.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive conversion to pause </param>
        /// <param name="volumeLetter"> Volume letter of the drive </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int PauseConversionByVolumeLetter(string fullHostName, string volumeLetter) {
			return base.Channel.PauseConversionByVolumeLetter(fullHostName, volumeLetter);
		}
		
        /// <summary>
        /// Resumes the BitLocker initialization/encryption of the drive accoring to the specified volume.
        /// </summary>
        /// <param name="fullHostName"> Client full host name whose drive conversion to resume </param>
        /// <param name="winDeviceID"> WMI's DeviceID for the drive </param>
        /// <param name="volumeID"> Windows API's volume GUID </param>
        /// <returns> Success or failure HRESULT code</returns>
		public int ResumeConversion(string fullHostName, string winDeviceID, string volumeID) {
			return base.Channel.ResumeConversion(fullHostName, winDeviceID, volumeID);
		}
	}
