using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	public class BaseNuggetPage : System.Windows.Forms.UserControl, INuggetPage, ILocalized, IProvideLayoutInformation
	{
		private NavigateDel _navdelegate;
		protected ResourceManager _resourceManager;
		
		private System.ComponentModel.IContainer components;

		public BaseNuggetPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Inits the current nugget page with the nugget parent and the resource manager.
		/// </summary>
		/// <param name="nParent"></param>
		/// <param name="_rm"></param>
		public void Init(INugget nParent, ResourceManager _rm)
		{
			// The resource manager is stored before Localize runs, so overrides can use it.
			_resourceManager = _rm;
			// Each call adds another subscription to the parent's Navigate.
			_navdelegate += new NavigateDel(nParent.Navigate);

			Localize();
		}

		public NavigateDel _Navigate
		{
			get { return _navdelegate; }
		}

		#region ILocalized Members

		public virtual void Localize()
		{
		}

		#endregion

		#region INuggetPage Members

		/// <summary>
		/// The nugget calls this each time the page is shown, including after Back.
		/// </summary>
		public virtual void RefreshData()
		{
		}

		#endregion

		#region IProvideLayoutInformation Members
		/// <summary>
		/// The page's current size serves as both its minimum and its preferred size, so layout
		/// keeps it as designed.
		/// </summary>
		Size IProvideLayoutInformation.MinimumSize {
			get { return this.Size; }
		}

		Size IProvideLayoutInformation.PreferredSize {
			get { return this.Size; }
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseNuggetPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "BaseNuggetPage";
			this.Size = new System.Drawing.Size(196, 199);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
