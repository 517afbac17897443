using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using Wave.Eras;
using Wave.Eras.Data;

/// <summary>
/// service contract of the ERAS BitLocker web service.
/// </summary>
[ServiceContract(Namespace = "http://www.galnotix.com/2006/XMLSchema/ErasService", ConfigurationName = "IBitLockerService")]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
public interface IBitLockerService
{
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsTPMAvailableErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsTPMAvailable", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsTPMAvailableResponse")]
	bool IsTPMAvailable(string fullHostName);

	[FaultContract(typeof(ErasGroupPolicyException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerDataDriveInitOptionsErasGroupPolicyExceptionFault", Name = "ErasGroupPolicyException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerDataDriveInitOptions", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerDataDriveInitOptionsResponse")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerEncryptionGroupPolicy GetBitLockerDataDriveInitOptions(string fullHostName);

	[FaultContract(typeof(ErasGroupPolicyException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerOSDriveInitOptionsErasGroupPolicyExceptionFault", Name = "ErasGroupPolicyException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerOSDriveInitOptions", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetBitLockerOSDriveInitOptionsResponse")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerEncryptionGroupPolicy GetBitLockerOSDriveInitOptions(string fullHostName);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionByVolumeLetterResponse")]
	int ResumeConversionByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/Lock", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int Lock(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/LockByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int LockByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/Unlock", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int Unlock(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UnlockByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int UnlockByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlock", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int EnableAutoUnlock(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/EnableAutoUnlockByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int EnableAutoUnlockByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlock", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int DisableAutoUnlock(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/DisableAutoUnlockByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int DisableAutoUnlockByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPassword", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int ResetRecoveryPassword(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryPasswordByVolumeLetterResponse")]
	int ResetRecoveryPasswordByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKey", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int ResetRecoveryKey(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyByVolumeLetterResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResetRecoveryKeyByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int ResetRecoveryKeyByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPin", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int ChangeUnlockPin(string fullHostName, string winDeviceID, string volumeID, string newPin);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPinByVolumeLetterResponse")]
	int ChangeUnlockPinByVolumeLetter(string fullHostName, string volumeLetter, string newPin);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhrase", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int ChangeUnlockPassPhrase(string fullHostName, string winDeviceID, string volumeID, string newPassPhrase);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ChangeUnlockPassPhraseByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int ChangeUnlockPassPhraseByVolumeLetter(string fullHostName, string volumeLetter, string newPassPhrase);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFileByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFileByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFileByVolumeLetterResponse")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetRecoveryKeyFileByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFileErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFile", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryKeyFileResponse")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetRecoveryKeyFile(string fullHostName, string winDeviceID, string volumeID);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFileByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFileByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFileByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetStartupKeyFileByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFileErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFile", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetStartupKeyFileResponse")]
	www.galnotix.com._2006.XMLSchema.ErasService.BitLockerKeyFileInformation GetStartupKeyFile(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryPasswordErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryPassword", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetRecoveryPasswordResponse")]
	string GetRecoveryPassword(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectors", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int SuspendKeyProtectors(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/SuspendKeyProtectorsByVolumeLetterResponse")]
	int SuspendKeyProtectorsByVolumeLetter(string fullHostName, string volumeLetter);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectors", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int ResumeKeyProtectors(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeKeyProtectorsByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int ResumeKeyProtectorsByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolume", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int RefreshBitLockerVolume(string fullHostName, string winDeviceID, string volumeID);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/RefreshBitLockerVolumeByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int RefreshBitLockerVolumeByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDrivesErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDrives", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDrivesResponse")]
	DiskDrive[] GetDrives(string fullHostName);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDriveErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDrive", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetDriveResponse")]
	DiskDrive GetDrive(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetVolumeErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetVolume", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/GetVolumeResponse")]
	BitLockerVolume GetVolume(string fullHostName, string volumeLetter);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/HasCapableVolume", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/HasCapableVolumeResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/HasCapableVolumeErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	bool HasCapableVolume(string fullHostName);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsOSVolumeErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsOSVolume", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/IsOSVolumeResponse")]
	bool IsOSVolume(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhrase", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeDataVolumeWithPassPhrase(string fullHostName, string winDeviceID, string volumeID, string passPhrase, bool enableAutoUnlock);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseByVolumeLetterResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithPassPhraseByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeDataVolumeWithPassPhraseByVolumeLetter(string fullHostName, string volumeLetter, string passPhrase, bool enableAutoUnlock);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKey", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int InitializeDataVolumeWithStartupKey(string fullHostName, string winDeviceID, string volumeID, bool enableAutoUnlock);

	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupKeyByVolumeLetterResponse")]
	int InitializeDataVolumeWithStartupKeyByVolumeLetter(string fullHostName, string volumeLetter, bool enableAutoUnlock);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPassword", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int InitializeDataVolumeWithStartupPassword(string fullHostName, string winDeviceID, string volumeID, bool enableAutoUnlock);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeDataVolumeWithStartupPasswordByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeDataVolumeWithStartupPasswordByVolumeLetter(string fullHostName, string volumeLetter, bool enableAutoUnlock);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKey", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyResponse")]
	int InitializeOSVolumeWithStartupKey(string fullHostName, string winDeviceID, string volumeID);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyByVolumeLetterResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupKeyByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithStartupKeyByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPassword", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordResponse")]
	int InitializeOSVolumeWithStartupPassword(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithStartupPasswordByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int InitializeOSVolumeWithStartupPasswordByVolumeLetter(string fullHostName, string volumeLetter);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpm", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithTpm(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmByVolumeLetterResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithTpmByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPin", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinResponse")]
	int InitializeOSVolumeWithTpmAndPin(string fullHostName, string winDeviceID, string volumeID, string pin);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithTpmAndPinByVolumeLetter(string fullHostName, string volumeLetter, string pin);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKey", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithTpmAndStartupKey(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetterResponse")]
	int InitializeOSVolumeWithTpmAndStartupKeyByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKey", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyResponse")]
	int InitializeOSVolumeWithTpmAndPinAndStartupKey(string fullHostName, string winDeviceID, string volumeID, string pin);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetterResponse")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int InitializeOSVolumeWithTpmAndPinAndStartupKeyByVolumeLetter(string fullHostName, string volumeLetter, string pin);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/Uninitialize", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int Uninitialize(string fullHostName, string winDeviceID, string volumeID, bool clearTpm);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeByVolumeLetterResponse")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/UninitializeByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int UninitializeByVolumeLetter(string fullHostName, string volumeLetter, bool clearTpm);

	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversion", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	int PauseConversion(string fullHostName, string winDeviceID, string volumeID);

	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionByVolumeLetterDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionByVolumeLetterErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionByVolumeLetterInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionByVolumeLetter", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/PauseConversionByVolumeLetterResponse")]
	int PauseConversionByVolumeLetter(string fullHostName, string volumeLetter);

	[FaultContract(typeof(ErasException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionErasExceptionFault", Name = "ErasException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[FaultContract(typeof(DuplicatePostponedOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionDuplicatePostponedOperationExceptionFault", Name = "DuplicatePostponedOperationException", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras")]
	[OperationContract(Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversion", ReplyAction = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionResponse")]
	[FaultContract(typeof(InvalidOperationException), Action = "http://www.galnotix.com/2006/XMLSchema/ErasService/IBitLockerService/ResumeConversionInvalidOperationExceptionFault", Name = "InvalidOperationException", Namespace = "http://schemas.datacontract.org/2004/07/System")]
	int ResumeConversion(string fullHostName, string winDeviceID, string volumeID);
}
