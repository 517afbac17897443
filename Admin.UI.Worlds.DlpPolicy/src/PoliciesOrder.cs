/*
 * A dialog for reordering one feature's policies by priority. After construction, the caller must
 * run Init, which stores the resource manager, policy manager and feature name, localizes the
 * text, makes the OK and Cancel buttons equally wide, and fills the priority list box. On OK, each
 * list position key is compared with the stored priority of the policy now at that position. Only
 * changed policies get the new priority, and they are committed in one batch before the dialog
 * closes. Cancel closes without committing anything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;
using Caltavex.Utils.Resources;
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    public class PoliciesOrder : System.Windows.Forms.Form
    {
        #region System.ComponentModel.Container

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Private Members Variables

        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel descriptionLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelBottomButtons_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel6;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout;
        private Caltavex.UI.Common.Controls.Basic.HelpButton buttonHelp_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton okButton_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelButton_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_form;

        #endregion

        #endregion

        #region Resource Strings

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; the values are lookup names, not
        /// display text.
        /// </summary>
        private abstract class Strings
        {
            public const string OK = "OK",
                CANCEL = "Cancel",
                POLICY_ORDER_DESC = "PoliciesOrder_Description",
                WINDOW_TITLE = "PoliciesOrder_WindowTitle";
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Constructor for PoliciesPriority dialog instance
        /// </summary>
        public PoliciesOrder()
        {
            // Only builds the controls; the list stays empty and resourceMgr_ unset until Init is
            // called.
            InitializeComponent();        
        }

        /// <summary>
        /// Init the dialog box
        /// </summary>
        /// <param name="resourceManager">Resource manager</param>
        /// <param name="policyManager">Policy manager</param>
        /// <param name="feature">Feature</param>
        public void Init(ResourceManager resourceManager, IPolicyManager policyManager, string feature)
        {
            // These must be assigned first because Localize and PopulatePoliciesList both read
            // them.
            resourceMgr_ = resourceManager;
            policyManager_ = policyManager;
            feature_ = feature;

            // Localize the dialog
            Localize();

            // Make the dialog's buttons the same width
            Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetButtonsWidthToMax(new Caltavex.UI.Common.Controls.Layout.LayoutXPButton[] {okButton_, cancelButton_});

            // Populate the policies priority list
            PopulatePoliciesList();

            buttonHelp_.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.PolicyOrdering;
        }

        private void Localize()
        {
            // Window title
            Text = LocalizationUtils.GetString(resourceMgr_, Strings.WINDOW_TITLE);

            // Bottom buttons
            okButton_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.OK);
            cancelButton_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.CANCEL);

            // Description
            descriptionLabel_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.POLICY_ORDER_DESC);
        }

        private void PopulatePoliciesList()
        {
            // Each returned DlpPolicy object is later wrapped and, if reordered, has its Priority
            // changed in place by the OK handler.
            DlpPolicy[] fetchedPolicies = policyManager_.GetPoliciesMetadata(feature_);

            //add all associated policies
            foreach (DlpPolicy dlpPolicy in fetchedPolicies)
            {
                // A policy is listed only if it has at least one association and a nonzero
                // priority; the rest never enter the list, so OK never recommits them.
                if (policyManager_.GetPolicyAssociations(dlpPolicy.Id).Count > 0)
                {
                    if (dlpPolicy.Priority != 0)
                    {
                        // The existing priority becomes the list box key, and the wrapper lets the
                        // box display the policy's Name.
                        priorityListbox_.AddItem(new PolicyNameRepresentation(dlpPolicy), Convert.ToInt64(dlpPolicy.Priority));
                    }
                }
            }
        }

        /// <summary>
        /// OK button on click event, update the priority of policies if any were changed
        /// </summary>
        private void okButton_Click_(object sender, EventArgs e)
        {
            // Get the new policies with their update priority
            SortedList<long, object> newPrioritizedPolicies = priorityListbox_.GetPrioritizedValues();

            // convert sortedlist to a list of policies
            List<DlpPolicy> newPolicies = new List<DlpPolicy>();

            // update the object priority
            foreach (long key in newPrioritizedPolicies.Keys)
            {
               // Every item was added as a PolicyNameRepresentation in PopulatePoliciesList, so
               // the cast recovers the wrapped policy.
               PolicyNameRepresentation pnp = newPrioritizedPolicies[key] as PolicyNameRepresentation;
               DlpPolicy policy = pnp.Policy;

               // Example: A has priority 3 and B has 7; if the user swaps them, key 3 now holds B
               // and key 7 holds A, both differ from their stored values, and both are updated and
               // committed; an untouched order changes nothing.
               if (key != policy.Priority)
               {
                    // Writes to the same DlpPolicy instance held by the wrapper, so the object
                    // passed to CommitPolicies carries its new priority.
                    policy.Priority = Convert.ToInt64(key);
                    // Add policy to the list to commit new prioeties
                    newPolicies.Add(policy as DlpPolicy);
               }
            }

            // With an empty list the commit call is skipped entirely, so pressing OK without
            // reordering sends nothing.
            if (newPolicies.Count > 0)
            {
                // Save the new policies with the new priority
                policyManager_.CommitPolicies(newPolicies, true, true);
            }

            // The designer sets DialogResult.OK on this button, so a caller using ShowDialog sees
            // OK whether or not anything was committed.
            Close();
        }

        /// <summary>
        /// Cancel button on click event function, close the dialog
        /// </summary>
        private void cancelButton_Click_(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.Cancel, and no priorities are changed.
            Close();
        }


        private void PoliciesOrder_Load(object sender, System.EventArgs e)
        {
            // Sizes the form to the grid-bag layout's preferred size at load time, so text
            // localized in Init counts when Init runs before the dialog is shown.
            Size = GBL_form.PreferredLayoutSize();
        }
        #endregion

        #region Member Functions

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only on an explicit Dispose call rather
            // than during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }



        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PoliciesOrder));
            this.components = new System.ComponentModel.Container();
            this.bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.panelBottomButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutPanel6 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.buttonHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.okButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.descriptionLabel_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.GBL_form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.priorityListbox_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PriorityListbox();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout)).BeginInit();
            this.panelBottomButtons_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_form)).BeginInit();
            this.SuspendLayout();
            // 
            // bottomGridBagLayout
            // 
            this.bottomGridBagLayout.ContainerControl = this.panelBottomButtons_;
            // 
            // panelBottomButtons_
            // 
            this.GBL_form.SetConstraints(this.panelBottomButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this.panelBottomButtons_.Controls.Add(this.layoutPanel6);
            this.panelBottomButtons_.Controls.Add(this.buttonHelp_);
            this.panelBottomButtons_.Controls.Add(this.okButton_);
            this.panelBottomButtons_.Controls.Add(this.cancelButton_);
            this.panelBottomButtons_.Location = new System.Drawing.Point(10, 290);
            this.GBL_form.SetMinimumSize(this.panelBottomButtons_, new System.Drawing.Size(315, 23));
            this.panelBottomButtons_.Name = "_panelBottomButtons";
            this.GBL_form.SetPreferredSize(this.panelBottomButtons_, new System.Drawing.Size(315, 23));
            this.panelBottomButtons_.PreferredSize = new System.Drawing.Size(315, 23);
            this.panelBottomButtons_.Size = new System.Drawing.Size(315, 23);
            this.panelBottomButtons_.TabIndex = 5;
            // 
            // layoutPanel6
            // 
            this.bottomGridBagLayout.SetConstraints(this.layoutPanel6, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel6.Location = new System.Drawing.Point(0, 0);
            this.bottomGridBagLayout.SetMinimumSize(this.layoutPanel6, new System.Drawing.Size(0, 0));
            this.layoutPanel6.Name = "layoutPanel6";
            this.bottomGridBagLayout.SetPreferredSize(this.layoutPanel6, new System.Drawing.Size(0, 0));
            this.layoutPanel6.PreferredSize = new System.Drawing.Size(0, 0);
            this.layoutPanel6.Size = new System.Drawing.Size(0, 0);
            this.layoutPanel6.TabIndex = 29;
            // 
            // buttonHelp_
            // 
            this.bottomGridBagLayout.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this.buttonHelp_.Location = new System.Drawing.Point(0, 0);
            this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this.buttonHelp_.Name = "_buttonHelp";
            this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this.buttonHelp_.Pressed = false;
            this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this.buttonHelp_.Size = new System.Drawing.Size(22, 22);
            this.buttonHelp_.TabIndex = 28;
            // 
            // okButton_
            // 
            this.okButton_.AutoSize = true;
            this.bottomGridBagLayout.SetConstraints(this.okButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.okButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton_.HGap = 15;
            this.okButton_.Location = new System.Drawing.Point(117, 0);
            this.okButton_.Name = "_okButton";
            this.okButton_.Size = new System.Drawing.Size(88, 23);
            this.okButton_.TabIndex = 7;
            this.okButton_.Text = "_okButton";
            this.okButton_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.okButton_.Click += new System.EventHandler(this.okButton_Click_);
            // 
            // cancelButton_
            // 
            this.cancelButton_.AutoSize = true;
            this.bottomGridBagLayout.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton_.HGap = 15;
            this.cancelButton_.Location = new System.Drawing.Point(205, 0);
            this.cancelButton_.Name = "_cancelButton";
            this.cancelButton_.Size = new System.Drawing.Size(110, 23);
            this.cancelButton_.TabIndex = 8;
            this.cancelButton_.Text = "_cancelButton";
            this.cancelButton_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.cancelButton_.Click += new System.EventHandler(this.cancelButton_Click_);
            // 
            // descriptionLabel_
            // 
            this.descriptionLabel_.AutoSize = true;
            this.GBL_form.SetConstraints(this.descriptionLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this.descriptionLabel_.Location = new System.Drawing.Point(10, 10);
            this.descriptionLabel_.MaximumSize = new System.Drawing.Size(381, 0);
            this.descriptionLabel_.Name = "_descriptionLabel";
            this.descriptionLabel_.Size = new System.Drawing.Size(90, 13);
            this.descriptionLabel_.TabIndex = 3;
            this.descriptionLabel_.Text = "_descriptionLabel";
            // 
            // GBL_form
            // 
            this.GBL_form.ContainerControl = this;
            // 
            // priorityListbox_
            // 
            this.GBL_form.SetConstraints(this.priorityListbox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this.priorityListbox_.Location = new System.Drawing.Point(10, 43);
            this.priorityListbox_.MinimumSize = new System.Drawing.Size(70, 100);
            this.GBL_form.SetMinimumSize(this.priorityListbox_, new System.Drawing.Size(255, 220));
            this.priorityListbox_.Name = "_priorityListbox";
            this.GBL_form.SetPreferredSize(this.priorityListbox_, new System.Drawing.Size(255, 220));
            this.priorityListbox_.Size = new System.Drawing.Size(315, 227);
            this.priorityListbox_.TabIndex = 6;
            // 
            // PoliciesOrder
            // 
            this.AcceptButton = this.okButton_;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.CancelButton = this.cancelButton_;
            this.ClientSize = new System.Drawing.Size(335, 323);
            this.Controls.Add(this.priorityListbox_);
            this.Controls.Add(this.descriptionLabel_);
            this.Controls.Add(this.panelBottomButtons_);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 350);
            this.Name = "PoliciesOrder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PoliciesOrder";
            this.Load += new System.EventHandler(this.PoliciesOrder_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout)).EndInit();
            this.panelBottomButtons_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GBL_form)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region PolicyNameRepresentation Class

        /// <summary>
        /// PolicyNameRepresentation internal class
        /// </summary>
        private class PolicyNameRepresentation
        {
            // policy
            private DlpPolicy policy_;

            /// <summary>
            /// Gives the OK handler the policy object whose priority it compares and updates.
            /// </summary>
            public DlpPolicy Policy
            {
                get
                {
                    return policy_;
                }
            }

            // ctor
            public PolicyNameRepresentation(DlpPolicy policy)
            {
                policy_ = policy;
            }

            /// <summary>
            /// overridden ToString method
            /// </summary>
            /// <returns>name</returns>
            public override string ToString()
            {
                // The list box shows items through ToString, so each entry displays the policy
                // name.
                return policy_.Name;
            }
        }

        #endregion

        /// <summary>
        /// the resource manager
        /// </summary>
        private ResourceManager resourceMgr_;

        /// <summary>
        /// the policy manager
        /// </summary>
        private IPolicyManager policyManager_;

        /// <summary>
        /// the feature
        /// </summary>
        private string feature_;

        /// <summary>
        /// Holds the list entries keyed by priority; created in InitializeComponent, filled by
        /// PopulatePoliciesList and read back by the OK handler.
        /// </summary>
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PriorityListbox priorityListbox_;
    }
}
