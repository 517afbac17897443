/*
 * Displays one data label as a compact card: an icon, a title and an Edit link on the top row,
 * with a one-line description beneath, arranged by a grid-bag layout manager. Localize supplies
 * the placeholder and link text, and setting DataLabel then shows either the label's formatted
 * description or that placeholder. Clicking Edit raises EditClicked with the current label and
 * reloads the description after the handlers return. Hosts read a fixed size through
 * IProvideLayoutInformation.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;

using Caltavex.Common.Policy.Inspector;

using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Shows a data label's icon, title and description with an Edit link. The owner handles
    /// EditClicked, and the description is reloaded after the handlers return.
    /// </summary>
    internal class DataLabelThumbnail : UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Each value is passed to LocalizationUtils.GetString to look up the matching localized
        /// text.
        /// </summary>
        private enum Strings
        {
            EditLink,
            EmptyDescription
        }

        /// <summary>
        /// Raised only from the Edit link click, and it carries the current label, which may be
        /// null.
        /// </summary>
        public event EventHandler<DataLabelEventArgs> EditClicked;

        private DataLabel dataLabel_;
        /// <summary>
        /// Placeholder shown when there is no label, no description, or a disabled label. It stays
        /// empty until Localize runs.
        /// </summary>
        private string emptyDescription_ = string.Empty;

        /// <summary>
        /// Holds layoutManager_, which the designer creates with this container, so Dispose
        /// releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GridBagLayout layoutManager_;
        private AutoSizeLabel lblTitle_;
        private LinkLabel lnkEdit_;
        private PictureBox picture_;
        private LayoutPanel pnlMessage_;
        private Label lblDesc_;

		public DataLabelThumbnail()
 		{
			InitializeComponent();
        }

		/// <summary>
		/// Call this before setting DataLabel so the placeholder text is known when the label
		/// loads.
		/// </summary>
		public void Localize(ResourceManager resourceManager)
		{
			Font = LocalizationUtils.NormalFont;
			lblTitle_.Font = LocalizationUtils.LargeFont;
            emptyDescription_ = LocalizationUtils.GetString<Strings>(resourceManager, Strings.EmptyDescription);
            // Replaces the designer's "Description" text, so the placeholder shows even if
            // DataLabel is never set.
            lblDesc_.Text = emptyDescription_;
			lnkEdit_.Text = LocalizationUtils.GetString<Strings>(resourceManager, Strings.EditLink);
		}

		public Image TitleImage
		{
            get { return picture_.Image; }
            set { picture_.Image = value; }
		}

		public string Title
		{
			get { return lblTitle_.Text; }
			set { lblTitle_.Text = value; }
		}

        public DataLabel DataLabel
        {
            get { return dataLabel_; }

            set
            {
                // Assigning null or the same label still reloads the description, and null ends in
                // the placeholder.
                dataLabel_ = value;
                LoadDataLabel_();
            }
        }


		private void LoadDataLabel_()
		{
            // A null label gives empty text, which the check below replaces with the placeholder.
            // The IsNullOrEmpty test comes first, so Enabled is never read on a null label.
            lblDesc_.Text = dataLabel_ == null ? string.Empty : dataLabel_.GetFormat(DataLabel.Formats.RTFWithouNameAndProperties);

            // For example, an enabled label with an empty format shows the placeholder, and so
            // does a disabled label that has text.
            if (string.IsNullOrEmpty(lblDesc_.Text) || !dataLabel_.Enabled)
            {
                lblDesc_.Text = emptyDescription_;                
            }
		}

		/// <summary>
		/// Subscribers run synchronously and may change the label in place. Reloading afterwards
		/// shows their changes.
		/// </summary>
		private void EndUserMessageThumbnail_EditClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            if (EditClicked != null)
            {
                EditClicked(this, new DataLabelEventArgs(dataLabel_));
            }
            // This runs even when there are no subscribers, and it picks up in-place edits either
            // way.
            LoadDataLabel_();
		}

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Fixed at 400 by 67 for both minimum and preferred size.
        /// </summary>
        Size IProvideLayoutInformation.MinimumSize
        {
            get { return new Size(400, 67); }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            // Matches MinimumSize, so the layout never grows or shrinks the card.
            get { return new Size(400, 67); }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call disposes the child controls, and the branch above disposes only the
            // component container.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Grid cells: picture at column 0, title at column 1 with horizontal stretch, Edit link at
        /// column 4 anchored east, and the description panel on row 1 spanning seven columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutManager_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblTitle_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.picture_ = new System.Windows.Forms.PictureBox();
            this.lnkEdit_ = new System.Windows.Forms.LinkLabel();
            this.pnlMessage_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblDesc_ = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.layoutManager_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture_)).BeginInit();
            this.pnlMessage_.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutManager_
            // 
            this.layoutManager_.ContainerControl = this;
            // 
            // lblTitle_
            // 
            this.lblTitle_.AutoEllipsis = true;
            this.layoutManager_.SetConstraints(this.lblTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblTitle_.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblTitle_.Location = new System.Drawing.Point(52, 10);
            this.layoutManager_.SetMinimumSize(this.lblTitle_, new System.Drawing.Size(373, 24));
            this.lblTitle_.Name = "lblTitle_";
            this.layoutManager_.SetPreferredSize(this.lblTitle_, new System.Drawing.Size(373, 24));
            this.lblTitle_.Size = new System.Drawing.Size(373, 24);
            this.lblTitle_.TabIndex = 0;
            this.lblTitle_.Text = "Title";
            // 
            // picture_
            // 
            this.layoutManager_.SetConstraints(this.picture_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this.picture_.Location = new System.Drawing.Point(0, 6);
            this.picture_.Name = "picture_";
            this.picture_.Size = new System.Drawing.Size(32, 32);
            this.picture_.TabIndex = 1;
            this.picture_.TabStop = false;
            // 
            // lnkEdit_
            // 
            this.lnkEdit_.AutoSize = true;
            this.layoutManager_.SetConstraints(this.lnkEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.lnkEdit_.Location = new System.Drawing.Point(425, 20);
            this.lnkEdit_.Name = "lnkEdit_";
            this.lnkEdit_.Size = new System.Drawing.Size(25, 13);
            this.lnkEdit_.TabIndex = 4;
            this.lnkEdit_.TabStop = true;
            this.lnkEdit_.Text = "Edit";
            this.lnkEdit_.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkEdit_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EndUserMessageThumbnail_EditClicked);
            // 
            // pnlMessage_
            // 
            this.layoutManager_.SetConstraints(this.pnlMessage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 7, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 0), 0, 0, false));
            this.pnlMessage_.Controls.Add(this.lblDesc_);
            this.pnlMessage_.Location = new System.Drawing.Point(0, 43);
            this.layoutManager_.SetMinimumSize(this.pnlMessage_, new System.Drawing.Size(430, 18));
            this.pnlMessage_.Name = "pnlMessage_";
            this.pnlMessage_.PreferredSize = new System.Drawing.Size(430, 18);
            this.layoutManager_.SetPreferredSize(this.pnlMessage_, new System.Drawing.Size(430, 18));
            this.pnlMessage_.Size = new System.Drawing.Size(430, 18);
            this.pnlMessage_.TabIndex = 5;
            // 
            // lblDesc_
            // 
            this.lblDesc_.AutoEllipsis = true;
            this.lblDesc_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDesc_.Location = new System.Drawing.Point(0, 0);
            this.lblDesc_.Name = "lblDesc_";
            this.lblDesc_.Size = new System.Drawing.Size(430, 18);
            this.lblDesc_.TabIndex = 0;
            this.lblDesc_.Text = "Description";
            // 
            // DataLabelThumbnail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.pnlMessage_);
            this.Controls.Add(this.lnkEdit_);
            this.Controls.Add(this.picture_);
            this.Controls.Add(this.lblTitle_);
            this.Name = "DataLabelThumbnail";
            this.Size = new System.Drawing.Size(450, 67);
            ((System.ComponentModel.ISupportInitialize)(this.layoutManager_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture_)).EndInit();
            this.pnlMessage_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Carries the label given at construction. It is read-only, so handlers can change the
        /// label's contents but not swap it for another.
        /// </summary>
        public class DataLabelEventArgs : EventArgs
        {
            private readonly DataLabel label_;
            public DataLabelEventArgs(DataLabel label)
            {
                label_ = label;
            }

            public DataLabel DataLabel
            {
                get { return label_; }
            }
        }
    }
}
