/*
 * Administration settings panel for editing client password restrictions and writing them back to
 * configuration. Init reads the restrictions XML from the configuration key, or falls back to the
 * default checker, wraps it in a PasswordCheckerUI and hosts that control inside the group box.
 * Init must run before Dirty, Validate or CommitChanges, since all three use that control.
 * Validate reports one specific length error as a localized message. CommitChanges stores the
 * re-serialized XML while holding the configuration's modification lock and flags republishing
 * when the stored text changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Common.Login;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using PasswordChecker = Caltavex.Utils.PasswordChecker;
using Caltavex.Common;
using Caltavex.Utils;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
  public class PanelSecurity : UserControl, IAdministrationPanel
  {
    public PanelSecurity()
    {
      InitializeComponent();

      // Runs after InitializeComponent so the localized caption replaces the designer text; it
      // also loads resourceManager_, which Validate later needs for its error message.
      Localize_();
    }

    private static class Strings
    {
      public const string PASSWORD_RESTRICTIONS = "PanelSecurity_password_Restrictions";
      public const string PASSWORD_LENGTH_NOT_DEFIEND = "PanelSecurity_Validation_PasswordLengthNotDefiend";
    }

    public void Init(IConfiguration configuration,
                     ILogin     login,
                     Tracer     tracer)
    {
      configuration_ = configuration;

      PasswordChecker.PasswordChecker password_checker_from_config;
      if (configuration_.HasItem("clientPasswordRestrictions"))
      {
        System.Xml.XmlDocument raw_clientPasswordRestrictions = new System.Xml.XmlDocument();
        // The stored value is converted to a string and parsed as XML, so malformed text makes
        // LoadXml throw out of Init.
        raw_clientPasswordRestrictions.LoadXml(System.Convert.ToString(configuration_["clientPasswordRestrictions"]));
        password_checker_from_config = new PasswordChecker.PasswordChecker(raw_clientPasswordRestrictions);
      }
      else
      {
        password_checker_from_config = PasswordChecker.PasswordChecker.DefaultPasswordChecker;
      }

      passwordCheckerUI_            = new PasswordCheckerUI(password_checker_from_config);

      // Clearing first means a repeated Init replaces the previous checker control instead of
      // adding a second one.
      grpPasswordRestrictions_.Controls.Clear();

      // Offsets the control inside the group box, clear of the caption.
      passwordCheckerUI_.Location   = new System.Drawing.Point(10, 15);

      grpPasswordRestrictions_.Controls.Add(passwordCheckerUI_);
    }

    public bool Dirty
    {
      get
      {
        return passwordCheckerUI_.IsDirty;
      }
    }

    public bool RepublishPolicies
    {
      get;
      set;
    }

    public void CommitChanges()
    {
      // Reading the old value and writing the new one both happen while the lock is held.
      configuration_.AcquireModificationLock();

      if (passwordCheckerUI_.IsDirty)
      {
        string new_clientPasswordRestrictions = passwordCheckerUI_.GetPasswordChecker().ToXML();
        String old_clientPasswordRestrictions = (string)configuration_["clientPasswordRestrictions"];
        configuration_["clientPasswordRestrictions"] = new_clientPasswordRestrictions;
        // If the serialized XML equals the stored text, RepublishPolicies becomes false even
        // though the control reported changes; when the control is not dirty the property keeps
        // its earlier value.
        RepublishPolicies = !string.Equals(old_clientPasswordRestrictions, new_clientPasswordRestrictions);
      }
      configuration_.ReleaseModificationLock();
    }

    public void PostCommitChanges(out bool restartNeeded)
    {
      // Changes on this panel never request a restart.
      restartNeeded = false;
    }

    public AdministrationSettingsPages PageId
    {
      get
      {
        return AdministrationSettingsPages.Security;
      }
    }

    public bool Validate(out bool   showErrors,
                         out ICollection<string> validationErrorStrings)
    {
      validationErrorStrings = new List<string>();
      // showErrors is true on every path that returns.
      showErrors = true;

      bool ret = true;
      // Validating the checker control as a ContainerControl runs its own validation, which
      // reports problems by throwing SOperationAbortedException.
      try
      {
        ((ContainerControl)(passwordCheckerUI_)).Validate();
      }
      catch (SOperationAbortedException e)
      {
        // Only an undefined password length becomes a message and a false result; any other error
        // code is rethrown to the caller.
        if (e.Error == Errors.PWDCHECKER_PASSWORD_LENGTH_NOT_DEFIEND)
        {
          validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_, Strings.PASSWORD_LENGTH_NOT_DEFIEND));
          ret = false;
        }
        else
        {
          throw;
        }
      }

      return ret;
    }

    public string HelpTopic
    {
      get { return Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.SecurityPanel; }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.placeHolderPanel_ = new System.Windows.Forms.Panel();
            this.grpPasswordRestrictions_ = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 10;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 10;
            this.mainGridBagLayout_.HorzNearMargin = 10;
            this.mainGridBagLayout_.TopMargin = 5;
            this.mainGridBagLayout_.SetConstraints(this.placeHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolderPanel_.Location = new System.Drawing.Point(10, 294);
            this.placeHolderPanel_.Name = "_placeHolderPanel";
            this.placeHolderPanel_.Size = new System.Drawing.Size(24, 24);
            this.placeHolderPanel_.TabIndex = 1;
            // 
            // grpPasswordRestrictions_
            // 
            this.mainGridBagLayout_.SetConstraints(this.grpPasswordRestrictions_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.grpPasswordRestrictions_.Location = new System.Drawing.Point(10, 5);
            this.mainGridBagLayout_.SetMinimumSize(this.grpPasswordRestrictions_, new System.Drawing.Size(440, 237));
            this.grpPasswordRestrictions_.Name = "grpPasswordRestrictions_";
            this.mainGridBagLayout_.SetPreferredSize(this.grpPasswordRestrictions_, new System.Drawing.Size(440, 170));
            this.grpPasswordRestrictions_.Size = new System.Drawing.Size(424, 170);
            this.grpPasswordRestrictions_.TabIndex = 1;
            this.grpPasswordRestrictions_.TabStop = false;
            this.grpPasswordRestrictions_.Text = "grpPasswordRestrictions";
            // 
            // PanelSecurity
            // 
            this.Controls.Add(this.grpPasswordRestrictions_);
            this.Controls.Add(this.placeHolderPanel_);
            this.Name = "PanelSecurity";
            this.Size = new System.Drawing.Size(444, 448);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.ResumeLayout(false);

    }
    #endregion

    #region Localization
    private void Localize_()
    {
      // open resource
      resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");

      grpPasswordRestrictions_.Text = LocalizationUtils.GetString(resourceManager_, Strings.PASSWORD_RESTRICTIONS);

      this.Font = LocalizationUtils.NormalFont;
    }
    #endregion Localization

    #region Fields

    /// <summary>
    /// Created in Init and null until then.
    /// </summary>
    private PasswordCheckerUI passwordCheckerUI_;

    private System.Resources.ResourceManager resourceManager_;

    private IConfiguration configuration_;

    private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
    private System.Windows.Forms.Panel placeHolderPanel_;
    private System.Windows.Forms.GroupBox grpPasswordRestrictions_;
    private System.ComponentModel.IContainer components;
    #endregion Fields
  }
}
