/*
 * Shows one titled, vertical column of message-layout thumbnails inside a Windows Forms user
 * control. Init builds one thumbnail for each entry in the layouts table and forwards each
 * thumbnail's change event through this control's OnThumbnailChanged. It then stacks the
 * thumbnails in a single grid-bag column and records their total height as the size reported to
 * the layout interface. Localize and Update work on the list that Init builds, so the
 * parameterless constructor must be followed by Init before either is called.
 */
#region Using Directives

using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;


#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
  public class EndUserMessagesList : UserControl, IProvideLayoutInformation
  {
    #region Strings
    public static class Strings
    {
      /// <summary>
      /// Localize fills the placeholder with listKey_ to form the resource key for the title text.
      /// </summary>
      public const string TITLE = "EndUserMessagesList_Title_{0}";
    }
    #endregion

    #region Event
    /// <summary>
    /// Event fired when a thumbnail has changed (new layout)
    /// </summary>
    public event EventHandler OnThumbnailChanged;
    #endregion

    #region Private members
    /// <summary>
    /// type_ and listKey_ pick both the title image and the title resource key.
    /// </summary>
    private MessageCenterLayoutTypes type_;
    private string listKey_;
    private List<EndUserMessageThumbnail> thumbsList_;
    /// <summary>
    /// Stays zero until Init finishes, and the layout interface treats zero as "not yet
    /// initialized".
    /// </summary>
    private int preferredWidth_;
    private int preferredHeight_;
    #endregion   
    #region Interface Function
    /// <summary>
    /// Init after message load
    /// </summary>
    public void Init(MessageCenterLayoutTypes type,
      string listKey,
      Dictionary<string, MessageLayoutBag> layoutsTable, 
      IPolicyManager policyManager,
      EndUserMessagesComponentsDataSource componentsDataSource,
      IMessagePreviewer previewer,
      LayoutComponentsSynchronizer synchronizer)
    {
      type_ = type;
      listKey_ = listKey;

      // GetImage_ reads type_ and listKey_, so both must be assigned before this line.
      picTitleImage.Image = GetImage_();

      //build the thumnails
      thumbsList_ = new List<EndUserMessageThumbnail>();
      EndUserMessageThumbnail thumb;
      foreach (KeyValuePair<string, MessageLayoutBag> pair in layoutsTable)
      {
        thumb = new EndUserMessageThumbnail(type,
          listKey,
          pair.Key,
          pair.Value,
          policyManager,
          componentsDataSource,
          previewer);

        // Each thumbnail's change is routed through thumbnail_OnThumbnailChanged, which keeps the
        // thumbnail as sender.
        thumb.OnThumbnailChanged += new EventHandler(thumbnail_OnThumbnailChanged);
        
        thumbsList_.Add(thumb);
      }

      // Starts from the title panel's height (42 in the designer) and grows by one row per
      // thumbnail.
      int availableHeight = pnlTop.Height; //include the titles panel...      
      // All thumbnails are assumed to share one width. An empty layoutsTable makes this index
      // throw ArgumentOutOfRangeException.
      int availableWIdth = thumbsList_[0].Width; //thumbnails are built equally

      GridBagConstraints bagConst;
      int topInset = 0;
      this.SuspendLayout();

      for(int i=0;i<thumbsList_.Count;i++)
      {
        thumb = thumbsList_[i];

        pnlThumbnails.Controls.Add(thumb);        
        
        //setup gridbag constraints to have them all in a column        
        bagConst = new GridBagConstraints();
        bagConst.Anchor = AnchorTypes.Top;
        bagConst.CellSpanX = 1;
        bagConst.CellSpanY = 1;
        bagConst.Fill = FillType.Horizontal;
        bagConst.GridPosX = 0;
        bagConst.GridPosY = i;
        // Only the first row gets a top inset of 10, and that inset is added to the height. For
        // example, two thumbnails 100 high give 42 + 110 + 100 = 252.
        topInset = (i == 0 ? 10 : 0);
        bagConst.Insets = new Insets(10, topInset, 10, 10);
        availableHeight += thumb.Height + topInset;
        bagConst.IpadX = 0;
        bagConst.IpadY = 0;
        // Equal weights make the thumbnails share spare width and height evenly.
        bagConst.WeightX = 1;
        bagConst.WeightY = 1;
        bagConst.IsEmpty = false;

        gridBagLayoutThumbsPanel.SetConstraints(thumb, bagConst);        
      }

      //set minimum size of this control which height is determined by the thumbnail sizes      
      Height = availableHeight;
      Width = availableWIdth;

      // A non-zero height here switches the layout interface from its fallback size to these
      // values.
      preferredHeight_ = availableHeight;
      preferredWidth_ = availableWIdth;

      this.ResumeLayout();
    }

    /// <summary>
    /// Localizes the appearence
    /// </summary>
    public virtual void Localize(ResourceManager mgr)
    {      
      lblTitle.Font = LocalizationUtils.LargeFont;
      lblTitle.Text = LocalizationUtils.GetString(mgr,
        String.Format(Strings.TITLE, listKey_));

      foreach(EndUserMessageThumbnail thumb in thumbsList_)
      {
        thumb.Localize(mgr);
      }
    }

    

    /// <summary>
    /// Add a thumbnail to this list
    /// </summary>
    public void AddThumbnail(EndUserMessageThumbnail thumb)
    {
      // The thumbnail is not added to thumbsList_ and gets no grid-bag constraints, so Localize
      // and Update do not reach it.
      pnlThumbnails.Controls.Add(thumb);
    }

    /// <summary>
    /// Updates a thumbnail
    /// </summary>
    public void Update(MessageLayoutBag layout)
    {
      //get appropriate thumb
      string key = EndUserMessageEditorUtils.GetThumbnailKey(layout.Layout);
      // Only the first thumbnail whose key matches is updated. If none matches, nothing changes.
      foreach (EndUserMessageThumbnail thumb in thumbsList_)
      {
        if (thumb.ThumbnailKey == key)
        {
          thumb.Update(layout);
          break;
        }
      }
    }

    #region Layout Interface Implementation
    Size IProvideLayoutInformation.MinimumSize
    {
      get
      {
        // Before Init, the size falls back to the parent's width and a height of 300, which needs
        // Parent to be set.
        if (preferredHeight_ == 0)
        {
          return new Size(Parent.Width, 300);
        }

        return new Size(preferredWidth_, preferredHeight_);
      }
    }

    Size IProvideLayoutInformation.PreferredSize
    {
      get
      {
        if (preferredHeight_ == 0)
        {
          return new Size(Parent.Width, 300);
        }

        return new Size(preferredWidth_, preferredHeight_);
      }
    }

    #endregion
    #endregion

    #region Private functions

    /// <summary>
    /// Getsthe decription image
    /// </summary>
    public Image GetImage_()
    {
      string imageId = EndUserMessageEditorUtils.GetImageString(type_, listKey_, true);

      // The stream is left open because GDI+ may read from it for as long as the image lives.
      return Image.FromStream(
        new MemoryStream(BrandingUtils.GetImage(imageId)));    
    }

    /// <summary>
    /// Routs the event to the parent that needs to set the change flag
    /// </summary>
    private void thumbnail_OnThumbnailChanged(object sender, EventArgs e)
    {
      // The null check covers the case where nothing has subscribed to the event.
      if (OnThumbnailChanged != null)
      {
        OnThumbnailChanged(sender, e);
      }
    }
    #endregion

    #region Constructor

    public EndUserMessagesList()
    {
      InitializeComponent();      
    }

    public EndUserMessagesList(
      MessageCenterLayoutTypes type,
      string listKey,
      Dictionary<string, MessageLayoutBag> layoutsTable,      
      IPolicyManager policyManager,
      EndUserMessagesComponentsDataSource componentsDataSoruce,
      IMessagePreviewer previewer,
      LayoutComponentsSynchronizer synchronizer)
    {
      // Init uses the designer-created panels and layouts, so they must exist before it runs.
      InitializeComponent();

      Init(type, 
        listKey,
        layoutsTable, 
        policyManager,
        componentsDataSoruce,
        previewer, 
        synchronizer);      
    }

    #endregion       

    #region Designer Generated code - don't touch

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The first manager places the title panel in row 0 and the thumbnail panel in row 1. The
    /// second arranges the picture and title inside pnlTop, and the last holds the thumbnail column
    /// that Init fills.
    /// </summary>
    private GridBagLayout gridBagLayoutManager;
    private LayoutPanel pnlTop;
    private GridBagLayout gridBagLayoutManagerPnl;
    private System.Windows.Forms.PictureBox picTitleImage;
    private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblTitle;
    private LayoutPanel pnlThumbnails;
    private GridBagLayout gridBagLayoutThumbsPanel;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The grid-bag layouts were created with this container, so disposing it disposes them as
        // well.
        if (components != null) 
        {
          components.Dispose();
        }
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
      this.gridBagLayoutManager = new GridBagLayout(this.components);
      this.pnlTop = new LayoutPanel();
      this.lblTitle = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
      this.picTitleImage = new System.Windows.Forms.PictureBox();
      this.pnlThumbnails = new LayoutPanel();
      this.gridBagLayoutManagerPnl = new GridBagLayout(this.components);
      this.gridBagLayoutThumbsPanel = new GridBagLayout(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManager)).BeginInit();
      this.pnlTop.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picTitleImage)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManagerPnl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutThumbsPanel)).BeginInit();
      this.SuspendLayout();
      // 
      // gridBagLayoutManager
      // 
      this.gridBagLayoutManager.ContainerControl = this;
      // 
      // pnlTop
      // 
      this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
      this.gridBagLayoutManager.SetConstraints(this.pnlTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.pnlTop.Controls.Add(this.lblTitle);
      this.pnlTop.Controls.Add(this.picTitleImage);
      this.pnlTop.Location = new System.Drawing.Point(0, 0);
      this.gridBagLayoutManager.SetMinimumSize(this.pnlTop, new System.Drawing.Size(777, 42));
      this.pnlTop.Name = "pnlTop";
      this.pnlTop.PreferredSize = new System.Drawing.Size(777, 42);
      this.gridBagLayoutManager.SetPreferredSize(this.pnlTop, new System.Drawing.Size(777, 42));
      this.pnlTop.Size = new System.Drawing.Size(777, 42);
      this.pnlTop.TabIndex = 0;
      // 
      // lblTitle
      // 
      this.lblTitle.AutoSize = true;
      this.gridBagLayoutManagerPnl.SetConstraints(this.lblTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 5), 0, 0, false));
      this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
      this.lblTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.lblTitle.Location = new System.Drawing.Point(42, 0);
      this.gridBagLayoutManagerPnl.SetMinimumSize(this.lblTitle, new System.Drawing.Size(142, 32));
      this.lblTitle.Name = "lblTitle";
      this.gridBagLayoutManagerPnl.SetPreferredSize(this.lblTitle, new System.Drawing.Size(142, 32));
      this.lblTitle.Size = new System.Drawing.Size(142, 32);
      this.lblTitle.TabIndex = 1;
      this.lblTitle.Text = "Component Title";
      // 
      // picTitleImage
      // 
      this.gridBagLayoutManagerPnl.SetConstraints(this.picTitleImage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 10, 0, 5), 0, 0, false));
      this.picTitleImage.Location = new System.Drawing.Point(5, 0);
      this.picTitleImage.Name = "picTitleImage";
      this.picTitleImage.Size = new System.Drawing.Size(32, 32);
      this.picTitleImage.TabIndex = 0;
      this.picTitleImage.TabStop = false;
      // 
      // pnlThumbnails
      // 
      this.gridBagLayoutManager.SetConstraints(this.pnlThumbnails, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
      this.pnlThumbnails.Location = new System.Drawing.Point(0, 52);
      this.gridBagLayoutManager.SetMinimumSize(this.pnlThumbnails, new System.Drawing.Size(777, 416));
      this.pnlThumbnails.Name = "pnlThumbnails";
      this.pnlThumbnails.PreferredSize = new System.Drawing.Size(777, 416);
      this.gridBagLayoutManager.SetPreferredSize(this.pnlThumbnails, new System.Drawing.Size(777, 416));
      this.pnlThumbnails.Size = new System.Drawing.Size(777, 416);
      this.pnlThumbnails.TabIndex = 1;
      // 
      // gridBagLayoutManagerPnl
      // 
      this.gridBagLayoutManagerPnl.ContainerControl = this.pnlTop;
      // 
      // gridBagLayoutThumbsPanel
      // 
      this.gridBagLayoutThumbsPanel.ContainerControl = this.pnlThumbnails;
      // 
      // EndUserMessagesList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.BackColor = System.Drawing.Color.WhiteSmoke;
      this.Controls.Add(this.pnlThumbnails);
      this.Controls.Add(this.pnlTop);
      this.Name = "EndUserMessagesList";
      this.Size = new System.Drawing.Size(777, 468);
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManager)).EndInit();
      this.pnlTop.ResumeLayout(false);
      this.pnlTop.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picTitleImage)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManagerPnl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutThumbsPanel)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

   

    #endregion
  }
}
