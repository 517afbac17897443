/*
 * Adapts the shared member-selection grid to media. After the base localization it attaches the
 * size and medium-type formatters and sets each column's FormatSpecifier to that provider's
 * SPECIFIER, so Format routes those cells to DoFormat. It then fixes the column order. Grouping
 * expands only the first group and leaves the others as they are.
 */
using Caltavex.Utils.Resources;
using System.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public class SelectMediaMembersControl : SelectMembersControl
	{
		public override void Localize( ResourceManager resourceManager )
		{
			base.Localize( resourceManager );

			//Size
			_grid.Columns["Size"].FormatSpecifier = StorageSizeProvider.SPECIFIER;
			_grid.Columns["Size"].FormatProvider = new StorageSizeProvider(resourceManager);
			
			//MediumType
			_grid.Columns["MediumType"].FormatSpecifier = MediumTypeProvider.SPECIFIER;
			_grid.Columns["MediumType"].FormatProvider = new MediumTypeProvider(resourceManager);

			//Set Order
			_grid.Columns[IS_SELECTED_COLUMN_NAME].VisibleIndex = 0;
			_grid.Columns["VolumeName"].VisibleIndex = 1;
			_grid.Columns["MediumType"].VisibleIndex = 2;
			_grid.Columns["ShortFingerprint"].VisibleIndex = 3;
			_grid.Columns["Size"].VisibleIndex = 4;
			_grid.Columns["ScanTime"].VisibleIndex = 5;
		}

		protected override void _UpdateGrouping()
		{
			//Expand media Group
			_grid.Groups[0].Expand();
		}
	}
}
