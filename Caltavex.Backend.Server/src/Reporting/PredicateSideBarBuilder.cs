using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// A PredicateSideBarBuilder composes a collection of IPredictors (which are
    /// wrapped by SideBarSections and SideBarSubSections) from a given XML .
    /// It also contain functionallity for exporting the composed collecion as a 
    /// HTML controls.
    /// </summary>
    public class PredicateSideBarBuilder
    {
        #region XML Constants

        /// <summary>
        /// Element that opens the SideBar's XmlDocument.
        /// </summary>
        public const string TAG_SIDEBAR = "sideBarBuilder";

        /// <summary>
        /// Attribute name which holds the id of the sidebar.
        /// </summary>
        public const string ATTR_ID = "id";

        #endregion

        #region Layout Constants

        /// <summary>
        /// Default background color of the section subtitles.
        /// </summary>
        public const string SUBTITILE_COLOR = "#E0E1E3";

        /// <summary>
        /// Padding width (in pixels) of each nesting level.
        /// </summary>
        private const int LEVEL_PADDING_WIDTH = 10;

        #endregion

        /// <summary>
        /// HTML and JS strings and tags.
        /// </summary>
        private class HTML_STRINGS
        {
            #region Javascipts

            public const string JS_SECTION =
            @"<script type='text/javascript'>
            <!-- 
                var triStateChecked = '1';
                var triStateIntermidiate = '2';
                var triStateUnchecked = '0';

                function SetVisibility(tableID)
                {
                    var element = document.getElementById('Table' + tableID);
                    
                    if (element != null)
                    {
                        if (element.style.display == 'block')
                        {
                            element.style.display = 'none';
                        }
                        else
                        {
                            element.style.display = 'block';
                        }
                    }
                    SetExpandCollapseImage(tableID);
                }

                function HandleTriStateClick(id)
                {
                    var element = document.getElementById(id);

                    var checkState = element.attributes['checkState'].value;

                    if (checkState == triStateIntermidiate ||
                        checkState == triStateUnchecked)
                    {
                        SetTriState(element, triStateChecked);
                    }
                    else
                    {
                        SetTriState(element, triStateUnchecked);
                    }
                }

                function TriStateClicked(id, tableID)
                {
                    var element = document.getElementById(id);

                    HandleTriStateClick(id);

                    var checkState = element.attributes['checkState'].value;
                    var checked = checkState == triStateChecked;
                    SetCheckBoxesValueFromTriState(checked, tableID);
                }

                function SetCheckBoxesValueFromTriState(checked, tableID)
                {
                    var element = document.getElementById(tableID);           

                    var controls; 
                    controls = element.getElementsByTagName('img');
                    for (var i = 0; i < controls.length; ++i)
                    {
                        try
                        {
                            if (checked)
                            {
                                SetTriState(controls[i], triStateChecked);
                            }
                            else
                            {
                                SetTriState(controls[i], triStateUnchecked);
                            }
                        }
                        catch(e)
                        {
                        }
                    }
                }

                function SetTriState(element, newState)
                {
                    if (element != null)
                    {
                        var srcVal = 'NotSet';                        

                        if (newState == triStateIntermidiate)
                        {
                            srcVal = '..\\..\\TriState-Intermidiate.gif';
                        }
                        else if (newState == triStateChecked)
                        {
                            srcVal = '..\\..\\TriState-Checked.gif';
                        }
                        else if (newState == triStateUnchecked)
                        {
                            srcVal = '..\\..\\TriState-Unchecked.gif';
                        }

                        element.attributes['checkState'].value = newState;
                        element.attributes['src'].value = srcVal;
                    }
                }

                function SectionCheckBoxClicked(checkBoxId, itemID)
                {
                    var foundIntermidiate = false;
                    var isFirst = true;
                    var firstState;
                    var element = document.getElementById('Table' + itemID);         
                    HandleTriStateClick(checkBoxId);

                    var controls; 
                    controls = element.getElementsByTagName('img');
                    for (var i = 0; i < controls.length && !foundIntermidiate; ++i)
                    {
                        try
                        {
                            if (isFirst)
                            {
                                firstState = controls[i].attributes['checkState'].value == triStateChecked;
                            }
                            else
                            {
                                if (firstState != controls[i].attributes['checkState'].value)
                                {
                                    SetTriState(document.getElementById('img' + itemID), triStateIntermidiate);
                                    foundIntermidiate = true;
                                }
                            }

                            isFirst = false;
                        }
                        catch(e)
                        {
                        }
                    }

                    if (!foundIntermidiate)
                    {
                        if (firstState == triStateChecked)
                        {
                            SetTriState(document.getElementById('img' + itemID), triStateChecked);
                        }
                        else
                        {
                            SetTriState(document.getElementById('img' + itemID), triStateUnchecked);
                        }
                    }
                }

                function SetExpandCollapseImage(imageId)
                {
                    var element = document.getElementById('Table' + imageId);
                    var imageElement = document.getElementById('Image' + imageId);

                    if (element.style.display == 'block')
                    {
                        imageElement.src = '..\\..\\Collaps-image.gif';
                    }
                    else
                    {
                        imageElement.src = '..\\..\\expand-image.gif';
                    }
                }
                
                function SetCheckBoxesValue(checkBoxId, tableID)
                {
                    var checkboxControl = document.getElementById(checkBoxId);
                    var element = document.getElementById(tableID);           

                    var controls; 
                    controls = element.getElementsByTagName('img');
                    for (var i = 0; i < controls.length; ++i)
                    {
                        if (controls[i].type == 'checkbox')
                        {
                            controls[i].checked = checkboxControl.checked;
                        }
                    }
                }

                function EnableControl(checkBoxId, controlID)
                {
                    HandleTriStateClick(checkBoxId);

                    var checkbox = document.getElementById(checkBoxId);
                    var control = document.getElementById(controlID);                  

                    control.disabled = checkbox.attributes['checkState'].value != 
                                        triStateChecked;
                }
            -->
        </script>";

            #endregion

            #region General HTML

            public const string ALL_SECTIONS_TABLE_HOLDER =
            "<font face='Verdana' size='2px'><Table nowrap width='100%' cellpadding='0' cellspacing='0'>";

            public const string SECTION_HEADER_TABLE_START =
            "<Table nowrap width='100%' cellpadding='0' cellspacing='0'>";

            public const string SECTION_HEADER_TEXT_TD_START =
            "<TD nowrap style='height:20px;background-color:{0};width:100%;padding-left:3px;'>";

            public const string SECTION_HEADER_CHECKBOX_TD_START =
            "<TD nowrap style='height:20px;background-color:{0};width:13px;padding-left:2px;padding-right:3px'>";

            public const string SECTION_HEADER_CHECKBOX =
            "<img id='img{0}' onclick='TriStateClicked(\"img{0}\", \"Table{0}\");' checkState='{1}' src='{2}'>";

            public const string SECTION_HEADER_IMAGE =
            "<img id='Image{0}' src='..\\..\\Collaps-image.gif' style='cursor:pointer;background-color:{1}' onclick='SetVisibility(\"{0}\");'/>";

            public const string TD_START_FOR_IMAGE =
            "<TD style='height:100%;background-color:{0}'>";

            public const string ENABLE_DISABLE_CHECKBOX =
            "<img id='{0}' onclick='EnableControl(\"{0}\", \"{1}\");' checkState='{2}' src='{3}'/>";

            public const string SECTION_BODY_TABLE_START =
            "<Table nowrap width='100%' cellpadding='1px' cellspacing='0' id='Table{0}' style='display:block;'>";

            public const string TD_CHECKBOX_START =
            "<TD nowrap style='height:16px;padding-left:{0};width:13px;'>";

            public const string TD_CHECKBOX_TEXT_START =
            "<TD nowrap style='height:16px;'>";

            public const string TD_DISABLED_CHECKBOX_TEXT_START =
            "<TD nowrap style='height:16px;color:GrayText'>";

            public const string TD_TEXTBOX_START =
            "<TD nowrap style='height:16px;width:100%' >";

            public const string TD_HEIGHT_BUFFER =
            "<TD style='font-size:{0}px;' height='{0}px'>&nbsp;</TD>";

            public const string FONT_END =
            "</Font>";

            public const string TR_START =
            "<TR>";

            public const string TR_END =
            "</TR>";

            public const string TD_START =
            "<TD nowrap style='height:16px'>";

            public const string TD_END =
            "</TD>";

            public const string TABLE_END =
            "</Table>";
            #endregion

            #region Predicators HTML

            public static readonly string ENABLE_DISABLE_TEXTBOX =
            "<input id='{0}' type='text' value='{1}' style='width: 20px' {2}/>";

            public static readonly string SECTION_BODY_CHECKBOX =
            "<img id='" + ProtectorReport.SpecificControlPrefix + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{0}" + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{1}" + 
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{2}" +
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{3}" + 
            "' onclick='SectionCheckBoxClicked(\"" + ProtectorReport.SpecificControlPrefix + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{0}" + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{1}" + 
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{2}" + 
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{3}" + 
            "\", \"{1}\");'" + 
            " checkState={4} src='{5}'>";

            public static readonly string SECTION_BODY_DISABLED_CHECKBOX =
            "<img id='" + ProtectorReport.SpecificControlPrefix + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{0}" + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{1}" + 
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{2}" +
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{3}" +             
            "' checkState={4} src='{5}'>";

            public static readonly string SECTION_BODY_TEXTBOX =
            "<input type='text' id='" + ProtectorReport.SpecificControlPrefix + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{0}" + 
                          ProtectorReport.SidebarControlsIdSeparator + 
                          "{1}" + 
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{2}" +
                          ProtectorReport.SidebarControlsIdSeparator +
                          "{3}" +
            "' value='{4}' style='{5}'/>";

            public static readonly string SECTION_BODY_RADIO =
            "<input type='radio' name='{0}' id='" + ProtectorReport.SpecificControlPrefix + 
                                                   ProtectorReport.SidebarControlsIdSeparator + 
                                                   "{1}" + 
                                                   ProtectorReport.SidebarControlsIdSeparator + 
                                                   "{2}" + 
                                                   ProtectorReport.SidebarControlsIdSeparator +
                                                   "{3}" + 
                                                   ProtectorReport.SidebarControlsIdSeparator +
                                                   "{4}" +
            "' checked='{5}' />";

            public static readonly string SECTION_BODY_SELECT =
            "<select id='" + ProtectorReport.SpecificControlPrefix + 
                           ProtectorReport.SidebarControlsIdSeparator + 
                           "{0}" + 
                           ProtectorReport.SidebarControlsIdSeparator + 
                           "{1}" + 
                           ProtectorReport.SidebarControlsIdSeparator +
                           "{2}" +
                           ProtectorReport.SidebarControlsIdSeparator +
                           "{3}" + 
            "' onmousedown='OnSelectMouseDown(this, {4});' onchange='OnSelectSelectionChange(this);'>";

            public static readonly string SECTION_BODY_SELECT_OPTION =
            "<option {0} id='" + ProtectorReport.SpecificControlPrefix + 
                               ProtectorReport.SidebarControlsIdSeparator + 
                               "{1}" + 
                               ProtectorReport.SidebarControlsIdSeparator + 
                               "{2}" + 
                               ProtectorReport.SidebarControlsIdSeparator + 
                               "{3}" + 
                               ProtectorReport.SidebarControlsIdSeparator + 
                               "{4}" + 
            "'>{5}</option>";


            public static readonly string SECTION_BODY_SELECT_END =
            "</select>";


            #endregion
        }

        public enum eTriStateStates
        {
            Unchecked = 0,
            Checked = 1,
            Intermidiate = 2
        }

        #region Data Members

        /// <summary>
        /// Holds the minimum width of a combo box.
        /// </summary>
        private string minComboWidth_;

        /// <summary>
        /// subsection are uniquley identified by their id attribute 
        /// combined with their section's id attribute. There for SideBarId_
        /// holdes the id attribute of the current SideBarSection.
        /// </summary>
        private string sideBarId_;

        /// <summary>
        /// private XmlDocument which contains user-formation of the
        /// predicators composition.
        /// </summary>
        private XmlDocument formationXml_;

        /// <summary>
        /// The builder that creates the predicators' predicate queries.
        /// the builder is activated from the PredicateSideBarBuilder's 
        /// client.
        /// </summary>
        private IQueryBuilder builder_;

        /// <summary>
        /// Tracer...
        /// </summary>
        private Tracer tracer_;

        /// <summary>
        /// Holdes the composed SideBarSections.
        /// Each SideBarSection is build from his subsection's predicators.
        /// </summary>
        private List<SidebarSection> sections_;

        /// <summary>
        /// resource manager - used for localization
        /// </summary>
        private ResourceManager resourceManager_;

        #endregion

        #region SideBarSection Class

        public class SidebarSection
        {
            #region Xml Constants

            public abstract class XmlAttributes
            {
                /// <summary>
                /// Element that opens a section's element.
                /// </summary>
                public const string TAG_SECTION = "section";

                /// <summary>
                /// Attribute Name which holds the id value of the the section
                /// statement. the subsection is identified grobly from its
                /// subsections ids and with them from their predicator's ids.
                /// </summary>
                public const string ATTR_SECTION_ID = "id";

                /// <summary>
                /// Attribute Name which holds the localization key of the
                /// section's title.
                /// </summary>
                public const string ATTR_SECTION_TITLE = "titleKey";

                /// <summary>
                /// Attribute Name which holds the header type of the section.
                /// </summary>
                public const string ATTR_SECTION_TYPE = "type";
            }

            #endregion

            /// <summary>
            /// Holdes the <section  > xml element that this SideBarSection 
            /// represents.
            /// </summary>
            private XmlElement sectionXml_;

            /// <summary>
            /// Holdes the SidebarSubsection that builds the current SideBarSection.
            /// </summary>
            private List<SidebarPredicatorSubSection> subsections_;

            /// <summary>
            /// The builder that creates the predicators' predicate queries.
            /// the builder is activated from the PredicateSideBarBuilder's 
            /// client.
            /// </summary>
            private IQueryBuilder builder_;

            /// <summary>
            /// Tracer...
            /// </summary>
            private Tracer tracer_;


            /// <summary>
            /// c'tor
            /// </summary>
            /// <param name="sectionXml">XmlElement that represents an XmlNode with "section" tag.</param>
            /// <param name="builder">Builder to use.</param>
            /// <param name="tracer">Used to trace info.</param>
            /// <param name="dataRepository">Hold more informastion.</param>
            public SidebarSection(XmlElement sectionXml, IQueryBuilder builder, Tracer tracer, IDictionary dataRepository)
            {
                sectionXml_ = sectionXml;
                builder_ = builder;
                tracer_ = tracer;
                subsections_ = new List<SidebarPredicatorSubSection>();

                // Create a list of subsections for this section, and compse their predicators.
                CreateSubsections_(dataRepository);
            }

            #region Public Properties

            /// <summary>
            /// Property over the Section's id.
            /// </summary>
            public string ID
            {
                get
                {
                    return XmlUtils.GetAttributeValue(sectionXml_, ATTR_ID, true);
                }
            }

            /// <summary>
            /// Localization key of the text of the section...
            /// </summary>
            public string TitleKey
            {
                get
                {
                    return XmlUtils.GetAttributeValue(sectionXml_, XmlAttributes.ATTR_SECTION_TITLE, true);
                }
            }

            [Flags]
            public enum SectionHeaderTypes
            {
                None = 0,
                Collapsable = 1 << 0,
                Checkbox = 1 << 1
            }

            public SectionHeaderTypes HeaderType
            {
                get
                {
                    string headers = XmlUtils.GetAttributeValue(sectionXml_, XmlAttributes.ATTR_SECTION_TYPE, true);
                    if (headers == string.Empty)
                    {
                        headers = "None";
                    }
                    return (SectionHeaderTypes)Enum.Parse(typeof(SectionHeaderTypes), headers);
                }
            }

            /// <summary>
            /// The held SidebarSubsections.
            /// </summary>
            public List<SidebarPredicatorSubSection> SubSections
            {
                get
                {
                    return subsections_;
                }
            }
            #endregion

            #region Public Methods

            /// <summary>
            /// Allows client to set the value of one of the options a SideBarPredicator.
            /// </summary>
            /// <param name="optionKey">the option to SetStates</param>
            /// <param name="value">The requested Predicator's states of all it's options.</param>
            public void SetOptionState(string predId, string optionKey, object value)
            {
                SidebarPredicatorSubSection predToFind = null;

                // Search for the requested SideBarSubsection
                if ((predToFind = GetSubSectionByID_(predId)) != null)
                {
                    predToFind.SetOptionState(optionKey, value);
                }
                else
                {
                    tracer_.Warning("Mismatch in ids in SideBar - subsection {0} doesn't exist", predId);
                }
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Searches the sections and returns the Requested item.
            /// </summary>
            /// <param name="subsectionId">Searched SidebarSubsection's id.</param>
            /// <returns>the requested subsection if found, null otherwise</returns>
            private SidebarPredicatorSubSection GetSubSectionByID_(string subsectionId)
            {
                foreach (SidebarPredicatorSubSection subsec in subsections_)
                {
                    if (subsec.ID == subsectionId)
                    {
                        return subsec;
                    }
                }

                //Searched subsetion wasn't found
                return null;
            }

            /// <summary>
            /// Tries to create a set of SidebarSubsections.
            /// Initializes the instance memeber subsections_ with the created List.
            /// </summary>
            private void CreateSubsections_(IDictionary dataRepository)
            {
                tracer_.Debug("Creating subsections from XML nodes");

                if (subsections_ == null || sectionXml_ == null)
                {
                    // Should not get here
                    throw new SOperationAbortedException(Errors.E_INITIALIZATION_FAILED,
                                                       "Wrong calls order in SidebarSection");
                }

                if (!sectionXml_.HasChildNodes)
                {
                    // client error
                    tracer_.Error("PredicateSideBarBuilder received XmlDocument section without subsections");
                    throw new SOperationAbortedException(Errors.E_BAD_PARAMS,
                                                       "PredicateSideBarBuilder received XmlDocument section without subsections");
                }

                XmlNodeList subsecXmls = sectionXml_.GetElementsByTagName(SidebarPredicatorSubSection.XmlAttributes.TAG_SUBSECTION);

                SidebarPredicatorSubSection subsec;
                // Build the subsections and add them to the subsections_ member.
                foreach (XmlNode subXml in subsecXmls)
                {
                    subsec = new SidebarPredicatorSubSection((XmlElement)subXml, builder_, tracer_, dataRepository);
                    subsections_.Add(subsec);
                }
            }
            #endregion

            #region SidebarPredicatorSubSection Class

            public class SidebarPredicatorSubSection
            {
                #region XML constants

                public abstract class XmlAttributes
                {
                    /// <summary>
                    /// Element that opens a subsection's <subsection> element.
                    /// </summary>
                    public const string TAG_SUBSECTION = "subsection";

                    /// <summary>
                    /// Attribute Name which holds the id value of the the subsection
                    /// statement. the subsection is identified grobly from its
                    /// subsections ids and with them from their predicator's ids.
                    /// </summary>
                    public const string ATTR_SUBSECTION_ID = "id";

                    /// <summary>
                    /// Attribute Name which holds the text of the subsection.
                    /// The subsection's text will be displayed on the sideBar.
                    /// </summary>
                    public const string ATTR_SUBSECTION_TEXT = "text";

                    /// <summary>
                    /// Attribute Name which holds the second text of the subsection.
                    /// The subsection's text will be displayed on the sideBar.
                    /// </summary>
                    public const string ATTR_SUBSECTION_TEXT2 = "text2";

                    /// <summary>
                    /// Attribute Name which holds the predicator type that should
                    /// be activated.
                    /// </summary>
                    public const string ATTR_SUBSECTION_PREDICATOR_TYPE = "predType";

                    /// <summary>
                    /// private attribute Name which holds the name of the assembly
                    /// that the predicator type is located in.
                    /// </summary>
                    public const string ATTR_SUBSECTION_PREDICATOR_ASSEMBLY = "predAssembly";

                    /// <summary>
                    /// Attribute Name which holds the control type that should 
                    /// be activated for the current predicator.
                    /// </summary>
                    public const string ATTR_SUBSECTION_CONTROL = "control";

                    /// <summary>
                    /// Attribute Name which holds the enum type that should be activated
                    /// for the current predicator.
                    /// </summary>
                    public const string ATTR_SUBSECTION_ENUM_TYPE = "enumType";

                    /// <summary>
                    /// Attribute Name which holds the name of the assembly which
                    /// the enum type is located in.
                    /// </summary>
                    public const string ATTR_SUBSECTION_ENUM_ASSEMBLY = "enumAssembly";

                    /// <summary>
                    /// Attribute Name which holds the enums that should be hidden.
                    /// </summary>
                    public const string ATTR_SUBSECTION_HIDE = "hide";

                    /// <summary>
                    /// Attribute Name which holds the enums that should be displayed.
                    /// </summary>
                    public const string ATTR_SUBSECTION_INCLUDE = "include";

                    /// <summary>
                    /// Attribute Name which holds the default value of the predicator.
                    /// </summary>
                    public const string ATTR_SUBSECTION_DEFAULT = "default";

                    /// <summary>
                    /// Attribute Name which holds the column that the predicator should
                    /// use when composing the predicate.
                    /// </summary>
                    public const string ATTR_SUBSECTION_COLUMN = "column";

                    /// <summary>
                    /// private attribute Name which holds the logScopes that the
                    /// predicator represents. (ANDed together)
                    /// (see XML for more info)
                    /// </summary>
                    public const string ATTR_SUBSECTION_LOG_SCOPE = "logScope";

                    /// <summary>
                    /// Holds the prefix that should be used in order to translate
                    /// options' values to proper localization strings.
                    /// should only be used with enum predicators.
                    /// </summary>
                    public const string ATTR_SUBSECTION_LOCALIZATION_PREFIX = "localizationPrefix";

                    /// <summary>
                    /// Attribute that hold the binary operator to use in the query
                    /// </summary>
                    public const string ATTR_SUBSECTION_BIN_OP = "binOp";

                    /// <summary>
                    /// Attribute that hold the 2nd default value
                    /// </summary>
                    public const string ATTR_SUBSECTION_DEFAULT2 = "default2";

                    /// <summary>
                    /// The name of the unit attribute in the XML
                    /// </summary>
                    public const string ATTR_SUBSECTION_BASE_UNIT = "baseUnit";

                    /// <summary>
                    /// Holds the name of the column that enum logScopes rows
                    /// should be compared to
                    /// </summary>
                    public const string ATTR_SUBSECTION_SCOPE_COLUMN = "scopeColumn";

                    /// <summary>
                    /// Holds the type name in string of the type that the logScopes
                    /// represents a values for
                    /// </summary>
                    public const string ATTR_SUBSECTION_SCOPE_ENUM_TYPE = "scopeEnumType";

                    /// <summary>
                    /// Holds the assembly name that the scopeEnumType attribute type
                    /// is located at
                    /// </summary>
                    public const string ATTR_SUBSECTION_SCOPE_ENUM_ASSEMBLY = "scopeEnumAssembly";
                }

                public enum ControlTypes
                {
                    Checkbox,
                    DisabledCheckbox,
                    RadioButton,
                    ComboBox,
                    TextBox,
                    CheckedTextBox
                }

                #endregion

                /// <summary>
                /// Holdes the <subsection  > xml element that this SidebarSubsection 
                /// represents.
                /// </summary>
                private XmlElement subsectionXml_;

                /// <summary>
                /// Holds the predicator that was activated from the input xml.
                /// </summary>
                private IPredicator predicator_;

                /// <summary>
                /// Tracer...
                /// </summary>
                private Tracer tracer_;

                /// <summary>
                /// The builder that creates the predicators' predicate queries.
                /// the builder is activated from the PredicateSideBarBuilder's 
                /// client.
                /// </summary>
                private IQueryBuilder builder_;

                /// <summary>
                /// c'tor
                /// </summary>
                public SidebarPredicatorSubSection(XmlElement subsectionXml, IQueryBuilder builder, Tracer tracer, IDictionary dataRepository)
                {
                    subsectionXml_ = subsectionXml;
                    tracer_ = tracer;
                    builder_ = builder;

                    InitializePredicator_(dataRepository);
                }

                /// <summary>
                /// Wrapper for XmlUtils.GetAttributeValue over the subsection's xml element.
                /// </summary>
                public string GetAttributeValue(string attrName, bool validate)
                { return XmlUtils.GetAttributeValue(subsectionXml_, attrName, validate); }


                #region Public Properties

                /// <summary>
                /// Property over the SidebarSubsection's id.
                /// </summary>
                public string ID
                {
                    get
                    {
                        return XmlUtils.GetAttributeValue(subsectionXml_, ATTR_ID, true);
                    }
                }

                /// <summary>
                /// Localization for the text...
                /// </summary>
                public string TextKey
                {
                    get
                    {
                        return XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_TEXT, true);
                    }
                }

                /// <summary>
                /// Property over the SidebarSubsection's control type.
                /// </summary>
                public ControlTypes ControlType
                {
                    get
                    {
                        string controlType = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_CONTROL, true);
                        return (ControlTypes)Enum.Parse(typeof(ControlTypes), controlType);
                    }
                }

                /// <summary>
                /// The held predicator.
                /// </summary>
                public IPredicator Predicator
                {
                    get
                    {
                        return predicator_;
                    }
                }
                #endregion

                #region Public Methods

                /// <summary>
                /// Allows client to set the value of one of the options a SideBarPredicator.
                /// </summary>
                /// <param name="optionKey">Option key to set.</param>
                /// <param name="value">Value to set.</param>
                public void SetOptionState(string optionKey, object value)
                {
                    switch (ControlType)
                    {
                        case ControlTypes.Checkbox:
                        case ControlTypes.DisabledCheckbox:
                        case ControlTypes.RadioButton:
                        case ControlTypes.CheckedTextBox:
                            if (predicator_.Options.Keys.Contains(optionKey))
                            {
                                predicator_.Options[optionKey].InputValue = value;
                            }
                            else
                            {
                                tracer_.Warning("Option key {0} doesn't exist", optionKey);
                            }
                            break;
                        case ControlTypes.ComboBox:
                            if (predicator_.Options.ContainsKey(optionKey))
                            {
                                predicator_.Options[optionKey].InputValue = value;
                            }
                            else
                            {
                                tracer_.Warning("Option key {0} doesn't exist", optionKey);
                            }
                            break;
                        case ControlTypes.TextBox:
                            foreach (string opKey in predicator_.Options.Keys)
                            {
                                predicator_.Options[opKey].InputValue = value;
                            }
                            break;
                        default:
                            throw new SOperationAbortedException(Errors.E_INITIALIZATION_FAILED,
                                               "Switch clause received bad ControlType");
                    }
                }

                #endregion

                #region Private Methods

                /// <summary>
                /// Activates the predicator specified in the xml element
                /// and initializes the instance member predicator_ with
                /// the new predicator.
                /// </summary>
                private void InitializePredicator_(IDictionary dataRepository)
                {
                    try
                    {
                        tracer_.Info("Activiting IPredicator {0}", ID);
                        string predType = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_PREDICATOR_TYPE, true);
                        string predAssembly = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_PREDICATOR_ASSEMBLY, true);

                        tracer_.Debug("activating IPredicator of type {0}", predType);

                        // Create an instance of the requested predicator.
                        Assembly ass = LoadAssembly_(predAssembly);
                        Type t = ass.GetType(predType);
                        string colm = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_COLUMN, true);

                        // Find out which IPredicator type we should initialize right now..
                        // just for clarity we'll check for all types, using a pseudo hirarchy
                        string enumType;
                        if ((enumType = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_ENUM_TYPE, false)) != null)
                        {
                            // This is some sort of an enum predicator
                            string asmName = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_ENUM_ASSEMBLY, true);
                            bool defValue = Convert.ToBoolean(XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_DEFAULT, true));
                            string prefix = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_LOCALIZATION_PREFIX, false);

                            tracer_.Debug("getting enum {0} type", enumType);

                            // Load the enum type
                            ass = LoadAssembly_(asmName);
                            Type enumT = ass.GetType(enumType);

                            string[] enumValues;

                            string includes = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_INCLUDE, false);
                            if (includes != null)
                            {
                                ArrayList includeNames = new ArrayList(includes.Split(','));
                                List<string> outputEnumValues = new List<string>();

                                foreach (Object item in Enum.GetValues(enumT))
                                {
                                    if (!Array.Exists((string[])includeNames.ToArray(typeof(string)), name => Enum.IsDefined(enumT, name) && Enum.Parse(enumT, name).Equals(item)))
                                    {
                                        outputEnumValues.Add(item.ToString());
                                    }
                                }
                                enumValues = outputEnumValues.ToArray();
                            }
                            else
                            {
                                // Get a list of values to hide from user
                                string hides = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_HIDE, true);
                                enumValues = hides.Split(',');
                            }

                            // Check for logScope
                            string logScope = null;
                            if ((logScope = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_LOG_SCOPE, false)) != null)
                            {
                                // Load the scope's enum
                                string scopeEnumAssembly = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_SCOPE_ENUM_ASSEMBLY, true);
                                ass = LoadAssembly_(scopeEnumAssembly);
                                string scopeEnumType = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_SCOPE_ENUM_TYPE, true);
                                Type scopeEnum = ass.GetType(scopeEnumType);
                                // For which log scope this predicator is used
                                string scopeCol = XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_SCOPE_COLUMN, true);
                                string[] scopeValues = logScope.Split(',');

                                // Create the predicator
                                predicator_ = (IPredicator)Activator.CreateInstance(t, new object[10] {enumT,
                                                                                                  enumValues,
                                                                                                  builder_, 
                                                                                                  colm, 
                                                                                                  scopeEnum, 
                                                                                                  scopeValues, 
                                                                                                  scopeCol, 
                                                                                                  defValue,
                                                                                                  prefix, 
                                                                                                  tracer_});
                            }
                            else
                            {
                                // Create the predicator
                                predicator_ = (IPredicator)Activator.CreateInstance(t, new object[7] {enumT, 
                                                                                                  enumValues, 
                                                                                                  builder_, 
                                                                                                  colm, 
                                                                                                  defValue,
                                                                                                  prefix, 
                                                                                                  tracer_});
                            }
                        }
                        else if (XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_PREDICATOR_TYPE, true).Contains("StorageSizeBasedPredicator"))
                        {
                            // Get the binaryoperator to use
                            string binOpStr = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_BIN_OP, true);
                            BinOperators binOp = (BinOperators)Enum.Parse(typeof(BinOperators), binOpStr);

                            // Get the default value
                            string defVal2 = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_DEFAULT2, true);

                            // Get the storage size unit
                            string uint2 = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_BASE_UNIT, true);
                            StorageSizeUnits ssunit = (StorageSizeUnits)Enum.Parse(typeof(StorageSizeUnits), uint2);

                            // Get the value of the checkbox
                            string defValStr = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_DEFAULT, true);
                            bool defVal = Boolean.Parse(defValStr);

                            // Create the predicator
                            predicator_ = (IPredicator)Activator.CreateInstance(t, new object[7]{ builder_, 
                                                                                              colm, 
                                                                                              binOp, 
                                                                                              defVal2, 
                                                                                              defVal, 
                                                                                              tracer_,
                                                                                              ssunit});

                        }
                        else if (XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_PREDICATOR_TYPE, true).Contains("TextBasedPredicator"))
                        {
                            // Get the binaryoperator to use
                            string binOpStr = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_BIN_OP, true);
                            BinOperators binOp = (BinOperators)Enum.Parse(typeof(BinOperators), binOpStr);

                            // Get the default value
                            string defVal2 = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_DEFAULT2, true);

                            // Get the value of the checkbox
                            string defValStr = GetAttributeValue(XmlAttributes.ATTR_SUBSECTION_DEFAULT, true);
                            bool defVal = Boolean.Parse(defValStr);

                            // Create the predicator
                            predicator_ = (IPredicator)Activator.CreateInstance(t, new object[6] { builder_, 
                                                                                                   colm, 
                                                                                                   binOp, 
                                                                                                   defVal2, 
                                                                                                   defVal, 
                                                                                                   tracer_ });
                        }
                        else if (XmlUtils.GetAttributeValue(subsectionXml_, XmlAttributes.ATTR_SUBSECTION_PREDICATOR_TYPE, true).Contains("DictionaryBasedPredicator"))
                        {
                            // Create the predicator
                            predicator_ = (IPredicator)Activator.CreateInstance(t, new object[4]{ builder_, 
                                                                                               colm, 
                                                                                               tracer_,
                                                                                               dataRepository[ID]});
                        }
                    }
                    catch (Exception ex)
                    {
                        // The initialization failed, we've got a non-trivial definition.
                        // a non-trivial report definition is an *INTERNAL SERVER ERROR*
                        tracer_.Error(ex, "_InitializePredicator failed");
                        throw SOperationAbortedException.FromException(ex, Errors.E_INITIALIZATION_FAILED);
                    }
                }

                /// <summary>
                /// Loads an assembly the side-bar XML names by the product's short name
                /// ("Backend.Server", "Common", "Utils"): Caltavex.Backend.Server, Caltavex.Common,
                /// Caltavex.Utils in this build.
                /// </summary>
                private static Assembly LoadAssembly_(string name)
                {
                    return Assembly.Load(name.StartsWith("Caltavex.") ? name : "Caltavex." + name);
                }

                #endregion
            }
            #endregion
        }
        #endregion

        #region HTML

        #region section filter declarations

        /// <summary>
        /// Generates html for a sections' filters.
        /// Built using SidebarSections' SidebarSubSections
        /// </summary>
        /// <param name="addedSection">holds all the subsections that we should generate html for</param>
        /// <param name="retHtml">The Returned Html</param>
        /// <param name="subTitleColor">backgroung color</param>
        /// <param name="fontFormat">font format. must be of the form: "Your text goes here {0} later in the string"</param>
        private void AppendSection_(SidebarSection addedSection, ref StringBuilder retHtml, string subTitleColor, string fontFormat)
        {
            // Start sectionsSignatureTable
            retHtml.Append("<Table nowrap width='100%' cellpadding='0' cellspacing='0'>");

            // Create Text next to the current section <check all subsection..> - Holding will we build...
            retHtml.Append("<TR>");

            if (addedSection.TitleKey != string.Empty)
            {
                if ((addedSection.HeaderType & SidebarSection.SectionHeaderTypes.Checkbox) > 0)
                {
                    retHtml.AppendFormat("<TD nowrap style='height:20px;background-color:{0};width:13px;padding-left:2px;padding-right:3px'>", subTitleColor);
                    eTriStateStates newState = SectionCheckState_(addedSection);

                    retHtml.AppendFormat(HTML_STRINGS.SECTION_HEADER_CHECKBOX, addedSection.ID, Convert.ToInt32(newState), 
                        "..\\..\\TriState-" + newState.ToString() + ".gif");
                    retHtml.Append("</TD>");
                }

                retHtml.AppendFormat("<TD nowrap style='height:20px;background-color:{0};width:100%;padding-left:3px;'>", subTitleColor);
                if (fontFormat != null)
                {
                    retHtml.AppendFormat(fontFormat, LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSection.TitleKey));
                }
                else
                {
                    retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSection.TitleKey));
                }
                retHtml.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                retHtml.Append("</TD>");
                retHtml.AppendFormat("<TD style='height:100%;background-color:{0}'>", subTitleColor);

                if ((addedSection.HeaderType & SidebarSection.SectionHeaderTypes.Collapsable) > 0)
                {
                    retHtml.AppendFormat(HTML_STRINGS.SECTION_HEADER_IMAGE, addedSection.ID, subTitleColor);
                    retHtml.Append("</TD>");
                    retHtml.AppendFormat("<TD style='height:100%;background-color:{0}'>",subTitleColor); 
                    retHtml.Append("&nbsp;");
                    retHtml.Append("</TD>");
                }
                else
                {
                    retHtml.Append("&nbsp;");
                }
                retHtml.Append("</TD>");
                retHtml.Append("</TR>");

                // Empty seperator
                retHtml.Append("<TR>");
                retHtml.AppendFormat("<TD style='font-size:{0}px;' height='{0}px'>&nbsp;</TD>", "1");
                retHtml.Append("</TR>");

            }
            else
            {
                retHtml.Append("</TR>");
            }

            retHtml.Append("</Table>");

            // Subsection table
            retHtml.AppendFormat("<Table nowrap width='100%' cellpadding='1px' cellspacing='0' id='Table{0}' style='display:block;'>", addedSection.ID);

            // Add all subsections
            foreach (SidebarSection.SidebarPredicatorSubSection sub in addedSection.SubSections)
            {
                this.AppendSubSection_(addedSection.ID, sub, retHtml);
            }

            retHtml.Append("</Table>");
        }

        private static eTriStateStates SectionCheckState_(SidebarSection addedSection)
        {
            bool first = true;
            eTriStateStates firstState = eTriStateStates.Unchecked;

            foreach (SidebarSection.SidebarPredicatorSubSection sub in addedSection.SubSections)
            {
                if (sub.ControlType == SidebarSection.SidebarPredicatorSubSection.ControlTypes.Checkbox ||
                    sub.ControlType == SidebarSection.SidebarPredicatorSubSection.ControlTypes.DisabledCheckbox)
                {
                    foreach (string opKey in sub.Predicator.Options.Keys)
                    {
                        Option op = sub.Predicator.Options[opKey];
                        if (first)
                        {
                            if (Convert.ToBoolean(op.InputValue))
                            {
                                firstState = eTriStateStates.Checked;
                            }
                            else
                            {
                                firstState = eTriStateStates.Unchecked;
                            }
                        }
                        else
                        {
                            bool newState = Convert.ToBoolean(op.InputValue);
                            if (newState != (firstState == eTriStateStates.Checked))
                            {
                                return eTriStateStates.Intermidiate;
                            }
                        }
                        first = false;
                    }
                }
            }

            return firstState;
        }

        private bool IsSectionChecked_(SidebarSection addedSection)
        {
            foreach (SidebarSection.SidebarPredicatorSubSection sub in addedSection.SubSections)
            {
                if (sub.ControlType == SidebarSection.SidebarPredicatorSubSection.ControlTypes.Checkbox ||
                    sub.ControlType == SidebarSection.SidebarPredicatorSubSection.ControlTypes.DisabledCheckbox)
                {
                    foreach (string opKey in sub.Predicator.Options.Keys)
                    {
                        Option op = sub.Predicator.Options[opKey];
                        if (Convert.ToBoolean(op.InputValue))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void AppendSubSection_(string sectionID, SidebarSection.SidebarPredicatorSubSection addedSubSection, 
                                       StringBuilder retHtml)
        {
            switch (addedSubSection.ControlType)
            {
                #region Checkboxes
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.Checkbox:
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.DisabledCheckbox:
                    bool disabled = addedSubSection.ControlType == SidebarSection.SidebarPredicatorSubSection.ControlTypes.DisabledCheckbox;

                    // Signature row of the subsection.
                    // This Tr exists?
                    bool sigExists = false;
                    if (addedSubSection.TextKey != string.Empty)
                    {
                        // YES, then write so html to holding table 
                        retHtml.Append("<TR>");
                        retHtml.AppendFormat("<TD nowrap style='height:16px;padding-left:{0};width:13px;'>", Convert.ToString(LEVEL_PADDING_WIDTH) + "px");
                        sigExists = true;
                        string state = string.Empty;
                        foreach (string control in addedSubSection.Predicator.Options.Keys)
                        {
                            Option op = addedSubSection.Predicator.Options[control];
                            if (Convert.ToBoolean(op.InputValue))
                            {
                                state = "checked";
                            }
                        }

                        retHtml.AppendFormat("<img id='img{0}' onclick='TriStateClicked(\"img{0}\", \"Table{0}\");' checkState='{1}' src='{2}'>", 
                            sideBarId_ + addedSubSection.ID,
                            state,
                            "..\\..\\TriState-" + (state.ToLower() == "checked" ? "Checked" : "Unchecked") + ".gif");

                        retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSubSection.TextKey));
                        retHtml.Append("</TD>");
                        retHtml.Append("</TR>");
                    }
                    else
                    {
                        retHtml.Append("<TR>");
                        retHtml.AppendFormat("<TD style='font-size:{0}px;' height='{0}px'>&nbsp;</TD>", 2);
                        retHtml.Append("</TR>");
                    }

                    //Start subsection + checkbox table
                    retHtml.Append("<TR>");
                    retHtml.Append("<TD nowrap style='height:16px'>");
                    retHtml.AppendFormat("<Table nowrap width='100%' cellpadding='1px' cellspacing='0' id='Table{0}' style='display:block;'>", 
                        sideBarId_ + addedSubSection.ID).ToString();

                    foreach (string control in addedSubSection.Predicator.Options.Keys)
                    {
                        string checkedParam = string.Empty;

                        retHtml.Append("<TR>");
                        retHtml.AppendFormat("<TD nowrap style='height:16px;padding-left:{0};width:13px;'>", Convert.ToString((1 + Convert.ToInt32(sigExists)) * LEVEL_PADDING_WIDTH) + "px");

                        Option op = addedSubSection.Predicator.Options[control];

                        eTriStateStates checkState = Convert.ToBoolean (op.InputValue) ? eTriStateStates.Checked : eTriStateStates.Unchecked;
                        checkedParam = Convert.ToInt32(checkState).ToString();

                        if (disabled)
                        {
                            retHtml.AppendFormat (HTML_STRINGS.SECTION_BODY_DISABLED_CHECKBOX, this.sideBarId_, 
                                sectionID, addedSubSection.ID, control, checkedParam, "..\\..\\TriState-Checked.gif");
                        }
                        else
                        {
                            retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_CHECKBOX, this.sideBarId_, 
                                sectionID, addedSubSection.ID, control, checkedParam, 
                                "..\\..\\TriState-" + checkState.ToString() + ".gif");
                        }
                        retHtml.Append("</TD>");

                        if (disabled)
                        {
                            retHtml.Append("<TD nowrap style='height:16px;color:GrayText'>");
                        }
                        else
                        {
                            retHtml.Append("<TD nowrap style='height:16px;'>");
                        }

                        string text = op.DisplayTextKey;
                        if(addedSubSection.Predicator.NeedLocalization)
                        {
                            text = LocalizationUtils.GetString(resourceManager_, text);
                        }
                        retHtml.Append("&nbsp;" + text);
                        retHtml.Append("</TD>");
                        retHtml.Append("</TR>");
                    }

                    // Close table
                    retHtml.Append("</Table>");
                    retHtml.Append("</TD>");
                    retHtml.Append("</TR>");
                    break;
                #endregion

                #region Combos
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.ComboBox:
                    // Add the html of the control
                    retHtml.Append("<TR>");
                    retHtml.Append("<TD nowrap style='height:16px'>");
                    retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_SELECT,
                            sideBarId_, sectionID, addedSubSection.ID, addedSubSection.ID, this.minComboWidth_);

                    bool selectedFound = false;
                    foreach (string control in addedSubSection.Predicator.Options.Keys)
                    {
                        Option op = addedSubSection.Predicator.Options[control];

                        string text = op.DisplayTextKey;
                        if (addedSubSection.Predicator.NeedLocalization)
                        {
                            text = LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + text);
                        }

                        // Check to see if the current control is the selected one
                        string selected = string.Empty;
                        try
                        {
                            if (Convert.ToBoolean(op.InputValue))
                            {
                                selected = "selected";
                                selectedFound = true;
                            }
                        }
                        catch
                        {
                        }

                        retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_SELECT_OPTION,
                            selected, sideBarId_, sectionID, addedSubSection.ID, control, text);
                    }

                    if (!selectedFound)
                    {
                        string parenthesisMarks = string.Empty;
                        string selected = "selected";
                        string value = "Empty";
                        string localizaionKey = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator +
                                                "{0}" + ProtectorReport.SidebarControlsIdSeparator +
                                                "{1}" + ProtectorReport.SidebarControlsIdSeparator +
                                                "{2}" + ProtectorReport.SidebarControlsIdSeparator +
                                                "{3}";

                        string localizationValue = string.Format(localizaionKey,
                            sideBarId_, sectionID, addedSubSection.ID, addedSubSection.ID);

                        parenthesisMarks = LocalizationUtils.GetString(resourceManager_, localizationValue);

                        retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_SELECT_OPTION,
                            selected, sideBarId_, sectionID, addedSubSection.ID, value, parenthesisMarks);
                    }

                    retHtml.Append(HTML_STRINGS.SECTION_BODY_SELECT_END);
                    retHtml.Append("</TR>");
                    retHtml.Append("</TD>");
                    break;
                #endregion

                #region RadioButtons
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.RadioButton:
                    if (addedSubSection.TextKey != string.Empty)
                    {

                        retHtml.Append("<TR>");
                        retHtml.Append("<TD nowrap style='height:16px'>");
                        retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSubSection.TextKey));
                        retHtml.Append(addedSubSection.TextKey);
                        retHtml.Append("</TD>");
                        retHtml.Append("</TR>");
                    }

                    retHtml.Append("<TR>");
                    retHtml.Append("<TD nowrap style='height:16px'>");
                    retHtml.AppendFormat("<Table nowrap width='100%' cellpadding='1px' cellspacing='0' id='Table{0}' style='display:block;'>",
                        sideBarId_ + addedSubSection.ID);

                    foreach (string control in addedSubSection.Predicator.Options.Keys)
                    {
                        Option op = addedSubSection.Predicator.Options[control];

                        retHtml.Append("<TR>");
                        retHtml.Append("<TD nowrap style='height:16px'>");
                        retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_RADIO,
                            sectionID, this.sideBarId_, sectionID, addedSubSection.ID, control, HtmlAttributeEncode_(Convert.ToString(op.InputValue)));
                        retHtml.Append("</TD>");
                        retHtml.Append("</TR>");
                    }

                    // Close table
                    retHtml.Append("</Table>");
                    retHtml.Append("</TD>");
                    retHtml.Append("</TR>");
                    break;
                #endregion

                #region TextBoxes
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.TextBox:
                    // User-Input text control...

                    retHtml.Append("<TR>");
                    retHtml.Append("<TD nowrap style='height:16px'>");

                    // Get the text from the predicator options
                    string txt = string.Empty;

                    foreach (string control in addedSubSection.Predicator.Options.Keys)
                    {
                        txt = addedSubSection.Predicator.Options[control].InputValue.ToString();
                        break;
                    }

                    // Get the text for the text of the control
                    retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSubSection.TextKey) + "&nbsp;:&nbsp;");

                    retHtml.AppendFormat(HTML_STRINGS.SECTION_BODY_TEXTBOX,
                        this.sideBarId_, sectionID, addedSubSection.ID, addedSubSection.ID, HtmlAttributeEncode_(txt), string.Empty);

                    retHtml.Append("</TD>");
                    retHtml.Append("</TR>");
                    break;
                #endregion

                #region EnableDisableTextBox
                case SidebarSection.SidebarPredicatorSubSection.ControlTypes.CheckedTextBox:
                    retHtml.Append("<TR>");
                    retHtml.AppendFormat("<TD nowrap style='height:16px;padding-left:{0};width:13px;'>", Convert.ToString(LEVEL_PADDING_WIDTH) + "px");

                    string checkedID = string.Empty;
                    string textID = string.Empty;
                    foreach (string control in addedSubSection.Predicator.Options.Keys)
                    {
                        string inputValue = addedSubSection.Predicator.Options[control].InputValue.ToString();
                        bool boolValue = false;
                        if (Boolean.TryParse(inputValue, out boolValue))
                        {
                            checkedID = control;
                        }
                        else
                        {
                            textID = control;
                        }
                    }

                    string checkBoxPrefix = GetControlId_(this.sideBarId_, sectionID, addedSubSection.ID, checkedID);
                    string textBoxPrefix = GetControlId_(this.sideBarId_, sectionID, addedSubSection.ID, textID);

                    bool checkBstate = Convert.ToBoolean(addedSubSection.Predicator.Options[checkedID].InputValue);
                    eTriStateStates checkBoxState = checkBstate ? eTriStateStates.Checked : eTriStateStates.Unchecked;

                    string stateTemp = Convert.ToInt32(checkBoxState).ToString();

                    string disabaledStr = checkBstate ? string.Empty : "disabled";

                    retHtml.AppendFormat(HTML_STRINGS.ENABLE_DISABLE_CHECKBOX, checkBoxPrefix, textBoxPrefix, stateTemp, 
                        "..\\..\\TriState-" + checkBoxState.ToString() + ".gif");
                    retHtml.Append("</TD>");

                    retHtml.Append("<TD nowrap style='height:16px;'>");
                    retHtml.Append("&nbsp;");
                    retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSubSection.TextKey)).Append("&nbsp;&nbsp;");
                    retHtml.Append("</TD>");

                    retHtml.Append("<TD nowrap style='height:16px;width:100%' >");
                    string boxText = (string)addedSubSection.Predicator.Options[textID].InputValue;
                    retHtml.AppendFormat(HTML_STRINGS.ENABLE_DISABLE_TEXTBOX, textBoxPrefix, HtmlAttributeEncode_(boxText), disabaledStr).Append("&nbsp;");
                    retHtml.Append(LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + addedSubSection.GetAttributeValue(SidebarSection.SidebarPredicatorSubSection.XmlAttributes.ATTR_SUBSECTION_TEXT2, true) ));
                    retHtml.Append("</TD>");
                    retHtml.Append("</TR>");
                    break;
                #endregion

                #region default
                default:
                        throw new NotImplementedException(addedSubSection.ControlType.ToString() + " is not supported");
                #endregion
            }
        }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// c'tor
        /// </summary>
        public PredicateSideBarBuilder(XmlDocument formation, IQueryBuilder builder, XmlElement controlsStatesNode, Tracer tracer, ResourceManager resourceManager) :
                                       this(formation, builder, controlsStatesNode, tracer, resourceManager, null)
        {

        }

        /// <summary>
        /// c'tor
        /// </summary>
        public PredicateSideBarBuilder(XmlDocument formation, IQueryBuilder builder, XmlElement controlsStatesNode, Tracer tracer, ResourceManager resourceManager, IDictionary dataRepository)
        {
            // Skip argument test if build for debug.
#if !DEBUG
            if (formation == null)
            {
                throw new ArgumentNullException("formation");
            }

            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }
#endif
            tracer_ = tracer;
            tracer_.Debug("Initializing PredicateSideBarBuilder");

            builder_ = builder;
            sections_ = new List<SidebarSection>();
            formationXml_ = formation;
            resourceManager_ = resourceManager;

            minComboWidth_ = LocalizationUtils.GetString(resourceManager_, ProtectorReport.SideBarComboMinWidth);

            // Validate the xml input
            if (formationXml_.DocumentElement.Name != TAG_SIDEBAR)
            {
                tracer_.Error("input XML document is not a PredicateSideBarBuilder XML");
                throw new SOperationAbortedException(Errors.E_BAD_PARAMS,
                                                   "input XML document is not a PredicateSideBarBuilder XML");
            }

            // Get/Set the sideBarId_ from the xml definition
            sideBarId_ = XmlUtils.GetAttributeValue(formationXml_.DocumentElement, ATTR_ID, true);

            // Compose the side bar's predicators
            this.CreateSections_(dataRepository);

            // Apply states to the predicators
            this.ApplyStates_(controlsStatesNode);
        }

        /// <summary>
        /// Generates html from the sideBarBuilder.
        /// 
        /// 1 Sections are generated per sideBarBuilder.
        /// 2 Each section may have multiple subsections.
        /// 3 Each subsection generates html for its predicator's options.
        /// </summary>
        /// <returns>An html string that represents the generated tags for the current sideBarBuilder.</returns>
        public string ToHtml()
        { return ToHtml(SUBTITILE_COLOR, null); }

        /// <summary>
        /// Generates html from the sideBarBuilder.
        /// 
        /// 1 Sections are generated per sideBarBuilder.
        /// 2 Each section may have multiple subsections.
        /// 3 Each subsection generates html for its predicator's options.
        /// </summary>
        /// <param name="subTitleColor">Background color to use with subtitles. default is SUBTITILE_COLOR</param>
        /// <param name="fontFormat">Font format to use with string. default is use current code</param>
        /// <returns>An html string that represents the generated tags for the current sideBarBuilder.</returns>
        public string ToHtml(string subTitleColor, string fontFormat)
        {
            // Start the parent font tag
            StringBuilder retHtml = new StringBuilder();
            retHtml.Append(HTML_STRINGS.JS_SECTION);
            retHtml.Append(Environment.NewLine);
            retHtml.Append(HTML_STRINGS.ALL_SECTIONS_TABLE_HOLDER);
            retHtml.Append(HTML_STRINGS.TR_START);
            retHtml.Append(HTML_STRINGS.TD_START);

            // Wrap the sideBarBuilder with a general table.
            foreach (SidebarSection section in sections_)
            {
                this.AppendSection_(section, ref retHtml, subTitleColor, fontFormat);
            }

            // Close the general holding table
            retHtml.Append(HTML_STRINGS.TD_END);
            retHtml.Append(HTML_STRINGS.TR_END);
            retHtml.Append(HTML_STRINGS.TABLE_END);

            // End the parent font tag
            retHtml.Append(HTML_STRINGS.FONT_END);

            return retHtml.ToString();
        }

        /// <summary>
        /// Get all predicator's predicate statements
        /// (OR using the predicate had been composed in the sideBar's xml defintion)
        /// </summary>
        /// <param name="op">The binary operator to use</param>
        /// <returns>a predicate presenting the predicates of all the predicators joined using specific op (of | & &)</returns>
        public IPredicate GetPredicate(BinOperators op)
        {
            // "fill" the predicators with options values
            List<IPredicate> accumulatedPredicates = new List<IPredicate>();
            foreach (SidebarSection sec in sections_)
            {
                foreach (SidebarSection.SidebarPredicatorSubSection sub in sec.SubSections)
                {
                    accumulatedPredicates.Add(sub.Predicator.GetPredicate());
                }
            }

            return PredicateUtils.CombinePredicates(builder_, accumulatedPredicates, op);

        }

        /// <summary>
        /// Returns the predicate of a specific SideBarPredicator.
        /// </summary>
        /// <param name="sectionId">Which section to search.</param>
        /// <param name="subSectionid">Which subsection to search.</param>
        /// <returns>The required predicator's predicate, or null if not found.</returns>
        public IPredicate GetPredicate(string sectionId, string subSectionid)
        {
            IPredicate pred = null;

            SidebarSection sec;
            // Search for the requested section
            if ((sec = this.GetSectionByID_(sectionId)) != null)
            {
                // Found the specific section
                foreach (SidebarSection.SidebarPredicatorSubSection sub in sec.SubSections)
                {
                    // Search for the requested subsection
                    if (sub.ID == subSectionid)
                    {
                        // Found the requested subsection
                        pred = sub.Predicator.GetPredicate();
                    }
                }
            }

            return pred;
        }

        /// <summary>
        /// Returns the selected options of a specific SideBarPredicator.
        /// </summary>
        /// <param name="sectionId">Which section to search.</param>
        /// <param name="subSectionid">Which subsection to search.</param>
        /// <returns>The required predicator's (option) states.</returns>
        public IDictionary<string, Option> GetSelectedOptions(string sectionId, string subSectionid)
        {
            IDictionary<string, Option> selectedOptions = null;

            // Search for the requested section
            SidebarSection sec = null;
            if ((sec = this.GetSectionByID_(sectionId)) != null)
            {
                // Found the specific section
                foreach (SidebarSection.SidebarPredicatorSubSection sub in sec.SubSections)
                {
                    // Search for the requested subsection
                    if (sub.ID == subSectionid)
                    {
                        // Found the requested subsection
                        selectedOptions = sub.Predicator.GetSelectedOptions();
                    }
                }
            }

            return selectedOptions;
        }

        /// <summary>
        /// Returns the localized texts of the selected options of a specific SideBarPredicator.
        /// </summary>
        /// <param name="sectionId">Which section to search.</param>
        /// <param name="subSectionid">Which subsection to search.</param>
        /// <returns>The localized texts of the required predicator's selected options.</returns>
        public IList<string> GetSelectedOptionsLocalizedText(string sectionId, string subSectionid)
        {
            IDictionary<string, Option> values = GetSelectedOptions(sectionId, subSectionid);

            IList<string> valuesLocalizedText = new List<string>(values.Count);

            foreach (Option opt in values.Values)
            {
                valuesLocalizedText.Add(LocalizationUtils.GetString(this.resourceManager_, opt.DisplayTextKey));
            }

            return valuesLocalizedText;
        }

        #endregion

        #region Private Methods/Properties

        /// <summary>
        /// Searches the sections and returns the Requested item.
        /// </summary>
        /// <param name="sectionId">Searched Section's id.</param>
        /// <returns>the requested section if found, null otherwise</returns>
        private SidebarSection GetSectionByID_(string sectionId)
        {
            foreach (SidebarSection sec in sections_)
            {
                if (sec.ID == sectionId)
                {
                    return sec;
                }
            }

            //Searched section wasn't found
            return null;
        }

        private static string HtmlAttributeEncode_(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.Replace("&", "&amp;")
                        .Replace("<", "&lt;")
                        .Replace(">", "&gt;")
                        .Replace("\"", "&quot;")
                        .Replace("'", "&#39;");
        }

        private static string GetControlId_(string sidebarId, string sectionId, string subsectionId, string controlId)
        {
            StringBuilder controlIdBuilder = new StringBuilder(ProtectorReport.SpecificControlPrefix);
            controlIdBuilder.Append(ProtectorReport.SidebarControlsIdSeparator);
            controlIdBuilder.Append(sidebarId);
            controlIdBuilder.Append(ProtectorReport.SidebarControlsIdSeparator);
            controlIdBuilder.Append(sectionId);
            controlIdBuilder.Append(ProtectorReport.SidebarControlsIdSeparator);
            controlIdBuilder.Append(subsectionId);
            controlIdBuilder.Append(ProtectorReport.SidebarControlsIdSeparator);
            controlIdBuilder.Append(controlId);

            return controlIdBuilder.ToString();
        }

        /// <summary>
        /// Tries to create a set of SidebarSections.
        /// Initializes the instance memeber sections_ with the created List.
        /// </summary>
        private void CreateSections_(IDictionary dataRepository)
        {
            tracer_.Debug("Creating sections from XML nodes");

            if (sections_ == null || formationXml_ == null)
            {
                // Should not get here
                throw new SOperationAbortedException(Errors.E_INITIALIZATION_FAILED,
                                                   "Wrong calls order in PredicateSideBarBuilder");
            }

            if (!formationXml_.HasChildNodes)
            {
                // client error
                tracer_.Error("PredicateSideBarBuilder received XmlDocument without sections");
                throw new SOperationAbortedException(Errors.E_BAD_PARAMS,
                                                   "PredicateSideBarBuilder received XmlDocument without sections");
            }

            XmlNodeList sectionXmls = formationXml_.GetElementsByTagName(SidebarSection.XmlAttributes.TAG_SECTION);

            SidebarSection section = null;
            // Build the sections and add them to the sections_ member.
            foreach (XmlNode secXml in sectionXmls)
            {
                section = new SidebarSection((XmlElement)secXml, builder_, tracer_, dataRepository);
                sections_.Add(section);
            }
        }

        /// <summary>
        /// Apply predicator's states to their options.
        /// </summary>
        /// <param name="controlsStatesNode">States to apply.</param>
        private void ApplyStates_(XmlElement controlsStatesNode)
        {
            tracer_.Debug("Applying filter controls states to the Options from IPredicator");

            // For cases when no filter exist.
            if (!controlsStatesNode.HasChildNodes)
            {
                return;
            }

            // node name without the preffix
            string nodeName;

            // Clean string from with each handling iteration
            string nameWithoutPrefix = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator + this.sideBarId_ + ProtectorReport.SidebarControlsIdSeparator;

            XmlNodeList nodes = controlsStatesNode.ChildNodes;

            // set the states
            string sectionid;
            SidebarSection toSetSec;
            foreach (XmlNode state in nodes)
            {
                nodeName = state.Name;
                //Check to see if ont of the sidebar controls
                if (nodeName.StartsWith(nameWithoutPrefix))
                {
                    //found a control that is part of the sidebar
                    //removes the predicator's id part
                    nodeName = nodeName.Remove(0, nameWithoutPrefix.Length);

                    //extracts the section's id and asign the rest to nodeName
                    sectionid = this.ExtractSectionId_(ref nodeName);

                    toSetSec = null;
                    if ((toSetSec = this.GetSectionByID_(sectionid)) != null)
                    {
                        //Search for the requested subsection
                        //first extract predicatorId exists.                
                        string predId = nodeName.Remove(nodeName.IndexOf(ProtectorReport.SidebarControlsIdSeparator));
                        //nextExtract the option key
                        string optionKey = nodeName.Substring(nodeName.IndexOf(ProtectorReport.SidebarControlsIdSeparator) + ProtectorReport.SidebarControlsIdSeparator.Length);


                        toSetSec.SetOptionState(predId, optionKey, state.InnerText);
                    }
                    else
                    {
                        tracer_.Warning("Bad section id {0}", sectionid);
                    }
                }
            }
        }

        /// <summary>
        /// Extarcts the section id from a control id.
        /// </summary>
        /// <param name="controlId">Control's id which might or might not contain it's section's id.</param>
        /// <returns>The extracted section id.</returns>
        private string ExtractSectionId_(ref string controlId)
        {
            int index = controlId.IndexOf(ProtectorReport.SidebarControlsIdSeparator);
            string sectionId = controlId.Remove(index);
            controlId = controlId.Substring(index + ProtectorReport.SidebarControlsIdSeparator.Length);
            return sectionId;
        }

        #endregion
    }
}
