/*
 * Persists and restores the grid's state across postbacks, and writes the hidden client markup
 * that carries user actions back to the server. SaveViewState packs five slots: base view state,
 * look-and-feel XML, engine schema XML, option bits and row states. LoadViewState unpacks the same
 * slots in the same order. The data source and secondary source lists go either into ViewState or
 * into Session, depending on DataSourceCachingMode, and are reloaded before the schema is applied
 * and the grid is rebound. OnInit and OnLoad read hidden fields written by CreateHiddenControls,
 * such as DataSourceID, DataMember and ResizedColumns, so each rendered page feeds the next
 * request.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Data;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Xml.Serialization;
using Syncfusion.Web.UI.WebControls.Tools;
using Syncfusion.Web.UI.WebControls.Grid.Grouping.Common;
using IDataSource = System.Web.UI.IDataSource;
using IAutoFormat = Syncfusion.Web.UI.WebControls.Tools.Common.IAutoFormat;
using EResourceFileType = Syncfusion.Web.UI.WebControls.Tools.Common.EResourceFileType;
using EResourceScope = Syncfusion.Web.UI.WebControls.Tools.Common.EResourceScope;
using HtmlStyleElement = Syncfusion.Web.UI.HTML.HtmlStyleElement;
using ExceptionManager = Syncfusion.Windows.Forms.ExceptionManager;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    #region GridGroupingControlDesigner Class
    /// <summary>
    /// The GridGroupingControl is an ASP.NET WebControl made to display Datasets in the way 
    /// they are defined by instances of the GridTableDescriptor class.
    /// </summary>
    public partial class GridGroupingControl : CallbackDataBoundControl, IAutoFormat, IImagePropertiesOwner, 
        IPropertiesCollectionOwner, IOptionsOwner, IPostBackEventHandler,
        System.ComponentModel.ICustomTypeDescriptor, Syncfusion.Grouping.ITableEventsTarget
    {
        // Methods
        #region Methods

        #region Utilities
        /// <summary>
        /// Gets an ID-list of the all currently expanded elements in the 
        /// table from the given element and below, it gets the element's descendants.
        /// </summary>
        /// <param name="element">Leaf (Group or Record) from which to start tracking for expanded state.</param>
        /// <param name="expandedList">An initially empty arraylist where the ids of expanded elements are placed.</param>
        /// <param name="collapsedList">An initially empty arraylist where the ids of collapsed elements that are also visible are placed.</param>
        /// <param name="recursionLevel">The initial value passed to this method must equal 0.</param>
        void GetExpandedStateOfElement(object element, System.Collections.ArrayList expandedList, System.Collections.ArrayList collapsedList, int recursionLevel)
        {
            // Walks the tree depth-first. Children are visited only below expanded elements, so
            // everything inside a collapsed element is left out of both lists.
            if (element is Syncfusion.Grouping.Group)
            {
                Syncfusion.Grouping.Group g = (Syncfusion.Grouping.Group)element;
                if (g.IsExpanded)
                {
                    // A group that cannot collapse is expanded by nature, so it is not recorded in
                    // expandedList. A collapsed group is always recorded, whatever its
                    // collapsibility.
                    if (g.IsCollapsible) expandedList.Add(g);
                }
                else
                {
                    collapsedList.Add(g);
                }

                if (g.IsExpanded)
                {
                    // A group holds either subgroups or records at this level, so only one of the
                    // two collections is walked.
                    if (g.Groups.Count > 0)
                    {
                        foreach (object cs in g.Groups)
                        {
                            this.GetExpandedStateOfElement(cs, expandedList, collapsedList, recursionLevel + 1);
                        }
                    }
                    else
                    {
                        foreach (Syncfusion.Grouping.Record cr in g.Records)
                        {
                            this.GetExpandedStateOfElement(cr, expandedList, collapsedList, recursionLevel + 1);
                        }
                    }
                }
            }
            else if (element is Syncfusion.Grouping.Record)
            {
                Syncfusion.Grouping.Record r = (Syncfusion.Grouping.Record)element;
                // Records without nested tables have no expand state worth keeping and add nothing
                // to either list.
                if (r.NestedTables.Count > 0)
                {
                    if (r.IsExpanded)
                    {
                        expandedList.Add(r);
                    }
                    else
                    {
                        collapsedList.Add(r);
                    }
                    if (r.IsExpanded)
                    {
                        foreach (Syncfusion.Grouping.NestedTable nt in r.NestedTables)
                        {
                            if (nt.ChildTable != null)
                            {

                                // The parent table's FilteredChildTable is pointed at this nested
                                // child while its subtree is walked, then put back to the saved
                                // value. This way the setting is unchanged after the call for each
                                // nested table.
                                ChildTable fct = ((Syncfusion.Grouping.Element)nt.ChildTable).ParentTable.FilteredChildTable;

                                ((Syncfusion.Grouping.Element)nt.ChildTable).ParentTable.FilteredChildTable = nt.ChildTable;


                                GetExpandedStateOfElement(nt.ChildTable, expandedList, collapsedList, recursionLevel + 1);

                                ((Syncfusion.Grouping.Element)nt.ChildTable).ParentTable.FilteredChildTable = fct;

                            }
                        }
                    }
                }
            }
        }// GetExpandedStateOfElement

        /// <summary>
        /// ToCompare with GetExpandedStateOfElement((TableControl.Table.TopLevelGroup, expandedList, 0).
        /// </summary>
        /// <param name="incomingExpandedState">
        /// [object[2]{bool reversedExpandedState, object[]{string}}]
        /// </param>
        void SetExpandedState(object incomingExpandedState)
        {
            // Expected shape is object[2]: a bool telling which bulk operation to do first, then
            // an array of element keys to flip back. Any other shape is ignored and nothing
            // changes.
            object[] t = incomingExpandedState as object[];

            if (t != null && t.Length == 2)
            {
                bool reversedExpandedState = (bool)t[0];
                // With true, everything is collapsed and the listed keys are then expanded. With
                // false, everything is expanded and the listed keys are then collapsed. For
                // example, with {true, {"k1","k2"}} only k1 and k2 end up expanded.
                if (reversedExpandedState)
                {
                    // this means that TopLevelGroup and all of its descendants will collapse
                    // then ids of the elements that were expanded before collapsing 
                    // all will be iterated through and will be expanded
                    ((Syncfusion.Grouping.Group)this.Table.TopLevelGroup).CollapseAllGroups(false);
                    ((Syncfusion.Grouping.Group)this.Table.TopLevelGroup).CollapseAllRecords(false);
                }
                else
                {                    
                    ((Syncfusion.Grouping.Group)this.Table.TopLevelGroup).ExpandAllGroups(false);
                    ((Syncfusion.Grouping.Group)this.Table.TopLevelGroup).ExpandAllRecords(false);
                }

                object[] l = t[1] as object[];

                if (l != null)
                {
                    foreach (string cid in l)
                    {
                        // Keys are resolved against CurrentTable. A key that no longer maps to an
                        // element, for instance after the data changed, yields null and is
                        // skipped.
                        object obj = Utils.GetTableElementFromKey(cid, this.CurrentTable);
                        if (obj != null)
                        {
                            if (obj is Syncfusion.Grouping.Group)
                            {
                                ((Syncfusion.Grouping.Group)obj).IsExpanded = reversedExpandedState;
                            }
                            else if (obj is Syncfusion.Grouping.Record)
                            {
                                ((Syncfusion.Grouping.Record)obj).IsExpanded = reversedExpandedState;
                            }
                        }
                    }
                }
            }
        } // SetExpandedState

        /// <summary>
        /// Returns expandedList (ArrayList) converted in to an object array of ids (type string).
        /// </summary>
        /// <param name="elementList">ArrayList of Group and/or Record</param>
        /// <returns>object[n]{string}</returns>
        object GetElementIdsList(System.Collections.ArrayList elementList)
        {
            object[] rv = new object[elementList.Count];
            // Starts at -1 and is incremented before use, so the first key lands at index 0 and
            // the array is filled in list order.
            int i = -1;

            foreach (object cgr in elementList)
            {
                i++;
                rv[i] = Utils.GetTableElementKey(cgr);
            }
            return rv;
        } // GetElementIdsList

        /// <summary>
        /// Packs the options object into a bit mask with one bit per public property, in the order
        /// GetProperties returns. Every public property must be a bool, since each value is cast to
        /// bool.
        /// </summary>
        long SaveOptionsState(object options)
        {
            long state = 0; // first value must be zero.

            System.Reflection.PropertyInfo[] props = options.GetType().GetProperties();
            for (int i = 0; i < props.Length; i++)
            {
                bool val = (bool)props[i].GetValue(options, null);
                if (val == true)
                {
                    // Property i sets bit i. For example, with three properties where the first
                    // and third are true, the state is 1 + 4 = 5.
                    state += (long)Math.Pow(2, i);
                }
            }

            return state;
        }

        void LoadOptionsState(object options, long state)
        {
            System.Reflection.PropertyInfo[] props = options.GetType().GetProperties();
            for (int i = 0; i < props.Length; i++)
            {
                // Reverses SaveOptionsState: each property is set true exactly when its bit is
                // set. Save and load pair up only while the property set and its reflected order
                // stay the same.
                props[i].SetValue(options, (state & (long)Math.Pow(2, i)) != 0, null);
            }
        }
        #endregion Utilities

        #region Saving and Loading States

        /// <summary>
        /// Public entry point that runs the same restore logic as the framework's LoadViewState.
        /// </summary>
        public void LoadState(object savedState)
        {
            LoadViewState(savedState);
        }

        protected override void LoadViewState(object savedState)
        {
            // Outside the grid's own view-state loading phase the call is passed straight to the
            // base class, and no slot unpacking happens.
            if (!base.LoadingViewState)
            {
                base.LoadViewState(savedState);
                return;
            }
            
            // The engine must exist before source lists, data source, schema and options are
            // applied to it.
            EnsureEngineInit();

            if (savedState != null && savedState is object[])
            {
                object[] states = (object[])savedState;
                // Slot 0 is restored first because the following loaders read DataSource and
                // SourceListSet entries out of ViewState.
                base.LoadViewState(states[0]);

                LoadSourceListSet();
                LoadDataSource();

                StringReader stringReader;

                if (states[1] != null)
                {
                    string xmlState;
                    xmlState = states[1] as string;
                    // "DummyValue" marks a slot that carries no look-and-feel, so nothing is
                    // applied for it.
                    if (xmlState != "DummyValue")
                    {
                        stringReader = new StringReader(xmlState);
                        GridGroupingLookAndFeel gglafLookAndFeel = GridGroupingLookAndFeel.CreateFromXml(stringReader);
                        gglafLookAndFeel.ApplyTo(this);
                    }
                }

                if (states[2] != null)
                {
                    string xmlState;
                    xmlState = states[2] as string;
                    if (xmlState != "DummyValue")
                    {
                        stringReader = new StringReader(xmlState);
                        XmlTextReader schemaReader = new XmlTextReader(stringReader);
                        // The schema string came back from the client, so DTD processing is
                        // prohibited and no resolver is set before the engine XML is deserialized.
                        schemaReader.DtdProcessing = DtdProcessing.Prohibit;
                        schemaReader.XmlResolver = null;
                        ApplyXmlSchema(schemaReader);
                    }
                }

                // Rebinding is needed when nothing was cached (mode None) or when the data source
                // pages, because the cached copy alone does not restore the bound rows in those
                // cases.
                bool canPage = this.GetData().CanPage;
                if (DataSourceCachingMode == DataSourceCachingMode.None || canPage)
                {
                    DataBind();
                }

                // Options and row states are applied after binding, so they act on the rebuilt
                // table rather than being overwritten by DataBind.
                if (states[3] != null)
                {
                    LoadAllOptionsState(states[3]);
                }

                if (states[4] != null)
                {
                    LoadRowStates(states[4]);
                }
                
                m_bIsInitializing = false;
            }
        }

        void LoadSourceListSet()
        {
            // Starts as a 0x0 array, so with caching mode None, or with no stored list, the loop
            // below adds nothing.
            object[,] sa = new object[0, 0];

            switch (this.DataSourceCachingMode)
            {
                case DataSourceCachingMode.ViewState:

                    // ViewState holds the list as an XML string that is deserialized into rows.
                    // Session holds the object[,] array directly, as SaveSourceListSet stored it.
                    SourceListSet.TableSource = (Hashtable)this.ViewState["SLTableSource"];

                    string xmlString = this.ViewState["SourceListSet"] as string;
                    sa = DataSourceSerializer.Deserialize(xmlString, DataSourceType.Other) as object[,];

                    break;



                case DataSourceCachingMode.Session:

                    SourceListSet.TableSource = (Hashtable)this.Page.Session["SLTableSource"];

                    sa = this.Page.Session["SourceListSet"] as object[,];

                    break;


            }

            // Each row is {name, list}. Row i becomes one SourceListSetEntry on the engine.
            for (int i = 0; i < sa.GetLength(0); i++)
            {
                //if we stored as a DataTable we need to construct it back to DataView
                if (sa[i, 1] is DataTable)
                {
                    // SaveSourceListSet converts DataViews into DataTables before storing, so here
                    // a DataTable is turned back into a view through its DefaultView.
                    DataView dv = ((DataTable)sa[i, 1]).DefaultView;

                    this.Engine.SourceListSet.Add(new SourceListSetEntry(sa[i, 0] as string, dv));
                }

                else
                {
                    this.Engine.SourceListSet.Add(new SourceListSetEntry(sa[i, 0] as string, sa[i, 1] as IList));
                }
            }
        }

        void LoadDataSource()
        {
            switch (this.DataSourceCachingMode)
            {
                case DataSourceCachingMode.ViewState:
                    // Mirrors SaveDataSource. A null string means no data source was saved, and
                    // DataSource is then left unchanged.
                    string dsViewStateString = this.ViewState["DataSource"] as string;

                    if (dsViewStateString != null)
                    {
                        DataSource = DataSourceSerializer.Deserialize(dsViewStateString, (DataSourceType)this.ViewState["DataSourceType"]);
                    }

                    break;

                case DataSourceCachingMode.Session:
                    if (this.Page.Session["DataSource"] != null)
                    {
                        string dsSessionString = this.Page.Session["DataSource"] as string;

                        if (dsSessionString != null)
                        {
                            // The stored DataSourceType tells the serializer which kind of object
                            // to rebuild from the string.
                            DataSource = DataSourceSerializer.Deserialize(dsSessionString, (DataSourceType)this.Page.Session["DataSourceType"]);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false and fills errorMessage when the text fails range validation or cannot be
        /// applied to the cell. gcd supplies the header text used in the type-mismatch message.
        /// </summary>
        internal bool ValidateChangedText(GridStyleInfo style, string sText, ref string errorMessage, GridColumnDescriptor gcd)
        {
            // Despite its name, true means the value passed. It becomes false only when a range
            // check fails.
            bool bHasError = true;

            GridTableCellStyleInfo si = new GridTableCellStyleInfo(
                new GridTableCellViewStyleInfoIdentity(style as GridTableCellStyleInfo, style.Identity as GridTableCellStyleInfoIdentity));
            GridCellValidateValueInfo validateValue = si.ReadOnlyValidateValue;
            if (validateValue != null)
            {
                double val = double.NaN;
                bool isNumericDouble = false;
                // Empty text is never parsed, so val stays NaN and the range checks below are
                // skipped.
                if (sText.Length > 0)
                    isNumericDouble = double.TryParse(sText, NumberStyles.Any, si.GetCulture(true).NumberFormat, out val);

                if (validateValue.NumberRequired && !isNumericDouble)
                {
                    errorMessage = sText + " is not a valid number.";
                    return false;
                }
                else
                {
                    // A bound set to NaN is not checked, and neither is an unparsed value. For
                    // example, with Minimum 0 and Maximum 100, the text "150" parses to 150, fails
                    // the maximum check, and ValidateValue.ErrorMessage is returned.
                    if (!GridUtil.IsNotValidNumber(validateValue.Minimum) && !GridUtil.IsNotValidNumber(val) && val < validateValue.Minimum)
                        bHasError = false;
                    if (bHasError && !GridUtil.IsNotValidNumber(validateValue.Maximum) && !GridUtil.IsNotValidNumber(val) && val > validateValue.Maximum)
                        bHasError = false;

                    if (!bHasError)
                    {
                        errorMessage = validateValue.ErrorMessage;
                        return false;
                    }
                }
            }

            // Exception catching is suspended around ApplyFormattedText so that a conversion error
            // reaches the catch block here. It is resumed on both the success and the failure
            // path, so the suspension never outlives this call.
            ExceptionManager.SuspendCatchExceptions();
            try
            {
                si.ApplyFormattedText(sText);
                ExceptionManager.ResumeCatchExceptions();
            }
            catch (Exception e)
            {
                ExceptionManager.ResumeCatchExceptions();
                // If the ExceptionManager does not take the exception, it is rethrown. Otherwise
                // it becomes a validation failure.
                if (!ExceptionManager.RaiseExceptionCatched(this, e))
                {
                    throw e;
                }
                // The type-based message is built only when the cell reports a value type. Without
                // one, false is returned with errorMessage unchanged.
                Type t = si.CellValueType;
                if (t != null)
                {
                    errorMessage = string.Format("{0} is not a valid value for {1}, it has to be of type {2}.",
                        sText, gcd.HeaderText, t.Name);
                }
                return false;
            }

            return true;
        }
        #endregion Saving and Loading States
        #region Serialization Local Methods
        /// <summary>
        /// Applies look and feel from the XmlReader it gets to this object.
        /// </summary>
        public void ApplyXmlLookAndFeel(XmlReader xr)
        {
            // Counterpart of WriteXmlLookAndFeel. The XML is read into a look-and-feel object,
            // which then copies its settings onto this control.
            GridGroupingLookAndFeel gglafLookAndFeel = GridGroupingLookAndFeel.CreateFromXml(xr);
            gglafLookAndFeel.ApplyTo(this);
        }

        /// <summary>
        /// Writes xml-look-and-feel describing this object.
        /// </summary>
        public void WriteXmlLookAndFeel(XmlWriter xw)
        {
            // Captures the current appearance into a fresh look-and-feel object and writes it out.
            // SaveViewState stores the result in slot 1.
            GridGroupingLookAndFeel gglafLookAndFeel = new GridGroupingLookAndFeel();
            gglafLookAndFeel.InitializeFrom(this);
            gglafLookAndFeel.WriteXml(xw);
        }
            

        /// <summary>
        /// Writes an xml-schema representing the engine to an XmlTextWriter.
        /// </summary>
        /// <param name="xtw">XmlTextWriter to work with</param>
        public void WriteXmlSchema(XmlTextWriter xtw)
        {
            // The serializer is built lazily for the engine's runtime type and cached in a field.
            // ApplyXmlSchema uses the same cached instance.
            if (this.xmlSerializer == null)
            {
                this.xmlSerializer = new XmlSerializer(this.engine.GetType());
            }
            this.xmlSerializer.Serialize(xtw, this.Engine);
        }

        /// <summary>
        /// Reads Xml from an XmlReader and generates a GridEngine using the GridEngine Xml-Schema.
        /// </summary>
        /// <param name="xr">XmlReader to work with</param>
        public void ApplyXmlSchema(XmlReader xr)
        {
            if (this.xmlSerializer == null)
            {
                this.xmlSerializer = new XmlSerializer(this.engine.GetType());
            }
            // The deserialized engine is only a source. Its settings are copied into the existing
            // engine, so references to this.engine stay valid.
            GridEngine ge = this.xmlSerializer.Deserialize(xr) as GridEngine;
            this.engine.InitializeFrom(ge);
        }
        #endregion Serialization methods
        #region Properties


        /// <summary>
        /// Gets the Top level Table of GridGroupingControl. The TopLevelTable has 2 rows which are used for rendering the 
        /// the GridGroupingControlControl. Usually these 2 rows will separate the intermediate Headers, the GroupDropArea. 
        /// This property is meant to be used by custom designers which should assist developers in customizing the control appearance 
        /// in the VS.NET design environment.
        /// </summary>
        [Browsable(false)]
        public System.Web.UI.WebControls.Table TopLevelTable
        {
            get
            {
                // Backing field value for the outer table that holds the control's two layout
                // rows.
                return topLevelTable;
            }
        }
        #endregion Properties

        #region protected Methods
        #region Called by the Controls Framework
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            // Template commands are handled here and stop bubbling by returning true. Any other
            // event returns false and keeps bubbling to the parent.
            if (e is TemplateCommandEventArgs)
            {
                TemplateCommandEventArgs e1 = e as TemplateCommandEventArgs;
                OnTemplateCommand(e1);
                return true;
            }
            return false;
        }

        protected override void OnInit(EventArgs e)
        {
            // ViewState caching writes the data source into ViewState, so it cannot work with view
            // state disabled. Startup fails early instead.
            if (!this.EnableViewState && this.DataSourceCachingMode == DataSourceCachingMode.ViewState)
            {
                throw new Exception("If You want to store data from original data source into ViewState, " +
                    "please set EnableViewState property of GridGroupingControl to 'true'.");
            }

            base.OnInit(e);

            if (!DesignTime) EnsureChildControls();

            if (this.Page != null && this.Page.Application != null)
            {
                // These hidden fields are written by CreateHiddenControls on the previous render.
                // Reading them here restores the data source settings before load and binding.
                object o = Page.Request.Params[RenderID + "DataSourceID"];

                if(o!=null)
                   DataSourceID = o.ToString();                


                o = Page.Request.Params[RenderID + "DataMember"];

                if (o != null)
                    DataMember = o.ToString();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            //when a user changes theme it should be applied to each grid, so moving it to OnLoad
            ggwrmWebResourceManager = new GroupingGridWebResourceManager(this.Page);
            CreateFilterDialogWindow();

            // we can not restore the CurrentElement on postback and at the program startup, if we don't have DataSource(nothing to restore from)
            if (!this.EnableViewState && this.Page.IsPostBack)
            {
                switch (this.DataSourceCachingMode)
                {
                    case DataSourceCachingMode.Session:
                        LoadSourceListSet();
                        LoadDataSource();
                        
                        break;
                    case DataSourceCachingMode.None:
                        this.DataBind();
                        break;
                }

                // A restored data source that already yields a current element ends initialization
                // here.
                if (this.CurrentTable.CurrentElement != null)
                {
                    m_bIsInitializing = false;
                }
            }

            // When nothing selected a current element yet, it is taken from the posted CurrentRow
            // field by LoadCurrentRow.
            if (this.CurrentTable.CurrentElement == null)
            {
                this.LoadCurrentRow();
                m_bIsInitializing = false;
            }

            if (this.Page.IsPostBack || this.Page.IsCallback)
            {                                
                // On postback or callback the child controls are rebuilt from the restored data,
                // so that posted events find their targets.
                if (this.DataSource != null && this.ShouldCreateChildrenOnLoad())
                {
                    CreateControlHierarchy();
                }
            }
           
            
            

            // base.OnLoad runs only for declarative binding (DataSourceID) or a DataSource with a
            // DataMember. On the first request, EnsureDataBound makes the control bind.
            if (this.DataSourceID != string.Empty || (this.DataSource != null && this.DataMember != string.Empty))
            {
                if (!this.Page.IsPostBack)
                {
                    this.EnsureDataBound();
                }
                
                base.OnLoad(e);
            }

            // Runs last so that column resizes posted by the client apply to an initialized
            // engine.
            this.EnsureEngineInit();
            
            this.DoColumnsResizing();

        }
       
        private void CreateFilterDialogWindow() 
        {
           Window filterDialogWindow = new Window();
           filterDialogWindow.Source = "javascript:''";
           filterDialogWindow.Source = ggwrmWebResourceManager.GetWebResourceUrl(EResourceFileType.Html, EResourceScope.Public, "FilterDialog.htm");
           // The window ID derives from the control ID, and view state is off for it, so it is
           // rebuilt the same way on every load.
           filterDialogWindow.ID = this.ID + "_FilterDialog";
           filterDialogWindow.Title = "Filter Condition Dialog";
           filterDialogWindow.AutoFormat = "WindowsXP Silver";
           filterDialogWindow.EnableViewState = false;
           this.Controls.Add(filterDialogWindow);
        }

        private void DoColumnsResizing() 
        {
            // The client posts name/width pairs separated by ';'. For example, "Name;120;Price;80"
            // yields ResizeColumn("Name","120") and then ResizeColumn("Price","80"), so the entry
            // count must be even.
            string resizedColumns = Page.Request.Params[RenderID + "ResizedColumns"];

            if (resizedColumns != null)
            {
                string[] a = resizedColumns.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < a.Length; i += 2)
                {
                    ResizeColumn(a[i], a[i + 1]);
                }
            }
        }       

        protected override void PerformDataBinding(IEnumerable data)
        {
            IDataSource dataSource = this.GetDataSource();

            // An XmlDataSource is kept as the data source object itself, not the enumerated data.
            if (dataSource is XmlDataSource)
            {
                this.DataSource = dataSource;
            }              
            else if (data != null || m_bRequiresBindToNull)
            {               
                this.DataSource = data;                
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Hidden fields are written before the grid markup, once per render. They are not
            // written in the designer.
            if (!InDesigner) 
            {
                this.CreateHiddenControls(writer);
            }
            base.RenderContents(writer);
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Syncfusion.Web.UI.WebControls.Grid.Grouping.Design.GridGroupingWebControlDesigner designer = null;
            
            // At design time the designer reference is detached while the hierarchy is built and
            // rendered, then put back afterwards.
            if (this.DesignTime)
            {
                designer = this.ControlDesigner;
                this.ControlDesigner = null;
            }

            // The hierarchy is rebuilt on every render, so the markup reflects any state changed
            // after load.
            this.CreateControlHierarchy();

            base.Render(writer);

            if (this.DesignTime)
            {
                // Render AutoFormats Styles;
                if (this.UseAutoFormat)
                {
                    RenderDesignTimeAutoFormatStyles(writer);
                }

                this.ControlDesigner = designer;
            }
            else
            {
                // At runtime the styles are written after the grid markup. At design time the
                // AutoFormat CSS is written instead.
                this.RenderStyles(writer);
            }
        }

        private void RenderDesignTimeAutoFormatStyles(HtmlTextWriter writer)
        {
            ggwrmWebResourceManager = new GroupingGridWebResourceManager(this.Page);

            IAutoFormat autoFormatControl = this as IAutoFormat;

            string srcStr = autoFormatControl.GetAutoFormatCSSLink(autoFormatControl.AutoFormat);

            // The AutoFormat stylesheet's body is read from the resources and emitted inline in a
            // style element. Nothing is written when it is empty.
            string cssContent = ggwrmWebResourceManager.GetResourceBodyString(EResourceFileType.CSS, EResourceScope.Public, srcStr);

            if (!Utilities.IsStringEmpty(cssContent))
            {
                HtmlStyleElement styleTag = new HtmlStyleElement();
                styleTag.InnerHtml = cssContent;
                styleTag.RenderControl(writer);
            }
        }

        private void CreateHiddenControls(HtmlTextWriter writer)
        {
            // create hidden controls once per control before any rendering code.
            CreateHiddenInput(writer, RenderID + "CurrentRow", RenderID + "CurrentRow", 
                CurrentRow != null ? CurrentRow.ClientID : string.Empty);            
            // The name is empty, so no name attribute is written for this field. Its value is
            // "Edit" while editing and empty otherwise.
            CreateHiddenInput(writer, RenderID + "State","", IsEditing ? "Edit" : "");

            //Since the GetKeyState of Safari is not safe, we are this approach which gets used to 
            //track whether Shift or Ctrl is pressed or not.
            CreateHiddenInput(writer, RenderID + "ShiftPressed", RenderID + "ShiftPressed", "");
            CreateHiddenInput(writer, RenderID + "CtrlPressed", RenderID + "CtrlPressed", "");

            CreateHiddenImage(writer, RenderID + "arrowup", this.Images.ArrowUp);
            CreateHiddenImage(writer, RenderID + "arrowdown", this.Images.ArrowDown);

            CreateHiddenInput(writer, RenderID + "SelectedRows", RenderID + "SelectedRows", "");
            CreateHiddenInput(writer, RenderID + "UnSelectedRows", RenderID + "UnSelectedRows", "");

            // Filled on the client with the name;width pairs that DoColumnsResizing parses on the
            // next request.
            CreateHiddenInput(writer, RenderID + "ResizedColumns", RenderID + "ResizedColumns", "");

            // Round-trips DataSourceID and DataMember. OnInit reads them back from the request
            // parameters.
            CreateHiddenInput(writer, RenderID + "DataSourceID", RenderID + "DataSourceID", this.DataSourceID);

            CreateHiddenInput(writer, RenderID + "DataMember", RenderID + "DataMember", this.DataMember);

            this.CreateColumnSizerImage(writer);
        }

        private void CreateHiddenInput(HtmlTextWriter writer, string id, string name, string val)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            // An empty id or name skips that attribute entirely. A null or empty value writes no
            // value attribute.
            if (id != "")
                writer.AddAttribute(HtmlTextWriterAttribute.Id, id);
            if (name != "")
                writer.AddAttribute(HtmlTextWriterAttribute.Name, name);
            if (val != null && val != "")
                writer.AddAttribute(HtmlTextWriterAttribute.Value, val);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            writer.WriteLine("");
        }

        private void CreateHiddenImage(HtmlTextWriter writer, string name, string imgSrc)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, name);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, imgSrc);
            RenderUtils.AddHiddenElementAttributes(writer);
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.WriteLine("");
        }

        private void CreateColumnSizerImage(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, RenderID + "sizerline");
            writer.AddAttribute(HtmlTextWriterAttribute.Src, Images.Dummy);
            // The sizer line cannot be selected, through onselectstart or -moz-user-select, and is
            // hidden until the client shows it with its black background.
            writer.AddAttribute("onselectstart", "return false;");
            writer.AddStyleAttribute("-moz-user-select", "none");
            RenderUtils.AddHiddenElementAttributes(writer);
            writer.AddStyleAttribute("background-color", "black");
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.WriteLine("");
        }

        private bool IsVisibleOrInGroupDropArea(GridColumnDescriptor column, GridTable table)
        {
            GridTableDescriptor table_descriptor = table.TableDescriptor;

            bool show_column_headers = table_descriptor.TopLevelGroupOptions.ShowColumnHeaders;
            bool is_visible = false;

            // With one row per record, visibility comes from the VisibleColumns list, where -1
            // means not found. With several rows per record, it comes from the column sets
            // instead.
            if (table_descriptor.RowsPerRecord == 1)
            {
                is_visible = (int)(table_descriptor.VisibleColumns.Find(column.Name)) == -1 ? false : true;
            }
            else
            {
                is_visible = table_descriptor.ColumnSets.ContainsColumn(column.Name);
            }

            // True when column headers are shown and the column is visible, or when the column is
            // grouped and the group drop area is shown.
            if ((show_column_headers && is_visible == true) || (table_descriptor.GroupedColumns.IndexOf(column.Name) != -1 && this.ShowGroupDropArea))
            {
                return true;
            }

            return false;
        }

        private void RenderDraggingHeaders(HtmlTextWriter writer, GridTable table)
        {
            // this counter is needed to keep track of the first drag header. Check out the position of its left border.
            int outCount = 0;

            // Headers are rendered only if columns can be dragged or sorted. Nested tables are
            // still visited below either way.
            if (table.TableDescriptor.TableOptions.AllowDragColumns || table.TableDescriptor.TableOptions.AllowSortColumns)
            {

                for (int i = 0; i < table.TableDescriptor.Columns.Count; i++)
                {
                    GridColumnDescriptor c = table.TableDescriptor.Columns[i];

                    // Columns with a header template get no dragging header.
                    if (this.IsVisibleOrInGroupDropArea(c, table) && c.HeaderTemplate == null)
                    {
                        // The control style is copied, but the borders are cleared and the
                        // dragging back color is used.
                        TableItemStyle t = new TableItemStyle();
                        t.CopyFrom(this.ControlStyle);
                        t.BackColor = this.DraggingHeaderBackColor;
                        t.BorderColor = Color.Empty;
                        t.BorderStyle = BorderStyle.NotSet;
                        t.BorderWidth = Unit.Empty;
                        RenderDraggingHeader(writer, table, c, t);
                        outCount++;
                    }
                }
            }

            // Recurses into each nested relation's child table, so every level of the hierarchy
            // gets its dragging headers.
            foreach (RelationDescriptor r in table.TableDescriptor.Relations)
            {
                if (r.RelationKind == RelationKind.Nested)
                {
                    this.RenderDraggingHeaders(writer, table.RelatedTables[r.Name] as GridTable);
                }
            }
        } // RenderDraggingHeaders(HtmlTextWriter writer, GridTable table)

        #endregion
        #endregion protected Methods

        #region Saving State
        /// <summary>
        /// Public entry point that returns the same state array as the framework's SaveViewState.
        /// </summary>
        public object SaveState()
        {
            return SaveViewState();
        }

        protected override object SaveViewState()
        {
            if (!SavingViewState)
            {
                return base.SaveViewState();
            }

            // Both of these write entries into ViewState. They must run before base.SaveViewState
            // in slot 0, or those entries would be missing from the saved state.
            SaveDataSource();
            SaveSourceListSet();

            object[] states = new object[5];

            // ViewState
            states[0] = base.SaveViewState();
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlWriter = null;
            
            // A slot stays null when its flag is off, and LoadViewState then skips it.
            if (this.EnableViewStateForLookAndFeel)
            {
                // LookAndFeel
                xmlWriter = new XmlTextWriter(stringWriter);
                this.WriteXmlLookAndFeel(xmlWriter);
                states[1] = stringWriter.ToString();
            }

            if (this.EnableViewStateForSchema)
            {
                // Engine
                stringWriter = new StringWriter();
                xmlWriter = new XmlTextWriter(stringWriter);
                this.WriteXmlSchema(xmlWriter);
                states[2] = stringWriter.ToString();
            }

            // Options
            states[3] = this.SaveAllOptionsState();

            // Slot 4 holds row states, which LoadViewState passes to LoadRowStates after binding.
            states[4] = this.SaveRowStates();

            return states;
        }

        private void SaveSourceListSet()
        {
            ArrayList tableSources = new ArrayList();

            // Tables reachable through DataSource are rebuilt from it, so their names are
            // collected to exclude them from the stored source lists. Any other source adds an
            // empty name.
            if (this.DataSource is DataTable)
            {
                DataTable dt = this.DataSource as DataTable;
                tableSources.Add(dt.TableName);
            }
            else if (this.DataSource is DataSet)
            {
                DataSet ds = this.DataSource as DataSet;
                foreach (DataTable dt in ds.Tables)
                {
                    tableSources.Add(dt.TableName);
                }
            }

            else
            {
                tableSources.Add(String.Empty);
            }

            Hashtable storedHashtable = new Hashtable();

            //to avoid storing sources corresponding to DataSource and DataMember again
            foreach (SourceListSetEntry slse in this.Engine.SourceListSet)
            {
                // Only sources not reachable through DataSource are stored. Hashtable.Add throws
                // if two entries share a name.
                if (!tableSources.Contains(slse.Name))
                {
                    storedHashtable.Add(slse.Name, slse.List);
                }
            }

            object[,] a = new object[storedHashtable.Count, 2];

            int i = 0;
            foreach (DictionaryEntry de in storedHashtable)
            {
                a[i, 0] = de.Key.ToString();

                if (de.Value is DataView)
                {
                    // DataViews are stored as DataTables. LoadSourceListSet rebuilds each view
                    // from its DefaultView.
                    a[i, 1] = Syncfusion.Web.UI.WebControls.Grid.Grouping.Common.Utils.ConvertDataViewToDataTable(de.Value as DataView);
                }
                else
                {
                    a[i, 1] = de.Value;
                }
                i++;
            }

            DataSourceType type;

            switch (this.DataSourceCachingMode)
            {
                case DataSourceCachingMode.ViewState:
                    // ViewState gets the array as a serialized XML string. Session gets the array
                    // object itself. The out type is not kept.
                    string xmlString = DataSourceSerializer.Serialize(a, out type);
                    this.ViewState["SourceListSet"] = xmlString;
                    this.ViewState["SLTableSource"] = this.SourceListSet.TableSource;
                    break;

                case DataSourceCachingMode.Session:
                    this.Page.Session["SourceListSet"] = a;
                    this.Page.Session["SLTableSource"] = this.SourceListSet.TableSource;
                    break;

            }

        }

        private void SaveDataSource()
        {
            string dataSourceString = null;
            DataSourceType dataSourceType;

            switch (this.DataSourceCachingMode)
            {
                case DataSourceCachingMode.ViewState:
                    // A null DataSource stores a null string, and LoadDataSource then skips
                    // restoring. The saved type entry is left as it was.
                    if (this.DataSource != null)
                    {
                        dataSourceString = DataSourceSerializer.Serialize(this.DataSource, out dataSourceType);
                        this.ViewState["DataSourceType"] = dataSourceType;
                    }
                    this.ViewState["DataSource"] = dataSourceString;

                    break;

                case DataSourceCachingMode.Session:
                    if (this.DataSource != null)
                    {
                        dataSourceString = DataSourceSerializer.Serialize(this.DataSource, out dataSourceType);
                        this.Page.Session["DataSourceType"] = dataSourceType;
                    }
                    this.Page.Session["DataSource"] = dataSourceString;
                    break;
            }
        }
        
        /// <summary>
        /// Gets All options state combined in a long value.
        /// </summary>
        /// <returns>object[3] whose first item holds the options state</returns>
        object SaveAllOptionsState()
        {
            // Returns a three-slot array to match the length check in LoadAllOptionsState. Only
            // slot 0 is filled, and it stays null when there are no options.
            object[] states = new object[3];

            // saving options (long)
            if (options != null)
                states[0] = SaveOptionsState(options);

            return states;
        }

        void LoadAllOptionsState(object allOptions)
        {
            if (allOptions is object[])
            {
                object[] saveStates = allOptions as object[];

                // Any array length other than 3 is rejected with an ArgumentException. Input that
                // is not an array is ignored.
                if (saveStates.Length != 3)
                    throw new ArgumentException("Problem loading options state on postback.");

                if (saveStates[0] != null && saveStates[0] is long)
                    LoadOptionsState(this.Options, (long)saveStates[0]);

            }
        }

        void LoadBaseStyles(object state)
        {
            if (state != null)
            {
                // Each key in the state bag is a base style name, and its value is the stored
                // style data, as written by SaveBaseStyles.
                StateBag sb = new StateBag();
                ((IStateManager)sb).LoadViewState(state);

                foreach (string s in sb.Keys)
                {
                    GridStyleInfoStore si = sb[s] as GridStyleInfoStore;
                    // A new base style is created for each key and added, so loading into a
                    // non-empty BaseStyles collection adds to it.
                    GridTableBaseStyle gbs = new GridTableBaseStyle(s);
                    gbs.StyleInfo = new GridTableCellStyleInfo(si);
                    this.BaseStyles.Add(gbs);
                }
            }
        }

        object SaveBaseStyles()
        {
            if (this.BaseStyles.Count > 0)
            {
                // Tracking must be on before the assignments, so each entry is marked dirty and
                // included when the bag saves its view state.
                StateBag sb = new StateBag();
                ((IStateManager)sb).TrackViewState();

                foreach (GridTableBaseStyle gbs in this.BaseStyles)
                {
                    sb[gbs.Name] = gbs.StyleInfo.Store;
                }
                return ((IStateManager)sb).SaveViewState();
            }
            // Null means there are no base styles, and LoadBaseStyles then does nothing.
            return null;
        }

        #endregion
        #endregion Methods
    } // class GridGroupingControl
        #endregion
} // Syncfusion.Web.UI.WebControls.Grid.Grouping
