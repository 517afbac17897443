using System;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Collections;

using Caltavex.Common.Policy;
using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	public class SelectMediaMembersStep : SelectMembersStep
	{
		#region Inner classes ===================================================

		private abstract class Strings
		{
			public const string SelectMediaStepText  = "SelectMediaStepText";
			public const string SelectMediaStepDesc  = "Wizard_Step2_StorageControl_Media_Text";
			public const string MediaOverlapWarningText = "MediaOverlapWarning";
			public const string MediaOverlapWarningCaption = "MediaOverlapCaption";
		}

		#endregion // Inner classes ===================

		#region Consts and Statics ==============================================
		
		/// <summary>
		/// The step that shows the new members receives these lists through the NEW_MEMBERS
		/// column-list keys written in UpdateConfig.
		/// </summary>
		private static readonly string[] _newMembersHiddenColumns 
			= new string[]{ "AlreadyInGroup", "IsSelected","LongFingerprint", "ScanTime", "GroupBy",  "CanBeSelected"};	 
		private static readonly string[] _newMembersReadonlyColumns 
			= new string[]{ "VolumeName", "MediumType", "ShortFingerprint", "Size", "Notes", "GroupBy", "CanBeSelected"};

		#endregion // Statics =============================
	
		#region Contructors =====================================================

		public SelectMediaMembersStep()
		{
			// Make sure to always set a meaningful help key
			_helpKey = "149";
		}

		#endregion // Contructors =======================

		#region Methods =========================================================

		#region Public

		/// <summary>
		/// Set the localized strings.
		/// </summary>
		/// <param name="resourceManager">The resource manager.</param>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			StepName = LocalizationUtils.GetString(resourceManager, 
				Strings.SelectMediaStepText);
			_description = LocalizationUtils.GetString(resourceManager, 
				Strings.SelectMediaStepDesc);
			_errText	= LocalizationUtils.GetString(resourceManager, 
				Strings.MediaOverlapWarningText);
			_errCaption = LocalizationUtils.GetString(resourceManager, 
				Strings.MediaOverlapWarningCaption);
		}

		/// <summary>
		/// Called when the next / back button is pushed and we're leaving this step.
		/// </summary>
		/// <param name="button">Which button was pushed for this step to be left.</param>
		/// <returns></returns>
		public override bool OnLeave( WizardButtons button )
		{
			// Any button other than Next or Back is handled by the base class. Back leaves without
			// updating the configuration.
			if (WizardButtons.Next != button && WizardButtons.Back != button)
				return base.OnLeave(button);

			if (WizardButtons.Back == button)
				return true;
			
			// This must come before the read below, because UpdateConfig writes
			// NEW_MEMBERS_DATA_SET.
			UpdateConfig();
			
			bool showMessage = false;
			MediaDataSet newMembers = (MediaDataSet) StepConfiguration[ConfigItems.NEW_MEMBERS_DATA_SET];
        
			// Go over all storage groups in the policy
			string[] groupsNames = _uiPolicy.GetCustomStorageDeviceGroupNames();
		
			// Long fingerprints of every other media group are compared with the new members. The
			// group being filled is skipped by name.
			for (int i = 0 ; i< groupsNames.Length ; i++)
			{
				if ( _group.Name == groupsNames[i])
					// It is OK to override an existing group.
					continue;
                
				CustomGroup group = _uiPolicy.GetCustomStorageDeviceGroup(groupsNames[i]);
				
				if ( group.Type != CustomGroup.GroupTypes.MEDIA )
					// Only need to check media overlaps.
					continue;

				for (int j = 0, n = group.Size ; j < n ; j++ )
				{
					CustomGroup.Member member = group.GetMember(j);
					string fingerprint = member.GetAttribute("longFingerprint");

					// Once a warning has been shown, every later inner loop stops at its first
					// member, so at most one warning appears.
					if (showMessage)
						// exit as soon as we know to show the message.
						break;

					// The warning does not block leaving. The result comes from the base OnLeave.
					if (null !=	newMembers.Media.FindByLongFingerprint(fingerprint))
					{
						// Found a medium with the same fingerprint as a medium in an 
						// already chosen group. Warn the user.

						showMessage = true;

						ShowMessageBox(MessageBoxButtons.OK,MessageBoxIcon.Warning);
					}
				}
			}

			// call base anyways so that the 'UniqueMember's will not get the two same members:
			bool result = base.OnLeave(button);
				
			return result;
		}

		#endregion // Public

		#region Protected

		protected override SelectMembersControl CreateSelectMembersControl()
		{
			return new SelectMediaMembersControl();
		}


		#endregion // Protected

		#region Privates

		/// <summary>
		/// Called after the next button is pressed and this step
		/// is allowed to leave, to update the config with the appropriate 
		/// data as per this step.
		/// </summary>
		protected override void UpdateConfig()
		{
			MediaDataSet data = this.DataSet as MediaDataSet;
			data.AcceptChanges();
			MediaDataSet.MediaDataTable media = data.Media;
			// Ticked rows that are not already in the group are taken, then reduced to one row per
			// long fingerprint, keeping the first. For example, three ticked rows where two share
			// a fingerprint give two rows.
			DataRow[] selectedMembers = media.Select(CAN_LEAVE_FILTER_EXPRESSION);
			MediaDataSet newMembers = new MediaDataSet();
			// Merge copies the rows into a new data set, so the stored new members are kept apart
			// from the grid's data set.
			newMembers.Merge( GetUniqueMembers_(selectedMembers) );
			StepConfiguration.AcquireModificationLock();
			StepConfiguration[ConfigItems.NEW_MEMBERS_DATA_SET] = newMembers;
			StepConfiguration[ConfigItems.NEW_MEMBERS_HIDDEN_COLUMNS_STRING_ARR] = _newMembersHiddenColumns;
			StepConfiguration[ConfigItems.NEW_MEMBERS_READ_ONLY_COLUMNS_STRING_ARR] = _newMembersReadonlyColumns;
			StepConfiguration.ReleaseModificationLock();
		}

		private DataRow[] GetUniqueMembers_(DataRow[] newMembers)
		{
			// An empty selection is returned as is. Merging it adds no rows.
			if (0 == newMembers.Length)
			{
				// Nothing to do here.
				return newMembers;
			}
            ArrayList uniqueMembers = new ArrayList();
            
			foreach (DataRow dataRow in newMembers)
			{
				MediaDataSet.MediaRow row = (MediaDataSet.MediaRow) dataRow;
				if (! this.AlreadyExists_(uniqueMembers, row) )
				{
					uniqueMembers.Add(row);
				}
			}

			return (DataRow[]) uniqueMembers.ToArray(typeof(DataRow));
		}

		/// <summary>
		/// This is a linear scan, so n rows need up to n*(n-1)/2 comparisons. The fingerprints are
		/// compared as exact, case-sensitive strings.
		/// </summary>
		private bool AlreadyExists_(ArrayList uniqueMembers, MediaDataSet.MediaRow row)
		{
			foreach (MediaDataSet.MediaRow uniqueMember in uniqueMembers)
			{
				if (uniqueMember.LongFingerprint == row.LongFingerprint)
				{
					return true;
				}
			}
			return false;
		}
		#endregion // Privates

		#endregion // Methods =====================
	}
}
