/*
 * Adds Encryptor columns to the client grid and encryption entries to a host's Products info pane.
 * The constructor localizes the encryption status texts and builds a six-entry image list plus a
 * matching text list. Both are wrapped in a GridableImageListWithText, which serves as both viewer
 * arguments of the Encryption column. AddInfoGridItems indexes these images by the raw status
 * integer. It appends progress for two of the states and always lists the encryption and policy
 * rows. Dispose releases the wrapper before calling the base Dispose.
 */
using System;
using System.Collections;
using System.Drawing;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Resources;

using Xceed.Grid;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using static Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid;

namespace Caltavex
{
	class EncryptorVisualPlugin : BasicVisualPlugin
	{
		/// <summary>
		/// Status-to-text table, localized once in the constructor and used both for the grid
		/// strings and for the info pane.
		/// </summary>
		private readonly EncryptionInStrings encryptionTypes_;
		private readonly GridableImageListWithText hdEncryptionGridImages_;
		/// <summary>
		/// Holds six images whose positions must match the status integers that AddInfoGridItems
		/// uses as indexes.
		/// </summary>
		private readonly System.Windows.Forms.ImageList encryptionImages_;
		private readonly string componentName_;

		public EncryptorVisualPlugin(IsServedWithFeature isServedCallback) :
			base(isServedCallback)
		{
			encryptionTypes_ = new EncryptionInStrings();
			encryptionTypes_.Localize(resourceManager_);

			// Images are 16 by 16 with 8-bit colour.
			encryptionImages_ = new System.Windows.Forms.ImageList();
			encryptionImages_.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			encryptionImages_.ImageSize = new System.Drawing.Size(16, 16);
			encryptionImages_.TransparentColor = Color.Transparent;

			// Position n is the image for status integer n: positions 0 and 4 show the
			// do-not-encrypt image and the rest the encrypt image. Inserting, removing or
			// reordering entries shifts every status after the change.
			encryptionImages_.Images.Add(GetResourceImage_("HDDoNotEncrypt.gif"));
			encryptionImages_.Images.Add(GetResourceImage_("HDEncrypt.gif"));
			encryptionImages_.Images.Add(GetResourceImage_("HDEncrypt.gif"));
			encryptionImages_.Images.Add(GetResourceImage_("HDEncrypt.gif"));
			encryptionImages_.Images.Add(GetResourceImage_("HDDoNotEncrypt.gif"));
			encryptionImages_.Images.Add(GetResourceImage_("HDEncrypt.gif"));
			// Receives the EncryptionProgress column key and the localized progress suffix, the
			// same pair AddInfoGridItems uses to build its progress text.
			hdEncryptionGridImages_ =
				new GridableImageListWithText(true, 
						"EncryptionProgress", LocalizationUtils.GetString(resourceManager_, Strings.PROGRESS_ADDITION)); 
			hdEncryptionGridImages_.Images = encryptionImages_;
			// Texts are added in the same order as the images, so index n pairs the text for that
			// status with image n.
			hdEncryptionGridImages_.Strings = new ArrayList(6);
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.NotEncrypted));
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.Decrypting));
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.Encrypting));
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.Encrypted));
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.NotSupported));
			hdEncryptionGridImages_.Strings.Add(encryptionTypes_.EncryptionStatusToString(EncryptionStatus.PartiallyEncrypted));

			componentName_ = LocalizationUtils.GetString(resourceManager_, Strings.COMPONENT_NAME);
			InitGridColumns_();
		}

		/// <summary>
		/// One time formatter is shared by the started and completed columns. EncryptionProgress
		/// uses the AddColumn_ overload that takes an extra empty-string argument.
		/// </summary>
		public override void AddMainGridColumns(GridControl grid, ColumnsConfig config)
		{
			IGridableTimeFormatter timeFormatter = new LocalizedTimeCellViewer();
			AddColumn_(grid, config, "Encryption", typeof (int),
			           hdEncryptionGridImages_, hdEncryptionGridImages_, null);
			AddColumn_(grid, config, "EncryptionStartedOn", typeof (string),
			           timeFormatter, null, null);
			AddColumn_(grid, config, "EncryptionCompletedOn", typeof (string),
			           timeFormatter, null, null);
			AddColumn_(grid, config, "EncryptionProgress",
				   string.Empty, typeof(string),
			           null, null, null);
			AddColumn_(grid, config, "EncryptorMachinePolicyName", typeof (string),
				   null, null,
			           null);
			
		}

		/// <summary>
		/// Uses the same gating as the other plugins: Products only, and only for hosts the
		/// callback reports as served with Encryptor.
		/// </summary>
		public override void AddInfoGridItems(ItemPropertiesGrid grid, string component, DataRow row)
		{
			if (component != ClientsPluginsManager.DefaultComponents.PRODUCTS) return;
			if (!isServedCallback_(row.Cells["HostName"].Value.ToString(),
			                       Convert.ToInt32((row.Cells["HardwareType"].Value)), 
			                       ApplicationFeatures.Encryptor))
			{
				return;
			}

			// Hosts without a status value still get the encryption row, but with empty text and
			// no image.
			if(!IsNullOrEmpty_(row, "Encryption"))
			{
				int encryptionStatus = Convert.ToInt32(row.Cells["Encryption"].Value);
				string encryptionProgress = string.Empty;
				// The progress suffix is built from the cell and the localized addition. For
				// example, a cell value of 42 gives " (42" plus the suffix plus ")".
				if (!IsNullOrEmpty_(row, "EncryptionProgress"))
					encryptionProgress =
						" (" + row.Cells["EncryptionProgress"].Value.ToString() +
						LocalizationUtils.GetString(resourceManager_, 
							Strings.PROGRESS_ADDITION) + ")"; 

				string status;
				Image statusImage;
				// Progress is appended only for status integers 1 and 2, the positions that hold
				// Decrypting and Encrypting in the constructor's text list. Every other status
				// shows its text alone.
				if (encryptionStatus == 1 || encryptionStatus == 2)
				{
					status = encryptionTypes_.EncryptionStatusToString
							((EncryptionStatus)encryptionStatus) + encryptionProgress;
					// The image is taken by the raw integer, so a status outside 0 to 5 falls
					// outside the six images in the list.
					statusImage = encryptionImages_.Images[encryptionStatus];
				}
				else
				{
					status = encryptionTypes_.EncryptionStatusToString
							((EncryptionStatus)encryptionStatus);
					statusImage = encryptionImages_.Images[encryptionStatus];

				}

				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.ENCRYPTION_TITLE), status,
					componentName_, statusImage);
			}
			else
				grid.Add(
					LocalizationUtils.GetString(resourceManager_, Strings.ENCRYPTION_TITLE), string.Empty,
					componentName_);

			// The policy row is always added. When the cell is empty, it shows an empty name and
			// no image; otherwise it uses the first image in the base class's policyTypeImages_.
			string encryptorPolicyName = string.Empty;
			Image encryptorPolicyImage = null;
			if (!IsNullOrEmpty_(row, "EncryptorMachinePolicyName"))
			{
				encryptorPolicyName = row.Cells["EncryptorMachinePolicyName"].Value.ToString();
				encryptorPolicyImage = policyTypeImages_.Images[0];
			}
			grid.Add(MainGridColumns["EncryptorMachinePolicyName"],
				encryptorPolicyName, componentName_, encryptorPolicyImage);
		}

		private void InitGridColumns_()
		{
			AddMainGridColumn_("Encryption");
			AddMainGridColumn_("EncryptionStartedOn");
			AddMainGridColumn_("EncryptionCompletedOn");
			AddMainGridColumn_("EncryptorMachinePolicyName");
		}

		/// <summary>
		/// Releases this plugin's image wrapper, then lets the base class release its own
		/// resources.
		/// </summary>
		public override void Dispose()
		{
			hdEncryptionGridImages_.Dispose();
			base.Dispose();
		}

		#region Nested type: EncryptionInStrings

		//This Class uses to Translate EncryptionStatus to String
		private class EncryptionInStrings
		{
			/// <summary>
			/// Keyed by EncryptionStatus, holding the display text for each value.
			/// </summary>
			private readonly Hashtable encryptionTypes_;

			/// <summary>
			/// Each status starts out mapped to its own enum name, so lookups work before Localize
			/// runs.
			/// </summary>
			public EncryptionInStrings()
			{
				Array encryptionTypes = Enum.GetValues(typeof (EncryptionStatus));
				encryptionTypes_ = new Hashtable(encryptionTypes.Length);

				foreach (EncryptionStatus encryptionType in encryptionTypes)
					encryptionTypes_[encryptionType] = encryptionType.ToString();
			}

			/// <summary>
			/// Replaces the texts of the six statuses in the switch with resource strings. Any
			/// other enum value keeps its name.
			/// </summary>
			public void Localize(System.Resources.ResourceManager resourceManager)
			{
				Array encryptionTypes = Enum.GetValues(typeof(EncryptionStatus));
				foreach (EncryptionStatus encryption in encryptionTypes)
				{
					switch (encryption)
					{
						case EncryptionStatus.NotSupported:
							encryptionTypes_[EncryptionStatus.NotSupported] =
								LocalizationUtils.GetString(resourceManager, Strings.OS_NOT_SUPPORTED);
							break;
						case EncryptionStatus.NotEncrypted:
							encryptionTypes_[EncryptionStatus.NotEncrypted] =
								LocalizationUtils.GetString(resourceManager, Strings.NOT_ENCRYPTED);
							break;
						case EncryptionStatus.Decrypting:
							encryptionTypes_[EncryptionStatus.Decrypting] =
								LocalizationUtils.GetString(resourceManager, Strings.DECRYPTING);
							break;
						case EncryptionStatus.Encrypting:
							encryptionTypes_[EncryptionStatus.Encrypting] =
								LocalizationUtils.GetString(resourceManager, Strings.ENCRYPTING);
							break;
						case EncryptionStatus.Encrypted:
							encryptionTypes_[EncryptionStatus.Encrypted] =
								LocalizationUtils.GetString(resourceManager, Strings.ENCRYPTED);
							break;
						case EncryptionStatus.PartiallyEncrypted:
							encryptionTypes_[EncryptionStatus.PartiallyEncrypted] = 
								LocalizationUtils.GetString(resourceManager, Strings.PARTIALLY_ENCRYPTED);
							break;
					}
				}
			}

			/// <summary>
			/// Returns null when the status is not a key in the table.
			/// </summary>
			public string EncryptionStatusToString(EncryptionStatus status)
			{
				return encryptionTypes_[status] as string;
			}

			#region Nested type: Strings

			/// <summary>
			/// Resource keys for the status texts.
			/// </summary>
			private static class Strings
			{
				public const string NOT_ENCRYPTED = "EncryptionInStrings_NotEncrypted";
				public const string DECRYPTING = "EncryptionInStrings_Decrypting";
				public const string ENCRYPTING = "EncryptionInStrings_Encrypting";
				public const string ENCRYPTED = "EncryptionInStrings_Encrypted";
				public const string OS_NOT_SUPPORTED = "EncryptionInStrings_OSNotSupported";
				public const string PARTIALLY_ENCRYPTED = "EncryptionInStrings_PartiallyEncrypted";
			}

			#endregion
		}

		#endregion

		#region Nested type: Strings

		/// <summary>
		/// Resource keys for the pane title, the progress suffix and the component name.
		/// </summary>
		private static class Strings
		{
			public const string PROGRESS_ADDITION = "ClientWorld_ProgressAddition";
			public const string ENCRYPTION_TITLE = "ClientWorld_encryptionTitle";
			public const string COMPONENT_NAME = "ComponentNames_Encryptor";
		}

		#endregion
	}
}
