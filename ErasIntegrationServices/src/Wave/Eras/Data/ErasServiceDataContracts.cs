// Data contracts of the ERAS WCF service (IErasService) that no code here reads member by member:
// their members travel in ExtensionData, so a reply keeps its content when passed back.
namespace Wave.Eras.Data {
    using System.Runtime.Serialization;

    /// <summary>
    /// ERAS SearchTrustedDriveResult data contract.
    /// </summary>
    [DataContract(Name = "SearchTrustedDriveResult", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class SearchTrustedDriveResult : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS SearchBitLockerDriveResult data contract.
    /// </summary>
    [DataContract(Name = "SearchBitLockerDriveResult", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class SearchBitLockerDriveResult : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS TrustedDriveEraseCertificate data contract.
    /// </summary>
    [DataContract(Name = "TrustedDriveEraseCertificate", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class TrustedDriveEraseCertificate : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS PostponedOperation data contract.
    /// </summary>
    [DataContract(Name = "PostponedOperation", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class PostponedOperation : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS EnrollingHost data contract.
    /// </summary>
    [DataContract(Name = "EnrollingHost", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class EnrollingHost : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS BiosLog data contract.
    /// </summary>
    [DataContract(Name = "BiosLog", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class BiosLog : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS BitLockerLog data contract.
    /// </summary>
    [DataContract(Name = "BitLockerLog", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class BitLockerLog : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS V_EventLogReport data contract.
    /// </summary>
    [DataContract(Name = "V_EventLogReport", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class V_EventLogReport : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS ControlVaultLog data contract.
    /// </summary>
    [DataContract(Name = "ControlVaultLog", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class ControlVaultLog : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS TPMLog data contract.
    /// </summary>
    [DataContract(Name = "TPMLog", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class TPMLog : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS DBServerLog data contract.
    /// </summary>
    [DataContract(Name = "DBServerLog", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class DBServerLog : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// ERAS GetLicenseCountResult data contract.
    /// </summary>
    [DataContract(Name = "GetLicenseCountResult", Namespace = "http://schemas.datacontract.org/2004/07/Wave.Eras.Data")]
    public class GetLicenseCountResult : IExtensibleDataObject {
        /// <summary>Members of the contract as received.</summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
