namespace Wave.Eras
{
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceType", Namespace="http://schemas.datacontract.org/2004/07/Wave.Eras")]
    public enum DeviceType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Computer = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tpm = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TrustedDrive = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ControlVault = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bios = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardDrive = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskDrive = 32,
                
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProtectDrive = 64,
    }
}
