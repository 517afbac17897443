/*
 * Presents a report time-frame editor and converts between its controls and the timeFrame element
 * inside a filter's common section. Init localizes the controls, sets defaults and then applies
 * whatever the filter holds; FillFilter later writes the current choice back as type and between
 * attributes plus child elements. The user picks either a recent span (a count and a unit) or a
 * from/to date-time range, optionally narrowed to a daily between window. Every value-change
 * handler sets IsDirty, which raises OnStateChanged, except while _isLoad is true during loading.
 * Times are stored in UTC and shown in local time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports.Controls
{
    public class ReportTimeFrameControl : UserControl
    {
        /// <summary>
        /// Matches the 232-pixel height the designer gives this control.
        /// </summary>
        public const int CONTROL_HEIGHT = 232;

        /// <summary>
        /// Holds only resource keys passed to LocalizationUtils.GetString; both 'at' labels share
        /// one key.
        /// </summary>
        private abstract class _LocalizationConsts
        {
            public const string ReportTimeFrameControl_Header = "ReportTimeFrameControl_Header";

            public const string ReportTimeFrameControl_radioRecent = "ReportTimeFrameControl_radioRecent";
            public const string ReportTimeFrameControl_radioRange = "ReportTimeFrameControl_radioRange";
            public const string ReportTimeFrameControl_lblAtFrom = "ReportTimeFrameControl_lblAt";
            public const string ReportTimeFrameControl_lblAtTo = "ReportTimeFrameControl_lblAt";

            public const string ReportTimeFrameControl_Hour = "ReportTimeFrameControl_Hour";
            public const string ReportTimeFrameControl_Day = "ReportTimeFrameControl_Day";
            public const string ReportTimeFrameControl_Week = "ReportTimeFrameControl_Week";
            public const string ReportTimeFrameControl_Month = "ReportTimeFrameControl_Month";

            public const string ReportTimeFrameControl_lblFrom = "ReportTimeFrameControl_lblFrom";
            public const string ReportTimeFrameControl_lblTo = "ReportTimeFrameControl_lblTo";
            public const string ReportTimeFrameControl_lblBetweenTo = "ReportTimeFrameControl_lblBetweenTo";
            public const string ReportTimeFrameControl_chkBetween = "ReportTimeFrameControl_chkBetween";

            public const string ReportTimeFrameControl_DateFormat = "ReportTimeFrameControl_DateFormat";

            public const string DatePicker_Today = "DatePicker_Today";
            public const string DatePicker_None = "DatePicker_None";
        }

        #region Delegates and events
        public delegate void StateChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised each time IsDirty is set to true, with this control as sender and null args.
        /// </summary>
        public event StateChangedEventHandler OnStateChanged;
        /// <summary>
        /// Raised when a date picker's typed text fails to parse with the current date format.
        /// </summary>
        public event EventHandler OnValidationError;
        /// <summary>
        /// Raised when the header panel or its label is clicked; the clicked control is passed as
        /// sender.
        /// </summary>
        public event EventHandler OnHeaderClicked;
        #endregion

        #region Members

        /// <summary>
        /// True while _LoadFromFilter pushes filter values into the controls, so the change
        /// handlers skip marking the control dirty.
        /// </summary>
        private bool _isLoad = false;
        private bool _isDirty = false;
        /// <summary>
        /// The four unit items are created in _Localize. Their tags 0 to 3 equal their list
        /// positions, and FillFilter writes a tag that _LoadFromFilter reads back as SelectedIndex.
        /// </summary>
        private ComboBoxItem _cbItemHour;
        private ComboBoxItem _cbItemDay;
        private ComboBoxItem _cbItemWeek;
        private ComboBoxItem _cbItemMonth;
        private ResourceManager _resourceManager;
        private Panel pnlTimeFrameHeader;
        private Label lblTimeFrameHeader;
        private GridBagLayout gridBagLayout;
        private Panel pnlBottom;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdLast;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdFromTo;
        private Panel panel1;
        private Panel pnlFromTo;
        private GridBagLayout gridBagLayout1;
        private GridBagLayout gridBagLayout2;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox udRecentValue;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cmbRecentUnits;
        private WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl timeRangeFrom;
		private Caltavex.UI.Common.Controls.Layout.LayoutDatePicker dpRangeFrom;
        private WinButton dropDownButton2;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAtFrom;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFrom;
        private Panel panel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblTo;
        private Caltavex.UI.Common.Controls.Layout.LayoutDatePicker dpRangeTo;
        private WinButton winButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAtTo;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl timeRangeTo;
        private GroupBox grpSep;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox chkBetween;
        private Panel pnlBetween;
        private GridBagLayout gridBagLayout3;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl timeBetweenFrom;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl timeBetweenTo;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblBetweenTo;
        private Panel rightPlaceHolderPanel;
        private Panel panel3;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Parses typed dates in the validating handlers; Init sets its date patterns to
        /// _dateFormat.
        /// </summary>
        private DateTimeFormatInfo _dateFormatInfo = new DateTimeFormatInfo();
        /// <summary>
        /// Fallback format, replaced in _Localize when the resource lookup succeeds.
        /// </summary>
        private string _dateFormat = "dd/MM/yyyy";
        #endregion

        #region Constructor
        public ReportTimeFrameControl()
        {
            InitializeComponent();
        }
        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Must be called before FillFilter, since it builds the unit items and selects one.
        /// _Localize runs first so a localized _dateFormat is in place before the pickers' format
        /// specifiers are set below. The filter is read last so its values override the defaults.
        /// </summary>
        public void Init(XmlElement filter , ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            Enabled = true;
            _Localize();
            rdLast.Checked = true;

            // The default is the last 1 day, because index 1 is the Day item. These defaults are
            // set while _isLoad is false, so any that change a value pass through the handlers and
            // set IsDirty.
            udRecentValue.Value = 1;
            cmbRecentUnits.SelectedIndex = 1;

            // The default range runs from one month ago to today; its time parts come from the
            // time controls, which are both set to the current time.
            dpRangeFrom.Value = DateTime.Now.AddMonths(-1).ToLocalTime().Date;
			dpRangeTo.Value = DateTime.Now.ToLocalTime().Date;
            timeRangeFrom.Value = DateTime.Now.ToLocalTime();
            timeRangeTo.Value = DateTime.Now.ToLocalTime();
            // A between window of 00:00 to 23:59 covers the whole day.
            timeBetweenFrom.Value = Convert.ToDateTime("00:00");
            timeBetweenTo.Value = Convert.ToDateTime("23:59");

            dpRangeFrom.EditFormatSpecifier = _dateFormat;
            dpRangeFrom.DisplayFormatSpecifier = _dateFormat;
            dpRangeTo.EditFormatSpecifier = _dateFormat;
            dpRangeTo.DisplayFormatSpecifier = _dateFormat;

            _dateFormatInfo.ShortDatePattern = _dateFormat;
            _dateFormatInfo.LongDatePattern = _dateFormat;
            _dateFormatInfo.FullDateTimePattern = _dateFormat;

            _LoadFromFilter(filter);
        }

		/// <summary>
		/// Hides the base property so that enabling or disabling also recomputes each child
		/// control's state from the radio buttons and checkbox before the base value changes.
		/// </summary>
		public new bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				_SetEnabled(value);
				base.Enabled = value;
			}
		}

        /// <summary>
        /// Rewrites the timeFrame element under the first common element, and throws if either is
        /// missing. The element must already carry type and between attributes, since only their
        /// values are set. Its whole inner XML is replaced, so children left from the other mode do
        /// not remain.
        /// </summary>
        public void FillFilter(XmlElement filter)
        {
            XmlNodeList commonNodes = filter.GetElementsByTagName( "common");
            if ( commonNodes.Count == 0 )
            {
                throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.SE_INVALID_FILTER, "Filter");
            }

            XmlNode common = commonNodes[0];
            XmlNode timeframe = common.SelectSingleNode("timeFrame");
            if ( timeframe == null )
            {
                throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.SE_INVALID_FILTER, "Filter");
            }

			// Last is the fallback when neither radio button is checked.
			Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes type = Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Last;
			if (rdLast.Checked)
			{
				type = Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Last;
			}
			else if (rdFromTo.Checked)
			{
                type = Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Range;
			}

			timeframe.Attributes["type"].Value = Convert.ToInt32(type).ToString();

			// Stored as 'True' or 'False', which Convert.ToBoolean reads back in _LoadFromFilter;
			// an unavailable checkbox always writes False.
			timeframe.Attributes["between"].Value = _IsBetweenCheckboxEnabled() ? chkBetween.Checked.ToString() : Boolean.FalseString;

            StringBuilder stringBuilder = new StringBuilder();
            if (type == Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Last)
            {
                //
                //recent value
                //
                stringBuilder.Append( "<last>");
				// Writes the count and the unit tag separated by a comma; for example, 3 weeks
				// becomes '3,2'.
				stringBuilder.Append(Convert.ToInt32(udRecentValue.Value).ToString() + "," + 
                    ((object[])cmbRecentUnits.SelectedItem.Values)[1].ToString());
                stringBuilder.Append( "</last>\r\n");

            }
            else if ( type == Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Range)
            {
                //
                //date range
                //
                stringBuilder.Append( "<from>");
				// Joins the picker's date with the time control's clock time, then converts from
				// local time to UTC before formatting.
				stringBuilder.Append(Caltavex.Common.Reporting.ProtectorReport.DateTimeToString(new DateTime(dpRangeFrom.Value.Year, dpRangeFrom.Value.Month, dpRangeFrom.Value.Day, timeRangeFrom.Value.Hour, timeRangeFrom.Value.Minute, timeRangeFrom.Value.Second, timeRangeFrom.Value.Millisecond).ToUniversalTime()));
                stringBuilder.Append( "</from>\r\n");
                stringBuilder.Append( "<to>");
				stringBuilder.Append(Caltavex.Common.Reporting.ProtectorReport.DateTimeToString(new DateTime(dpRangeTo.Value.Year, dpRangeTo.Value.Month, dpRangeTo.Value.Day, timeRangeTo.Value.Hour, timeRangeTo.Value.Minute, timeRangeTo.Value.Second, timeRangeTo.Value.Millisecond).ToUniversalTime()));
				stringBuilder.Append("</to>\r\n");
            }

			if( _IsBetweenCheckboxEnabled() && chkBetween.Checked )
			{
                stringBuilder.Append( "<betweenStart>");
                // Only hours and minutes are kept, in UTC; on a UTC+2 machine a local 08:00 is
                // written as 06:00.
                stringBuilder.Append(timeBetweenFrom.Value.ToUniversalTime().ToString("HH:mm"));
                stringBuilder.Append( "</betweenStart>\r\n"); 
				
                stringBuilder.Append( "<betweenEnd>");
                stringBuilder.Append(timeBetweenTo.Value.ToUniversalTime().ToString("HH:mm"));
                stringBuilder.Append("</betweenEnd>\r\n");
			}
			timeframe.InnerXml = stringBuilder.ToString();
		}

        /// <summary>
        /// Setting true raises OnStateChanged every time, even if the control is already dirty;
        /// setting false raises nothing.
        /// </summary>
        public bool IsDirty
		{
			get { return _isDirty; }
			set 
			{
				_isDirty = value;
				if ( _isDirty && OnStateChanged != null )
				{
					OnStateChanged( this, null );
				}
			}
		}
		#endregion

		#region PRIVATE METHODS
		private void _Localize()
		{
			// The date, time and count controls keep their current font; assigning the control's
			// Font below would otherwise change children that take the parent font.
			Font tmpFont = dpRangeTo.Font;
			Font = LocalizationUtils.NormalFont;
			// The header uses the normal font one point larger and bold.
			lblTimeFrameHeader.Font = new Font(LocalizationUtils.NormalFont.FontFamily, LocalizationUtils.NormalFont.Size+1, FontStyle.Bold, LocalizationUtils.NormalFont.Unit, LocalizationUtils.NormalFont.GdiCharSet, LocalizationUtils.NormalFont.GdiVerticalFont);
			dpRangeFrom.Font = tmpFont;
			dpRangeTo.Font = tmpFont;

			timeBetweenFrom.Font = tmpFont;
			timeBetweenTo.Font = tmpFont;

			timeRangeFrom.Font = tmpFont;
			timeRangeTo.Font = tmpFont;

			udRecentValue.Font = tmpFont;

			lblTimeFrameHeader.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_Header );

			rdLast.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_radioRecent );
			rdFromTo.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_radioRange );

			lblFrom.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_lblFrom ); 
			lblTo.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_lblTo ); 
			lblAtFrom.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_lblAtFrom ); 
			lblAtTo.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_lblAtTo ); 
			lblBetweenTo.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_lblBetweenTo );
			chkBetween.Text = LocalizationUtils.GetString( _resourceManager, _LocalizationConsts.ReportTimeFrameControl_chkBetween );

            this.dpRangeFrom.DropDownControl.TodayButton.Text = LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.DatePicker_Today);
            this.dpRangeFrom.DropDownControl.NoneButton.Text = LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.DatePicker_None);
            this.dpRangeTo.DropDownControl.TodayButton.Text = LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.DatePicker_Today);
            this.dpRangeTo.DropDownControl.NoneButton.Text = LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.DatePicker_None);
            
			// The second constructor argument is the tag that sits in the hidden Tag column and is
			// written to the filter.
			_cbItemHour = new ComboBoxItem(LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.ReportTimeFrameControl_Hour), 0);
			_cbItemDay = new ComboBoxItem(LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.ReportTimeFrameControl_Day), 1);
			_cbItemWeek = new ComboBoxItem(LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.ReportTimeFrameControl_Week), 2);
			_cbItemMonth = new ComboBoxItem(LocalizationUtils.GetString(_resourceManager, _LocalizationConsts.ReportTimeFrameControl_Month), 3);

			//Before clearing, disable the column that shows the tag and is of no interest to the user
			cmbRecentUnits.Columns[1].Visible = false;
			cmbRecentUnits.Items.Clear();
			cmbRecentUnits.Items.Add( _cbItemHour);
			cmbRecentUnits.Items.Add( _cbItemDay);
			cmbRecentUnits.Items.Add( _cbItemWeek);
			cmbRecentUnits.Items.Add( _cbItemMonth);

			// Widens the unit list so it ends 25 pixels short of the from-time control's right
			// edge. With the designer positions 83 and 188 and a width of 63, this gives 105 + 63
			// - 25 = 143.
			cmbRecentUnits.Width = Math.Abs(cmbRecentUnits.Left - timeRangeFrom.Left ) + timeRangeFrom.Width  - 25;
			cmbRecentUnits.DropDownControl.Width = cmbRecentUnits.Width - 1;
			cmbRecentUnits.DropDownControl.Height = 68;

			// If the localized format lookup throws, the fallback format stays in use.
			try
			{
				string dateformat = LocalizationUtils.GetString( _resourceManager, LocalizationUtils.CultureInfo, true, _LocalizationConsts.ReportTimeFrameControl_DateFormat );
                _dateFormat = dateformat;
			}
			catch{}
		}

		/// <summary>
		/// Reads the timeFrame element of the first common element, and throws if either is
		/// missing. The type attribute is an integer matching TimeFrameTypes, and only the children
		/// for that type and the between flag are read.
		/// </summary>
		private void _LoadFromFilter(XmlElement filter)
		{
			_isLoad = true;
			XmlNodeList commonNodes = filter.GetElementsByTagName( "common");
			if ( commonNodes.Count == 0 )
			{
                throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.SE_PARAMETER_FORMAT, "_LoadFromFilter received filter with no common section");
			}
			XmlNode common = commonNodes[0];
			XmlNode timeFrame = common.SelectSingleNode("timeFrame");
			if ( timeFrame == null )
			{
				throw new Caltavex.Utils.Exceptions.SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.SE_PARAMETER_FORMAT, "_LoadFromFilter received filter with no time frame section");
			}
			
			Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes type = (Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes)Convert.ToInt32( timeFrame.Attributes["type"].Value );
			if ( type == Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Last)
			{
                //
                //recent
                //
				rdLast.Checked = true;
				XmlNode last = timeFrame.SelectSingleNode("last");
				// Expects 'count,tag' as FillFilter writes it; the tag is used directly as the
				// list index.
				string[] timeData = last.InnerXml.Split( new Char[]{','} );
				udRecentValue.Value = Convert.ToInt32(timeData[0]);
				cmbRecentUnits.SelectedIndex = Convert.ToInt32(timeData[1]);
			}
			if ( type == Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes.Range)
			{
                //
                //date range
                //
				rdFromTo.Checked = true;
				XmlNode start = timeFrame.SelectSingleNode("from");
				XmlNode end = timeFrame.SelectSingleNode("to");
				// Stored values are UTC and are shown in local time; the full value goes to the
				// time control and its date part to the picker.
				DateTime from = Caltavex.Common.Reporting.ProtectorReport.StringToDateTime(start.InnerXml ).ToLocalTime();
                DateTime to = Caltavex.Common.Reporting.ProtectorReport.StringToDateTime(end.InnerXml).ToLocalTime();
				dpRangeFrom.Value = from.Date;
				timeRangeFrom.Value = from;
				dpRangeTo.Value = to.Date;
				timeRangeTo.Value = to;
			}

            if (Convert.ToBoolean(timeFrame.Attributes["between"].Value))
			{
				chkBetween.Checked = true;
				// Called directly so the between time controls follow the checkbox; with _isLoad
				// set, it does not mark the control dirty.
				chkBetween_Click( this, null );
				XmlNode start = timeFrame.SelectSingleNode("betweenStart");
				XmlNode end = timeFrame.SelectSingleNode("betweenEnd");
				// The 'HH:mm' text parses to today at that time, and ToLocalTime treats it as UTC,
				// which undoes FillFilter's conversion: '06:00' becomes 08:00 on a UTC+2 machine.
				timeBetweenFrom.Value = Convert.ToDateTime( start.InnerXml ).ToLocalTime();
				timeBetweenTo.Value = Convert.ToDateTime( end.InnerXml ).ToLocalTime();
			}
			else
			{
				chkBetween.Checked = false;
				chkBetween_Click( this, null );
			}
			_isLoad = false;
		}

		private void _FireOnStateChanged()
		{
			if ( OnStateChanged != null )
			{
				OnStateChanged( this, null );
			}
		}

		private void _FireOnValidationError()
		{
			if ( OnValidationError != null )
			{
				OnValidationError( this, null );
			}
		}
		
		/// <summary>
		/// Between availability is set first; the last and range groups then enable their inputs
		/// only for the checked radio button.
		/// </summary>
		private void _SetEnabled(bool val)
		{
			_SetBetweenAvailability(val);
			_SetLastEnable(val);
			_SetRangeEnable(val);
		}

		private void _SetRangeEnable(bool val)
		{
			if ( val )
			{
				rdFromTo.Enabled = true;
				dpRangeFrom.Enabled = rdFromTo.Checked;
				dpRangeTo.Enabled = rdFromTo.Checked;
				timeRangeFrom.Enabled = rdFromTo.Checked;
				timeRangeTo.Enabled = rdFromTo.Checked;
			}
			else
			{
				rdFromTo.Enabled = false;
				dpRangeFrom.Enabled = false;
				dpRangeTo.Enabled = false;
				timeRangeFrom.Enabled = false;
				timeRangeTo.Enabled = false;
			}
		}

		private void _SetLastEnable(bool val)
		{
			if ( val )
			{
				rdLast.Enabled = true;
				udRecentValue.Enabled = rdLast.Checked;
				cmbRecentUnits.Enabled = rdLast.Checked;
			}
			else
			{
				udRecentValue.Enabled = false;
				cmbRecentUnits.Enabled = false;
				rdLast.Enabled = false;
			}
		}

		/// <summary>
		/// When enabled, the two time controls follow the checkbox state.
		/// </summary>
		private void _SetBetweenEnable(bool val)
		{
			if ( val )
			{
				chkBetween.Enabled = true;
				timeBetweenFrom.Enabled = chkBetween.Checked;
				timeBetweenTo.Enabled = chkBetween.Checked;
			}
			else
			{
				chkBetween.Enabled = false;
				timeBetweenFrom.Enabled = false;
				timeBetweenTo.Enabled = false;
			}
		}

        /// <summary>
        /// Cancelling keeps focus in the picker until its text parses with _dateFormatInfo;
        /// listeners are told through OnValidationError.
        /// </summary>
        private void dpRangeFrom_TextBoxArea_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                Convert.ToDateTime(dpRangeFrom.TextBoxArea.Text, _dateFormatInfo);
            }
            catch
            {
                _FireOnValidationError();
                e.Cancel = true;
            }
        }

        private void dpRangeTo_TextBoxArea_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                Convert.ToDateTime(dpRangeTo.TextBoxArea.Text, _dateFormatInfo);
            }
            catch
            {
                _FireOnValidationError();
                e.Cancel = true;
            }
        }

        private void chkBetween_Click(object sender, EventArgs e)
		{
            if (!_isLoad)
            {
                this.IsDirty = true;
            }

            this.timeBetweenFrom.Enabled = this.chkBetween.Checked;
            this.timeBetweenTo.Enabled = this.chkBetween.Checked;
		}

        /// <summary>
        /// Changing mode rechecks between availability, since range mode always allows it while
        /// last mode depends on the unit.
        /// </summary>
        private void rdLast_CheckedChanged(object sender, EventArgs e)
		{
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
			this._SetBetweenAvailability();

            this.udRecentValue.Enabled = rdLast.Checked;
			this.cmbRecentUnits.Enabled = rdLast.Checked;			
		}

		private void rdFromTo_CheckedChanged(object sender, EventArgs e)
		{
			if (!_isLoad)
			{
				this.IsDirty = true;
			}
			this._SetBetweenAvailability();

			this.dpRangeFrom.Enabled = rdFromTo.Checked;
			this.dpRangeTo.Enabled = rdFromTo.Checked;
			this.timeRangeFrom.Enabled = rdFromTo.Checked;
			this.timeRangeTo.Enabled = rdFromTo.Checked;			
		}
		#endregion		

        /// <summary>
        /// Disposes the designer container, which holds the grid-bag layouts, then the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlTimeFrameHeader = new System.Windows.Forms.Panel();
            this.lblTimeFrameHeader = new System.Windows.Forms.Label();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.rdLast = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rdFromTo = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cmbRecentUnits = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.udRecentValue = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.pnlFromTo = new System.Windows.Forms.Panel();
            this.timeRangeTo = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.lblAtTo = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.dpRangeTo = new Caltavex.UI.Common.Controls.Layout.LayoutDatePicker();
            this.winButton1 = new Xceed.Editors.WinButton();
            this.lblTo = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblFrom = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.timeRangeFrom = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.dpRangeFrom = new Caltavex.UI.Common.Controls.Layout.LayoutDatePicker();
            this.dropDownButton2 = new Xceed.Editors.WinButton();
            this.lblAtFrom = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.grpSep = new System.Windows.Forms.GroupBox();
            this.chkBetween = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.pnlBetween = new System.Windows.Forms.Panel();
            this.rightPlaceHolderPanel = new System.Windows.Forms.Panel();
            this.lblBetweenTo = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.timeBetweenTo = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.timeBetweenFrom = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout3 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlTimeFrameHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits.DropDownControl)).BeginInit();
            this.cmbRecentUnits.SuspendLayout();
            this.pnlFromTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeTo)).BeginInit();
            this.dpRangeTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeFrom)).BeginInit();
            this.dpRangeFrom.SuspendLayout();
            this.pnlBetween.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTimeFrameHeader
            // 
            this.pnlTimeFrameHeader.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(136)), ((System.Byte)(138)));
            this.gridBagLayout.SetConstraints(this.pnlTimeFrameHeader, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(1)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlTimeFrameHeader.Controls.Add(this.lblTimeFrameHeader);
            this.pnlTimeFrameHeader.Cursor = System.Windows.Forms.Cursors.Default;
            this.pnlTimeFrameHeader.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout.SetMinimumSize(this.pnlTimeFrameHeader, new System.Drawing.Size(296, 32));
            this.pnlTimeFrameHeader.Name = "pnlTimeFrameHeader";
            this.gridBagLayout.SetPreferredSize(this.pnlTimeFrameHeader, new System.Drawing.Size(296, 23));
            this.pnlTimeFrameHeader.Size = new System.Drawing.Size(322, 23);
            this.pnlTimeFrameHeader.TabIndex = 0;
            this.pnlTimeFrameHeader.Click += new System.EventHandler(this.pnlTimeFrameHeader_Click);
            // 
            // lblTimeFrameHeader
            // 
            this.lblTimeFrameHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTimeFrameHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblTimeFrameHeader.ForeColor = System.Drawing.Color.White;
            this.lblTimeFrameHeader.Location = new System.Drawing.Point(7, 0);
            this.lblTimeFrameHeader.Name = "lblTimeFrameHeader";
            this.lblTimeFrameHeader.Size = new System.Drawing.Size(129, 23);
            this.lblTimeFrameHeader.TabIndex = 0;
            this.lblTimeFrameHeader.Text = "lblTimeFrameHeader";
            this.lblTimeFrameHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTimeFrameHeader.Click += new System.EventHandler(this.pnlTimeFrameHeader_Click);
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.gridBagLayout.SetConstraints(this.pnlBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 10, 1, 1, 1, 1, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(5)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottom.Location = new System.Drawing.Point(0, 221);
            this.gridBagLayout.SetMinimumSize(this.pnlBottom, new System.Drawing.Size(296, 32));
            this.pnlBottom.Name = "pnlBottom";
            this.gridBagLayout.SetPreferredSize(this.pnlBottom, new System.Drawing.Size(296, 32));
            this.pnlBottom.Size = new System.Drawing.Size(322, 11);
            this.pnlBottom.TabIndex = 1;
            // 
            // rdLast
            // 
            this.rdLast.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.rdLast, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
            this.rdLast.Location = new System.Drawing.Point(5, 28);
            this.rdLast.Name = "rdLast";
            this.rdLast.Size = new System.Drawing.Size(66, 16);
            this.rdLast.TabIndex = 41;
            this.rdLast.Text = "rdLast";
            this.rdLast.CheckedChanged += new System.EventHandler(this.rdLast_CheckedChanged);
            // 
            // rdFromTo
            // 
            this.rdFromTo.AutoSize = true;
            this.gridBagLayout.SetConstraints(this.rdFromTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 0), 0, 0, false));
            this.rdFromTo.Location = new System.Drawing.Point(5, 81);
            this.rdFromTo.Name = "rdFromTo";
            this.rdFromTo.Size = new System.Drawing.Size(84, 16);
            this.rdFromTo.TabIndex = 42;
            this.rdFromTo.Text = "rdFromTo";
            this.rdFromTo.CheckedChanged += new System.EventHandler(this.rdFromTo_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.gridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.cmbRecentUnits);
            this.panel1.Controls.Add(this.udRecentValue);
            this.panel1.Location = new System.Drawing.Point(15, 44);
            this.gridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(296, 32));
            this.panel1.Name = "panel1";
            this.gridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(296, 32));
            this.panel1.Size = new System.Drawing.Size(307, 32);
            this.panel1.TabIndex = 43;
            // 
            // panel3
            // 
            this.gridBagLayout2.SetConstraints(this.panel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel3.Location = new System.Drawing.Point(192, 8);
            this.gridBagLayout2.SetMinimumSize(this.panel3, new System.Drawing.Size(115, 15));
            this.panel3.Name = "panel3";
            this.gridBagLayout2.SetPreferredSize(this.panel3, new System.Drawing.Size(115, 15));
            this.panel3.Size = new System.Drawing.Size(115, 15);
            this.panel3.TabIndex = 14;
            // 
            // cmbRecentUnits
            // 
            this.cmbRecentUnits.AllowFreeText = false;
            this.cmbRecentUnits.AutosizeColumn = 0;
            this.cmbRecentUnits.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
                                                                                     new Xceed.Editors.ColumnInfo("Value", typeof(string), 98, -1, Xceed.Editors.ColumnSortDirection.None, true),
                                                                                     new Xceed.Editors.ColumnInfo("Tag", typeof(int), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayout2.SetConstraints(this.cmbRecentUnits, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(3)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.cmbRecentUnits.Controls.Add(this.dropDownButton1);
            this.cmbRecentUnits.DisplayFormat = "%Value%";
            this.cmbRecentUnits.DropDownButton = this.dropDownButton1;
            this.cmbRecentUnits.DropDownControl.TabIndex = 0;
            this.cmbRecentUnits.DropDownDirection = Xceed.Editors.DropDownDirection.BelowOrAbove;
            this.cmbRecentUnits.DropDownResizable = false;
            this.cmbRecentUnits.Location = new System.Drawing.Point(83, 6);
            this.gridBagLayout2.SetMinimumSize(this.cmbRecentUnits, new System.Drawing.Size(104, 20));
            this.cmbRecentUnits.Name = "cmbRecentUnits";
            this.gridBagLayout2.SetPreferredSize(this.cmbRecentUnits, new System.Drawing.Size(104, 20));
            this.cmbRecentUnits.Size = new System.Drawing.Size(104, 20);
            this.cmbRecentUnits.TabIndex = 5;
            this.cmbRecentUnits.TextBoxArea.BackColor = System.Drawing.SystemColors.Window;
            ((Xceed.Editors.TextBoxArea)(this.cmbRecentUnits.TextBoxArea)).HideCaret = true;
            this.cmbRecentUnits.TextBoxArea.Name = "";
            this.cmbRecentUnits.TextBoxArea.ReadOnly = true;
            this.cmbRecentUnits.TextBoxArea.TabIndex = 0;
            this.cmbRecentUnits.UIStyle = Xceed.UI.UIStyle.Standard;
            this.cmbRecentUnits.SelectedItemChanged += new System.EventHandler(this.cmbRecentUnits_SelectedItemChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Bitmap, Xceed.Editors.ButtonImageType.DownArrow);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(86, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // udRecentValue
            // 
            this.udRecentValue.AutoSize = true;
            this.udRecentValue.BackColor = System.Drawing.Color.White;
            this.gridBagLayout2.SetConstraints(this.udRecentValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(3)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.udRecentValue.EnableUnlimited = false;
            this.udRecentValue.Location = new System.Drawing.Point(5, 6);
            this.udRecentValue.Max = ((System.Int64)(9999999));
            this.udRecentValue.Min = ((System.Int64)(1));
            this.udRecentValue.Name = "udRecentValue";
            this.udRecentValue.Size = new System.Drawing.Size(73, 19);
            this.udRecentValue.TabIndex = 4;
            this.udRecentValue.UnlimitedText = "unlimited";
            this.udRecentValue.Value = ((System.Int64)(1));
            this.udRecentValue.OnValueChange	+= new System.EventHandler(this.udRecentValue_OnValueChange);
            // 
            // pnlFromTo
            // 
            this.pnlFromTo.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.gridBagLayout.SetConstraints(this.pnlFromTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.pnlFromTo.Controls.Add(this.timeRangeTo);
            this.pnlFromTo.Controls.Add(this.lblAtTo);
            this.pnlFromTo.Controls.Add(this.dpRangeTo);
            this.pnlFromTo.Controls.Add(this.lblTo);
            this.pnlFromTo.Controls.Add(this.panel2);
            this.pnlFromTo.Controls.Add(this.lblFrom);
            this.pnlFromTo.Controls.Add(this.timeRangeFrom);
            this.pnlFromTo.Controls.Add(this.dpRangeFrom);
            this.pnlFromTo.Controls.Add(this.lblAtFrom);
            this.pnlFromTo.Location = new System.Drawing.Point(15, 97);
            this.gridBagLayout.SetMinimumSize(this.pnlFromTo, new System.Drawing.Size(296, 60));
            this.pnlFromTo.Name = "pnlFromTo";
            this.gridBagLayout.SetPreferredSize(this.pnlFromTo, new System.Drawing.Size(296, 60));
            this.pnlFromTo.Size = new System.Drawing.Size(307, 60);
            this.pnlFromTo.TabIndex = 44;
            // 
            // timeRangeTo
            // 
            this.timeRangeTo.AutoSize = true;
            this.timeRangeTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayout1.SetConstraints(this.timeRangeTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.timeRangeTo.Enabled = false;
            this.timeRangeTo.Location = new System.Drawing.Point(188, 32);
            this.gridBagLayout1.SetMinimumSize(this.timeRangeTo, new System.Drawing.Size(63, 19));
            this.timeRangeTo.Name = "timeRangeTo";
            this.gridBagLayout1.SetPreferredSize(this.timeRangeTo, new System.Drawing.Size(63, 19));
            this.timeRangeTo.ShowSeconds = false;
            this.timeRangeTo.Size = new System.Drawing.Size(63, 19);
            this.timeRangeTo.TabIndex = 15;
            this.timeRangeTo.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            this.timeRangeTo.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeRangeTo_OnValueChanged);
            // 
            // lblAtTo
            // 
            this.lblAtTo.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblAtTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 3, 0), 0, 0, false));
            this.lblAtTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblAtTo.Location = new System.Drawing.Point(140, 35);
            this.lblAtTo.Name = "lblAtTo";
            this.lblAtTo.Size = new System.Drawing.Size(40, 13);
            this.lblAtTo.TabIndex = 14;
            this.lblAtTo.Text = "lblAtTo";
            this.lblAtTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dpRangeTo
            // 
            this.dpRangeTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayout1.SetConstraints(this.dpRangeTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.dpRangeTo.Controls.Add(this.winButton1);
            this.dpRangeTo.DisplayFormatSpecifier = "d";
            this.dpRangeTo.DropDownButton = this.winButton1;
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.PreviousButton);
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.NextButton);
            this.dpRangeTo.DropDownControl.Controls.Add(this.dpRangeTo.DropDownControl.MonthHeader.TitleButton);
            this.dpRangeTo.DropDownControl.CurrentDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.FirstMonth = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.Margins = new Xceed.Editors.Margins(1, 1, 1, 17);
            this.dpRangeTo.DropDownControl.MonthHeader.Height = 17;
            this.dpRangeTo.DropDownControl.SelectedDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.DropDownControl.TabIndex = 0;
            this.dpRangeTo.DropDownControl.WeekDaysHeader.DayNames = new string[] {
                                                                                      "Mon",
                                                                                      "Tue",
                                                                                      "Wed",
                                                                                      "Thu",
                                                                                      "Fri",
                                                                                      "Sat",
                                                                                      "Sun"};
            this.dpRangeTo.DropDownControl.WeekDaysHeader.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dpRangeTo.DropDownControl.WeekDaysHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.dpRangeTo.EditFormatSpecifier = "d";
            this.dpRangeTo.Enabled = false;
            this.dpRangeTo.LimitWidth = true;
            this.dpRangeTo.Location = new System.Drawing.Point(48, 32);
            this.dpRangeTo.Name = "dpRangeTo";
            this.dpRangeTo.Size = new System.Drawing.Size(82, 19);
            this.dpRangeTo.TabIndex = 13;
            this.dpRangeTo.TextBoxArea.Name = "";
            this.dpRangeTo.TextBoxArea.TabIndex = 0;
            this.dpRangeTo.TextBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeTo_TextBoxArea_Validating);
            this.dpRangeTo.UIStyle = Xceed.UI.UIStyle.Standard;
            this.dpRangeTo.Value = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeTo.ValueChanged += new System.EventHandler(this.dpRangeTo_ValueChanged);
            // 
            // winButton1
            // 
            this.winButton1.BackColor = System.Drawing.SystemColors.Control;
            this.winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Bitmap, Xceed.Editors.ButtonImageType.DownArrow);
            this.winButton1.CanSelect = false;
            this.winButton1.CausesValidation = false;
            this.winButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.winButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.winButton1.Location = new System.Drawing.Point(64, 0);
            this.winButton1.Name = "winButton1";
            this.winButton1.Size = new System.Drawing.Size(16, 17);
            this.winButton1.TabIndex = 1;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 3, 0), 0, 0, false));
            this.lblTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblTo.Location = new System.Drawing.Point(5, 35);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(30, 13);
            this.lblTo.TabIndex = 12;
            this.lblTo.Text = "lblTo";
            this.lblTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel2
            // 
            this.gridBagLayout1.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 2, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(3)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(251, 0);
            this.gridBagLayout1.SetMinimumSize(this.panel2, new System.Drawing.Size(88, 60));
            this.panel2.Name = "panel2";
            this.gridBagLayout1.SetPreferredSize(this.panel2, new System.Drawing.Size(88, 60));
            this.panel2.Size = new System.Drawing.Size(56, 60);
            this.panel2.TabIndex = 11;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 3, 0), 0, 0, false));
            this.lblFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFrom.Location = new System.Drawing.Point(5, 8);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(40, 13);
            this.lblFrom.TabIndex = 10;
            this.lblFrom.Text = "lblFrom";
            this.lblFrom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timeRangeFrom
            // 
            this.timeRangeFrom.AutoSize = true;
            this.timeRangeFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayout1.SetConstraints(this.timeRangeFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.timeRangeFrom.Enabled = false;
            this.timeRangeFrom.Location = new System.Drawing.Point(188, 5);
            this.timeRangeFrom.Name = "timeRangeFrom";
            this.timeRangeFrom.ShowSeconds = false;
            this.timeRangeFrom.Size = new System.Drawing.Size(63, 19);
            this.timeRangeFrom.TabIndex = 9;
            this.timeRangeFrom.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            this.timeRangeFrom.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeRangeFrom_OnValueChanged);
            // 
            // dpRangeFrom
            // 
            this.dpRangeFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayout1.SetConstraints(this.dpRangeFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.dpRangeFrom.Controls.Add(this.dropDownButton2);
            this.dpRangeFrom.DisplayFormatSpecifier = "d";
            this.dpRangeFrom.DropDownButton = this.dropDownButton2;
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.PreviousButton);
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.NextButton);
            this.dpRangeFrom.DropDownControl.Controls.Add(this.dpRangeFrom.DropDownControl.MonthHeader.TitleButton);
            this.dpRangeFrom.DropDownControl.CurrentDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.FirstMonth = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.Margins = new Xceed.Editors.Margins(1, 1, 1, 17);
            this.dpRangeFrom.DropDownControl.MonthHeader.Height = 17;
            this.dpRangeFrom.DropDownControl.SelectedDate = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.DropDownControl.TabIndex = 0;
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.DayNames = new string[] {
                                                                                        "Mon",
                                                                                        "Tue",
                                                                                        "Wed",
                                                                                        "Thu",
                                                                                        "Fri",
                                                                                        "Sat",
                                                                                        "Sun"};
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.FirstDayOfWeek = System.DayOfWeek.Sunday;
            this.dpRangeFrom.DropDownControl.WeekDaysHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.dpRangeFrom.EditFormatSpecifier = "d";
            this.dpRangeFrom.Enabled = false;
            this.dpRangeFrom.LimitWidth = true;
            this.dpRangeFrom.Location = new System.Drawing.Point(48, 5);
            this.dpRangeFrom.Name = "dpRangeFrom";
            this.dpRangeFrom.Size = new System.Drawing.Size(82, 19);
            this.dpRangeFrom.TabIndex = 8;
            this.dpRangeFrom.TextBoxArea.Name = "";
            this.dpRangeFrom.TextBoxArea.TabIndex = 0;
            this.dpRangeFrom.TextBoxArea.Validating += new System.ComponentModel.CancelEventHandler(this.dpRangeFrom_TextBoxArea_Validating);
            this.dpRangeFrom.UIStyle = Xceed.UI.UIStyle.Standard;
            this.dpRangeFrom.Value = new System.DateTime(2006, 1, 13, 0, 0, 0, 0);
            this.dpRangeFrom.ValueChanged += new System.EventHandler(this.dpRangeFrom_ValueChanged);
            // 
            // dropDownButton2
            // 
            this.dropDownButton2.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Bitmap, Xceed.Editors.ButtonImageType.DownArrow);
            this.dropDownButton2.CanSelect = false;
            this.dropDownButton2.CausesValidation = false;
            this.dropDownButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton2.Location = new System.Drawing.Point(64, 0);
            this.dropDownButton2.Name = "dropDownButton2";
            this.dropDownButton2.Size = new System.Drawing.Size(16, 17);
            this.dropDownButton2.TabIndex = 1;
            // 
            // lblAtFrom
            // 
            this.lblAtFrom.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblAtFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 3, 0), 0, 0, false));
            this.lblAtFrom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblAtFrom.Location = new System.Drawing.Point(135, 8);
            this.lblAtFrom.Name = "lblAtFrom";
            this.lblAtFrom.Size = new System.Drawing.Size(50, 13);
            this.lblAtFrom.TabIndex = 7;
            this.lblAtFrom.Text = "lblAtFrom";
            this.lblAtFrom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // grpSep
            // 
            this.gridBagLayout.SetConstraints(this.grpSep, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.grpSep.Location = new System.Drawing.Point(0, 157);
            this.gridBagLayout.SetMinimumSize(this.grpSep, new System.Drawing.Size(200, 8));
            this.grpSep.Name = "grpSep";
            this.gridBagLayout.SetPreferredSize(this.grpSep, new System.Drawing.Size(200, 8));
            this.grpSep.Size = new System.Drawing.Size(322, 8);
            this.grpSep.TabIndex = 45;
            this.grpSep.TabStop = false;
            // 
            // chkBetween
            // 
            this.chkBetween.Checked = false;
            this.chkBetween.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayout.SetConstraints(this.chkBetween, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(15, 5, 0, 0), 0, 0, false));
            this.chkBetween.HGap = 6;
            this.chkBetween.Location = new System.Drawing.Point(15, 170);
            this.chkBetween.Name = "chkBetween";
            this.chkBetween.PreferredSize = new System.Drawing.Size(95, 19);
            this.chkBetween.Size = new System.Drawing.Size(95, 19);
            this.chkBetween.TabIndex = 46;
            this.chkBetween.Text = "chkBetween";
            this.chkBetween.UIStyle = Xceed.UI.UIStyle.Standard;
            this.chkBetween.Click += new System.EventHandler(this.chkBetween_Click);
            // 
            // pnlBetween
            // 
            this.pnlBetween.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.gridBagLayout.SetConstraints(this.pnlBetween, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(5)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
            this.pnlBetween.Controls.Add(this.rightPlaceHolderPanel);
            this.pnlBetween.Controls.Add(this.lblBetweenTo);
            this.pnlBetween.Controls.Add(this.timeBetweenTo);
            this.pnlBetween.Controls.Add(this.timeBetweenFrom);
            this.pnlBetween.Location = new System.Drawing.Point(25, 189);
            this.gridBagLayout.SetMinimumSize(this.pnlBetween, new System.Drawing.Size(296, 32));
            this.pnlBetween.Name = "pnlBetween";
            this.gridBagLayout.SetPreferredSize(this.pnlBetween, new System.Drawing.Size(296, 32));
            this.pnlBetween.Size = new System.Drawing.Size(297, 32);
            this.pnlBetween.TabIndex = 47;
            // 
            // rightPlaceHolderPanel
            // 
            this.gridBagLayout3.SetConstraints(this.rightPlaceHolderPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(2)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.rightPlaceHolderPanel.Location = new System.Drawing.Point(218, 8);
            this.gridBagLayout3.SetMinimumSize(this.rightPlaceHolderPanel, new System.Drawing.Size(57, 23));
            this.rightPlaceHolderPanel.Name = "rightPlaceHolderPanel";
            this.gridBagLayout3.SetPreferredSize(this.rightPlaceHolderPanel, new System.Drawing.Size(57, 15));
            this.rightPlaceHolderPanel.Size = new System.Drawing.Size(79, 15);
            this.rightPlaceHolderPanel.TabIndex = 13;
            // 
            // lblBetweenTo
            // 
            this.lblBetweenTo.AutoSize = true;
            this.gridBagLayout3.SetConstraints(this.lblBetweenTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(8)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.lblBetweenTo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblBetweenTo.Location = new System.Drawing.Point(73, 6);
            this.lblBetweenTo.Name = "lblBetweenTo";
            this.lblBetweenTo.Size = new System.Drawing.Size(72, 13);
            this.lblBetweenTo.TabIndex = 12;
            this.lblBetweenTo.Text = "lblBetweenTo";
            this.lblBetweenTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timeBetweenTo
            // 
            this.timeBetweenTo.AutoSize = true;
            this.timeBetweenTo.BackColor = System.Drawing.Color.White;
            this.gridBagLayout3.SetConstraints(this.timeBetweenTo, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(8)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.timeBetweenTo.Location = new System.Drawing.Point(150, 6);
            this.timeBetweenTo.Name = "timeBetweenTo";
            this.timeBetweenTo.ShowSeconds = false;
            this.timeBetweenTo.Size = new System.Drawing.Size(63, 19);
            this.timeBetweenTo.TabIndex = 11;
            this.timeBetweenTo.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            this.timeBetweenTo.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeBetweenTo_OnValueChanged);
            // 
            // timeBetweenFrom
            // 
            this.timeBetweenFrom.AutoSize = true;
            this.timeBetweenFrom.BackColor = System.Drawing.Color.White;
            this.gridBagLayout3.SetConstraints(this.timeBetweenFrom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), ((Syncfusion.Windows.Forms.Tools.FillType)(0)), new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.timeBetweenFrom.Location = new System.Drawing.Point(5, 6);
            this.timeBetweenFrom.Name = "timeBetweenFrom";
            this.timeBetweenFrom.ShowSeconds = false;
            this.timeBetweenFrom.Size = new System.Drawing.Size(63, 19);
            this.timeBetweenFrom.TabIndex = 10;
            this.timeBetweenFrom.Value = new System.DateTime(2006, 1, 13, 15, 14, 16, 906);
            this.timeBetweenFrom.OnValueChanged += new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl.ValueChangedEventHandler(this.timeBetweenFrom_OnValueChanged);
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this.pnlFromTo;
            // 
            // gridBagLayout2
            // 
            this.gridBagLayout2.ContainerControl = this.panel1;
            // 
            // gridBagLayout3
            // 
            this.gridBagLayout3.ContainerControl = this.pnlBetween;
            // 
            // ReportTimeFrameControl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
            this.Controls.Add(this.pnlBetween);
            this.Controls.Add(this.chkBetween);
            this.Controls.Add(this.grpSep);
            this.Controls.Add(this.pnlFromTo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rdFromTo);
            this.Controls.Add(this.rdLast);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTimeFrameHeader);
            this.Name = "ReportTimeFrameControl";
            this.Size = new System.Drawing.Size(322, 232);
            this.pnlTimeFrameHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbRecentUnits)).EndInit();
            this.cmbRecentUnits.ResumeLayout(false);
            this.pnlFromTo.ResumeLayout(false);
            this.pnlFromTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeTo)).EndInit();
            this.dpRangeTo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dpRangeFrom)).EndInit();
            this.dpRangeFrom.ResumeLayout(false);
            this.pnlBetween.ResumeLayout(false);
            this.pnlBetween.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout3)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Like the other value handlers, this only marks the control dirty outside loading.
        /// </summary>
        private void udRecentValue_OnValueChange(object sender, EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

		/// <summary>
		/// Choosing the hour unit makes the between window unavailable, so availability is
		/// rechecked on each selection.
		/// </summary>
		private void cmbRecentUnits_SelectedItemChanged(object sender, System.EventArgs e)
		{
			if ( ! _isLoad )
			{
				this.IsDirty = true;
			}
			this._SetBetweenAvailability();
		}

		private void _SetBetweenAvailability()
		{
			this._SetBetweenAvailability(true);
		}

		/// <summary>
		/// A false argument disables the between controls outright. A true argument is narrowed by
		/// _IsBetweenCheckboxEnabled only once a unit is selected, since that check reads the
		/// selected item; until then the controls stay enabled.
		/// </summary>
		private void _SetBetweenAvailability(bool enable)
		{
            if (enable && cmbRecentUnits.SelectedItem != null)
            {
                enable = this._IsBetweenCheckboxEnabled();
            }

			this._SetBetweenEnable(enable);
		}

		/// <summary>
		/// True in range mode, or in last mode when the selected unit is not the hour item. In last
		/// mode a unit must be selected, because its selected item is compared directly.
		/// </summary>
		private bool _IsBetweenCheckboxEnabled()
		{
            return ( 
                (! rdLast.Checked) ||
                //the checkbox is enabled if the 'last' radio button is NOT selected 
                (rdLast.Checked &&
                //OR:
                //(if the 'last' radio button IS selected)
                !cmbRecentUnits.SelectedItem.Equals(this._cbItemHour))
                //AND (if the last time unit (h/d/w/m) is NOT the 'hour(s)' unit,
                // because it's meaningless to mark a 'between' interval inside one hour (UI8.20)
                );
		}

        /// <summary>
        /// The picker and time handlers below only mark the control dirty outside loading.
        /// </summary>
        private void dpRangeFrom_ValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        private void dpRangeTo_ValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        private void timeRangeFrom_OnValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        private void timeRangeTo_OnValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        private void timeBetweenFrom_OnValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        private void timeBetweenTo_OnValueChanged(object sender, System.EventArgs e)
        {
            if (!_isLoad)
            {
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Forwards the clicking control and its event args unchanged.
        /// </summary>
        private void pnlTimeFrameHeader_Click(object sender, EventArgs e)
        {
            if (this.OnHeaderClicked != null)
            {
                this.OnHeaderClicked(sender, e);
            }
        }
    }
}
