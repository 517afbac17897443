using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace Admin.App.ErasIntegration {
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.vendor.example/2006/XMLSchema/ErasService")]
	public class ErasHostErasProfile {
		private TpmProfile tpmProfileField;
		private TssProfile tssProfileField;
		private User ownerField;
		private User[] usersField;
		private WaveKeySet waveKeySetField;
		private ForeignUser[] foreignUserField;
		private PhysicalPresenceRequest physicalPresenceRequestField;
		private string workgroupNameField;
		private string prefHostResolutionField;
		private string identifyingNumberField;
		private string modelNameField;
		private string sKUNumberField;
		private string vendorField;
		private string versionField;
		private string foreignDomainSidField;
		private string isOnlineField;
		private string activeAgentLastSmartComebackIndexField;
		private string tpmRefreshResultField;
		private string fdeRefreshResultField;
		private string bLRefreshResultField;
		private string pDRefreshResultField;
		private string bIOSRefreshResultField;
		private string controlVaultUpdateResultField;
		private string gpoHashField;
		private bool wsManSupportField;
		private bool wsManSupportFieldSpecified;

		[System.Xml.Serialization.XmlElementAttribute(Order = 0)]
		public TpmProfile TpmProfile {
			get {
				return this.tpmProfileField;
			}
			set {
				this.tpmProfileField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 1)]
		public TssProfile TssProfile {
			get {
				return this.tssProfileField;
			}
			set {
				this.tssProfileField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 2)]
		public User Owner {
			get {
				return this.ownerField;
			}
			set {
				this.ownerField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayAttribute(Order = 3)]
		[System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
		public User[] Users {
			get {
				return this.usersField;
			}
			set {
				this.usersField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 4)]
		public WaveKeySet WaveKeySet {
			get {
				return this.waveKeySetField;
			}
			set {
				this.waveKeySetField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("ForeignUser", Order = 5)]
		public ForeignUser[] ForeignUser {
			get {
				return this.foreignUserField;
			}
			set {
				this.foreignUserField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 6)]
		public PhysicalPresenceRequest PhysicalPresenceRequest {
			get {
				return this.physicalPresenceRequestField;
			}
			set {
				this.physicalPresenceRequestField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string WorkgroupName {
			get {
				return this.workgroupNameField;
			}
			set {
				this.workgroupNameField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string PrefHostResolution {
			get {
				return this.prefHostResolutionField;
			}
			set {
				this.prefHostResolutionField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string IdentifyingNumber {
			get {
				return this.identifyingNumberField;
			}
			set {
				this.identifyingNumberField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ModelName {
			get {
				return this.modelNameField;
			}
			set {
				this.modelNameField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string SKUNumber {
			get {
				return this.sKUNumberField;
			}
			set {
				this.sKUNumberField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Vendor {
			get {
				return this.vendorField;
			}
			set {
				this.vendorField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ForeignDomainSid {
			get {
				return this.foreignDomainSidField;
			}
			set {
				this.foreignDomainSidField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string IsOnline {
			get {
				return this.isOnlineField;
			}
			set {
				this.isOnlineField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ActiveAgentLastSmartComebackIndex {
			get {
				return this.activeAgentLastSmartComebackIndexField;
			}
			set {
				this.activeAgentLastSmartComebackIndexField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string TpmRefreshResult {
			get {
				return this.tpmRefreshResultField;
			}
			set {
				this.tpmRefreshResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string FdeRefreshResult {
			get {
				return this.fdeRefreshResultField;
			}
			set {
				this.fdeRefreshResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string BLRefreshResult {
			get {
				return this.bLRefreshResultField;
			}
			set {
				this.bLRefreshResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string PDRefreshResult {
			get {
				return this.pDRefreshResultField;
			}
			set {
				this.pDRefreshResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string BIOSRefreshResult {
			get {
				return this.bIOSRefreshResultField;
			}
			set {
				this.bIOSRefreshResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ControlVaultUpdateResult {
			get {
				return this.controlVaultUpdateResultField;
			}
			set {
				this.controlVaultUpdateResultField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string GpoHash {
			get {
				return this.gpoHashField;
			}
			set {
				this.gpoHashField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool WsManSupport {
			get {
				return this.wsManSupportField;
			}
			set {
				this.wsManSupportField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WsManSupportSpecified {
			get {
				return this.wsManSupportFieldSpecified;
			}
			set {
				this.wsManSupportFieldSpecified = value;
			}
		}
	}
}
