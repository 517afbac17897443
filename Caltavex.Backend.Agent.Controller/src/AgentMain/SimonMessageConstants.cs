namespace Caltavex.Backend.Agent.Controller.AgentMain
{
    /// <summary>The envelope of every message: the root element, its type attribute, and the error element with its code.</summary>
    public static class SimonMessageXml
    {
        public const string ROOT_TAG = "message";
        public const string MESSAGE_TYPE_ATTR = "type";
        public const string ERROR_MESSAGE_TAG = "error";
        public const string ERROR_TYPE_ATTR = "type";
    }

    /// <summary>The type attribute values, one per message class.</summary>
    public static class SimonMessageTypes
    {
        public const string Notification = "notification";
        public const string DeviceEncryptOptions = "deviceEncryptOptions";
        public const string Scad = "scad";
        public const string Encryption = "encryption";
        public const string AntiVirus = "antiVirus";
        public const string UserNameChanged = "userNameChanged";
    }

    /// <summary>The device notification element and its attributes.</summary>
    public static class NotificationMessageXml
    {
        public const string Tag = "notification";
        public const string ElementState = "elementState";
        public const string Tip = "tip";
        public const string BubbleText = "bubbleText";
        public const string BubbleTitle = "bubbleTitle";
        public const string BubbleIcon = "bubbleIcon";
        public const string IconType = "iconType";
        public const string DeviceType = "deviceType";
        public const string DeviceDescription = "deviceDescription";
        public const string DeviceFriendlyName = "deviceFriendlyName";
        public const string DeviceInterface = "deviceInterface";
        public const string DiscSize = "discSize";
        public const string DiskNumber = "diskNumber";
        public const string DriveLetter = "driveLetter";
        public const string EncryptionMethod = "encryptionMethod";
        public const string HardwareID = "hardwareID";
        public const string InstanceID = "instanceID";
        public const string InternalDeviceType = "internalDeviceType";
        public const string LogType = "logType";
        public const string PortName = "portName";
        public const string SymbolicLink = "symbolicLink";
        public const string VolumePath = "volumePath";
    }

    /// <summary>The device encryption options elements (general, encrypt, set password, remove encryption, enter password) and their attributes.</summary>
    public static class DeviceEncryptOptionsMessageXml
    {
        public const string GeneralTag = "general";
        public const string EncryptTag = "encrypt";
        public const string SetPasswordTag = "setPassword";
        public const string RemoveEncryptTag = "removeEncrypt";
        public const string EnterPasswordTag = "enterPassword";
        public const string Caption = "caption";
        public const string State = "state";
        public const string Tip = "tip";
        public const string DiskNumber = "diskNumber";
        public const string DiskSize = "diskSize";
        public const string DriveLetter = "driveLetter";
        public const string Encrypted = "encrypted";
        public const string EncryptionType = "encryptionType";
        public const string EncryptionPassword = "encryptionPassword";
        public const string ForcePassword = "forcePassword";
        public const string HideEncryption = "hideEncryption";
        public const string ReadOnly = "readOnly";
        public const string Backup = "backup";
        public const string CreateCdVv = "createCdVv";
        public const string AllowSelectBurning = "allowSelectBurning";
        public const string AllowSelectVolumeSize = "allowSelectVolumeSize";
        public const string AccessUtilitySize = "accessUtilitySize";
        public const string SetPasswordMessage = "setPasswordMessage";
        public const string SetPasswordTitle = "setPasswordTitle";
    }

    /// <summary>The encryption action element and its attributes.</summary>
    public static class SimonEncryptionMessageXml
    {
        public const string Tag = "action";
        public const string Type = "type";
        public const string DiskNumber = "diskNumber";
        public const string SecretPid = "secretPid";
        public const string EncryptionMethod = "encryptionMethod";
        public const string DeviceType = "deviceType";
        public const string DriveLetter = "driveLetter";
        public const string LogicalDriveLetter = "logicalDriveLetter";
        public const string PhysicalDriveLetter = "physicalDriveLetter";
        public const string EncryptionPath = "encryptionPath";
        public const string InterfaceClassGuid = "interfaceClassGuid";
        public const string Password = "password";
        public const string OriginalRequest = "originalRequest";
        public const string FormatStatus = "formatStatus";
        public const string FormatProgressCommand = "formatProgressCommand";
        public const string FormatProgressPercent = "formatProgressPercent";
    }

    /// <summary>The encrypted-folder (SCAD) action element and its attributes.</summary>
    public static class ScadMessageXml
    {
        public const string Tag = "scad";
        public const string Type = "type";
        public const string FolderName = "folderName";
        public const string VolumeLabel = "volumeLabel";
        public const string Drive = "drive";
        public const string Password = "password";
        public const string Handle = "handle";
        public const string ImageSize = "imageSize";
        public const string Status = "status";
        public const string ProgressError = "progressError";
        public const string ProgressStatus = "progressStatus";
    }

    /// <summary>The antivirus prompt element and its attributes.</summary>
    public static class AVMessageXml
    {
        public const string Tag = "antiVirus";
        public const string DriveLetter = "driveLetter";
        public const string UserResponse = "userResponse";
    }

    /// <summary>The user name element and its attribute.</summary>
    public static class UserNameChangedMessageXml
    {
        public const string Tag = "userName";
        public const string UserName = "userName";
    }

    // The codes below come as numbers in the messages' attributes and are read with Enum.ToObject.

    /// <summary>The error code of a message's error element.</summary>
    public enum SimonErrorCodes
    {
    }

    /// <summary>The state of one device encryption option.</summary>
    public enum SimonDeviceEncryptOptionStates
    {
    }

    /// <summary>How a disk on key is encrypted.</summary>
    public enum DokEncryptionMethods
    {
    }

    /// <summary>The encryption action a message asks for or reports.</summary>
    public enum EncryptionActionTypes
    {
    }

    /// <summary>The encryption method of an encryption action.</summary>
    public enum EncryptionMethods
    {
    }

    /// <summary>The encrypted-folder action a message asks for or reports.</summary>
    public enum ScadActionTypes
    {
    }

    /// <summary>The status of an encrypted-folder action.</summary>
    public enum MediaEncryptionErrorCodes
    {
    }

    /// <summary>The error of an encrypted volume in progress.</summary>
    public enum VirtualVolumeEncryptionError
    {
    }

    /// <summary>The progress status of an encrypted volume.</summary>
    public enum VirtualVolumeEncryptionStatuses
    {
    }

    /// <summary>The tray icon a notification shows.</summary>
    public enum SimbaIconTypes
    {
    }

    /// <summary>The kind of device a notification is about.</summary>
    public enum InternalDeviceTypes
    {
    }
}
