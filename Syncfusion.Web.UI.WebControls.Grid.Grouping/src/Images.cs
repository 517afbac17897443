/*
 * Supplies image URLs for the grid in two kinds. Internal properties such as Dummy or SortAsc map
 * a fixed file name through the owner's GetResolvedImageFilesPath on every read and cannot be
 * changed. Public properties such as Indicator or BtnFirst are editable URLs kept in ViewState.
 * Each getter falls back to Owner.ImageFilesPath plus a file name, and each setter stores null for
 * that default. A private ShouldSerialize and Reset pair lets designers detect and clear
 * overrides. A matching GetX method keeps only the file name of the current value and resolves it
 * through the owner for rendering.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.ComponentModel;
using Syncfusion.Web.Design.UI;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Design;
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Contains image paths for the images used in Grid
	/// </summary>
	public class Images : PropertiesCollection
	{
		/// <summary>
		/// Takes an IImagePropertiesOwner rather than a plain owner, so the Owner property below
		/// can recover that interface.
		/// </summary>
		internal Images(IImagePropertiesOwner Owner): base(Owner)
		{
		}

		/// <summary>
		/// Hides the base Owner with the narrower type. If the base owner is not an
		/// IImagePropertiesOwner, as returns null, and every member that reads Owner then throws
		/// NullReferenceException.
		/// </summary>
		internal new IImagePropertiesOwner Owner
		{
			get { return base.Owner as IImagePropertiesOwner; }
		}

		/// <summary>
		/// Dummy through ArrowDown are read-only and bypass ViewState. Each read asks the owner to
		/// resolve a fixed file name, so they follow whatever resolution the owner gives at that
		/// moment.
		/// </summary>
		internal string Dummy
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("dummy.gif");
			}
		}

		internal string EBCollapse
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("Collapse.gif");
			}
		}

		internal string EBExpand
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("Expand.gif");
			}
		}

		internal string SortAsc
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("sortup.gif");
			}
		}

		internal string SortDesc
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("sortdown.gif");
			}
		}

		internal string Grouped
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("group.gif");
				
			}
		}

		internal string Ungrouped
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("ungroup.gif");
			}
		}

		internal string ArrowUp
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("hintarrowup.gif");
			}
		}

		internal string ArrowDown
		{
			get
			{
				return Owner.GetResolvedImageFilesPath("hintarrowdown.gif");
			}
		}

		/// <summary>
		/// Specifies image path of currentrecord Indicator in grid control.
		/// </summary>
		[
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		Description("Specifies image path of currentrecord Indicator in grid control."),
		NotifyParentProperty(true)
		]
		public string Indicator
		{
			// The default is built from Owner.ImageFilesPath on each read, so changing that path
			// later also moves the default; a stored override is returned exactly as given.
			get{            
				   object indicator = ViewState["Indicator"];
				   if(indicator == null)
					   return Owner.ImageFilesPath + "Indicator.gif";
				   else
					   return (string)indicator;
			}
			set{
					// This compares against the default built from the current ImageFilesPath.
					// With ImageFilesPath "images/", setting "images/Indicator.gif" stores null,
					// while "img/Indicator.gif" is stored. A stored value is never re-checked, so
					// after ImageFilesPath changes it can equal the new default and still sit in
					// ViewState.
					ViewState["Indicator"] =(value!=Owner.ImageFilesPath + "Indicator.gif")? value:null;
					Changed();

				}
		}

		/// <summary>
		/// Keeps only the text after the last '/' and resolves it through the owner, so any folder
		/// in a custom URL is dropped. Example: "~/skins/blue/btnFirst.gif" has its last '/' before
		/// the file name, Substring yields "btnFirst.gif", and
		/// GetResolvedImageFilesPath("btnFirst.gif") is returned. With no '/', LastIndexOf gives
		/// -1, so ind+1 is 0 and the whole string is passed. Backslashes are not treated as
		/// separators.
		/// </summary>
		private string ReplaceDefaultImageFilePathWithResolvedImageFilesPath(string defaultImgPath)
		{
			int ind = defaultImgPath.LastIndexOf("/");
			string s = defaultImgPath.Substring(ind+1); 
			defaultImgPath= Owner.GetResolvedImageFilesPath(s);
			return defaultImgPath;
		}

		public string GetIndicator()
		{
			// The Indicator getter never yields null, because a null assignment is stored as null
			// and read back as the default, so the helper always receives a string.
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(Indicator);
		}

		/// <summary>
		/// System.ComponentModel designers find ShouldSerialize&lt;Name&gt; by name. This returns
		/// false while the value equals the current default, so only overrides are written to
		/// markup.
		/// </summary>
		private bool ShouldSerializeIndicator()
		{
			if (Indicator==Owner.ImageFilesPath+"Indicator.gif")
				return false;
			return true;
		}

		/// <summary>
		/// Reset&lt;Name&gt; is likewise found by name. It removes the key outright and, unlike the
		/// setter, does not call Changed().
		/// </summary>
		private void ResetIndicator()
		{
			ViewState.Remove("Indicator");
		}

		

		/// <summary>
		/// Specifies image path of move first ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of move first ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnFirst
		{
			get
			{            
				object btn = ViewState["BtnFirst"]; 
				if(btn == null)
					return Owner.ImageFilesPath +"btnFirst.gif";
				else
					return (string)btn;
			}
			set{
			// Same rule as Indicator: a value equal to Owner.ImageFilesPath + "btnFirst.gif" is
			// stored as null.
			ViewState["BtnFirst"] = (value!=Owner.ImageFilesPath+"btnFirst.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnFirst()
		{
			// Example: with BtnFirst set to "/custom/first.gif", the result is the owner's
			// resolved path for "first.gif", not the custom folder.
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnFirst);
		}

		private bool ShouldSerializeBtnFirst()
		{
			if (BtnFirst==Owner.ImageFilesPath+"btnFirst.gif")
				return false;
			return true;
		}

		private void ResetBtnFirst()
		{
			ViewState.Remove("BtnFirst");
		}

		/// <summary>
		/// Specifies image path of previous page ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of previous page ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnPrevPage
		{
			get
			{            
				object btn = ViewState["BtnPrevPage"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnPrevpage.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnPrevPage"] =(value!=Owner.ImageFilesPath+ "btnPrevpage.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnPrevPage()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnPrevPage);
		}

		private bool ShouldSerializeBtnPrevPage()
		{
			if (BtnPrevPage==Owner.ImageFilesPath+"btnPrevpage.gif")
				return false;
			return true;
		}

		private void ResetBtnPrevPage()
		{
			ViewState.Remove("BtnPrevPage");
		}

		/// <summary>
		/// Specifies image path of move previous ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of move previous ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnPrev
		{
			get
			{            
				object btn = ViewState["BtnPrev"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnPrev.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnPrev"] =(value!=Owner.ImageFilesPath+"btnPrev.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnPrev()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnPrev);
		}

		private bool ShouldSerializeBtnPrev()
		{
			if (BtnPrev==Owner.ImageFilesPath+"btnPrev.gif")
				return false;
			return true;
		}

		private void ResetBtnPrev()
		{
			ViewState.Remove("BtnPrev");
		}
		/// <summary>
		/// Specifies image path of page size ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of page size ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnChPS
		{
			get
			{            
				object btn = ViewState["BtnChPS"]; 
				// The key and the property are named BtnChPS, while the default file is
				// btnPgsize.gif.
				if(btn == null)
					return Owner.ImageFilesPath +"btnPgsize.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnChPS"] =(value!=Owner.ImageFilesPath+"btnPgsize.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnChPS()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnChPS);
		}

		private bool ShouldSerializeBtnChPS()
		{
			if (BtnChPS==Owner.ImageFilesPath+"btnPgsize.gif")
				return false;
			return true;
		}

		private void ResetBtnChPS()
		{
			ViewState.Remove("BtnChPS");
		}

		/// <summary>
		/// Specifies image path of move next ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of move next ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnNext
		{
			get
			{            
				object btn = ViewState["BtnNext"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnNext.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnNext"] =(value!=Owner.ImageFilesPath+"btnNext.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnNext()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnNext);
		}

		private bool ShouldSerializeBtnNext()
		{
			if (BtnNext==Owner.ImageFilesPath+"btnNext.gif")
				return false;
			return true;
		}

		private void ResetBtnNext()
		{
			ViewState.Remove("BtnNext");
		}

		/// <summary>
		/// Specifies image path of move next page ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of move next page ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnNextPage
		{
			get
			{            
				object btn = ViewState["BtnNextPage"];
				// The default file is btnNextpage.gif, distinct from btnNext.gif used by BtnNext.
				if(btn == null)
					return Owner.ImageFilesPath +"btnNextpage.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnNextPage"] =(value!=Owner.ImageFilesPath+"btnNextpage.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnNextPage()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnNextPage);
		}

		private bool ShouldSerializeBtnNextPage()
		{
			if (BtnNextPage==Owner.ImageFilesPath+"btnNextpage.gif")
				return false;
			return true;
		}

		private void ResetBtnNextPage()
		{
			ViewState.Remove("BtnNextPage");
		}

		/// <summary>
		/// Specifies image path of move last ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of move last ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnLast
		{
			get
			{            
				object btn = ViewState["BtnLast"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnLast.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnLast"] =(value!=Owner.ImageFilesPath+"btnLast.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnLast()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnLast);
		}

		private bool ShouldSerializeBtnLast()
		{
			if (BtnLast==Owner.ImageFilesPath+"btnLast.gif")
				return false;
			return true;
		}

		private void ResetBtnLast()
		{
			ViewState.Remove("BtnLast");
		}

		/// <summary>
		/// Specifies image path of NewRow header in grid control
		/// </summary>
		[
		Description("Specifies image path of NewRow header in grid control"),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string NewRow
		{
			get
			{            
				object btn = ViewState["NewRow"];
				// NewRow is the header image for the new-row line; its default file is Newrow.gif,
				// compared case-sensitively in the setter and in ShouldSerializeNewRow.
				if(btn == null)
					return Owner.ImageFilesPath +"Newrow.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["NewRow"] =(value!=Owner.ImageFilesPath+"Newrow.gif")? value:null;
				Changed();

			}
		}

		public string GetNewRow()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(NewRow);
		}

		private bool ShouldSerializeNewRow()
		{
			if (NewRow==Owner.ImageFilesPath+"Newrow.gif")
				return false;
			return true;
		}

		private void ResetNewRow()
		{
			ViewState.Remove("NewRow");
		}

		/// <summary>
		/// Specifies image path of edit ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of edit ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnEdit
		{
			get
			{            
				object btn = ViewState["BtnEdit"]; 
				if(btn == null)
					return Owner.ImageFilesPath +"btnEdit.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnEdit"] =(value!=Owner.ImageFilesPath+"btnEdit.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnEdit()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnEdit);
		}

		private bool ShouldSerializeBtnEdit()
		{
			if (BtnEdit==Owner.ImageFilesPath+"btnEdit.gif")
				return false;
			return true;
		}

		private void ResetBtnEdit()
		{
			ViewState.Remove("BtnEdit");
		}

		/// <summary>
		/// Specifies image path of delete ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of delete ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnDel
		{
			get
			{            
				object btn = ViewState["BtnDel"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnDel.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnDel"] =(value!=Owner.ImageFilesPath+"btnDel.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnDel()
		{
			// Like the other GetX methods, this resolves only the file name part of BtnDel.
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnDel);
		}

		private bool ShouldSerializeBtnDel()
		{
			if (BtnDel==Owner.ImageFilesPath+"btnDel.gif")
				return false;
			return true;
		}

		private void ResetBtnDel()
		{
			ViewState.Remove("BtnDel");
		}

		/// <summary>
		/// Specifies image path of refresh ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of refresh ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnRefresh
		{
			get
			{            
				object btn = ViewState["BtnRefresh"]; 
				if(btn == null)
					return Owner.ImageFilesPath +"btnRefresh.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnRefresh"] =(value!=Owner.ImageFilesPath+"btnRefresh.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnRefresh()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnRefresh);
		}

		private bool ShouldSerializeBtnRefresh()
		{
			if (BtnRefresh==Owner.ImageFilesPath+"btnRefresh.gif")
				return false;
			return true;
		}

		private void ResetBtnRefresh()
		{
			ViewState.Remove("BtnRefresh");
		}
		
		/// <summary>
		/// Specifies image path of save ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of save ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnSave
		{
			get
			{            
				object btn = ViewState["BtnSave"]; 
				// The default is ImageFilesPath plus btnSave.gif; any other text assigned is kept
				// verbatim until ResetBtnSave removes it.
				if(btn == null)
					return Owner.ImageFilesPath +"btnSave.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnSave"] =(value!=Owner.ImageFilesPath+"btnSave.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnSave()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnSave);
		}

		private bool ShouldSerializeBtnSave()
		{
			if (BtnSave==Owner.ImageFilesPath+"btnSave.gif")
				return false;
			return true;
		}

		private void ResetBtnSave()
		{
			ViewState.Remove("BtnSave");
		}

		/// <summary>
		/// Specifies image path of cancel ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of cancel ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnCancel
		{
			get
			{            
				object btn = ViewState["BtnCancel"];
				if(btn == null)
					return Owner.ImageFilesPath +"btnCancel.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BtnCancel"] =(value!=Owner.ImageFilesPath+"btnCancel.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnCancel()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnCancel);
		}

		private bool ShouldSerializeBtnCancel()
		{
			if (BtnCancel==Owner.ImageFilesPath+"btnCancel.gif")
				return false;
			return true;
		}

		private void ResetBtnCancel()
		{
			ViewState.Remove("BtnCancel");
		}

		/// <summary>
		/// Specifies image path of go to page  ButtonBarItem in grid control.
		/// </summary>
		[
		Description("Specifies image path of go to page ButtonBarItem in grid control."),
		Editor(typeof(ImageUrlEditor), typeof(UITypeEditor)),
		Bindable(true),
		NotifyParentProperty(true)
		]
		public string BtnGoToPage
		{
			get
			{            
				// The key is BBGoToPg, not the property name; ResetBtnGoToPage must remove this
				// same key for a reset to take effect.
				object btn = ViewState["BBGoToPg"]; 
				if(btn == null)
					return Owner.ImageFilesPath +"btnGotopage.gif";
				else
					return (string)btn;
			}
			set{
				ViewState["BBGoToPg"] =(value!=Owner.ImageFilesPath+ "btnGotopage.gif")? value:null;
				Changed();

			}
		}

		public string GetBtnGoToPage()
		{
			return ReplaceDefaultImageFilePathWithResolvedImageFilesPath(BtnGoToPage);
		}

		private bool ShouldSerializeBtnGoToPage()
		{
			if (BtnGoToPage==Owner.ImageFilesPath+"btnGotopage.gif")
				return false;
			return true;
		}

		private void ResetBtnGoToPage()
		{
			ViewState.Remove("BBGoToPg");
		}



	}

}
