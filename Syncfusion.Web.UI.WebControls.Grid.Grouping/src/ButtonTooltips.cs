/*
 * Holds the grid's button-bar tooltip texts as string properties backed by the inherited
 * ViewState, each falling back to a built-in English default. Every property follows one pattern.
 * The getter returns the stored string, or the default when the key holds null. The setter stores
 * null for a value equal to the default, so only overrides are kept, and then calls Changed().
 * ViewState keys are mostly abbreviations that differ from the property names, and the
 * DefaultValue attributes repeat each fallback so designers can tell defaults from overrides.
 */
using System.ComponentModel;
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Contains button Tooltips
	/// </summary>
	public class ButtonTooltips : PropertiesCollection
	{
		/// <summary>
		/// Each constant is a built-in tooltip text. A getter returns it when nothing is stored,
		/// and a setter stores null instead of a value equal to it, so ViewState only ever holds
		/// texts that differ from these.
		/// </summary>
		private const string FIRSTROW = "First row";
		private const string PREVROW = "Previous row";
		private const string PREVPAGE = "Previous page";
		private const string CHPGSIZE = "Change page size";
		private const string PGSIZE = "Page size";
		private const string NXTROW = "Next row";
		private const string NXTPG = "Next page";
		private const string LSTROW = "Last row";
		private const string EDROW = "Edit row";
		private const string DELROW = "Delete row";
		private const string REF = "Refresh";
		private const string SAVCHANGES = "Save changes";
		private const string CANLCHANGES = "Cancel changes";
		private const string GOTOPAGE = "Go to page";
		private const string PGINDEX = "Page index";

		/// <summary>
		/// Parent should not check all properties
		/// </summary>
		public override bool CheckAllProperties
		{
			get{return false;}
		}

		/// <summary>
		/// Internal, so only code in this assembly creates instances; the owner goes straight to
		/// the PropertiesCollection constructor and nothing else is set up here.
		/// </summary>
		internal ButtonTooltips(IPropertiesCollectionOwner Owner): base(Owner)
		{
		
		}
		/// <summary>
		/// Specifies the tooltip for FirstRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(FIRSTROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for FirstRow ButtonBarItem")
        ]
        public string FirstRow
        {
            get{
                // A missing key and a stored null both read as null, and both mean the default
                // applies; any non-string object under this key would make the cast below throw
                // InvalidCastException.
                object ti = ViewState["FirstRow"];
                if(ti==null)
                    return FIRSTROW;
                else
                    return (string)ti;
            }
            set{
                // String != compares contents. Setting "First row" stores null and the getter
                // returns the default; setting "Jump to start" stores that text; setting null also
                // stores null and so yields the default; setting "" stores the empty string, which
                // the getter returns as a blank tooltip.
                ViewState["FirstRow"] = (value!=FIRSTROW)?value:null;
				// Changed() runs on every assignment, including ones that store the same value as
				// before or reset to the default.
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for PreviousRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(PREVROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for PreviousRow ButtonBarItem")
        ]
        public string PreviousRow
        {
            get{
                // The key is TitlePrevRow, not the property name; getter and setter must use the
                // same literal, or an override saved under one would be invisible to the other.
                object ti = ViewState["TitlePrevRow"];
                if(ti==null)
                    return PREVROW;
                else
                    return (string)ti;
            }
            set{
                ViewState["TitlePrevRow"] = (value!=PREVROW)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for PreviousPage ButtonBarItem
		/// </summary>
        [
		DefaultValue(PREVPAGE),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for PreviousPage ButtonBarItem")
        ]
        public string PreviousPage
        {
            get{
                // Keyed as PrevPg; the DefaultValue attribute, the getter fallback and the setter
                // comparison all use PREVPAGE and must stay in step.
                object ti = ViewState["PrevPg"];
                if(ti==null)
                    return PREVPAGE;
                else
                    return (string)ti;
            }
            set{
                ViewState["PrevPg"] = (value!=PREVPAGE)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for ChangePageSize ButtonBarItem
		/// </summary>
        [
		DefaultValue(CHPGSIZE),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for ChangePageSize ButtonBarItem")
        ]
        public string ChangePageSize
        {
            get{
                // ChangePageSize falls back to CHPGSIZE ("Change page size") under the key
                // TitleChPgSz.
                object ti = ViewState["TitleChPgSz"];
                if(ti==null)
                    return CHPGSIZE;
                else
                    return (string)ti;
            }
            set{
                ViewState["TitleChPgSz"] = (value!=CHPGSIZE)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for ChangePageSizeEdit ButtonBarItem
		/// </summary>
        [
		DefaultValue(PGSIZE),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for ChangePageSizeEdit ButtonBarItem")
		]
        public string ChangePageSizeEdit
        {
            get{
                // ChangePageSizeEdit uses PGSIZE ("Page size") and its own key TitlePgSzEdit, so
                // it never shares a value with ChangePageSize.
                object ti = ViewState["TitlePgSzEdit"];
                if(ti==null)
                    return PGSIZE;
                else
                    return (string)ti;
            }
            set{
                ViewState["TitlePgSzEdit"] =(value!=PGSIZE)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for NextRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(NXTROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for NextRow ButtonBarItem")
		]
        public string NextRow
        {
            get{
                object ti = ViewState["NextRow"];
                if(ti==null)
                    return NXTROW;
                else
                    return (string)ti;
            }
            set{
                // Assigning "Next row" clears the override; any other text, including one that
                // differs only in letter case, is stored as given.
                ViewState["NextRow"] =(value!=NXTROW)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for NextPage ButtonBarItem
		/// </summary>
        [
		DefaultValue(NXTPG),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for NextPage ButtonBarItem")
		]
        public string NextPage
        {
            get{
                object ti = ViewState["NextPg"];
                if(ti==null)
                    return NXTPG;
                else
                    return (string)ti;
            }
            set{
                ViewState["NextPg"] = (value!=NXTPG)?value:null;
				Changed();
			}
        }

		/// <summary>
		/// Specifies the tooltip for LastRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(LSTROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for LastRow ButtonBarItem")
		]
        public string LastRow
        {
            get{
                object ti = ViewState["LastRow"];
                if(ti==null)
                    return LSTROW;
                else
                    return (string)ti;
            }
            set{
                ViewState["LastRow"] =(value!=LSTROW)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for EditRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(EDROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for EditRow ButtonBarItem")
		]
        public string EditRow
        {
            get{
                // Unlike most properties here, EditRow's key matches the property name.
                object ti = ViewState["EditRow"];
                if(ti==null)
                    return EDROW;
                else
                    return (string)ti;
            }
            set{
                ViewState["EditRow"] = (value!=EDROW)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for DeleteRow ButtonBarItem
		/// </summary>
        [
		DefaultValue(DELROW),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for DeleteRow ButtonBarItem")
		]
        public string DeleteRow
        {
            get{
                // The key DelRow differs from the DeleteRow property name.
                object ti = ViewState["DelRow"];
                if(ti==null)
                    return DELROW;
                else
                    return (string)ti;
            }
            set{
                ViewState["DelRow"] = (value!=DELROW)?value:null;
				Changed();
            }
        }
	
		/// <summary>
		/// Specifies the tooltip for Refresh ButtonBarItem
		/// </summary>
        [
		DefaultValue(REF),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for Refresh ButtonBarItem")
		]
       public string Refresh
        {
            get{
                // REF is both the ViewState key and the default text, so this entry is stored
                // under the key "Refresh".
                object ti = ViewState[REF];
                if(ti==null)
                    return REF;
                else
                    return (string)ti;
            }
            set{
                // Setting "Refresh" stores null under the key "Refresh", and the getter then
                // returns the same text as the default.
                ViewState[REF] =(value!=REF)?value:null;
				Changed();
            }
        }

		/// <summary>
		/// Specifies the tooltip for SaveChanges ButtonBarItem
		/// </summary>
        [
		DefaultValue(SAVCHANGES),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for SaveChanges ButtonBarItem")
		]
        public string SaveChanges
        {
            get{
                // The key is SaveChng; the fallback and the comparison both use SAVCHANGES.
                object ti = ViewState["SaveChng"];
                if(ti==null)
                    return SAVCHANGES;
                else
                    return (string)ti;
            }
            set{
                ViewState["SaveChng"] = (value!=SAVCHANGES)?value:null;
				Changed();
            }
        }

        /// <summary>
		/// Specifies the tooltip for CancelChanges ButtonBarItem
		/// </summary>
        [
		DefaultValue(CANLCHANGES),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for CancelChanges ButtonBarItem")
		]
        public string CancelChanges
        {
            get{
                // The key is CancChng; the fallback and the comparison both use CANLCHANGES.
                object ti = ViewState["CancChng"];
                if(ti==null)
                    return CANLCHANGES;
                else
                    return (string)ti;
            }
            set{
                ViewState["CancChng"] = (value!=CANLCHANGES)?value:null;
				Changed();
            }

        }

        /// <summary>
		/// Specifies the tooltip for PageIndex ButtonBarItem
		/// </summary>
        [
		DefaultValue("Page"),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for PageIndex ButtonBarItem")
		]
        public string PageIndex
        {
            // The fallback here is the literal "Page", which is repeated in the attribute and the
            // setter. PGINDEX ("Page index") is the default of GoToPageEdit instead.
            get{
                object ti = ViewState["PgInd"];
                if(ti==null)
                    return "Page";
                else
                    return (string)ti;
            }
            set{
                // This must use the same literal as the getter's fallback, or assigning "Page"
                // would be stored as an override rather than cleared.
                ViewState["PgInd"] = (value!="Page")?value:null;
				Changed();
			}

        }

        /// <summary>
		/// Specifies the tooltip for GoToPage ButtonBarItem
		/// </summary>
        [
		DefaultValue(GOTOPAGE),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for GoToPage ButtonBarItem")
		]
        public string GoToPage
        {
            get{
                // The key is GoToPg, distinct from GoToPgEdit used by GoToPageEdit below.
                object ti = ViewState["GoToPg"];
                if(ti==null)
                    return GOTOPAGE;
                else
                    return (string)ti;
            }
            set{
                ViewState["GoToPg"] = (value!=GOTOPAGE)?value:null;
				Changed();
            }

        }

        /// <summary>
		/// Specifies the tooltip for GoToPageEdit ButtonBarItem
		/// </summary>
        [
		DefaultValue(PGINDEX),
        Category("Strings"),
		Bindable(true),
		NotifyParentProperty(true),
		Description("Specifies the tooltip for GoToPageEdit ButtonBarItem")
		]
        public string GoToPageEdit
        {
            get{
                // GoToPageEdit falls back to PGINDEX ("Page index") under the key GoToPgEdit.
                object ti = ViewState["GoToPgEdit"];
                if(ti==null)
                    return PGINDEX;
                else
                    return (string)ti;
            }
            set{
                // Setting "Page index" clears the stored value; setting "Page" is stored, because
                // this property's default differs from PageIndex's.
                ViewState["GoToPgEdit"] =(value!=PGINDEX)?value:null;
				Changed();
			}

        }


	}
}
