using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using Admin.App.ErasIntegration.ErasService;
using Wave.Eras.Data;

namespace Admin.App.ErasIntegration {
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.vendor.example/2006/XMLSchema/ErasService")]
	public class ErasHost {
		private bool tpmUnknownField;

		private bool tpmNotDetectedField;

		private bool tpmDetectionFailedField;

		private bool tpmPresentField;

		private bool fdeUnknownField;

		private bool fdeNotDetectedField;

		private bool fdeDetectionFailedField;

		private bool fdePresentField;

		private bool hostNameChangedField;

		private string guidField;

		private bool enrolledField;

		private string locationField;

		private FailureCode? updateResultField;

		private string tpmProfileRefreshCodeField;

		private string biosProfileRefreshCodeField;

		private FailureCode? biosUpdateResultField;

		private string fullNameField;

		private string directoryPathField;

		private System.Nullable<System.DateTime> creationTimeField;

		private System.Nullable<System.DateTime> lastUpdateTimeField;

		private System.Nullable<System.DateTime> lastConnectTimeField;

		private bool isOnlineField;

		private int activeAgentLastSmartComebackIndexField;

		private bool pendingField;

		private bool isUnknownField;

		private System.Nullable<bool> isEnabledField;

		private System.Nullable<bool> isActivatedField;

		private System.Nullable<bool> isLockedField;

		private bool isWsksPendingField;

		private bool isWsksPresentField;

		private System.Nullable<bool> isOwnedField;

		private System.Nullable<bool> isOwnedByErasField;

		private string ownerPasswordField;

		private ErasHostErasProfile erasProfileField;

		private int fdeDriveCountField;

		private int protectDriveCountField;

		private FailureCode? fdeUpdateResultField;

		private string fdeProfileRefreshCodeField;

		private FailureCode? ptdUpdateResultField;

		private string ptdProfileRefreshCodeField;

		private FailureCode? blUpdateResultField;

		private string blProfileRefreshCodeField;

		private ArrayOfFdeDriveFdeDrive[] fdeDrivesField;

		private BiosStatus biosStatusField;

		private ControlVaultStatus controlVaultStatusField;

		private BitLockerStatus bitLockerStatusField;

		[System.Xml.Serialization.XmlElementAttribute(Order = 0)]
		public bool TpmUnknown {
			get {
				return this.tpmUnknownField;
			}
			set {
				this.tpmUnknownField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 1)]
		public bool TpmNotDetected {
			get {
				return this.tpmNotDetectedField;
			}
			set {
				this.tpmNotDetectedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 2)]
		public bool TpmDetectionFailed {
			get {
				return this.tpmDetectionFailedField;
			}
			set {
				this.tpmDetectionFailedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 3)]
		public bool TpmPresent {
			get {
				return this.tpmPresentField;
			}
			set {
				this.tpmPresentField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 4)]
		public bool FdeUnknown {
			get {
				return this.fdeUnknownField;
			}
			set {
				this.fdeUnknownField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 5)]
		public bool FdeNotDetected {
			get {
				return this.fdeNotDetectedField;
			}
			set {
				this.fdeNotDetectedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 6)]
		public bool FdeDetectionFailed {
			get {
				return this.fdeDetectionFailedField;
			}
			set {
				this.fdeDetectionFailedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 7)]
		public bool FdePresent {
			get {
				return this.fdePresentField;
			}
			set {
				this.fdePresentField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 8)]
		public bool HostNameChanged {
			get {
				return this.hostNameChangedField;
			}
			set {
				this.hostNameChangedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 9)]
		public string Guid {
			get {
				return this.guidField;
			}
			set {
				this.guidField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 10)]
		public bool Enrolled {
			get {
				return this.enrolledField;
			}
			set {
				this.enrolledField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 11)]
		public string Location {
			get {
				return this.locationField;
			}
			set {
				this.locationField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 12)]
		public FailureCode? UpdateResult {
			get {
				return this.updateResultField;
			}
			set {
				this.updateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 13)]
		public string TpmProfileRefreshCode {
			get {
				return this.tpmProfileRefreshCodeField;
			}
			set {
				this.tpmProfileRefreshCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 14)]
		public string BiosProfileRefreshCode {
			get {
				return this.biosProfileRefreshCodeField;
			}
			set {
				this.biosProfileRefreshCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 15)]
		public FailureCode? BiosUpdateResult {
			get {
				return this.biosUpdateResultField;
			}
			set {
				this.biosUpdateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 16)]
		public string FullName {
			get {
				return this.fullNameField;
			}
			set {
				this.fullNameField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 17)]
		public string DirectoryPath {
			get {
				return this.directoryPathField;
			}
			set {
				this.directoryPathField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 18)]
		public System.Nullable<System.DateTime> CreationTime {
			get {
				return this.creationTimeField;
			}
			set {
				this.creationTimeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 19)]
		public System.Nullable<System.DateTime> LastUpdateTime {
			get {
				return this.lastUpdateTimeField;
			}
			set {
				this.lastUpdateTimeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 20)]
		public System.Nullable<System.DateTime> LastConnectTime {
			get {
				return this.lastConnectTimeField;
			}
			set {
				this.lastConnectTimeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 21)]
		public bool IsOnline {
			get {
				return this.isOnlineField;
			}
			set {
				this.isOnlineField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 22)]
		public int ActiveAgentLastSmartComebackIndex {
			get {
				return this.activeAgentLastSmartComebackIndexField;
			}
			set {
				this.activeAgentLastSmartComebackIndexField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 23)]
		public bool Pending {
			get {
				return this.pendingField;
			}
			set {
				this.pendingField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 24)]
		public bool IsUnknown {
			get {
				return this.isUnknownField;
			}
			set {
				this.isUnknownField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 25)]
		public System.Nullable<bool> IsEnabled {
			get {
				return this.isEnabledField;
			}
			set {
				this.isEnabledField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 26)]
		public System.Nullable<bool> IsActivated {
			get {
				return this.isActivatedField;
			}
			set {
				this.isActivatedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 27)]
		public System.Nullable<bool> IsLocked {
			get {
				return this.isLockedField;
			}
			set {
				this.isLockedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 28)]
		public bool IsWsksPending {
			get {
				return this.isWsksPendingField;
			}
			set {
				this.isWsksPendingField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 29)]
		public bool IsWsksPresent {
			get {
				return this.isWsksPresentField;
			}
			set {
				this.isWsksPresentField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 30)]
		public System.Nullable<bool> IsOwned {
			get {
				return this.isOwnedField;
			}
			set {
				this.isOwnedField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 31)]
		public System.Nullable<bool> IsOwnedByEras {
			get {
				return this.isOwnedByErasField;
			}
			set {
				this.isOwnedByErasField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 32)]
		public string OwnerPassword {
			get {
				return this.ownerPasswordField;
			}
			set {
				this.ownerPasswordField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 33)]
		public ErasHostErasProfile ErasProfile {
			get {
				return this.erasProfileField;
			}
			set {
				this.erasProfileField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 34)]
		public int FdeDriveCount {
			get {
				return this.fdeDriveCountField;
			}
			set {
				this.fdeDriveCountField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 35)]
		public int ProtectDriveCount {
			get {
				return this.protectDriveCountField;
			}
			set {
				this.protectDriveCountField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 36)]
		public FailureCode? FdeUpdateResult {
			get {
				return this.fdeUpdateResultField;
			}
			set {
				this.fdeUpdateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 37)]
		public string FdeProfileRefreshCode {
			get {
				return this.fdeProfileRefreshCodeField;
			}
			set {
				this.fdeProfileRefreshCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 38)]
		public FailureCode? PtdUpdateResult {
			get {
				return this.ptdUpdateResultField;
			}
			set {
				this.ptdUpdateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 39)]
		public string PtdProfileRefreshCode {
			get {
				return this.ptdProfileRefreshCodeField;
			}
			set {
				this.ptdProfileRefreshCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 40)]
		public FailureCode? BlUpdateResult {
			get {
				return this.blUpdateResultField;
			}
			set {
				this.blUpdateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 41)]
		public string BlProfileRefreshCode {
			get {
				return this.blProfileRefreshCodeField;
			}
			set {
				this.blProfileRefreshCodeField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayAttribute(Order = 42)]
		[System.Xml.Serialization.XmlArrayItemAttribute("FdeDrive")]
		public ArrayOfFdeDriveFdeDrive[] FdeDrives {
			get {
				return this.fdeDrivesField;
			}
			set {
				this.fdeDrivesField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 43)]
		public BiosStatus BiosStatus {
			get {
				return this.biosStatusField;
			}
			set {
				this.biosStatusField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 44)]
		public ControlVaultStatus ControlVaultStatus {
			get {
				return this.controlVaultStatusField;
			}
			set {
				this.controlVaultStatusField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 45)]
		public BitLockerStatus BitLockerStatus {
			get {
				return this.bitLockerStatusField;
			}
			set {
				this.bitLockerStatusField = value;
			}
		}
	}
}
