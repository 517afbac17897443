using System;

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.galnotix.com/2006/XMLSchema/ErasService")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
public enum TrustedDriveStates : int {
    
    None = 1,
    
    Initialized = 2,
    
    NotInitialized = 4,
    
    Locked = 8,
    
    Unlocked = 16,
    
    NotDetected = 32,
    
    FailedToDetect = 64,
    
    Unknown = 128,
    
    RecoveryPassword = 256,
    
    RecoveryCRRPI = 512,
    
    RecoveryCRRPII = 1024,
    
    RecoveryKeyLength128 = 2048,
    
    RecoveryKeyLength256 = 4096,
    
    ExtendedUserAccount = 8192,
    
    SmartCardRequired = 16384,
    
    SmartCardUserAutoEnroll = 32768,
    
    Any = 65536,
}
