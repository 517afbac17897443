/*
 * Hosts a DomainTree inside a modal OK/Cancel form and passes the tree's selection and option
 * properties straight through to callers. The constructor builds the controls, applies the shared
 * icon and colour, and gives the tree its DomainTreeLogic. It then localizes only when a resource
 * manager was given. The tree itself is initialized later, in the Load handler, so options the
 * caller sets between construction and showing take effect. After the dialog closes, callers read
 * RecursiveSelectedNodes, SelectedNode or SelectedVisualNodes, which all still come from the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.UI;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
    #region StrongName
    /// <summary>
    /// Dialog box contains <see cref="DomainTree"/>.
    /// </summary>
    #endregion
    public class DomainBrowserDialog : Form
    {
        #region StrongName
        /// <summary>
        /// Initializes a new instance of <see cref="DomainBrowserDialog"/> class
        /// using the default resourceManager.
        /// </summary>
        /// <param name="domainLogic">. Providers <see cref="DomainTreeLogic"/></param>
        #endregion
        public DomainBrowserDialog(DomainTreeLogic domainLogic)
            : this(LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name+".Strings"),
                domainLogic)
        {
        }


        #region StrongName
        /// <summary>
        /// Initializes a new instance of <see cref="DomainBrowserDialog"/> class
        /// using <paramref name="resourceMgr"/> as resourceManager to the strings.
        /// </summary>
        /// <param name="resourceMgr">If null will not localize.</param>
        /// <param name="domainLogic">. Providers <see cref="DomainTreeLogic"/></param>
        #endregion
        public DomainBrowserDialog(ResourceManager resourceMgr, DomainTreeLogic domainLogic)
        {
            // This must run first, because _tree and both buttons are created here; the
            // assignments and localization below would otherwise hit null fields.
            InitializeComponent();

            Icon = ControlUtils.CompanyIcon;
            BackColor = ControlUtils.CommonBackgroundColor;

            // The tree only uses this logic when Init runs on Load, so it must be set before the
            // dialog is shown.
            _tree.DomainLogic = domainLogic;
            _resourceManager = resourceMgr;

            // With a null manager, the English designer texts "OK", "Cancel" and "Domain browser"
            // stay in place.
            if (resourceMgr != null)
            {
                _Localize();
            }
        }

        #region StrongName
        /// <summary>
        /// Returns the recursively created DirectoryObject (with the PartsUnselected) for each
        /// of the chosen nodes.If multi-select isn't allowed, a list containing
        /// the selected directory object will be returned, if selected. If no items selected, returns empty list.
        /// </summary>
        #endregion
        public List<DirectoryObject> RecursiveSelectedNodes
        {
            // No selection is cached here; every read goes to the tree, so it reflects the tree's
            // current state.
            get { return _tree.RecursiveSelectedNodes; }
        }

        #region StrongName
        /// <summary>
        /// Gets <see cref="DirectoryObject"/> that represents the chosen node.
        /// May be null if not selected.
        /// </summary>
        #endregion
        public DirectoryObject SelectedNode
        {
            get { return _tree.SelectedNode; }
        }

        #region StrongName
        /// <summary>
        /// Returns the visual representation of the DominVisualTree.Should be used if
        /// AllowMultiSelection is true to allow visual representation of the ValuePanel
        /// for each of the selected objects. </summary>
        #endregion
        public List<string> SelectedVisualNodes
        {
            get { return _tree.SelectedVisualNodes; }
        }

        #region StrongName
        /// <summary>
        /// Gets or sets whether multi selection is allowed or not.
        /// </summary>
        #endregion
        public bool AllowMultiSelection
        {
            get { return _tree.AllowMultiSelection; }
            // The designer sets this to true, so the dialog allows multi-selection unless the
            // caller turns it off before showing it.
            set { _tree.AllowMultiSelection = value; }
        }

        #region StrongName
        /// <summary>
        /// When true, shows only elements not already in the domain.
        /// </summary>
        #endregion
        public bool ShowOnlyNotInDomain
        {
            get { return _tree.ShowOnlyNotInDomain; }
            set { _tree.ShowOnlyNotInDomain = value; }
        }

        #region Overrides of Form

        /// <summary>
        /// components owns the two Syncfusion layout managers created in InitializeComponent, so
        /// they are disposed together with the form.
        /// </summary>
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


        #region Localization


        //VS.Net2003 bug : labels strings are not extracted from
        //               : Form/UC .resx!!!
        //The setting of the localized strings is done in a private class
        //so the English string, that appear in the designer, won't be
        //cleaned when saving the data in the designer
        private static class Strings
        {
            /// <summary>
            /// These are resource keys, not display text; the two buttons use shared "Common_"
            /// keys, while the caption has its own key.
            /// </summary>
            public const string DomainBrowserDialog_okBtn = "Common_OK";
            public const string DomainBrowserDialog_cancelBtn = "Common_Cancel";
            public const string DomainBrowserDialog = "DomainBrowserDialog";
        }

        #endregion

        IContainer components;
        ResourceManager _resourceManager;

        private void _okBtn_Click(object sender, EventArgs e)
        {
            // OK is also the AcceptButton, so Enter reaches this handler. Cancel needs no handler,
            // because its DialogResult property closes the form.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _Localize()
        {
            _okBtn.Text = LocalizationUtils.GetString(_resourceManager, Strings.DomainBrowserDialog_okBtn);
            _cancelBtn.Text = LocalizationUtils.GetString(_resourceManager, Strings.DomainBrowserDialog_cancelBtn);
            Text = LocalizationUtils.GetString(_resourceManager, Strings.DomainBrowserDialog);
            // The tree draws its own strings from the same resource manager.
            _tree.Localize(_resourceManager);

            // This runs after the texts are set, because translated captions can differ in length
            // and both buttons are widened to the widest one.
            LayoutXPButton.SetButtonsWidthToMax(
                    new LayoutXPButton[]
                        {
                            _okBtn,
                            _cancelBtn
                        });
        }

        private void DomainBrowserDialog_Load(object sender, System.EventArgs e)
        {
            // This is deferred to Load so that DomainLogic and options such as ShowOnlyNotInDomain
            // are all in place before the tree fills.
            _tree.Init();
        }

        #region Code generated by the Windows Forms Designer

        private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
        private System.Windows.Forms.Panel _buttonsPanel;
        private Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree _tree;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _buttonsGridBagLayout;
        private LayoutXPButton _okBtn;
        private LayoutXPButton _cancelBtn;

        /// <summary>
        /// The border layout keeps 20-pixel margins, puts the tree in the centre and the button
        /// panel at the bottom. In the grid bag, OK sits in column 0 with weight 1 and Cancel in
        /// column 1 with a 10-pixel left inset.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._buttonsPanel = new System.Windows.Forms.Panel();
            this._okBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._cancelBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._tree = new Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree();
            this._buttonsGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
            this._buttonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._buttonsGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainBorderLayout
            // 
            this._mainBorderLayout.BottomMargin = 20;
            this._mainBorderLayout.ContainerControl = this;
            this._mainBorderLayout.HGap = 0;
            this._mainBorderLayout.HorzFarMargin = 20;
            this._mainBorderLayout.HorzNearMargin = 20;
            this._mainBorderLayout.TopMargin = 20;
            this._mainBorderLayout.VGap = 0;
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.Controls.Add(this._okBtn);
            this._buttonsPanel.Controls.Add(this._cancelBtn);
            this._buttonsPanel.Location = new System.Drawing.Point(20, 278);
            this._buttonsPanel.Name = "_buttonsPanel";
            this._mainBorderLayout.SetPosition(this._buttonsPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this._mainBorderLayout.SetPreferredSize(this._buttonsPanel, new System.Drawing.Size(240, 43));
            this._buttonsPanel.Size = new System.Drawing.Size(240, 43);
            this._buttonsPanel.TabIndex = 1;
            // 
            // _okBtn
            // 
            this._buttonsGridBagLayout.SetConstraints(this._okBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._okBtn.HGap = 15;
            this._okBtn.Location = new System.Drawing.Point(105, 17);
            this._okBtn.Name = "_okBtn";
            this._okBtn.Size = new System.Drawing.Size(50, 26);
            this._okBtn.TabIndex = 2;
            this._okBtn.Text = "OK";
            this._okBtn.UIStyle = Xceed.UI.UIStyle.Professional;

            this._okBtn.Click += new System.EventHandler(this._okBtn_Click);
            // 
            // _cancelBtn
            // 
            this._buttonsGridBagLayout.SetConstraints(this._cancelBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.HGap = 15;
            this._cancelBtn.Location = new System.Drawing.Point(165, 17);
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.Size = new System.Drawing.Size(75, 26);
            this._cancelBtn.TabIndex = 3;
            this._cancelBtn.Text = "Cancel";
            this._cancelBtn.UIStyle = Xceed.UI.UIStyle.Professional;
            // 
            // _tree
            // 
            this._tree.AllowMultiSelection = true;
            this._tree.BackColor = System.Drawing.SystemColors.Window;
            this._tree.CheckedPaths = new uint[0];
            this._tree.Filter = Caltavex.Common.Domain.DirectoryObject.ObjectType.Container | Caltavex.Common.Domain.DirectoryObject.ObjectType.Domain | Caltavex.Common.Domain.DirectoryObject.ObjectType.OrganizationalUnit | Caltavex.Common.Domain.DirectoryObject.ObjectType.User | Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer | Caltavex.Common.Domain.DirectoryObject.ObjectType.Group;
            this._tree.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this._tree.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(19)), ((System.Byte)(19)), ((System.Byte)(19)));
            this._tree.Location = new System.Drawing.Point(20, 20);
            this._tree.Name = "_tree";
            this._tree.OrganizationName = "My Company";
            this._mainBorderLayout.SetPosition(this._tree, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this._mainBorderLayout.SetPreferredSize(this._tree, new System.Drawing.Size(120, 96));
            this._tree.ShouldFilter = true;
            this._tree.ShowCheckBox = false;
            this._tree.ShowOnlyNotInDomain = false;
            this._tree.Size = new System.Drawing.Size(240, 258);
            this._tree.TabIndex = 0;
            // 
            // _buttonsGridBagLayout
            // 
            this._buttonsGridBagLayout.ContainerControl = this._buttonsPanel;
            // 
            // DomainBrowserDialog
            // 
            this.AcceptButton = this._okBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(7, 14);
            this.CancelButton = this._cancelBtn;
            this.ClientSize = new System.Drawing.Size(280, 341);
            this.Controls.Add(this._tree);
            this.Controls.Add(this._buttonsPanel);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DomainBrowserDialog";
            this.Text = "Domain browser";
            this.Load += new System.EventHandler(this.DomainBrowserDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
            this._buttonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._buttonsGridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
