/*
 * Hosts the incident viewer: it loads an incident's shadow items and shows them in a file tree, a
 * text viewer and a classification grid, and lets the user search, zoom, highlight matches, open
 * and export items. ShowEvent parses the incident attached to an event, sets the toolbar state and
 * restarts loadAsyncWorker_. That worker's background pass pulls item bytes, builds the
 * description, fills the grid and tree, then shows text, sending UI work to the UI thread through
 * the InvokeRequired helpers. TreeItemSelected_, handed to the tree manager as its selection
 * callback, either shows stored text or starts filterAsyncWorker_ to extract it. Init must run
 * before Localize, and both before ShowEvent, because each depends on objects the step before it
 * creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using System.Diagnostics;
using System.Resources;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

using Syncfusion.Windows.Forms.Tools.MultiColumnTreeView;

using Caltavex.UI.Common.Utils;

using Caltavex.Common;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.FileViewing;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Features;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// Provides shadow file preview control for incidents.
    /// </summary>
    public partial class DataViewCtl : UserControl
    {
        #region << Constants >>
        /// <summary>
        /// String resources keys
        /// </summary>
        public class Strings
        { 
            /// <summary>
            /// Resource keys for the four tree column headers. Localize applies them to column
            /// indexes 0 to 3, in the order InitializeTree_ creates the columns, so the key order
            /// here and the column order there must match.
            /// </summary>
            public const string TreeColumnFileName = "IncidentViewer_treeDataItems_Clm_FileName";
            public const string TreeColumnSize = "IncidentViewer_treeDataItems_Clm_Size";
            public const string TreeColumnDate = "IncidentViewer_treeDataItems_Clm_Date";
            public const string TreeColumnTime= "IncidentViewer_treeDataItems_Clm_Time";

            /// <summary>
            /// Keys for message texts and captions. Localize copies each resolved string into the
            /// matching MessageBoxStrings field, and ShowErrorMessageBox_ picks the text by error
            /// kind.
            /// </summary>
            public const string FileExtractionErrorText = "IncidentViewer_FileExtractionError_MessageText";
            public const string FileExtractionErrorCaption = "IncidentViewer_FileExtractionError_MessageCaption";
            public const string FileExtractionEncryptedText = "IncidentViewer_FileExtractionEncrypted_Text";
            public const string FileExtractionEncryptedCaption = "IncidentViewer_FileExtractionEncrypted_Caption";

            public const string FileSubItemExtractionFailedCaption = "IncidentViewer_FileSubItemExtractionFailed_Caption";
            public const string FileSubItemExtractionFailedText = "IncidentViewer_FileSubItemExtractionFailed_Text";

            public const string FileFilterFailedCaption = "IncidentViewer_FileFilterFailed_Caption";
            public const string FileFilterFailedText = "IncidentViewer_FileFilterFailed_Text";

            public const string FileExtractionInProgressText = "IncidentViewer_FileExtractionInProgress_Text";
            public const string FileExtractionInProgressCaption = "IncidentViewer_FileExtractionInProgress_Caption";

            public const string FullLogTextLoadFailedText = "IncidentViewer_FullLogTextLoadFailed_Text";
            public const string FullLogTextLoadFailedCaption = "IncidentViewer_FullLogTextLoadFailed_Caption";
                        
            /// <summary>
            /// These resources hold column widths as numeric text. Localize parses each one with
            /// Convert.ToInt32, so a localized value that is not an integer makes Localize throw a
            /// FormatException.
            /// </summary>
            public const string TreeNameColumnWidthInt32 = "IncidentViewer_treeDataItems_Clm_NameWidthInt32"; 
            public const string TreeSizeColumnWidthInt32 = "IncidentViewer_treeDataItems_Clm_SizeWidthInt32";
            public const string TreeDateColumnWidthInt32 = "IncidentViewer_treeDataItems_Clm_DateWidthInt32";
            public const string TreeTimeColumnWidthInt32 = "IncidentViewer_treeDataItems_Clm_TimeWidthInt32";

            public const string NoTextMessage = "IncidentViewer_NoTextMessage";

            /// <summary>
            /// Titles for the waiting control: the first while a preview is generated or text is
            /// extracted, the second while the tree manager reports a long expansion.
            /// </summary>
            public const string GeneratingPreviewLabel = "IncidentViewer_lblTitle_GeneratingPreview";
            public const string ExtractingItemLabel = "IncidentViewer_lblTitle_ExtractingItem";
            

            public const string ExportDialogTitle = "IncidentViewer_dlgExport_Title";
            public const string ExportingFileDialogTitle = "IncidentViewer_ExportingFileProgress_Title";
            public const string FolderExportDesc = "IncidentViewer_FolderExport_Desc";
            public const string FileExportFailedText = "IncidentViewer_FileExportFailed_Text";
            public const string FileExportFailedCaption = "IncidentViewer_FileExportFailed_Caption";
            public const string ExportSuccessText = "IncidentViewer_ExportSuccess_Text";
            public const string ExportSuccessCaption = "IncidentViewer_ExportSucess_Caption";


            public const string ToolBarMatchCaseText = "IncidentViewer_toolBarFindOptionMatchCase_Text";
            public const string ToolBarToolTip = "IncidentViewer_toolBarToolTip_Text";
            public const string ToolBarFindTextGrayText = "IncidentViewer_toolBarTxtFindText_GrayText";  

            public const string ToolBarBtnExportText = "IncidentViewer_ToolBarBtnExport_Text";
            public const string ToolBarBtnFindNextMatchText = "IncidentViewer_ToolBarBtnFindNextMatch_Text";
            public const string ToolBarBtnHiglightMatchesText = "IncidentViewer_ToolBarBtnHighlightMatches_Text";
            public const string ToolBarBtnOpenClassificationText = "IncidentViewer_ToolBarBtnOpenClassification_Text";
            public const string ToolBarBtnOpenPolicyText = "IncidentViewer_ToolBarBtnOpenPolicy_Text";
            public const string ToolBarBtnFindTextText = "IncidentViewer_ToolBarFindText_Text";
            public const string ToolBarLblZoomText = "IncidentViewer_ToolBarlblZoom_Text";
            public const string ToolBarBtnOpenText = "IncidentViewer_ToolBarBtnOpen_Text";

            /// <summary>
            /// Save-dialog filters. The text filter is used for descriptions and full-log items;
            /// the all-files filter is used for shadow files copied unchanged.
            /// </summary>
            public const string ExportDialogTextFilter = "IncidentViewer_ExportDialog_TextFilter";
            public const string ExportDialogAllFilesFilter = "IncidentViewer_ExportDialog_AllFilesFilter";

            public const string ClassificationDetailsLoadFailedText = "IncidentViewer_ClassificationDetailsLoadFailed_Text";
            public const string ClassificationDetailsLoadFailedCaption = "IncidentViewer_ClassificationDetailsLoadFailed_Caption";

            public const string ToolBarBtnResetHighlightsText = "IncidentViewer_ToolBarBtnResetHighlights_Text";

            /// <summary>
            /// Viewer messages that GetNoShadowMessage_ and SetShadowDownloadErrorText_ choose
            /// between when there is no shadow text to show.
            /// </summary>
            public const string NoShadowMessage = "IncidentViewer_NoShadowMessage_Text";
            public const string ShadowMissingMessage = "IncidentViewer_ShadowMissingMessage_Text";
            public const string ShadowErrorMessage = "IncidentViewer_ShadowErrorMessage_Text";
            public const string AccessDeniedMessage = "IncidentViewer_AccessDeniedMessage_Text";

            public const string EventLoadFailedText = "IncidentViewer_EventLoadFailed_Text";
            public const string EventLoadFailedCaption = "IncidentViewer_EventLoadFailed_Caption";

            public const string ExportItemNotFileText = "IncidentViewer_ExportMessage_ItemNotFile_Text";
            public const string ExportItemNotFileCaption = "IncidentViewer_ExportMessage_ItemNotFile_Caption";

            /// <summary>
            /// Stored in descriptionLocalizationData_ under fixed keys; that dictionary is the one
            /// handed to IncidentDescriptionFactory.
            /// </summary>
            public const string IncidentDescriptionAttachments = "IncidentViewer_Description_Attachments";
            public const string IncidentDescriptionLocalTime = "IncidentViewer_Description_LocalTime";
            

            public const string OpenClassificationFailedText = "IncidentViewer_OpenClassificationFailed_Text";
            public const string OpenClassificationFailedCaption = "IncidentViewer_OpenClassificationFailed_Caption";

            public const string OpenPolicyFailedText = "IncidentViewer_OpenPolicyFailed_Text";
            public const string OpenPolicyFailedCaption = "IncidentViewer_OpenPolicyFailed_Caption";
            public const string GeneralFailCaption = "IncidentViewer_GeneralFailCaption";

            public const string MissingElementText = "IncidentViewer_MissingElementFailText";
            public const string MissingElementCaption = "IncidentViewer_MissingElementCaption";
            
            public const string EmailChannelDefaultFileName = "IncidentViewer_EmailChannelDefaultFileName";
            public const string WebChannelDefaultFileName = "IncidentViewer_WebChannelDefaultFileName";
            /// <summary>
            /// Sent, together with the two length limits, to the viewer's SetLengthLimitation in
            /// Localize.
            /// </summary>
            public const string ViewerLimitationText = "IncidentViewer_ViewerLimitationText";
            public const string UnknownFileError_Caption = "UnknownFileError_Caption";
        }

        /// <summary>
        /// Configuration keys
        /// </summary>
        public class ConfigurationKeys
        {
            /// <summary>
            /// Type: <code>IFilePuller</code>
            /// </summary>
            public const string FilePuller_Type_IFilePuller = "IFilePuller";
            /// <summary>
            /// Type: <code>String</code>
            /// </summary>
            public const string TemporaryDirectoryPath_Type_String = "tempDirPath";
           
            /// <summary>
            /// Type: <code>IDictionary[FileFormats, Boolean]</code>
            /// </summary>
            public const string FileFormatsExtractionConfiguration_Type_IDictionary_FileFormats_Bool = "formatsConfig";
            /// <summary>
            /// Type: <code>EventLocalize</code>
            /// </summary>
            public const string EventLocalizer_Type_EventLocalizer = "EventLocalizer";
        }

        #endregion

        #region << Internals >>

        #region << Class - UpDownZoomValue >>
        /// <summary>
        /// Represents zoom value for data viewer.
        /// </summary>
        public class UpDownZoomValue
        {
            /// <summary>
            /// Creates UpDownZoomValue.
            /// </summary>
            /// <param name="zoomValue">Zoom value.</param>
            public UpDownZoomValue(int zoomValue)
            {
                this.Value = zoomValue;
            }
            /// <summary>
            /// Gets the zoom value.
            /// </summary>
            public int Value { get; private set; }
            /// <summary>
            /// Overrides <code>ToString</code> method.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // The DomainUpDown shows each item through ToString, so an item with Value 100
                // appears as "100%".
                return this.Value.ToString() + '%';
            }
            /// <summary>
            /// Casts <code>UpDownZoomValue</code> to int.
            /// </summary>
            /// <param name="val">Value to cast</param>
            /// <returns></returns>
            public static explicit operator int(UpDownZoomValue val)
            {
                    // Gives the bare percentage; for example (int)new UpDownZoomValue(250) is 250.
                    return val.Value;  
            }
            /// <summary>
            /// Overrides <code>Equals</code> operation.
            /// </summary>
            /// <param name="obj">Object to compare with.</param>
            /// <returns>true - if objects are equals, otherwise false.</returns>
            public override bool Equals(object obj)
            {
                // A boxed int compares by value, so new UpDownZoomValue(100).Equals(100) is true.
                if (obj is int)
                {
                    return this.Value == (int)obj;
                }

                // Only an object of exactly this type compares by Value; any other object gives
                // false.
                if (obj.GetType() == typeof(UpDownZoomValue))
                {
                    UpDownZoomValue zoom = (UpDownZoomValue)obj;
                    return zoom.Value == this.Value;
                }
                return false;
            }
            /// <summary>
            /// Overrides Equal operation.
            /// </summary>
            /// <param name="val"></param>
            /// <param name="num"></param>
            /// <returns></returns>
            public static bool operator ==(UpDownZoomValue val, int num)
            {
                // Compares against a plain percentage. There is no overload taking two
                // UpDownZoomValue operands, so == between two items falls back to reference
                // equality under C# rules.
                return val.Value == num;
            }
            /// <summary>
            /// Overrides Not Equal operation.
            /// </summary>
            /// <param name="val"></param>
            /// <param name="num"></param>
            /// <returns></returns>
            public static bool operator !=(UpDownZoomValue val, int num)
            {
                return !(val.Value == num);
            }
            /// <summary>
            /// Overrides GetHashCode method.
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Uses the int's hash, so an item and the int it equals produce the same hash
                // code, which keeps hashing consistent with Equals.
                return this.Value.GetHashCode();
            }
        }
        #endregion

        /// <summary>
        /// Extension appended to full-log export names and used for temporary files opened from
        /// full-log items.
        /// </summary>
        const string EXPORT_TEXT_EXTENSION = ".txt";
        /// <summary>
        /// Zoom bounds in percent. InitializeToolbarZoomUpDownControl_ also uses ZOOM_MINIMUM as
        /// its step, which gives 40 items from 400 down to 10.
        /// </summary>
        const int ZOOM_MAXIMUM = 400;
        const int ZOOM_MINIMUM = 10;
        const int ZOOM_DEFAULT_VALUE = 100;
        /// <summary>
        /// The two lengths are sent to dataViewer_.SetLengthLimitation in Localize, together with
        /// the limitation text and an export link callback.
        /// </summary>
        const int LARG_TEXT_LENGTH = 250000;
        const int PROMO_TEXT_LENGTH = 3000;
        /// <summary>
        /// Manifest resource names of the splitter images loaded in ConfigureGuiObjects_. They must
        /// match the embedded resource names exactly, or GetManifestResourceStream finds no stream.
        /// </summary>
        const string HORIZONTAL_SPLITTER_IMAGE_RESOURCE = "Caltavex.Protector.Admin.UI.Worlds.Events.Images.IncidentViewer.Spliter_H_update.gif";
        const string VERTICAL_SPLITTER_IMAGE_RESOURCE = "Caltavex.Protector.Admin.UI.Worlds.Events.Images.IncidentViewer.Spliter_V_update.gif";

        #region << Fields >>

        /// <summary>
        /// Kept from Localize so the export dialogs can fetch their titles and descriptions when
        /// they open later.
        /// </summary>
        ResourceManager resourceManager_;
        /// <summary>
        /// Resolved message strings. Every field stays null until Localize assigns a new instance.
        /// </summary>
        MessageBoxStrings msgBoxStrings_;
        string noTextMessage_;
        string generatingPreviewLabelText_;
        string extractingItemLabelText_;
        string exportDlgTextFilter_;
        string exportDlgAllFilesFilter_;        
        string noShadowMessage_;
        string shadowErrorMessage_;
        string shadowMissingMessage_;
        string accessDeniedMessage_;

        /// <summary>
        /// Color and style for description annotations. InitializeViewer_ sets them to the viewer
        /// control's fore color and to bold.
        /// </summary>
        Color descriptionAnnotationColor_;
        FontStyle descriptionAnnotationFontStyle_;
        /// <summary>
        /// Builds the incident description text from the event and incident info, taking its labels
        /// from descriptionLocalizationData_.
        /// </summary>
        IncidentDescriptionFactory incidentDescFactory_;

        /// <summary>
        /// filterAsyncWorker_ extracts the text of one selected item; loadAsyncWorker_ runs the
        /// whole incident load that ShowEvent_ starts.
        /// </summary>
        AsyncWorker filterAsyncWorker_;
        AsyncWorker loadAsyncWorker_;
        /// <summary>
        /// Fills the items tree. It reports expansion errors to ShowErrorMessageBox_ and selections
        /// to TreeItemSelected_.
        /// </summary>
        DataItemsTreeManager treeMgr_;

        /// <summary>
        /// Waiting control placed in the viewer panel. It is shown in place of the viewer while
        /// loads, extractions or long expansions run.
        /// </summary>
        readonly WaitingProgressControl waitControl_;

        /// <summary>
        /// Source of item bytes for the incident. Its CurrentTempDir is also passed to the tree
        /// manager when the tree is filled.
        /// </summary>
        IFilePuller filePuller_;
        IRawBytesRepository rawBytesRepository_;

        /// <summary>
        /// Shell copy operation set up once in Init and reused by CopyFile_ for each shadow file
        /// export.
        /// </summary>
        InteropSHFileOperation shFileOperationHandler_;
        Caltavex.Common.Events.Inspector.ClassificationDetailsHandler classificationHandler_;

        EventLocalizer eventLocalizer_;
        string exportingFileProgressDlgTitle_;

        string findTextBoxGrayText_;

        readonly Tracer tracer_;
        readonly PolicyWorldFeaturesInvoker policyWorldInvoker_;

        //Saves text that was last searched.
        string lastSearchedText_ = null;

        //Will be true if search text didn't change after last Find Text button click.
        bool callFindNext_ = false;

        /// <summary>
        /// State of the shown incident and of the current selection. The load worker and the
        /// selection handlers write it; export, open, highlight and find code read it.
        /// currentItemData_ is null while the root description is selected.
        /// </summary>
        ItemData currentItemData_;
        IncidentDescription currentIncidentDescription_;
        IncidentInfo currentInfo_;
        Event currentEvent_;

        /// <summary>
        /// Labels under the keys Attachments, LocalTime, WebChannelDefaultFileName and
        /// EmailChannelDefaultFileName. The factory keeps this same dictionary instance, so it sees
        /// the entries that Localize adds after the factory is built.
        /// </summary>
        IDictionary<string, string> descriptionLocalizationData_;

        /// <summary>
        /// isDescriptionShown_ decides whether export and open use the description text or the
        /// selected item. isFindTextBoxGrayed_ marks the find box as holding placeholder text,
        /// which FindTextInData_ refuses to search for.
        /// </summary>
        bool isDescriptionShown_;
        bool isFindTextBoxGrayed_;

        /// <summary>
        /// Ids of the items the description refers to. They are set only when the shadow pull
        /// succeeded, and they decide whether a grid selection belongs to the description.
        /// </summary>
        List<int> currentDescriptionItemsIds_;

        /// <summary>
        /// Outcome of pulling shadow bytes for the current incident. The load worker writes it;
        /// keyboard shortcuts, selection, highlighting and grid navigation check it for Success
        /// before doing anything.
        /// </summary>
        FilePullerResults currentFilePullerResult_;

        /// <summary>
        /// Zoom selector built in code and hosted in the toolbar. Its items are UpDownZoomValue
        /// objects ordered from highest to lowest percentage.
        /// </summary>
        DomainUpDown toolbarZoomUpDownCtl_; 

        /// <summary>
        /// Text viewer created in InitializeViewer_. Init passes its control to filterAsyncWorker_,
        /// so the viewer must exist before that worker is built.
        /// </summary>
        IDataViewer dataViewer_;

        #endregion

        #region << Strut - MessageBoxStrings >>
        /// <summary>
        /// Represents message box title and text strings container
        /// </summary>
        public struct MessageBoxStrings
        {
            /// <summary>
            /// A value type whose fields each hold one resolved string. Localize replaces the whole
            /// struct and sets all of its fields.
            /// </summary>
            public string FileExtractionErrorText;
            public string FileExtractionErrorCaption;
            public string FileExtractionEncryptedText;
            public string FileExtractionEncryptedCaption;
            public string FileSubItemExtractionFailedCaption;
            public string FileSubItemExtractionFailedText;
            public string FileFilterFailedCaption;
            public string FileFilterFailedText;
            public string FileExtractionInProgressText;
            public string FileExtractionInProgressCaption;
            public string FullLogTextLoadFailedText;
            public string FullLogTextLoadFailedCaption;
            public string FileExportFailedText;
            public string FileExportFailedCaption;
            public string ExportSuccessText;
            public string ExportSuccessCaption;
            public string ClassificationDetailsLoadFailedText;
            public string ClassificationDetailsLoadFailedCaption;
            public string EventLoadFailedText;
            public string EventLoadFailedCaption;
            public string ExportItemNotFileText;
            public string ExportItemNotFileCaption;
            public string OpenClassificationFailedText;
            public string OpenClassificationFailedCaption;
            public string OpenPolicyFailedText;
            public string OpenPolicyFailedCaption;            
            public string GeneralFailCaption;
            public string MissingElementText;
            public string MissingElementCaption;
            public string UnknownFileErrorCaption;
        }
        #endregion

        #endregion

        #region << Constructors >>

        /// <summary>
        /// Creates incident data viewer.
        /// </summary>
        public DataViewCtl()
        {
            Caltavex.UI.Common.Utils.ControlUtils.SetXceedLicenseKeys();

            tracer_ = TracerFactory.GetTracer(typeof(DataViewCtl));

            // Builds the designer layout. Every designer field is null until this runs, and the
            // constructor lines after it use those fields.
            InitializeComponent();

            // The waiting control is only created here; ConfigureGuiObjects_ docks it into the
            // viewer panel during Init.
            waitControl_ = new WaitingProgressControl();

            //Setting background color to departementalized bottom view control
            pnlBottomRight.BackColor = Color.FromArgb(222, 224, 226);

            // Opens the policy or classification window for the Open Policy and Open
            // Classification buttons.
            policyWorldInvoker_ = new PolicyWorldFeaturesInvoker();
        }

        #endregion

        #region << Public Operations >>
        
        /// <summary>
        /// Initializes data viewer user control.
        /// </summary>
        /// <param name="config">Configuration object holding initialization parameters.</param>
        public void Init(IConfiguration config)
        {
            // All four required items are checked before any of them is read. A missing key throws
            // ArgumentException before any state of the control changes.
            if (!config.HasItem(ConfigurationKeys.FilePuller_Type_IFilePuller))
                throw new ArgumentException("Missing item for configuration {0}", ConfigurationKeys.FilePuller_Type_IFilePuller);

            if (!config.HasItem(ConfigurationKeys.FileFormatsExtractionConfiguration_Type_IDictionary_FileFormats_Bool))
                throw new ArgumentException("Missing item for configuration {0}", ConfigurationKeys.FileFormatsExtractionConfiguration_Type_IDictionary_FileFormats_Bool);

            if (!config.HasItem(ConfigurationKeys.TemporaryDirectoryPath_Type_String))
                throw new ArgumentException("Missing item for configuration {0}", ConfigurationKeys.TemporaryDirectoryPath_Type_String);

            if (!config.HasItem(ConfigurationKeys.EventLocalizer_Type_EventLocalizer))
                throw new ArgumentException("Missing item for configuration {0}", ConfigurationKeys.EventLocalizer_Type_EventLocalizer);

            // Each value is cast straight to its expected type, so an item of the wrong type
            // throws InvalidCastException here.
            EventLocalizer eventLocalizer = (EventLocalizer)config[ConfigurationKeys.EventLocalizer_Type_EventLocalizer];
            IFilePuller filePuller = (IFilePuller)config[ConfigurationKeys.FilePuller_Type_IFilePuller];
            IDictionary<Caltavex.Common.InspectorEntities.FileFormats, bool> formatsConfig =
                (IDictionary<Caltavex.Common.InspectorEntities.FileFormats, bool>)config[ConfigurationKeys.FileFormatsExtractionConfiguration_Type_IDictionary_FileFormats_Bool];
            string tempDirPath = (string)config[ConfigurationKeys.TemporaryDirectoryPath_Type_String];

            Init(filePuller, tempDirPath, formatsConfig, eventLocalizer);
        }


        /// <summary>
        /// Initializes data viewer user control.
        /// </summary>
        /// <param name="filePuller">File puller instance.</param>
        /// <param name="formatsConfig">File formats configuration.</param>
        public void Init(IFilePuller filePuller, string tempDirPath,
            IDictionary<Caltavex.Common.InspectorEntities.FileFormats, bool> formatsConfig, EventLocalizer localizer)
        {
            // Repository rooted at the temporary directory. It is handed to the tree manager for
            // item bytes.
            this.rawBytesRepository_ = new RawBytesFSRepository(tempDirPath);

            this.eventLocalizer_ = localizer;

            // Each Init creates a fresh dictionary. Localize fills it later, and the factory built
            // next keeps this same instance.
            descriptionLocalizationData_ = new Dictionary<string, string>();

            incidentDescFactory_ = new IncidentDescriptionFactory(descriptionLocalizationData_, eventLocalizer_);

            // Passes the tree manager the tree control, the icon list, the repository, the format
            // settings and the localizer, plus callbacks for expansion errors and selections.
            treeMgr_ = new DataItemsTreeManager(this.treeDataItems, this.fileTypesImageList, 
                this.rawBytesRepository_, formatsConfig, this.eventLocalizer_,
                new ExpansionFailedCallback(ShowErrorMessageBox_),
                new ItemSelectedCallback(TreeItemSelected_));
            
            // A long expansion swaps the viewer for the waiting control with the extraction title,
            // and the viewer comes back when the expansion ends.
            treeMgr_.LongExpansionStart += new EventHandler(treeMgr_LongExpansionStart_);
            treeMgr_.LongExpansionEnd += new EventHandler(treeMgr_LongExpansionEnd_);

            // Must run before filterAsyncWorker_ is created below, because it builds dataViewer_,
            // whose control that worker is given.
            ConfigureGuiObjects_();

            this.filePuller_ = filePuller;

            // Clears any data the puller still holds before the first incident is shown.
            this.filePuller_.CleanData();

            classificationHandler_ = new Caltavex.Common.Events.Inspector.ClassificationDetailsHandler(tracer_);

            shFileOperationHandler_ = new InteropSHFileOperation();
            // Reading Handle creates the window handle if it does not exist yet; the shell copy
            // uses that handle as its owner window and shows simple progress.
            shFileOperationHandler_.hwnd = this.Handle;
            shFileOperationHandler_.wFunc = InteropSHFileOperation.FO_Func.FO_COPY;
            shFileOperationHandler_.fFlags.FOF_SIMPLEPROGRESS = true;

            // Each worker is built with a control: the load worker with the tree, the text
            // extraction worker with the viewer.
            loadAsyncWorker_ = new AsyncWorker(this.treeDataItems);
            loadAsyncWorker_.DoWork += new DoWorkEventHandler(loadAsyncWorker_DoWork_);
            loadAsyncWorker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadAsyncWorker_RunWorkerCompleted_);

            filterAsyncWorker_ = new AsyncWorker(this.dataViewer_.Control);
            filterAsyncWorker_.DoWork += new DoWorkEventHandler(filterAsyncWorker_DoWork_);
            filterAsyncWorker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(filterAsyncWorker_RunWorkerCompleted_);

            // Hooks KeyDown on every nested child control, so the shortcuts in DataViewCtl_KeyDown
            // respond wherever focus is inside the control.
            this.RegisterKeyEvents_(this);
            // Grid selections drive tree selection and lexeme highlighting through
            // gridClassificationDetails_EffectiveItemSelected.
            this.gridClassificationDetails.EffectiveItemSelected += new EffectiveItemSelectedEventHandler(gridClassificationDetails_EffectiveItemSelected);
        }     
        /// <summary>
        /// Localizes the data viewer.
        /// </summary>
        /// <param name="manager">Resource manager for localization.</param>
        public void Localize(ResourceManager manager)
        {
            // Localize must follow Init. It uses dataViewer_, classificationHandler_, treeMgr_ and
            // descriptionLocalizationData_, and Init creates all of them.
            this.resourceManager_ = manager;

            #region << Localizing GUI controls >>

            #region << Localize DataViewer >>
            string limitationText =
                Caltavex.Utils.Resources.LocalizationUtils.GetString(
                    manager, Strings.ViewerLimitationText);

            // Gives the viewer the two length limits and the limitation text, plus the
            // parameterless ExportFiles_ as the link callback, which runs the interactive export
            // of the current selection.
            this.dataViewer_.SetLengthLimitation(
                LARG_TEXT_LENGTH,
                PROMO_TEXT_LENGTH, 
                limitationText, 
                new LinkDelegate(ExportFiles_));
            #endregion

            //Tree.

            this.treeDataItems.Columns[0].Text = LocalizationUtils.GetString(manager, Strings.TreeColumnFileName);
            // Widths come from resource strings; for example, a resource value of "200" sets the
            // Name column to 200.
            string widthName = LocalizationUtils.GetString(manager, Strings.TreeNameColumnWidthInt32);
            this.treeDataItems.Columns[0].Width = Convert.ToInt32(widthName);

            this.treeDataItems.Columns[1].Text = LocalizationUtils.GetString(manager, Strings.TreeColumnSize);
            string widthSize = LocalizationUtils.GetString(manager, Strings.TreeSizeColumnWidthInt32);
            this.treeDataItems.Columns[1].Width = Convert.ToInt32(widthSize);

            this.treeDataItems.Columns[2].Text = LocalizationUtils.GetString(manager, Strings.TreeColumnDate);
            string widthDate = LocalizationUtils.GetString(manager, Strings.TreeDateColumnWidthInt32);
            this.treeDataItems.Columns[2].Width = Convert.ToInt32(widthDate);

            this.treeDataItems.Columns[3].Text = LocalizationUtils.GetString(manager, Strings.TreeColumnTime);
            string widthTime = LocalizationUtils.GetString(manager, Strings.TreeTimeColumnWidthInt32);
            this.treeDataItems.Columns[3].Width = Convert.ToInt32(widthTime);
          
            //Messages.
            msgBoxStrings_ = new MessageBoxStrings();

            // Every message string is resolved once here and read later by the error, export and
            // open paths.
            msgBoxStrings_.FileExtractionEncryptedCaption = LocalizationUtils.GetString(manager, Strings.FileExtractionEncryptedCaption);
            msgBoxStrings_.FileExtractionEncryptedText = LocalizationUtils.GetString(manager, Strings.FileExtractionEncryptedText);
            msgBoxStrings_.FileExtractionErrorCaption = LocalizationUtils.GetString(manager, Strings.FileExtractionErrorCaption);
            msgBoxStrings_.FileExtractionErrorText = LocalizationUtils.GetString(manager, Strings.FileExtractionErrorText);
            
            msgBoxStrings_.FileSubItemExtractionFailedCaption = LocalizationUtils.GetString(manager, Strings.FileSubItemExtractionFailedCaption);
            msgBoxStrings_.FileSubItemExtractionFailedText = LocalizationUtils.GetString(manager, Strings.FileSubItemExtractionFailedText);
            msgBoxStrings_.FileFilterFailedCaption = LocalizationUtils.GetString(manager, Strings.FileFilterFailedCaption);
            msgBoxStrings_.FileFilterFailedText = LocalizationUtils.GetString(manager, Strings.FileFilterFailedText);
            msgBoxStrings_.FileExtractionInProgressCaption = LocalizationUtils.GetString(manager, Strings.FileExtractionInProgressCaption);
            msgBoxStrings_.FileExtractionInProgressText = LocalizationUtils.GetString(manager, Strings.FileExtractionInProgressText);
            msgBoxStrings_.FullLogTextLoadFailedCaption = LocalizationUtils.GetString(manager, Strings.FullLogTextLoadFailedCaption);
            msgBoxStrings_.FullLogTextLoadFailedText = LocalizationUtils.GetString(manager, Strings.FullLogTextLoadFailedText);
            msgBoxStrings_.ExportSuccessCaption = LocalizationUtils.GetString(manager, Strings.ExportSuccessCaption);
            msgBoxStrings_.ExportSuccessText = LocalizationUtils.GetString(manager, Strings.ExportSuccessText);
            msgBoxStrings_.FileExportFailedCaption = LocalizationUtils.GetString(manager, Strings.FileExportFailedCaption);
            msgBoxStrings_.FileExportFailedText = LocalizationUtils.GetString(manager, Strings.FileExportFailedText);
            msgBoxStrings_.ClassificationDetailsLoadFailedCaption = LocalizationUtils.GetString(manager, Strings.ClassificationDetailsLoadFailedCaption);
            msgBoxStrings_.ClassificationDetailsLoadFailedText = LocalizationUtils.GetString(manager, Strings.ClassificationDetailsLoadFailedText);
            msgBoxStrings_.EventLoadFailedCaption = LocalizationUtils.GetString(manager, Strings.EventLoadFailedCaption);
            msgBoxStrings_.EventLoadFailedText = LocalizationUtils.GetString(manager, Strings.EventLoadFailedText);
            msgBoxStrings_.ExportItemNotFileCaption = LocalizationUtils.GetString(manager, Strings.ExportItemNotFileCaption);
            msgBoxStrings_.ExportItemNotFileText = LocalizationUtils.GetString(manager, Strings.ExportItemNotFileText);
            msgBoxStrings_.OpenClassificationFailedCaption = LocalizationUtils.GetString(manager, Strings.OpenClassificationFailedCaption);
            msgBoxStrings_.OpenClassificationFailedText = LocalizationUtils.GetString(manager, Strings.OpenClassificationFailedText);
            msgBoxStrings_.OpenPolicyFailedCaption = LocalizationUtils.GetString(manager, Strings.OpenPolicyFailedCaption);
            msgBoxStrings_.OpenPolicyFailedText = LocalizationUtils.GetString(manager, Strings.OpenPolicyFailedText);
            msgBoxStrings_.GeneralFailCaption = LocalizationUtils.GetString(manager, Strings.GeneralFailCaption);
            msgBoxStrings_.MissingElementText = LocalizationUtils.GetString(manager, Strings.MissingElementText);
            msgBoxStrings_.MissingElementCaption = LocalizationUtils.GetString(manager, Strings.MissingElementCaption);
            msgBoxStrings_.UnknownFileErrorCaption = LocalizationUtils.GetString(manager, Strings.UnknownFileError_Caption);

            //Viewer messages.
            generatingPreviewLabelText_ = LocalizationUtils.GetString(manager, Strings.GeneratingPreviewLabel);
            // Texts for the waiting control titles and for viewer states that have no item text.
            extractingItemLabelText_ = LocalizationUtils.GetString(manager, Strings.ExtractingItemLabel);
            noTextMessage_ = LocalizationUtils.GetString(manager, Strings.NoTextMessage);
            noShadowMessage_ = LocalizationUtils.GetString(manager, Strings.NoShadowMessage);
            shadowErrorMessage_ = LocalizationUtils.GetString(manager, Strings.ShadowErrorMessage);
            shadowMissingMessage_ = LocalizationUtils.GetString(manager, Strings.ShadowMissingMessage);
            accessDeniedMessage_ = LocalizationUtils.GetString(manager, Strings.AccessDeniedMessage);

            //Progress.
            exportingFileProgressDlgTitle_ = LocalizationUtils.GetString(manager, Strings.ExportingFileDialogTitle);

            //ToolBar options.

            this.toolbarFindOptionMatchCase.Text = LocalizationUtils.GetString(manager, Strings.ToolBarMatchCaseText);
            this.toolBarFindOptionsDropDown.Text = LocalizationUtils.GetString(manager, Strings.ToolBarToolTip);
            this.toolbarBtnFindNextMatch.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnFindNextMatchText);
            this.toolbarBtnFindText.Text = LocalizationUtils.GetString(manager,Strings.ToolBarBtnFindTextText);
            this.toolbarBtnHighlightMatches.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnHiglightMatchesText);
            this.toolbarBtnOpenClassification.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnOpenClassificationText);
            this.toolbarBtnOpenPolicy.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnOpenPolicyText);
            this.toolbarBtnOpen.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnOpenText);
            //Export.
            this.toolbarBtnExport.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnExportText);
            //Zoom.
            this.toolbarLblZoom.Text = LocalizationUtils.GetString(manager, Strings.ToolBarLblZoomText);
            //Reset.
            this.toolbarBtnResetHits.Text = LocalizationUtils.GetString(manager, Strings.ToolBarBtnResetHighlightsText);

            //context menu items
            this.miOpen.Text = this.toolbarBtnOpen.Text;
            // The context menu items reuse the toolbar captions, so they must be set after those
            // buttons are localized.
            this.miSaveAs.Text = this.toolbarBtnExport.Text;

            //Export dialog
            this.exportDlgAllFilesFilter_ = LocalizationUtils.GetString(manager, Strings.ExportDialogAllFilesFilter);
            this.exportDlgTextFilter_ = LocalizationUtils.GetString(manager, Strings.ExportDialogTextFilter);
            
            //Grayed text.
            this.findTextBoxGrayText_ = LocalizationUtils.GetString(manager,
                Strings.ToolBarFindTextGrayText);
            // classificationHandler_ is created in Init, which is one reason Localize has to come
            // after Init.
            this.classificationHandler_.Localize();

            #endregion 
            
            //tree.

            treeMgr_.Localize(manager);

            //Incident description.

            descriptionLocalizationData_.Add("Attachments", LocalizationUtils.GetString(manager, Strings.IncidentDescriptionAttachments));
            // Dictionary.Add throws on an existing key, so a second Localize call after the same
            // Init fails at these lines.
            descriptionLocalizationData_.Add("LocalTime", LocalizationUtils.GetString(manager, Strings.IncidentDescriptionLocalTime));
            descriptionLocalizationData_.Add("WebChannelDefaultFileName", LocalizationUtils.GetString(manager, Strings.WebChannelDefaultFileName));
            descriptionLocalizationData_.Add("EmailChannelDefaultFileName", LocalizationUtils.GetString(manager, Strings.EmailChannelDefaultFileName));
            
            //Grid classification details
            this.gridClassificationDetails.Localize(manager);
        }

        /// <summary>
        /// Returns true iff the operation can i.e. the specified event is supported for shadow preview.
        /// </summary>
        /// <param name="eve"></param>
        public static bool IsEventSupported(Event eve, Common.Queries.DataSource.Types dataSourceType)
        {
            // Support needs a monitoring-log data source and one of four scopes, and after that an
            // event id accepted by IsEventSupported_. For example, a USB_GUARD_TRANSFER_INCIDENT
            // event from another data source returns false.
            if (dataSourceType == Common.Queries.DataSource.Types.MONITORING_LOG
                &&  (eve.Scope == Event.Scopes.DATE_INSPECTION_INCIDENT 
                    || eve.Scope == Event.Scopes.USB_GUARD_TRANSFER_INCIDENT
                    || eve.Scope == Event.Scopes.POLICY_INSPECTION_INCIDENT
                    || eve.Scope == Event.Scopes.OUTLOOK_INSPECTION_INCIDENT))
            {
                return IsEventSupported_(eve);
            }
            
            return false;
        }

        /// <summary>
        /// Displays data for the specified event.
        /// </summary>
        /// <param name="eve"></param>
        public void ShowEvent(Event eve)
        {
            ArgumentGuard.NotNull(eve);

            // Only DATE_INSPECTION_INCIDENT, POLICY_INSPECTION_INCIDENT and
            // OUTLOOK_INSPECTION_INCIDENT events are shown. Other scopes, and ids rejected by
            // IsEventSupported_, return without any message and leave the previous incident on
            // screen.
            if (eve.Scope != Event.Scopes.DATE_INSPECTION_INCIDENT 
                && eve.Scope != Event.Scopes.POLICY_INSPECTION_INCIDENT
                && eve.Scope != Event.Scopes.OUTLOOK_INSPECTION_INCIDENT)
            {
                return;
            }

            if (!IsEventSupported_(eve))
            {
                return;
            }

            IncidentInfo info;

            try
            {
                // Any exception while parsing the incident data is traced and reported in a
                // message box, and the previous incident stays displayed.
                info = GetIncidentDetailsFromEvent_(eve);
            }
            catch(Exception ex)
            {
                this.tracer_.Error(ex);

                MessageBoxUtils.ShowError(msgBoxStrings_.EventLoadFailedText, msgBoxStrings_.EventLoadFailedCaption);

                return;
            }

            ShowEvent_(eve, info);
        }
        /// <summary>
        /// Cleans the data preview.
        /// </summary>
        public void CleanData()
        {
            // Forwards to the file puller that Init stored, so Init must have run first.
            this.filePuller_.CleanData();
        }

        /// <summary>
        /// Saved shadow files of the incident to a specified folder.
        /// </summary>
        /// <param name="parentDir">Destination folder.</param>
        public int SaveEventShadows(String parentDir)
        {
            // The target folder must already exist. An incident that is not shadowed exports
            // nothing and returns 0.
            ArgumentGuard.NotNullOrEmpty(parentDir);
            if (!Directory.Exists(parentDir))
            {
                throw new DirectoryNotFoundException("Shadow files target directory does not exist");
            }


            bool isIncidentShadowed = IsIncidentShadowed_();
            if(!isIncidentShadowed)
            {
                return 0;
            }

            // Waits for a running load to finish. The loop pumps messages, so the worker's Invoke
            // calls onto this thread can complete and it does not block on a UI thread stuck in
            // this loop.
            while (loadAsyncWorker_.IsBusy)
            {
                // Let the worker thread load the shadow
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(250);
            }

            // A non-empty folder takes the non-interactive branch of ExportFiles_. That branch
            // walks the whole tree, throws on a failed item and returns the number of files
            // exported.
            return ExportFiles_(parentDir);
        }

        #endregion

        #region << Private Operations >>

        private void ShowEvent_(Event eve, IncidentInfo info)
        {
            // Stored before the worker starts, because loadAsyncWorker_DoWork_ and the selection
            // handlers read these fields.
            this.currentInfo_ = info;
            this.currentEvent_ = eve;

            if (eve.Contains(Common.Events.Event.Attributes.DataControlClassificationNames))
            {
                // Open Classification is usable only when the event carries a classification names
                // attribute that is not empty.
                this.toolbarBtnOpenClassification.Enabled = eve[Event.Attributes.DataControlClassificationNames] != String.Empty;
            }
            else
            {
                this.toolbarBtnOpenClassification.Enabled = false;
            }
            
            // Shadowed means SHADOW or ALLOW_LOGFULL monitoring, and Open also needs exactly one
            // selected tree node. These states are provisional: the load worker may turn them off
            // again through SetButtonsAccordingToShadow_.
            bool isShadowed = IsIncidentShadowed_();

            // make controls enabled according to security decision

            this.toolbarBtnExport.Enabled = 
            this.miSaveAs.Enabled = isShadowed;

            this.toolbarBtnOpen.Enabled =
            this.miOpen.Enabled = isShadowed && this.treeDataItems.SelectedNodes.Count == 1;

            this.toolBarFindOptionsDropDown.Enabled = isShadowed;
            this.toolbarBtnFindText.Enabled = isShadowed;
            this.toolbarBtnHighlightMatches.Enabled = isShadowed;
            this.toolbarBtnResetHits.Enabled = isShadowed;
            this.toolbarZoomUpDownCtl_.Enabled = isShadowed;
            this.toolBarTxtFindText.Enabled = isShadowed;

            //Gray the find text box.
            GrayFindTextBox_();
            // The tree stays disabled until loadAsyncWorker_RunWorkerCompleted_ enables it again,
            // so the user cannot select nodes while the incident loads.
            this.treeDataItems.Enabled = false;

            //Showing the Waiting progress control with "Generating Preview label".
            ShowPreviewProgressControl_();
            RestartLoadAsyncWorker_();
        }

        private void RestartLoadAsyncWorker_()
        {
            // A load that is already running is asked to cancel and then awaited.
            // loadAsyncWorker_DoWork_ reads no cancellation flag, so the wait lasts until that
            // load finishes on its own.
            if (loadAsyncWorker_.IsBusy)
            {
                try
                {
                    loadAsyncWorker_.CancelAsync();

                    while (loadAsyncWorker_.IsBusy)
                    {
                        // Busy wait, pumping messages so the worker's Invoke calls can complete
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(100);                        
                    }
                }
                catch (Exception ex)
                {
                    // If cancelling throws, the viewer shows the shadow error text with shadow
                    // actions off. The restart below is skipped while the old worker is still
                    // busy.
                    tracer_.Error(ex, "error while canceling async worker");

                    SetShadowDownloadErrorText_();
                    SetButtonsAccordingToShadow_(false);
                    ShowDataViewer_();
                }
            }

            if (!loadAsyncWorker_.IsBusy)
            {
                loadAsyncWorker_.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Users without read access to policies lose the policy and classification buttons and
        /// their separator; policy-aware users keep the designer state.
        /// </summary>
        private void SetUIAccordingToRole_(bool showPoliciesActions)
        {
            // Is user policy aware?
            if(showPoliciesActions)
            {
                return;
            }

            // Hide policies actions and menu
            this.toolbarBtnOpenClassification.Visible = false;
            this.toolbarBtnOpenPolicy.Visible = false;
            this.toolStripSeparator3.Visible = false;
        }

        private delegate void SetButtonsAccordingToShadowDelegate(bool isShadowed);
        /// <summary>
        /// Callable from the load worker: off the UI thread it calls itself again through Invoke
        /// with the same flag, and the real work runs on the UI thread.
        /// </summary>
        private void SetButtonsAccordingToShadow_(bool isShadowed)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetButtonsAccordingToShadowDelegate(this.SetButtonsAccordingToShadow_), isShadowed);
                return;
            }

            // One flag drives all search, zoom and export controls. Open also needs exactly one
            // selected node, so it stays off when two nodes are selected even if isShadowed is
            // true.
            this.toolbarBtnFindNextMatch.Enabled =
            this.toolbarBtnExport.Enabled =
            this.miSaveAs.Enabled =
            this.toolbarBtnFindText.Enabled =
            this.toolbarBtnHighlightMatches.Enabled =
            this.toolbarBtnResetHits.Enabled =
            this.toolBarFindOptionsDropDown.Enabled =
            this.toolbarZoomUpDownCtl_.Enabled =
            this.toolBarTxtFindText.Enabled = isShadowed;

            this.toolbarBtnOpen.Enabled =
            this.miOpen.Enabled = isShadowed && this.treeDataItems.SelectedNodes.Count == 1;
        }

        /// <summary>
        /// Decodes the incident data attribute with XmlUtils.XmlDecodeValue, loads the result as
        /// XML and parses its dataIncident element. Any failure reaches the caller as an exception,
        /// which ShowEvent catches.
        /// </summary>
        public IncidentInfo GetIncidentDetailsFromEvent_(Event eve)
        { 
            // the incident string is doubly encoded
            string base64Info = eve[Event.Attributes.DataControlIncidentData];
            string compressedInfo = XmlUtils.XmlDecodeValue(base64Info);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(compressedInfo);
            return IncidentInfo.Parse(doc["dataIncident"]);
        }

        private void loadAsyncWorker_RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs after the load ends. It enables the tree that ShowEvent_ disabled and hides
                // the waiting control; any failure here is traced and shown as the general error.
                EnableTreeControl_();
                ShowDataViewer_();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "async worker completed error - continuing");
                this.ShowErrorMessageBox_(Errors.GeneralError, string.Empty, string.Empty);
                return;
            }
        }

        void loadAsyncWorker_DoWork_(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. The helpers called below send their UI work to the UI
                // thread with Invoke, and fields set here are read later by the UI-thread
                // handlers.
                this.currentFilePullerResult_ = GetIncidentItemsData_();
                if (this.currentFilePullerResult_ != FilePullerResults.Success)
                {
                    // A failed pull turns off every shadow action, whatever the monitoring level.
                    SetButtonsAccordingToShadow_(false);
                }

                // Show incident description
                if (IsIncidentShadowed_())
                {
                    this.currentIncidentDescription_ = null;

                    if (this.currentFilePullerResult_ == FilePullerResults.Success)
                    {
                        // Even after a successful pull, POLICY_INSPECTION_INCIDENT events and
                        // incidents with no classification list keep search, zoom and export
                        // disabled.
                        if (currentEvent_.Scope == Event.Scopes.POLICY_INSPECTION_INCIDENT || IsAllDataClassification_())
                        {
                            SetButtonsAccordingToShadow_(false);
                        }
                        else
                        {
                            SetButtonsAccordingToShadow_(true);
                        } 

                        try
                        {
                            // The factory may return null. In that case no description is shown
                            // and FillTreeItems_ leaves out items with id 0. An aborted
                            // description is only logged as a warning.
                            this.currentIncidentDescription_ = incidentDescFactory_.GetIncidentDescription(this.currentEvent_, this.currentInfo_);

                            if (this.currentIncidentDescription_ != null)
                            {
                                this.isDescriptionShown_ = true;
                            }
                        }
                        catch (SOperationAbortedException ex)
                        {
                            tracer_.Warning(ex);
                        }
                    }
                    else if (incidentDescFactory_.ShouldDescriptionBeDisplayed(this.currentInfo_))
                    {
                        // A shadowed incident whose pull failed gets a placeholder description: it
                        // holds the missing-shadow or access-denied message, has an empty file
                        // name and no item holders.
                        this.currentIncidentDescription_ = new IncidentDescription();
                        this.currentIncidentDescription_.DestinedFileName = string.Empty;
                        this.currentIncidentDescription_.Text = GetNoShadowMessage_();
                        this.currentIncidentDescription_.ItemHoldersList = new List<IncidentDescription.ItemHolder>();
                        this.isDescriptionShown_ = true;
                    }
                }
                else if (incidentDescFactory_.ShouldDescriptionBeDisplayed(this.currentInfo_))
                {
                    // Incidents that are not shadowed get the same placeholder, carrying the
                    // no-shadow message.
                    this.currentIncidentDescription_ = new IncidentDescription();
                    this.currentIncidentDescription_.DestinedFileName = string.Empty;
                    this.currentIncidentDescription_.ItemHoldersList = new List<IncidentDescription.ItemHolder>();
                    this.currentIncidentDescription_.Text = GetNoShadowMessage_();
                    this.isDescriptionShown_ = true;
                }

                // Show incident classification details.

                if (this.currentFilePullerResult_ == FilePullerResults.Success)
                {
                    // Description item ids are needed only when item data was pulled; every loop
                    // that reads them also requires Success.
                    this.currentDescriptionItemsIds_ = this.incidentDescFactory_.GetDescriptionItems(this.currentInfo_.Incident);
                }

                try
                {
                    // This method creates the GRID objects
                    List<EffectiveIncidentItem> effectives = this.classificationHandler_.GetIncidentEffectiveTriggers(this.currentInfo_);
                    
                    // Fills the grid on the UI thread, then highlights the classifications of the
                    // description items, as TreeItemSelected_ does when the root is selected.
                    this.ShowIncidentClassificationDetails_(effectives);

                    //Highlitght
                    if (this.currentIncidentDescription_ != null && this.currentFilePullerResult_ == FilePullerResults.Success)
                    {
                        foreach (int id in this.currentDescriptionItemsIds_)
                        {
                            gridClassificationDetails.HighlightItemClassifications(id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A classification failure is shown in the viewer and ends the load here,
                    // before FillTreeItems_, so the tree is not filled. The completed handler
                    // still enables the tree and shows the viewer.
                    this.ShowErrorMessageBox_(Errors.ClassificationDetailsLoadFailed, null, ex.Message);
                    return;
                }

                // The following method creates the Tree objects
                FillTreeItems_();
         
                // After a successful pull the viewer shows the description, or the root node is
                // selected when there is none. Otherwise the viewer gets the message chosen by
                // GetNoShadowMessage_.
                if (IsIncidentShadowed_() && this.currentFilePullerResult_ == FilePullerResults.Success)
                {
                    if (this.currentIncidentDescription_ != null)
                    {
                        SetIncidentDescText_();
                    }
                    else
                    {
                        SelectRootNode_();
                    }
                }
                else
                {
                    SetNoShadowText_();
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "async worker error - continuing");
                // Any other failure during the load shows the general extraction error text in the
                // viewer, not in a dialog.
                this.ShowErrorMessageBox_(Errors.GeneralError, string.Empty, string.Empty);
                return;
            }
        }

        private string GetNoShadowMessage_()
        {
            if (IsIncidentShadowed_())
            {
                // For example, a SHADOW incident with an AccessDenied result gets the
                // access-denied text, and with any other result the missing-shadow text. An
                // incident that is not shadowed gets the no-shadow text.
                return this.currentFilePullerResult_ != FilePullerResults.AccessDenied ? this.shadowMissingMessage_ : this.accessDeniedMessage_;
            }

            return this.noShadowMessage_;
        }

        private void SelectRootNode_()
        {
            if (this.InvokeRequired)
            {
                // Called from the load worker, so it moves to the UI thread before touching the
                // tree.
                this.Invoke(new MethodInvoker(SelectRootNode_));
                return;
            }
            this.treeMgr_.SelectRootNode(); 
        }

        private static bool IsEventSupported_(Event eve)
        {
            // Only these event ids have shadow previews; every other id returns false, even inside
            // a supported scope.
            if (eve.Id == Event.Ids.INCIDENT_DESTINATION_IS_PORTABLE_DEVICE ||
                eve.Id == Event.Ids.INCIDENT_WRITE_TO_LAN ||
                eve.Id == Event.Ids.INCIDENT_COPY_TO_PORTABLE_DEVICE ||
                eve.Id == Event.Ids.INCIDENT_COPY_TO_PORTABLE_DEVICE_US_ON ||
                eve.Id == Event.Ids.INCIDENT_COPY_TO_PORTABLE_DEVICE_US_OFF ||
                eve.Id == Event.Ids.INCIDENT_COPY_TO_PORTABLE_DEVICE_USB_ON ||
                eve.Id == Event.Ids.INCIDENT_COPY_TO_PORTABLE_DEVICE_USB_OFF ||
                eve.Id == Event.Ids.INCIDENT_WRITE_TO_FIXED_DISK ||
                eve.Id == Event.Ids.INCIDENT_OUTLOOK)
            {
                return true;
            }

            return false;
        }

        private bool IsIncidentShadowed_()
        {
            // False until an incident has been shown, because currentInfo_ starts as null.
            return 
                this.currentInfo_ != null &&
                    (this.currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.SHADOW ||
                    this.currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL);
        }

        private void SetNoShadowText_()
        {
            if (this.InvokeRequired)
            {
                // Both text setters can be reached from the load worker, so each one moves to the
                // UI thread first.
                this.Invoke(new MethodInvoker(SetNoShadowText_));
                return;
            }

            this.dataViewer_.ShowText(GetNoShadowMessage_());
        }

        private void SetShadowDownloadErrorText_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(SetShadowDownloadErrorText_));
                return;
            }

            this.dataViewer_.ShowText(shadowErrorMessage_);
        }

        private void RegisterKeyEvents_(Control ctl)
        {
            // Recurses depth-first through the descendants that exist when it is called; controls
            // added afterwards are not hooked.
            foreach (Control child in ctl.Controls)
            {
                child.KeyDown += new KeyEventHandler(DataViewCtl_KeyDown);
                if (child.Controls.Count > 0)
                {
                    RegisterKeyEvents_(child);
                }
            }
        }

        private void FillTreeItems_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(FillTreeItems_));
                return;
            }

            // The event time attribute is parsed and turned into local time for the tree. A value
            // DateTime.Parse cannot read throws a FormatException, which the load worker's catch
            // reports.
            DateTime eventUtcDateTime = DateTime.Parse(currentEvent_[Event.Attributes.EventTimeGMT]);
            DateTime eventLocalDateTime = eventUtcDateTime.ToLocalTime();

            if (this.currentIncidentDescription_ != null)
            {
                // With a description, every incident item goes to the tree, including items with
                // id 0.
                treeMgr_.FillTree(currentInfo_.Incident,
                    currentInfo_.SecurityDecision.MonLevel,
                    eventLocalDateTime, 
                    this.filePuller_.CurrentTempDir);
            }
            else
            {
                // Leave out context only items
                List<ItemData> itemsList = new List<ItemData>();
                // Without a description, items with IID 0 are dropped; for example, ids 0, 3 and 4
                // leave only 3 and 4.
                foreach (ItemData itemData in currentInfo_.Incident)
                {
                    if (itemData.IID != 0)
                    {
                        itemsList.Add(itemData);
                    }
                }

                treeMgr_.FillTree(itemsList,
                    currentInfo_.SecurityDecision.MonLevel,
                    eventLocalDateTime,
                    this.filePuller_.CurrentTempDir);
            }
        }

        private FilePullerResults GetIncidentItemsData_()
        {
            // Only SHADOW and ALLOW_LOGFULL incidents have shadow data. Any other level reports
            // GeneralFailure without calling the puller.
            if (currentInfo_.SecurityDecision.MonLevel != MonitoringLevels.SHADOW &&
                currentInfo_.SecurityDecision.MonLevel != MonitoringLevels.ALLOW_LOGFULL)
            {
                return FilePullerResults.GeneralFailure;
            }

            FilePullerResults result = FilePullerResults.GeneralFailure;

            RawBytes bytes;
            FilePullerResults filePullerResult;
            FilePullerResults retFailerResult = FilePullerResults.GeneralFailure;

            // Each item that is not context-only is pulled. A single success makes the result
            // Success, and the pulled bytes are stored on that item's RawInfo.
            foreach(ItemData itemData in currentInfo_.Incident)
            {
                if(!itemData.ContextOnly)
                {
                    filePullerResult = this.filePuller_.GetDataByUid(itemData, currentEvent_, out bytes);

                    if (filePullerResult == FilePullerResults.Success)
                    {
                        itemData.RawInfo.Bytes = bytes;
                        result = FilePullerResults.Success;
                    }
                    else if (currentInfo_.SecurityDecision.MonLevel != MonitoringLevels.ALLOW_LOGFULL || !itemData.Context.Contains("IsContainer") ||
                        !Convert.ToBoolean(itemData.Context["IsContainer"][0]))
                    {
                        // AccessDenied stops the loop at once and overrides earlier successes,
                        // except for container items under ALLOW_LOGFULL, whose failures are
                        // passed over. Example: item A succeeds, then non-container item B is
                        // denied, and AccessDenied is returned. Other failure results leave the
                        // running result as it is.
                        if (filePullerResult == FilePullerResults.AccessDenied)
                        {
                            retFailerResult = FilePullerResults.AccessDenied;
                            return retFailerResult;
                        }
                    }
                }
            }

            // Stays GeneralFailure when nothing was pulled, for example when every item is
            // context-only.
            return result;
        }

        private bool IsAllDataClassification_()
        {
            // A null classification list counts as all-data classification, which keeps shadow
            // actions disabled in the load worker.
            return this.currentInfo_.Classifications == null;
        }

        private void SetIncidentDescText_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(SetIncidentDescText_));
                return;
            }
            // Shows the description and bolds its annotations, then stores the viewer's formatted
            // text so that selecting the root later can show it again without annotating it once
            // more.
            if (this.currentIncidentDescription_ != null)
            {
                this.dataViewer_.ShowText(this.currentIncidentDescription_.Text);
                this.dataViewer_.Annotate(
                    this.currentIncidentDescription_.AnnotationsList, 
                    descriptionAnnotationColor_, 
                    descriptionAnnotationFontStyle_);
                this.currentIncidentDescription_.ForamttedText = 
                    this.dataViewer_.GetCurrentTextFormatted();
            }
        }

        private void InitializeViewer_()
        {
            // Creates the rich text viewer and adds it to the viewer panel. The waiting control is
            // added to the same panel later, and the show helpers keep only one of the two visible
            // at a time.
            this.dataViewer_ = new RichTextViewer();
            this.descriptionAnnotationColor_ = this.dataViewer_.Control.ForeColor;
            this.descriptionAnnotationFontStyle_ = FontStyle.Bold;

            this.dataViewer_.Control.Dock = DockStyle.Fill;
            this.dataViewer_.Control.SetBounds(0, 0, dataView_panelViewer.Size.Height, dataView_panelViewer.Size.Width);

            this.dataView_panelViewer.Controls.Add(this.dataViewer_.Control);
        }

        private void GrayFindTextBox_()
        {
            // Placeholder look. toolBarTxtFindText_Enter clears it when the box gets focus, and
            // FindTextInData_ will not search while the flag is set.
            this.toolBarTxtFindText.ForeColor = Color.LightGray;
            this.toolBarTxtFindText.Text = findTextBoxGrayText_;
            this.isFindTextBoxGrayed_ = true;
        }

        private void InitializeTree_()
        {
            //columns design
            Color columnColor1 = Color.FromArgb(247, 247, 247);
            Color columnColor2 = Color.FromArgb(221, 221, 223);
            
            Color[] headherColor = new Color[] { Color.FromArgb(87, 87, 87), Color.FromArgb(106, 106, 106) };

            //header color
            this.treeDataItems.ColumnsHeaderBackground = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, headherColor);
            
            #region << Columns - Design >>

            // Columns are added in the order Name, Size, Date, Time, which gives the indexes 0 to
            // 3 that Localize relies on. Their backgrounds alternate between the two colors.
            treeDataItems.Columns.Add(new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdv("Name"));
            treeDataItems.Columns[0].AreaBackground = new Syncfusion.Drawing.BrushInfo(columnColor1);
            treeDataItems.Columns[0].TextColor = System.Drawing.Color.White;
            treeDataItems.Columns[0].Font = new Font(treeDataItems.Font, FontStyle.Bold);

            treeDataItems.Columns.Add(new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdv("Size"));
            treeDataItems.Columns[1].AreaBackground = new Syncfusion.Drawing.BrushInfo(columnColor2);
            treeDataItems.Columns[1].TextColor = System.Drawing.Color.White;
            treeDataItems.Columns[1].Font = new Font(treeDataItems.Font, FontStyle.Bold);

            treeDataItems.Columns.Add(new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdv("Date"));
            treeDataItems.Columns[2].AreaBackground = new Syncfusion.Drawing.BrushInfo(columnColor1);
            treeDataItems.Columns[2].TextColor = System.Drawing.Color.White;
            treeDataItems.Columns[2].Font = new Font(treeDataItems.Font, FontStyle.Bold);

            treeDataItems.Columns.Add(new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdv("Time"));
            treeDataItems.Columns[3].AreaBackground = new Syncfusion.Drawing.BrushInfo(columnColor2);
            treeDataItems.Columns[3].TextColor = System.Drawing.Color.White;
            treeDataItems.Columns[3].Font = new Font(treeDataItems.Font, FontStyle.Bold);
          
            #endregion
        }

        private void ConfigureGuiObjects_()
        {
            // Order matters here: the viewer is created before the waiting control joins the same
            // panel, and the tree columns exist before Localize sets their text and width.
            Assembly assembly = Assembly.GetExecutingAssembly();
            //splitter

            splitterDataViewBottom.VerticalImage = Image.FromStream(assembly.GetManifestResourceStream(VERTICAL_SPLITTER_IMAGE_RESOURCE));

            horizontalSplitter.HorizontalImage = Image.FromStream(assembly.GetManifestResourceStream(HORIZONTAL_SPLITTER_IMAGE_RESOURCE));

            InitializeViewer_();

            //tree.

            InitializeTree_(); 
            
            InitializeToolbarZoomUpDownControl_();

            waitControl_.Dock = DockStyle.Fill;
            waitControl_.Visible = false;
            this.dataView_panelViewer.Controls.Add(waitControl_);

            // Policy awareness means read-only access to policies. It decides whether policy
            // actions are hidden, and it is passed to the grid's Init.
            AccessRightsValidator arv = DIUtils.GetComponent<AccessRightsValidator>("AccessRightsValidator");
            bool isPolicyAware = arv.Validate("policies", AccessRights.Rights.READ_ONLY, false);
            this.SetUIAccordingToRole_(isPolicyAware);

            this.gridClassificationDetails.Init(isPolicyAware);
        }

        private void treeDataItems_ShowContextMenu(object sender, Syncfusion.Windows.Forms.ShowContextMenuEventArgs e)
        {
            // The context menu is cancelled when no node lies under the point, so Open and Save as
            // appear only over tree items.
            Point treePoint = treeDataItems.PointToClient(e.Point);

            // display the context menu only if the location of the mouse is over a tree node
            e.Cancel = treeDataItems.GetNodeAtPoint(treePoint) == null;
        }

        private void treeDataItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // bail out if this operation is not currently available
            if (!this.miOpen.Enabled)
            {
                return;
            }

            // open the file only if the location of the mouse is over a tree node
            Point p = treeDataItems.PointToClient(e.Location);
            // A double-click opens the item only when Open is enabled and a node lies under the
            // pointer.
            if (treeDataItems.GetNodeAtPoint(p) != null)
            {
                this.OpenFile_();
            }
        }

        private void treeMgr_LongExpansionStart_(object sender, EventArgs e)
        {
            // Brings up the waiting control with the extraction title; treeMgr_LongExpansionEnd_
            // brings the viewer back.
            ShowExtractionProgressControl_();
        }

        private void treeMgr_LongExpansionEnd_(object sender, EventArgs e)
        {
            ShowDataViewer_();
        }

        private bool TreeItemSelected_(ItemData item, bool isFolder, MatchedItemLocation lexemToHiglight, out bool isTextExtractionCalled)
        {
            // Stays false unless a text extraction worker is started below.
            isTextExtractionCalled = false;

            // Clear all highlighted classifications (if there are any)
            gridClassificationDetails.ClearCurrentHighlights();

            // PIID -1 marks the root. Selecting it highlights again the classifications of all
            // description items, while any other node highlights only its own.
            if (item.PIID == -1) // Special root item
            {
                
                if (this.currentIncidentDescription_ != null && this.currentFilePullerResult_ == FilePullerResults.Success)
                {
                    foreach (int id in this.currentDescriptionItemsIds_)
                    {
                        gridClassificationDetails.HighlightItemClassifications(id);
                    }
                }
            }
            else
            {
                gridClassificationDetails.HighlightItemClassifications(item.IID);
            }

            // With no shadow or a failed pull nothing else changes here, and the buttons keep the
            // state the load gave them.
            if (!this.IsIncidentShadowed_() || this.currentFilePullerResult_ != FilePullerResults.Success)
            {
                return false;
            }

            if (isFolder)
            {
                // Folders have no exportable content, so open and export are turned off and the
                // viewer shows the no-text message.
                this.toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled =
                    this.toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = false;

                dataViewer_.ShowText(noTextMessage_);
            }
            else if (item.PIID == -1)
            {
                if (!this.IsIncidentShadowed_() || this.currentFilePullerResult_ != FilePullerResults.Success)
                {
                    return false;
                }

                // Reuses the formatted text stored by SetIncidentDescText_ and keeps the plain
                // text as OriginalText. An empty formatted text shows the no-text message with
                // open and export turned off.
                if (this.currentIncidentDescription_ != null &&
                    string.IsNullOrEmpty(this.currentIncidentDescription_.ForamttedText) == false)
                {
                    this.toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled = this.treeDataItems.SelectedNodes.Count == 1;

                    this.toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = true;

                    dataViewer_.ShowFormattedText(this.currentIncidentDescription_.ForamttedText);
                    dataViewer_.OriginalText = this.currentIncidentDescription_.Text;
                }
                else
                {
                    toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled =
                    toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = false;

                    dataViewer_.ShowText(noTextMessage_);
                }
                // currentItemData_ set to null marks the description as the current item for the
                // export, open and grid selection logic.
                this.isDescriptionShown_ = true;
                this.currentItemData_ = null;
            }
            else if (item.RawInfo.HasText)
            {
                string text = item.RawInfo.GetText();
                // Text extracted earlier is shown at once. An empty text under ALLOW_LOGFULL
                // leaves nothing to export; under other levels the raw file can still be opened or
                // exported.
                if (text.Equals(String.Empty))
                {
                    this.dataViewer_.ShowText(noTextMessage_);

                    if (currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL)
                    {
                        this.toolbarBtnOpen.Enabled =
                        this.miOpen.Enabled =
                           this.toolbarBtnExport.Enabled =
                           this.miSaveAs.Enabled = false;
                    }
                    else
                    {
                        //Zero Length item
                        this.toolbarBtnOpen.Enabled =
                        this.miOpen.Enabled = this.treeDataItems.SelectedNodes.Count == 1;

                        this.toolbarBtnExport.Enabled =
                        this.miSaveAs.Enabled = true;
                    }
                }
                else
                {
                    this.dataViewer_.ShowText(text);
                    this.toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled = this.treeDataItems.SelectedNodes.Count == 1;

                    this.toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = true;
                }
                      
                this.currentItemData_ = item;
                this.isDescriptionShown_ = false;
            }
            else if (item.Data != null)
            {
                // While an extraction is running, a new selection is ignored and true is returned.
                if (filterAsyncWorker_.IsBusy) return true;

                this.currentItemData_ = item;
                this.isDescriptionShown_ = false;

                this.Cursor = Cursors.WaitCursor;
                // The extraction runs on filterAsyncWorker_; its completed handler restores the
                // cursor and hides the waiting control.
                isTextExtractionCalled = true;
                ShowPreviewProgressControl_();

                // The worker receives the item and the lexeme to select after display, packed as
                // an object array that filterAsyncWorker_DoWork_ unpacks in the same order.
                object[] parameters = { item, lexemToHiglight };

                filterAsyncWorker_.RunWorkerAsync(parameters);
            }
            else
            {
                // An item with neither text nor data shows the no-text message but still becomes
                // the current item.
                this.dataViewer_.ShowText(noTextMessage_);

                this.currentItemData_ = item;
                this.isDescriptionShown_ = false;
            }

            return false;
        }

        void filterAsyncWorker_DoWork_(object sender, DoWorkEventArgs e)
        {
            try
            {
                object[] parameters = (object[])e.Argument;
                GetTextFromDataAndDisplay_((ItemData)parameters[0], (MatchedItemLocation)parameters[1]);
            }
            catch (Exception ex)
            {
                // Errors that escape extraction show the general error text in the viewer.
                tracer_.Error(ex, "async worker error - continuing");
                this.ShowErrorMessageBox_(Errors.GeneralError, string.Empty, string.Empty);
                return;
            }
        }

        private void GetTextFromDataAndDisplay_(ItemData item, MatchedItemLocation match)
        {
            bool wasEncodingRecognized = true;
            // Full-log items are decoded as UTF-8 from their whole stream. A read failure stores
            // empty text and shows the full-log load error.
            if (this.currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL)
            {
                try
                {
                    using (StreamReader reader = new StreamReader(item.Data.ToStream(), Encoding.UTF8))
                    {
                        item.RawInfo.SetText(reader.ReadToEnd());
                    }
                }
                catch (Exception ex)
                {
                    item.RawInfo.SetText(string.Empty);
                    this.ShowErrorMessageBox_(Errors.FullLogTextLoadFailed, item.Data.FilePath, ex.Message);
                }
            }
            else if (currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.SHADOW)
            {
                try
                {
                    wasEncodingRecognized = false;
                    string text;
                    // SHADOW items use the code page stored in their context when there is one;
                    // otherwise KeyViewFileUtils detects the encoding. A null result becomes empty
                    // text, so later GetText calls return a string.
                    if (item.Context.Contains("CodePage"))
                    {
                        int codePage = int.Parse(item.Context.GetSingleValue("CodePage"));
                        text = KeyViewFileUtils.FilterText(item.Data, System.Text.Encoding.GetEncoding(codePage));
                    }
                    else
                    {
                        text = KeyViewFileUtils.FilterText(item.Data, out wasEncodingRecognized);
                    }

                    item.RawInfo.SetText(text != null ? text : string.Empty);               
                }
                catch (SOperationAbortedException ex)
                {
                    tracer_.Error(ex);

                    item.RawInfo.SetText(string.Empty);

                    // An aborted filter stores empty text and shows the message for its error
                    // kind. The return skips the display below, because ShowErrorMessageBox_ has
                    // already filled the viewer.
                    this.ShowErrorMessageBox_(ex.Error, item.Data.FilePath, ex.Message);
                    return;            
                }
            }

            // For other monitoring levels nothing is extracted, and whatever RawInfo already holds
            // is shown.
            this.LoadTextToViewer_(item.RawInfo.GetText(), wasEncodingRecognized, match);
        }

        private delegate void LoadTextToViewerCallback(string text, bool encodingRecognized, MatchedItemLocation match);
        private void LoadTextToViewer_(string text, bool encodingRecognized, MatchedItemLocation item)
        {
            // Called from both workers and from ShowErrorMessageBox_; all three arguments are
            // passed along to the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new LoadTextToViewerCallback(LoadTextToViewer_), text, encodingRecognized, item);
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                // Empty text returns early, without applying zoom or selecting a lexeme.
                this.dataViewer_.ShowText(noTextMessage_);

                if (this.currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL)
                {
                    this.toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled =
                    this.toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = false;
                }
                else
                {
                    this.toolbarBtnOpen.Enabled =
                    this.miOpen.Enabled = this.treeDataItems.SelectedNodes.Count == 1;

                    this.toolbarBtnExport.Enabled =
                    this.miSaveAs.Enabled = true;
                }
                return;
            }
            else
            {
                this.dataViewer_.ShowText(text);

                this.toolbarBtnOpen.Enabled =
                this.miOpen.Enabled = this.treeDataItems.SelectedNodes.Count == 1;

                this.toolbarBtnExport.Enabled =
                this.miSaveAs.Enabled = true;
            }

            // Zoom is applied again to each new text from the current selector item; for example,
            // the "150%" item zooms to 150.
            UpDownZoomValue currentZoom = (UpDownZoomValue)this.toolbarZoomUpDownCtl_.SelectedItem;

            dataViewer_.Zoom(currentZoom.Value);

            if (item != null)
            {
                // Selects the matched lexeme that was requested by the selection that started the
                // extraction.
                dataViewer_.SelectLexem(item, -1);
            }
        }

        private void ShowPreviewProgressControl_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowPreviewProgressControl_));
                return;
            }

            // The waiting control and the viewer share one panel, so hiding the viewer leaves the
            // waiting control in view.
            this.dataViewer_.Control.Visible = false;
            waitControl_.TitleText = generatingPreviewLabelText_;
            waitControl_.Visible = true;
        }

        private void ShowExtractionProgressControl_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowExtractionProgressControl_));
                return;
            }

            this.dataViewer_.Control.Visible = false;
            waitControl_.TitleText = extractingItemLabelText_;
            waitControl_.Visible = true;
        }

        private void EnableTreeControl_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(EnableTreeControl_));
                return;
            }

            this.treeDataItems.Enabled = true;
        }

        private void ShowDataViewer_()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowDataViewer_));
                return;
            }

            // Ends a waiting phase. Both workers' completed handlers and the long-expansion end
            // call it.
            waitControl_.Visible = false;
            this.dataViewer_.Control.Visible = true;
        }

        public delegate void ShowIncidentClassificationDetailsCallback(List<EffectiveIncidentItem> effectiveList);

        /// <summary>
        /// Despite its name, the message goes to the viewer through LoadTextToViewer_, not to a
        /// dialog.
        /// </summary>
        private void ShowErrorMessageBox_(Errors error, string filePath, string errorMessage)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ExpansionFailedCallback(ShowErrorMessageBox_), error, filePath, errorMessage);
                return;
            }

            string messageTextFormat;

            // Maps each error kind to a localized text. MissingNecessaryElement appends the detail
            // message, and kinds not listed show the detail message on its own.
            switch (error)
            {
                case Errors.TreatedByOtherHandlerFailed:
                case Errors.GeneralError:
                    messageTextFormat = msgBoxStrings_.FileExtractionErrorText;
                    break;
                        
                case Errors.FileIsEncrypted:
                    messageTextFormat = msgBoxStrings_.FileExtractionEncryptedText;
                    break;

                case Errors.ProctectedItemFilteringFiled:
                    messageTextFormat = msgBoxStrings_.FileFilterFailedText;
                    break;

                case Errors.SubFileExtractionFailed:
                    messageTextFormat = msgBoxStrings_.FileSubItemExtractionFailedText;
                    break;

                case Errors.ItemExtractionInProgress:
                    messageTextFormat = msgBoxStrings_.FileExtractionInProgressText;
                    break;

                case Errors.FullLogTextLoadFailed:
                    messageTextFormat = msgBoxStrings_.FullLogTextLoadFailedText;
                    break;

                case Errors.ClassificationDetailsLoadFailed:
                    messageTextFormat = msgBoxStrings_.ClassificationDetailsLoadFailedText;
                    break;

                case Errors.MissingNecessaryElement:
                    messageTextFormat = msgBoxStrings_.MissingElementText + errorMessage;
                    break;

                default:
                    messageTextFormat = errorMessage;
                    break;
            }

            // show the message in the viewer
            LoadTextToViewer_(messageTextFormat, true, null);
        }

        void filterAsyncWorker_RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Restores the cursor that TreeItemSelected_ set to WaitCursor, and hides the
                // waiting control.
                SetControlCursor_(Cursors.Arrow);
                ShowDataViewer_();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "async worker completed error - continuing");
                this.ShowErrorMessageBox_(Errors.GeneralError, string.Empty, string.Empty);
                return;
            }
        }

        private delegate void SetControlCursorCallback(Cursor cur);
        private void SetControlCursor_(Cursor cur)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetControlCursorCallback(SetControlCursor_), cur);
                return;
            }

            this.Cursor = cur;
        }

        private void InitializeToolbarZoomUpDownControl_()
        {
            this.toolbarZoomUpDownCtl_ = new DomainUpDown();
            // Items run from 400 down to 10 in steps of ZOOM_MINIMUM, so index k holds 400 - 10k.
            for (int i = ZOOM_MAXIMUM; i >= ZOOM_MINIMUM; i -= ZOOM_MINIMUM)
            {
                this.toolbarZoomUpDownCtl_.Items.Add(new UpDownZoomValue(i));
            }

            // Index 30 holds 400 - 300 = 100. Changing the bounds or the step changes which index
            // holds 100.
            this.toolbarZoomUpDownCtl_.SelectedIndex = 30; //100
            // ReadOnly prevents typed values, so the selection stays one of the listed
            // UpDownZoomValue items that the casts elsewhere expect.
            this.toolbarZoomUpDownCtl_.ReadOnly = true;
            this.toolbarZoomUpDownCtl_.BackColor = Color.White;
            this.toolbarZoomUpDownCtl_.SelectedItemChanged += new EventHandler(toolbarZoomUpDownCtl_SelectedItemChanged_);
            
            // The up-down control is hosted after the Zoom label, as the last toolbar item.
            this.toolBarTop.Items.Add(new ToolStripControlHost(this.toolbarZoomUpDownCtl_));
        }


        private void toolbarZoomUpDownCtl_SelectedItemChanged_(object sender, EventArgs e)
        {
            // Applies the new zoom at once to whatever text the viewer holds.
            UpDownZoomValue currentZoom = (UpDownZoomValue)this.toolbarZoomUpDownCtl_.SelectedItem;

            dataViewer_.Zoom(currentZoom.Value);
        }

        private void toolbarBtnFindText_Click(object sender, EventArgs e)
        {
            FindTextInData_();
        }

        private void toolBarTxtFindText_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The Enter key arrives as a carriage return and runs the same search as the Find Text
            // button.
            if (e.KeyChar == (char)13)
            {
                FindTextInData_();
            }
        }

        private void toolBarBtnExport_Click(object sender, EventArgs e)
        {
            // Passing null selects the interactive path of ExportFiles_.
            this.ExportFiles_((String)null);
        }

        private void miOpen_Click(object sender, EventArgs e)
        {
            this.OpenFile_();
        }

        private void miSaveAs_Click(object sender, EventArgs e)
        {
            this.ExportFiles_((String)null);
        }

        /// <summary>
        /// Parameterless form used as the viewer's link callback; it runs the same interactive
        /// export as the toolbar button.
        /// </summary>
        private void ExportFiles_()
        {
            this.ExportFiles_((String)null);
        }

        private int ExportFiles_(String parentDir)
        {
            // With no folder given and exactly one selected node, the user is asked for a file
            // name. Otherwise the items are written into a folder, which the user picks when none
            // was given.
            if (String.IsNullOrEmpty(parentDir) && this.treeDataItems.SelectedNodes.Count == 1)
            {
                return ExportInteractiveSingleFile_();
            }
            else
            {
                List<TreeNodeAdv> nodesToExport = new List<TreeNodeAdv>();

                bool displayOnDone;

                // An interactive folder export takes the selected nodes. A given folder takes all
                // top-level nodes, as SaveEventShadows needs.
                if (String.IsNullOrEmpty(parentDir))
                {
                    displayOnDone = true;
                    using (BrowseForFolderLauncher folderBrowserDlg = new BrowseForFolderLauncher())
                    {
                        folderBrowserDlg.Description = LocalizationUtils.GetString(this.resourceManager_, Strings.FolderExportDesc);
                        if (folderBrowserDlg.ShowDialog() != DialogResult.OK)
                            return 0;

                        parentDir = folderBrowserDlg.SelectedPath;
                    }

                    foreach (TreeNodeAdv node in this.treeDataItems.SelectedNodes)
                    {
                        nodesToExport.Add(node);
                    }
                }
                else 
                {
                    displayOnDone = false;
                    foreach (TreeNodeAdv node in this.treeDataItems.Nodes)
                    {
                        nodesToExport.Add(node);
                    }
                }

                string currentItemName;
                string dlgFilter;
                string currentText;

                int nodesCount = 0;

                // The selection is cleared because each node is selected in turn to load its
                // details. The interactive path selects the exported nodes again at the end.
                this.treeDataItems.SelectedNodes.Clear();

                // nodesToExport grows while the loop runs: when the selected item is the root, its
                // children are appended, so the loop carries on into them.
                for (int i = 0; i < nodesToExport.Count; i++)
                {
                    TreeNodeAdv node = nodesToExport[i];
                    // The rest of the pass reads currentItemData_, isDescriptionShown_ and
                    // miSaveAs.Enabled, which TreeItemSelected_ updates. DoEvents and the wait
                    // give a started text extraction time to end.
                    treeDataItems.SelectedNode = treeDataItems.ActiveNode =node;

                    Application.DoEvents();
                    while (filterAsyncWorker_.IsBusy)
                    {
                        // busy wait the tree expansion
                        Application.DoEvents();
                        Thread.Sleep(250);
                    }

                    // currentItemData_ is null after the root description has been selected; IID 0
                    // is also treated as the root.
                    if (this.currentItemData_ == null || currentItemData_.IID == 0) //root item
                    {
                        foreach (TreeNodeAdv child in node.Nodes)
                        {
                            nodesToExport.Add(child);
                        }
                    }

                    // Nodes whose selection left Save as disabled, such as folders, are skipped
                    // and not counted.
                    if (miSaveAs.Enabled)
                    {
                        this.GetSelectedFileExportDetails_(out currentItemName, out dlgFilter, out currentText);

                        // Path.GetFileName drops any directory part of the item name, so
                        // "sub\a.doc" becomes "a.doc" inside parentDir.
                        string destPath = Path.Combine(parentDir, Path.GetFileName(currentItemName));
                        // Non-interactive exports throw on a name that falls outside the folder;
                        // interactive ones show an error and go on to the next node.
                        if (!IsInsideFolder_(parentDir, destPath))
                        {
                            tracer_.Error("Export file name does not resolve inside the target folder: {0}", currentItemName);

                            if (displayOnDone)
                            {
                                MessageBoxUtils.ShowError(msgBoxStrings_.FileExportFailedText, msgBoxStrings_.FileExportFailedCaption);
                                continue;
                            }

                            throw new IOException(string.Format("Invalid export file name: {0}", currentItemName));
                        }

                        ExportSingleFile_(destPath, currentText, displayOnDone);

                        // Counts each node handed to ExportSingleFile_.
                        nodesCount++;
                    }
                }

                if (displayOnDone)
                {
                    foreach (TreeNodeAdv node in nodesToExport)
                    {
                        this.treeDataItems.SelectedNodes.Add(node);
                    }

                    MessageBoxUtils.ShowInformation(msgBoxStrings_.ExportSuccessText, msgBoxStrings_.ExportSuccessCaption);
                }

                return nodesCount;
            }
        }

        private static bool IsInsideFolder_(string folder, string path)
        {
            // Adds a trailing separator so that a sibling sharing the prefix fails: for C:\out,
            // C:\out\a.txt is inside but C:\outer\a.txt is not. The path must also be longer than
            // the folder, so C:\out\ itself, which an empty file name produces, is rejected.
            string baseDir = Path.GetFullPath(folder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > baseDir.Length &&
                fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        private int ExportInteractiveSingleFile_()
        {
            String itemName;
            String dlgFilter;
            String textToExport;

            using (SaveFileDialog saveFileDlg = new SaveFileDialog())
            {
                saveFileDlg.Title = LocalizationUtils.GetString(resourceManager_, Strings.ExportDialogTitle);

                // The name, filter and content come from the description or from the selected
                // item, as GetSelectedFileExportDetails_ decides.
                this.GetSelectedFileExportDetails_(out itemName, out dlgFilter, out textToExport);

                saveFileDlg.FileName = itemName;
                saveFileDlg.Filter = dlgFilter;

                if (saveFileDlg.ShowDialog() != DialogResult.OK)
                    return 0;

                // Runs as interactive, so a failed write shows an error instead of throwing.
                ExportSingleFile_(saveFileDlg.FileName, textToExport, true);
            }

            MessageBoxUtils.ShowInformation(msgBoxStrings_.ExportSuccessText, msgBoxStrings_.ExportSuccessCaption);

            return 1;
        }

        private void ExportSingleFile_(String destPath, String textToExport, bool interactive)
        {
            try
            {
                // Text content is written as UTF-8. A null text means the shadow file of
                // currentItemData_ is copied unchanged.
                if (textToExport != null)
                {
                    tracer_.Info("Extracting event text to: {0}", destPath);
                    File.WriteAllText(destPath, textToExport, Encoding.UTF8);
                }
                else
                {
                    CopyFile_(this.currentItemData_.Data.FilePath, destPath); 
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, string.Format("Failed to export shadow file to {0}", destPath));

                // Interactive callers get a message box; others get the original exception thrown
                // again with its stack.
                if (interactive)
                {
                    MessageBoxUtils.ShowError(msgBoxStrings_.FileExportFailedText, msgBoxStrings_.FileExportFailedCaption);
                }
                else
                {
                    throw;
                }
            }            
        }

        private void GetSelectedFileExportDetails_(out String fileName, out String filter, out String text)
        {
            // Description export uses the text filter, the description's file name and its text.
            if (this.isDescriptionShown_)
            {
                filter = this.exportDlgTextFilter_;
                fileName = this.currentIncidentDescription_.DestinedFileName;
                text = this.currentIncidentDescription_.Text;
            }
            else
            {
                fileName = this.treeDataItems.SelectedNode.Text;

                // Full-log items are saved as text: "report.doc" becomes "report.doc.txt", while
                // "notes.TXT" keeps its name because the extension check ignores case.
                if (this.currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL)
                {
                    filter = this.exportDlgTextFilter_;

                    if (String.Compare(Path.GetExtension(fileName), EXPORT_TEXT_EXTENSION, true) != 0)
                    {
                        fileName = fileName + EXPORT_TEXT_EXTENSION;
                    }

                    text = this.currentItemData_.RawInfo.GetText();
                }
                else
                {
                    // Other items keep their tree name and get null text, which makes
                    // ExportSingleFile_ copy the file.
                    filter = this.exportDlgAllFilesFilter_;
                    text = null;
                }
            }            
        }

        private void toolbarBtnOpen_Click(object sender, EventArgs e)
        {
            this.OpenFile_();
        }

        private void OpenFile_()
        {
            String textToExport = null;
            String extension;

            // first we extract one of the selected shadow files

            String destPath = Path.GetTempFileName();
            // GetTempFileName creates an empty file to reserve a unique name. The file is deleted
            // because only the name is wanted, and the final file gets a different extension.
            File.Delete(destPath);            

            // The content follows the same rules as export: description text, full-log item text,
            // or a copy of the shadow file that takes the selected node's extension.
            if (this.isDescriptionShown_)
            {
                extension = Path.GetExtension(this.currentIncidentDescription_.DestinedFileName);
                textToExport = this.currentIncidentDescription_.Text;
            }
            else if (currentInfo_.SecurityDecision.MonLevel == MonitoringLevels.ALLOW_LOGFULL)
            {
                extension = EXPORT_TEXT_EXTENSION;
                textToExport = this.currentItemData_.RawInfo.GetText();
            }
            else
            {
                extension = Path.GetExtension(this.treeDataItems.SelectedNode.Text);
            }

            // For example, a temp name ending in .tmp and a selected "plan.xlsx" give the same
            // name ending in .xlsx, so the shell picks the handler from the extension.
            destPath = Path.ChangeExtension(destPath, extension);

            ExportSingleFile_(destPath, textToExport, true);

            // Then use the OS to open the destination file

            ProcessStartInfo psInfo = new ProcessStartInfo(destPath);
            // UseShellExecute opens the file with its associated application. A failure shows the
            // exception message under the unknown-file caption.
            psInfo.UseShellExecute = true;
            try
            {
                Process.Start(psInfo);
            }
            catch (Exception openException)
            {
                String messageText = openException.Message;
                String messageCaption = msgBoxStrings_.UnknownFileErrorCaption;

                MessageBox.Show(this, 
                    messageText, 
                    messageCaption,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error 
                    );
            }            
                   
        }

        private void toolbarBtnHighlightMatches_Click(object sender, EventArgs e)
        {
            // Highlight all the lexems that were matched by the operation
            if (this.isDescriptionShown_)
            {
                // For the description, each item's matches are shifted by the position where that
                // item starts in the description text.
                foreach (IncidentDescription.ItemHolder itemHolder in this.currentIncidentDescription_.ItemHoldersList)
                {
                    List<MatchedItemLocation> itemLexems = this.gridClassificationDetails.GetMatchedItemForDataItem(itemHolder.Item.IID);
                    if (itemLexems != null)
                    {
                        this.dataViewer_.HighlightHits(itemLexems, itemHolder.LocationInDescription);
                    }
                }
            }
            else if (this.currentItemData_ != null)
            {
                List<MatchedItemLocation> itemLexems = this.gridClassificationDetails.GetMatchedItemForDataItem(this.currentItemData_.IID);
                if (itemLexems != null)
                {
                    // A single item's matches use positions within its own text, so no offset is
                    // added.
                    this.dataViewer_.HighlightHits(itemLexems);
                }
            }           
        }

        private void toolBarBtnResetHits_Click(object sender, EventArgs e)
        {
            this.dataViewer_.ResetHits();
        }

        private void toolbarBtnFindNextMatch_Click(object sender, EventArgs e)
        {
            this.gridClassificationDetails.SelectNextMatch();
        }

        private void toolbarBtnOpenPolicy_Click(object sender, EventArgs e)
        {
            // Only DATE_INSPECTION_INCIDENT and POLICY_INSPECTION_INCIDENT events open a policy;
            // other scopes do nothing.
            switch (currentEvent_.Scope)
            {
                case Event.Scopes.DATE_INSPECTION_INCIDENT:
                
                    // get the rule that triggered the selected incident
                    RuleTrace mostEffectiveRule = IncidentUtils.GetMostEffectiveRule(this.currentInfo_);

                    // extract the relevant details from the rule id and open it
                    DefinitionEntry def = new DefinitionEntry(mostEffectiveRule.RuleID);

                    try
                    {
                        // DefinitionEntry splits the rule id of the most effective rule into the
                        // definition and item ids that the policy window needs.
                        this.policyWorldInvoker_.OpenPolicyByDataSecurityRule(def.DefId, def.ItemId);
                    }
                    catch (Exception openPolicyException)
                    {
                        this.tracer_.Error(openPolicyException, "Failed to open policy window to user");
                        MessageBoxUtils.ShowError(msgBoxStrings_.OpenPolicyFailedText, msgBoxStrings_.OpenPolicyFailedCaption);
                    }
                
                break;

                case Event.Scopes.POLICY_INSPECTION_INCIDENT:

                    string policyName = currentEvent_[Event.Attributes.PolicyName];

                    try
                    {
                        // Policy incidents open the policy by the name stored in the event
                        // instead.
                        this.policyWorldInvoker_.OpenPolicyByName(policyName);
                    }
                    catch(Exception openPolicyException)
                    {
                        this.tracer_.Error(openPolicyException, "Failed to open policy window to user");
                        MessageBoxUtils.ShowError(msgBoxStrings_.OpenPolicyFailedText, msgBoxStrings_.OpenPolicyFailedCaption);
                    }
                break;
            }
        }

        private void toolbarBtnOpenClassification_Click(object sender, EventArgs e)
        {
            // Finds the first classification whose tags include the event's classification name,
            // compared case-sensitively, and opens the rule definition of that classification.
            String classificationName = currentEvent_[Event.Attributes.DataControlClassificationNames];

            IList<Caltavex.Common.Classifier.Classification> classifications = this.currentInfo_.Classifications.GetClassifications();
            String rule = null;
            foreach (Caltavex.Common.Classifier.Classification cf in classifications)
            {
                if (cf.Tags != null)
                {
                    foreach (String tag in cf.Tags)
                    {
                        if (string.Compare(tag, classificationName) == 0)
                        {
                            rule = cf.ClassificationRuleDefEntry;
                            break;
                        }
                    }
                }
                // The inner break leaves only the tag loop; this one ends the outer search at the
                // first hit.
                if (rule != null) break;
            }
            if (rule == null)
            {
                // something wrong should not have this button enabled
                return;
            }

            // extract the relevant details from the rule id and open it
            DefinitionEntry def = new DefinitionEntry(rule);

            try
            {
                this.policyWorldInvoker_.OpenClassification(def.DefId, def.ItemId);
            }
            catch (Exception openClassificationException)
            {
                this.tracer_.Error(openClassificationException, "Failed to open classification window to user");
                MessageBoxUtils.ShowError(msgBoxStrings_.OpenClassificationFailedText, msgBoxStrings_.OpenClassificationFailedCaption);
            }
        }

        private void CopyFile_(string sourcePath, string destinationPath)
        {
            tracer_.Info("Copying event shadow from: '{0}' to: '{1}'", sourcePath, destinationPath);

            // if the operation will overwrite a file - we don't allow it to be deleted, instead the overriden file is moved aside - and the copy is attampted- in case 
            // this operation fails the original file is restored
            bool isFileMovedAside = false;
            // Backup name for an existing destination: if a.pdf and a.pdf_0 both exist, a.pdf is
            // moved to a.pdf_1.
            String destinationPathDestinationPathClone = null;
            if (File.Exists(destinationPath))
            {
                int cntt = 0;
                destinationPathDestinationPathClone = String.Format("{0}_{1}", destinationPath, cntt);
                while (File.Exists(destinationPathDestinationPathClone))
                {
                    destinationPathDestinationPathClone = String.Format("{0}_{1}", destinationPath, ++cntt);
                }

                tracer_.Info("Destination file already exists - temporarily moving to: {0}", destinationPathDestinationPathClone);
                File.Move(destinationPath, destinationPathDestinationPathClone);
                isFileMovedAside = true;
            }

            // The shared shell operation gets a new source, target and progress title on each
            // call; its window and copy flags were set in Init.
            shFileOperationHandler_.pFrom = sourcePath;
            shFileOperationHandler_.pTo = destinationPath;
            shFileOperationHandler_.lpszProgressTitle = exportingFileProgressDlgTitle_ + Path.GetFileName(destinationPath);
            bool isSuccess;

            try
            {
                isSuccess = shFileOperationHandler_.Execute();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error while exporting incident file");
                // On an exception the backup is moved back, with errors ignored, and the exception
                // is thrown again.
                if (isFileMovedAside)
                {
                    try
                    {
                        File.Move(destinationPathDestinationPathClone, destinationPath);
                    }
                    catch { }

                }
                throw;
            }

            if (isSuccess)
            {

                // no errors occurred - copy operation was successful

                if (isFileMovedAside)
                {
                    try
                    {
                        // After a successful copy the backup is deleted; if the delete fails, the
                        // backup stays on disk.
                        File.Delete(destinationPathDestinationPathClone);
                    }
                    catch { }
                }

                return;
            }

            // copy operation was cancelled restore backup

            tracer_.Error("Error while exporting incident file (shell operation failed with {0})", Marshal.GetLastWin32Error());
            if (isFileMovedAside)
            {
                try
                {
                    // A shell copy that reports failure, such as a user cancel, also restores the
                    // backup and then throws with the localized export-failed text.
                    File.Move(destinationPathDestinationPathClone, destinationPath);
                }
                catch { }
            }

            throw new Exception(this.msgBoxStrings_.FileExportFailedText);
        }

        private void FindTextInData_()
        {
            // Empty or placeholder text only moves focus to the box.
            if (this.toolBarTxtFindText.Text.Equals(String.Empty) || this.isFindTextBoxGrayed_)
            {
                this.toolBarTxtFindText.Focus();
                return;
            }

            bool searchTextChanged = true;

            // lastSearchedText_ is compared under the match-case setting. With it off, "ABC" after
            // "abc" counts as unchanged, and the stored text keeps the old casing.
            if (lastSearchedText_ != null && lastSearchedText_.Equals(String.Empty) == false)
            {
                //The search has been applied at least once.
                if (this.toolbarFindOptionMatchCase.Checked)
                {
                    if (lastSearchedText_.Equals(toolBarTxtFindText.Text))
                    {
                        searchTextChanged = false;
                    }
                    else
                    {
                        lastSearchedText_ = this.toolBarTxtFindText.Text;
                    }
                }
                else
                {
                    if (String.Compare(lastSearchedText_, this.toolBarTxtFindText.Text, true) == 0)
                    {
                        searchTextChanged = false;
                    }
                    else
                    {
                        lastSearchedText_ = this.toolBarTxtFindText.Text;
                    }
                }
            }
            else
            {
                lastSearchedText_ = this.toolBarTxtFindText.Text;
            }
            
            // An unchanged search repeated after a hit continues with FindNext, and a -1 result
            // wraps back to FindText from the start. Otherwise a fresh FindText runs: a hit sets
            // callFindNext_, and a miss clears the selection.
            if (callFindNext_ && !searchTextChanged)
            {
                if (dataViewer_.FindNext(this.toolBarTxtFindText.Text, this.toolbarFindOptionMatchCase.Checked) == -1)
                {
                    dataViewer_.FindText(this.toolBarTxtFindText.Text, this.toolbarFindOptionMatchCase.Checked);
                }
            }
            else
            {
                if (dataViewer_.FindText(this.toolBarTxtFindText.Text, this.toolbarFindOptionMatchCase.Checked) > -1)
                {
                    callFindNext_ = true;
                }
                else
                {
                    dataViewer_.ClearSelection();
                }
            }
            
        }

        private void toolBarTxtFindText_Enter(object sender, EventArgs e)
        {
            if (this.isFindTextBoxGrayed_)
            {
                this.toolBarTxtFindText.ForeColor = Color.Black;
                this.toolBarTxtFindText.Text = String.Empty;
                this.isFindTextBoxGrayed_ = false;
            }
        }

        private void DataViewCtl_KeyDown(object sender, KeyEventArgs e)
        {
            // The shortcuts respond only for shadowed incidents whose pull succeeded.
            if (!IsIncidentShadowed_() || this.currentFilePullerResult_ != FilePullerResults.Success)
            {
                return;
            }
            if (e.Control)
            {
                if (e.KeyCode == Keys.F)
                {
                    this.FindTextInData_();
                }
                else if (e.KeyValue == 189 || e.KeyValue == 109) //zoom out
                {
                    // The items run from 400 downward, and DownButton moves to the next item,
                    // which lowers the zoom; UpButton moves back toward 400.
                    this.toolbarZoomUpDownCtl_.DownButton(); 
                }
                else if (e.KeyValue == 187 || e.KeyValue == 107) //zoom in
                {
                    this.toolbarZoomUpDownCtl_.UpButton();
                }
            }
        }

        private void ShowIncidentClassificationDetails_(List<EffectiveIncidentItem> effectiveList)
        {
            if (this.InvokeRequired)
            {
                // Called from the load worker, so the list is passed to the UI thread before the
                // grid is filled.
                this.Invoke(new ShowIncidentClassificationDetailsCallback(ShowIncidentClassificationDetails_), effectiveList);
                return;
            }

            this.gridClassificationDetails.ShowClassificationDetails(effectiveList);

            return;
        }

        private void gridClassificationDetails_EffectiveItemSelected(int[] itemsIds, MatchedItemLocation match)
        {
            if (match == null)
            {
                // there is nothing to highlight when unclssified trigger is selected
                return;
            }

            bool isIncidentDescriptionClassification = false;
            // Only the first id is used. Id 0, or an id listed for the description, marks a
            // description classification.
            int dataItemIdToSelect = itemsIds[0];

            if (this.currentFilePullerResult_ != FilePullerResults.Success)
            {
                //The exception that was thrown when file was loaded.
                return;
            }

            if (dataItemIdToSelect == 0) // description universal id
            {
                isIncidentDescriptionClassification = true; 
            }
            else if (this.currentDescriptionItemsIds_.Contains(dataItemIdToSelect))
            {
                isIncidentDescriptionClassification = true;
            }

            // The tree is selected again only when needed. Description matches select node 0
            // unless the description is already shown; item matches select their node unless that
            // item is already displayed. A failed SelectNode ends the handler.
            if (isIncidentDescriptionClassification)
            {
                if (this.isDescriptionShown_ == false)
                {
                    if (!this.treeMgr_.SelectNode(0, match))
                    {
                        //Found not description and the lexem is not of a file.
                        return;
                    }
                }
            }
            else
            {
                if (this.currentItemData_ == null)
                {
                    if (!this.treeMgr_.SelectNode(dataItemIdToSelect, match))
                    {
                        return;
                    }
                }
                else
                {
                    if (this.isDescriptionShown_)
                    {
                        if (!this.treeMgr_.SelectNode(dataItemIdToSelect, match))
                        {
                            return;
                        } 
                    }
                    else
                    {
                        if (dataItemIdToSelect != this.currentItemData_.IID)
                        {
                            if (!this.treeMgr_.SelectNode(dataItemIdToSelect, match))
                            {
                                return;
                            }
                        } 
                    }
                }
            }

            if (!IsIncidentShadowed_())
            {
                // no shadow so - no need to further highlight
                return;
            }

            if (isIncidentDescriptionClassification)
            {
                dataViewer_.ClearSelection();

                if (this.currentIncidentDescription_ != null)
                {
                    int offsetInDescription = 0;
                    // Finds where the item starts in the description: an item at offset 120
                    // selects the lexeme at 120 plus its own position. An item that is not listed
                    // keeps offset 0.
                    foreach (IncidentDescription.ItemHolder itemHolder in this.currentIncidentDescription_.ItemHoldersList)
                    {
                        if(itemHolder.Item.IID == dataItemIdToSelect)
                        {
                            offsetInDescription = itemHolder.LocationInDescription;
                            break;
                        }
                    }

                    dataViewer_.SelectLexem(match, -1, offsetInDescription);
                }
            }
            else
            {
                dataViewer_.ClearSelection();
                // Item matches use positions in the item's own text, so the offset is 0.
                dataViewer_.SelectLexem(match, -1, 0);
            }
            
        }

        #endregion  
    }
}
