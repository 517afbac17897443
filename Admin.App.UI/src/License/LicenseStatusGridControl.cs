/*
 * Shows a read-only grid with one row per licensed feature, listing the localized feature name,
 * total seats, used seats and expiry, with the feature column three times as wide as each other
 * column. Init stores the resource manager, builds and localizes the columns only on its first
 * call, then fills the rows through RefreshLicenseDetails. RefreshLicenseDetails can later be
 * called alone to rebuild the rows from new license info. Rows come from the branding feature
 * list, or from all feature names, filtered by a visibility attribute. Column widths are
 * recomputed after every refresh and every grid resize.
 */
namespace Caltavex.Protector.Admin.App.UI.License
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Xceed.Grid;

    using Caltavex.Common;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils;
	using Caltavex.Utils.Collections;
	using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Resources;

    using Syncfusion.Windows.Forms.Tools;


    public class LicenseStatusGridControl : UserControl, IProvideLayoutInformation
    {
        #region nested
        /// <summary>
        /// Resource keys looked up through LocalizationUtils; AddRow_ joins the feature prefix and
        /// a feature name with an underscore to form a label key.
        /// </summary>
        private abstract class Strings
        {
            public const string LicenseStatusGridControl_columnFeature = "LicenseStatusGridControl_columnFeature";
            public const string LicenseStatusGridControl_columnSeats = "LicenseStatusGridControl_columnSeats";
            public const string LicenseStatusGridControl_columnUsedSeats = "LicenseStatusGridControl_columnUsedSeats";
            public const string LicenseStatusGridControl_columnExpiry = "LicenseStatusGridControl_columnExpiry";
            public const string LicenseStatusGridControl_Perpetual = "LicenseStatusGridControl_Perpetual";
            public const string LicenseStatusGridControl_NotAssigned = "LicenseStatusGridControl_NotAssigned";
            public const string LicenseStatusGridControl_Expired = "LicenseStatusGridControl_Expired";
            public const string LicenseStatusGridControl_FeatureKeyPrefix = "Licensing_Feature";
        }

        /// <summary>
        /// Field names of the grid columns, used both to create the columns and to address cells
        /// and column widths.
        /// </summary>
        private abstract class GridColumns
        {
            public const string Feature = "feature";
            public const string Seats = "seats";
            public const string UsedSeats = "usedSeats";
            public const string Expiry = "expiry";
        }
        #endregion

        #region fields
        private System.Resources.ResourceManager resourceManager_;

        // cache localized strings
        private string stringPerpetual_;
        private string stringNotAssigned_;
        private string stringExpired_;

        // grid columns
        private Column columnFeature_;
        private Column columnSeats_;
        private Column columnUsedSeats_;
        private Column columnExpiry_;

        /// <summary>
        /// Set after the first Init so the columns are created and localized once; repeated Init
        /// calls go straight to refreshing the rows.
        /// </summary>
        private bool initialized_;
		private System.ComponentModel.IContainer components;
        private Xceed.Grid.GridControl gridLicense_;
        private Xceed.Grid.ColumnManagerRow columnManagerRow_;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseStatusGridControl()
		{
			InitializeComponent();
        }

        /// <summary>
        /// Initializes the control
        /// </summary>
        /// <param name="resourceManager">A resource manager used for localization</param>
		/// <param name="licensingInfo">License info</param>
		public void Init(System.Resources.ResourceManager resourceManager, ILicensingInfo licensingInfo)
        {
            ArgumentGuard.NotNull(resourceManager, "resourceManager");
			ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

			// Replaced on every call, but column titles and the cached strings are read only on
			// the first call, so a later manager affects only the feature names written by
			// AddRow_.
			resourceManager_ = resourceManager;

            if (!initialized_)
            {
                Init_();
                Localize_();

                initialized_ = true;
            }

			RefreshLicenseDetails(licensingInfo);
        }

        /// <summary>
        /// Refreshes grid with updated license information
        /// </summary>
        /// <param name="licensingInfo">License info</param>
		public void RefreshLicenseDetails(ILicensingInfo licensingInfo)
		{
			ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

			// Rows are rebuilt from scratch on each refresh, so no stale feature rows remain.
			gridLicense_.DataRows.Clear();

            string featureString = BrandingUtils.GetText("SupportedFeatures");
            string[] supportedFeatures;

            // A missing or empty branding value means every ApplicationFeatures name is
            // considered. Otherwise the comma-separated list is split as is, without trimming, so
            // each entry must match an enum member name exactly.
            if (string.IsNullOrEmpty(featureString))
                supportedFeatures = Enum.GetNames(typeof(ApplicationFeatures));
            else
                supportedFeatures = featureString.Split(',');

			foreach (string feature in supportedFeatures)
			{
                if (IsVisibleFeature_(feature))
				    AddRow_(licensingInfo, feature);
			}

			// The _ActionManager row is appended last on every refresh, without the visibility
			// check.
			AddRow_(licensingInfo, ApplicationFeatures._ActionManager.ToString());

			AdjustGridColumns_();
		}

        /// <summary>
        /// Selects which licensed features will be displayed (only if the feature has a "Visible feature" tag).
        /// </summary>
        /// <param name="feature">The string name of the requested feature</param>
        /// <returns>True if the feature is to be displayed</returns>
        private bool IsVisibleFeature_(string feature)
        {
            Type MyEnumType = typeof(Caltavex.Common.ApplicationFeatures);
            // Reflection finds the enum member by name. The first member and its first attribute
            // are read without checks, so the name must match an existing member that carries
            // VisibleFeatureAttribute.
            MemberInfo[] MyMemberInfo = MyEnumType.GetMember(feature);
            object[] attrib = MyMemberInfo[0].GetCustomAttributes(typeof(Caltavex.Common.VisibleFeatureAttribute), false);

            return ((Caltavex.Common.VisibleFeatureAttribute)attrib[0]).IsVisibleFeature;
        }

		/// <summary>
		/// Add row to the grid for the given feature.
		/// </summary>
		/// <param name="licensingInfo">License info</param>
		/// <param name="feature">Feature name</param>
		private void AddRow_(ILicensingInfo licensingInfo, string feature)
		{
            DataRow row = gridLicense_.DataRows.AddNew();

			row.BeginEdit();
            // The label key takes the form Licensing_Feature_<name> and is looked up in the
            // resource manager stored by Init.
            row.Cells[GridColumns.Feature].Value = LocalizationUtils.GetString(resourceManager_, string.Format("{0}_{1}", Strings.LicenseStatusGridControl_FeatureKeyPrefix, feature));

			// Unsupported features show the not-assigned text in all three value columns; EndEdit
			// runs before the early return so the row edit is committed.
			if (!licensingInfo.IsFeatureSupported(feature))
			{
				row.Cells[GridColumns.Seats].Value = stringNotAssigned_;
				row.Cells[GridColumns.UsedSeats].Value = stringNotAssigned_;
				row.Cells[GridColumns.Expiry].Value = stringNotAssigned_;
				row.EndEdit();

				return;
			}

			// Seat counts are stored as strings because every column is created with type string.
			if (licensingInfo.IsFeatureWithSeats(feature))
			{
				row.Cells[GridColumns.Seats].Value = licensingInfo.GetFeatureSeatsCount(feature).ToString();
				row.Cells[GridColumns.UsedSeats].Value = licensingInfo.GetFeatureActiveSeatsCount(feature).ToString();
			}
			else
			{
				row.Cells[GridColumns.Seats].Value = stringNotAssigned_;
				row.Cells[GridColumns.UsedSeats].Value = stringNotAssigned_;
			}

			// Permanent features show the perpetual text; others show an optional expired marker
			// followed by a date.
			if (licensingInfo.IsFeaturePermanent(feature))
			{
                row.Cells[GridColumns.Expiry].Value = stringPerpetual_;
			}
			else
			{
				System.Text.StringBuilder expiration = new System.Text.StringBuilder();

				if (licensingInfo.IsFeatureExpired(feature))
					expiration.AppendFormat("{0} ", stringExpired_);

				// The date is derived from days left rather than read from the license: with 10
				// days left it shows the current culture's short date ten days from now.
				DateTime day = DateTime.Now + new TimeSpan(licensingInfo.GetFeatureDaysLeft(feature), 0, 0, 0);
				expiration.Append(day.ToString("d"));

                row.Cells[GridColumns.Expiry].Value = expiration.ToString();
            }

			row.EndEdit();
		}

        /// <summary>
        /// Initialize grid columns, event handlers.
        /// </summary>
		private void Init_()
        {            
            ControlUtils.ReduceFlickering(this);

            // create columns
            columnFeature_ = new Column(GridColumns.Feature, typeof(string));
            columnSeats_ = new Column(GridColumns.Seats, typeof(string));
            columnUsedSeats_ = new Column(GridColumns.UsedSeats, typeof(string));
            columnExpiry_ = new Column(GridColumns.Expiry, typeof(string));

            gridLicense_.Columns.Add(columnFeature_);
            gridLicense_.Columns.Add(columnSeats_);
            gridLicense_.Columns.Add(columnUsedSeats_);
            gridLicense_.Columns.Add(columnExpiry_);

            // apply style
            ControlUtils.SetGridStyle(gridLicense_);
            // Read-only mode, no selection and a fixed column order leave the grid display-only.
            gridLicense_.ReadOnly = true;

            gridLicense_.SelectionMode = SelectionMode.None;

            // Resizing the grid reruns AdjustGridColumns_ so the widths keep matching the client
            // width.
            gridLicense_.Resize += new EventHandler(gridLicense_Resize_);
            columnManagerRow_.AllowColumnReorder = false;
        }

        /// <summary>
        /// Localize the grid's columns
        /// </summary>
        private void Localize_()
        {
            // Must run before any AddRow_ call, since AddRow_ writes the cached perpetual,
            // not-assigned and expired strings.
            Font = LocalizationUtils.NormalFont;

            columnFeature_.Title = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_columnFeature);
            columnSeats_.Title = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_columnSeats);
            columnUsedSeats_.Title = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_columnUsedSeats);
            columnExpiry_.Title = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_columnExpiry);

            stringPerpetual_ = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_Perpetual);
            stringNotAssigned_ = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_NotAssigned);
            stringExpired_ = LocalizationUtils.GetString(resourceManager_, Strings.LicenseStatusGridControl_Expired);
        }

		/// <summary>
		/// Adjusts grid display on resize
		/// </summary>
        private void gridLicense_Resize_(object sender, EventArgs e)
        {
			AdjustGridColumns_();
		}

		/// <summary>
		/// Adjusts grid columns' width
		/// </summary>
		private void AdjustGridColumns_()
		{
            int width = gridLicense_.ClientRectangle.Width;

            // Two extra units are counted so the feature column can take three units while each of
            // the other three columns takes one.
            int numberOfColumns = gridLicense_.Columns.Count + 2;

            // For a 531-pixel client width: 531 / 6 = 88 by integer division, minus 1 gives 87.
            // The three value columns get 87 each and the feature column 261, totalling 522 and
            // leaving a few pixels spare.
            int columnWidth = width / numberOfColumns - 1;

            foreach (Column column in gridLicense_.Columns)
            {
                if (column.FieldName != GridColumns.Feature)
                {
                    column.Width = columnWidth;
                }
            }

            gridLicense_.Columns[GridColumns.Feature].Width = 3 * columnWidth;
        }

        #region IProvideLayoutInformation Members
        /// <summary>
        /// Informs about the minimum control size required
        /// for layouting.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		System.Drawing.Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
        {
            get
            {
                // Both minimum and preferred sizes report the current size, so the hosting layout
                // keeps the control at whatever size it already has.
                return this.Size;
            }
        }

        /// <summary>
        /// Informs about the preferred control size required
        /// for layouting.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		System.Drawing.Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
        {
            get
            {
                return this.Size;
            }
        }
        #endregion

        #region destructors

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.gridLicense_ = new Xceed.Grid.GridControl();
            this.columnManagerRow_ = new Xceed.Grid.ColumnManagerRow();

            ((System.ComponentModel.ISupportInitialize)(this.gridLicense_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow_)).BeginInit();
			this.SuspendLayout();

            this.gridLicense_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLicense_.FixedHeaderRows.Add(this.columnManagerRow_);
            this.gridLicense_.Location = new System.Drawing.Point(0, 0);
            this.gridLicense_.Name = "_gridLicense";
            this.gridLicense_.Size = new System.Drawing.Size(531, 227);
			this.gridLicense_.TabIndex = 1;
            // 
            // LicenseStatusGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridLicense_);
			this.Name = "LicenseStatusGridControl";
			this.Size = new System.Drawing.Size(531, 227);
            ((System.ComponentModel.ISupportInitialize)(this.gridLicense_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow_)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

    }
}
