/*
 * Replaces the grid's group header row with one that paints its own collapse/expand button and a
 * localized title, and toggles the group when that button is clicked. The images and the
 * ResourceManager sit in fields that the template constructor copies, so rows the grid clones
 * through CreateInstance share them. Only the ResourceManager constructor creates the images.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Xceed.Grid;

using Caltavex.Utils.Resources;
using System.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	/// <summary>
	/// The row representing the group.
	/// Modified to change background and dimensions of the title and collapse/expand button
	/// </summary>
	public class CustomGroupManagerRow: GroupManagerRow
	{
		#region Ctors
		public CustomGroupManagerRow(ResourceManager resourceManager)
		{
			_images = new Images();
			_resourceManager = resourceManager;
		}

		public CustomGroupManagerRow()
		{
		}

		public CustomGroupManagerRow(RowSelector rowSelector):
			base(rowSelector)
		{
		}

		protected CustomGroupManagerRow(GroupManagerRow template):
			base(template)
		{
			// A template that is a plain GroupManagerRow leaves both fields unset.
			CustomGroupManagerRow actualTemplate = template as CustomGroupManagerRow;
            
			if(actualTemplate != null)
			{
            _resourceManager = actualTemplate._resourceManager;
			_images = actualTemplate._images;
         }
		}
        #endregion

        #region Images
        private class Images
		{
			public Images()
			{
				System.Resources.ResourceManager res = new System.Resources.ResourceManager( typeof( Caltavex.UI.Common.Controls.SecurityPolicy.CustomGroupMember ) );
				_collapseImage = (Image) res.GetObject( "_collapseBtn.Normal" );
				_expandImage = (Image) res.GetObject( "_collapseBtn.Selected" );
			}

			public Image Collapse
			{
				get
				{
					return _collapseImage;
				}
			}

			public Image Expand
			{
				get
				{
					return _expandImage;
				}
			}

			private Image _collapseImage;
			private Image _expandImage;
		}
		#endregion


		protected override Row CreateInstance()
		{
			return new CustomGroupManagerRow( this );
		}


		#region Images

		private Images GroupImages
		{
			get { return _images; }
		}

		#endregion


		protected override void PaintBackground( GridPaintEventArgs e )
		{	
			// A current or selected row is filled flat with BackColor rather than the base
			// background.
			if(this.IsCurrent || this.IsSelected)
			{
				using (SolidBrush brush = new SolidBrush(this.BackColor))
				{
					e.Graphics.FillRectangle(brush, e.DisplayRectangle);
				}
			}
			else
				base.PaintBackground( e );
		}

		protected override void PaintForeground( GridPaintEventArgs e )
		{
			// A collapsed group shows the Expand image and an open one the Collapse image, each
			// drawn in the 22x22 button area.
			if( this.ParentGroup.Collapsed )
				e.Graphics.DrawImage( GroupImages.Expand, ButtonBounds );
			else
				e.Graphics.DrawImage( GroupImages.Collapse, ButtonBounds );

			// The group's Title serves as a resource key; the text starts at x 25, just past the
			// button that ends at x 23.
			string title = LocalizationUtils.GetString(_resourceManager, this.ParentGroup.Title, new object[0]);
            
			e.Graphics.DrawString
				(
				title,
				this.Font,
				new SolidBrush( this.ForeColor ),
				25,
				6
				);
		}

		protected override void OnClick( EventArgs e )
		{
			System.Windows.Forms.MouseEventArgs me = e as System.Windows.Forms.MouseEventArgs;

			// Only clicks inside ButtonBounds, read from the mouse arguments, flip the group's
			// Collapsed state.
			if( ButtonBounds.Contains( me.X, me.Y ) == true )
			{
				this.ParentGroup.Collapsed = !this.ParentGroup.Collapsed;
			}
		}

		/// <summary>
		/// This override is empty and does not call the base, so the row adds no double-click
		/// behavior.
		/// </summary>
		protected override void OnDoubleClick( EventArgs e )
		{

		}

		private readonly Rectangle ButtonBounds = new Rectangle( 1, 0, 22, 22 );

		private Images						_images;
		private ResourceManager				_resourceManager;
		public System.Resources.ResourceManager ResourceMgr
		{
			get
			{
				return _resourceManager;
			}
			set
			{
				_resourceManager = value;
			}
		}
	}
}
