/*
 * Builds the server-side HTML for a schedule laid out horizontally, with categories and resources
 * as rows on the left and time running left to right across the render days on the right.
 * RenderSchedule splits the root table into a resource pane, a splitter column and a time pane,
 * and pushes each cell onto the rendering context so the title, resource list, time header and
 * content grid render into it. Rows on every side come from RenderAllCatogoriesInvoke, which walks
 * categories and then their resources in a fixed order while counting RowIndex. Because of that
 * shared count, resource rows, content rows and appointments agree on row numbers. Columns come
 * from RenderTimeResolutionInvoke, which walks day, then hour, then resolution slot. Custom
 * attributes such as m_nPos, m_nRowIdx and the day indices are written into the markup for the
 * client script registered here, and the category grouping is built once per renderer and cached
 * in three hashtables.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Syncfusion.Web.UI.CSSManager;
using Syncfusion.Web.UI.HTML;
using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl
{
	/// <summary>
	/// Renderer for horizontal schedule
	/// </summary>	
	internal class ScheduleRendererHorizontal : ScheduleRendererBase
	{
		#region Constants and Fields

		private const string c_sClassName_SplitterCell = "SplitterCell";
		/// <summary>
		/// Left pane width in pixels, used only when HostControl.SplitterData is empty;
		/// RenderSchedule turns it into the string "200px".
		/// </summary>
		private const int c_nDefaultResourceTableWidth = 200;
		/// <summary>
		/// Pixel width shared by the splitter column and by the left and right border cells of
		/// every appointment, along with the divs inside those cells.
		/// </summary>
		private const int c_nDefaultSplitterWidth = 3;
		private const int c_nDefaultResourceNameWidth = 150;
		private const int c_nDefaultResourceDescritionWidth = 200;
		private const int c_nDefaultResourceInfoWidth = 400;
		/// <summary>
		/// Left padding in pixels for the name text of each resource row, so resource names sit
		/// indented relative to their category row.
		/// </summary>
		private const int c_nDefaultSubResourcePadding = 25;
		/// <summary>
		/// Height in pixels of the thin div inside each cell of the resolution header row.
		/// </summary>
		private const int c_nDefaultResolutionTimeRowHeight = 5;
		/// <summary>
		/// CSS class names for header and content cells; the "First" variants mark slot 0 of each
		/// hour, so the start of an hour can be styled apart from the slots after it.
		/// </summary>
		private const string c_sClassName_TimeHourCell = "TimeHourCell";
		private const string c_sClassName_TimeFirstResolutionCell = "TimeFirstResolutionCell";
		private const string c_sClassName_TimeResolutionCell = "TimeResolutionCell";
		private const string c_sClassName_WorkCell = "WorkCell";
		private const string c_sClassName_WorkCellFirst = "WorkCellFirst";
		private const string c_sClassName_NoWorkCell = "NoWorkCell";
		private const string c_sClassName_NoWorkCellFirst = "NoWorkCellFirst";
		private const string c_sClassName_ContentContainer = "ContentContainer";
		private const string c_sClassName_ContentTable = "ContentTbl";
		private const string c_sClassName_HeaderResourceCell = "HeaderResourceCell";
		private const string c_sClassName_ResourceCell = "ResourceCell";
		/// <summary>
		/// Appended to the client script object name to form the splitter's onmousedown handler,
		/// giving "&lt;object name&gt;.OnSplitterMouseDown(this, event)".
		/// </summary>
		private const string c_sSplitterEventHandlerDefault_OnMouseDown = ".OnSplitterMouseDown(this, event)";

		/// <summary>
		/// Resources whose category name matches a category on the host control, keyed by that
		/// name; each value is a ScheduleWebResourceList. Filled by BuildRenderedCategories.
		/// </summary>
		private Hashtable m_htResourcesWithExistCategories;
		/// <summary>
		/// Resources whose category name is non-empty but matches no host category, keyed by that
		/// unmatched name.
		/// </summary>
		private Hashtable m_htResourcesWithNoExistCatogories;
		/// <summary>
		/// Resources with an empty category name that matches no category; all of them sit under
		/// the single key "".
		/// </summary>
		private Hashtable m_htResourcesWithEmptyCategories;

		/// <summary>
		/// Class names for the parts of a rendered appointment: the thin time strip, the cell that
		/// holds it, the text cell, and the two border cells.
		/// </summary>
		private string c_sClassName_AppointmentTime = "AppointmentTime";
		private string c_sClassName_AppointmentContentCell = "AppointmentContentCell";
		private string c_sClassName_AppointmentTimeCell = "AppointmentTimeCell";
		private string c_sClassName_AppointmentBorderLeftCell = "AppointmentBorderLeftCell";
		private string c_sClassName_AppointmentBorderRightCell = "AppointmentBorderRightCell";

		#endregion

		#region ScheduleRendererHorizontal Constructor

		/// <summary>
		/// Constructor of schedule renderer
		/// </summary>
		public ScheduleRendererHorizontal( Schedule schHostControl ) : base( schHostControl ) 
		{
		}

		#endregion

		#region Overrides for Host Control

		/// <summary>
		/// The view strip is never shown in horizontal mode.
		/// </summary>
		/// <param name="bShow">Requested visibility</param>
		protected internal override void ShowHideViewStrip( bool bShow )
		{
			// The argument is ignored, so this layout always hides the view strip toolbar no
			// matter what callers request.
			HostControl.ViewStripToolBar.Visible = false;
		}

		/// <summary>
		/// The calendar is never shown in horizontal mode.
		/// </summary>
		/// <param name="bShow">Requested visibility</param>
		protected internal override void ShowHideCalendar( bool bShow )
		{
			// As with the view strip, bShow is ignored and the base implementation is never
			// reached.
			HostControl.Calendar.Visible = false;
		}

		/// <summary>
		/// Register the client scripts used by the horizontal schedule.
		/// </summary>
		/// <param name="shwrmResourceManager">Resource manager</param>
		protected internal override void BuildScriptElements( ScheduleWebResourceManager shwrmResourceManager )
		{
			// The base scripts are registered first, and schedule_hor.js is then added in calendar
			// scope on top of them.
			base.BuildScriptElements( shwrmResourceManager );
			shwrmResourceManager.RegisterClientScriptResource( "schedule_hor.js", EResourceScope.Calendar );
		}

		/// <summary>
		/// Default style sheet of the horizontal schedule.
		/// </summary>
		public override string DefaultCCSLink
		{
			get
			{
				return "sch_default_hor.css";
			}
		}

		#endregion

		#region Render Function for Common

		/// <summary>
		/// Render main schedule element
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		protected override void RenderSchedule ( ScheduleRenderingContext rcContext )
		{
			// Fixed table layout makes the browser take column widths from the widths set on the
			// cells below rather than from their content.
			HtmlTable htRoot = rcContext.CurrentControl as HtmlTable;
			htRoot.SetStyle( CSSStyle.TableLayout, "fixed" );

			if ( !Utilities.IsDesignTime() )
			{
				// Outside design time the host control is emitted with visibility hidden; in the
				// designer it stays visible.
				HostControl.SetStyle( CSSStyle.Visibility, "hidden" );
			}
			// The grid has two rows: row one holds the resource title, the splitter and the time
			// header, and row two holds the resource list and the content grid. The splitter spans
			// both rows, so row two gets only two cells.
			HtmlTableRow htrFirst = new HtmlTableRow();
			HtmlTableRow htrSecond = new HtmlTableRow();
		
			HtmlTableCell htcLeftCell = new HtmlTableCell();
			HtmlTableCell htcLeftBottomCell = new HtmlTableCell();
		
			HtmlTableCell htcSplitterCell = new HtmlTableCell();
			HtmlTableCell htcRightBottomCell = new HtmlTableCell();
		
			HtmlTableCell htcRightCell = new HtmlTableCell();
		
			SetSplitterEventHandlers( htcSplitterCell );

			SetUnselectableAttribute( htcSplitterCell );

			htRoot.Rows.Add(htrFirst);
			htRoot.Rows.Add(htrSecond);
			htrFirst.Cells.Add( htcLeftCell );
			htrFirst.Cells.Add( htcSplitterCell ); 
			htrFirst.Cells.Add( htcRightCell );
			htcSplitterCell.RowSpan = 2;
			htrSecond.Cells.Add(htcLeftBottomCell);
			htrSecond.Cells.Add(htcRightBottomCell); 
		
			// The left width comes from SplitterData verbatim when it is set. That value is also
			// written back in a hidden input by RenderPostBackData, so it survives postback. Both
			// left cells get the same width so the title row and the resource list stay aligned.
			string sSplitterData = (Utilities.IsStringEmpty( HostControl.SplitterData ) 
				? (c_nDefaultResourceTableWidth + "px") 
				: HostControl.SplitterData );

			htcLeftCell.SetStyle( CSSStyle.Width, sSplitterData );
			htcLeftBottomCell.SetStyle( CSSStyle.Width, sSplitterData );
			htcSplitterCell.SetStyle( CSSStyle.Width, (c_nDefaultSplitterWidth + "px") );
			// The time pane takes whatever width remains after the left pane and the 3px splitter.
			htcRightCell.SetStyle( CSSStyle.Width, "100%");

			// Both bottom cells take the host control's Height, so the resource list and the
			// content grid scroll within the same height.
			htcLeftBottomCell.SetStyle( CSSStyle.Height, HostControl.Height.ToString() );
			htcRightBottomCell.SetStyle( CSSStyle.Height, HostControl.Height.ToString() );
			htcLeftBottomCell.SetStyle( CSSStyle.Padding, "hidden" );
			htcRightBottomCell.SetStyle( CSSStyle.Padding, "hidden" );
			htcSplitterCell.SetStyle( CSSStyle.BackgroundColor, "silver" );
            htcSplitterCell.SetStyle(CSSStyle.Cursor, "w-resize"); 

			// Each pane pushes its cell as the current control so the called routine appends
			// children there, then pops it. Pushes and pops must stay balanced or later panes
			// would render into the wrong cell.
			rcContext.PushCurrentControl( htcLeftCell );
			RenderResourceTitle( rcContext );
			rcContext.PopCurrentControl( );
		
			rcContext.PushCurrentControl( htcLeftBottomCell );
			RenderTableResources( rcContext );
			rcContext.PopCurrentControl( );
		
			rcContext.PushCurrentControl( htcRightCell );
			RenderHeader( rcContext );
			rcContext.PopCurrentControl( );
		
			rcContext.PushCurrentControl( htcRightBottomCell );
			RenderContent( rcContext );
			rcContext.PopCurrentControl( );
		}

		/// <summary>
		/// Render header bar with day range.
		/// </summary>
		/// <param name="rcContext">Rendering context object</param>
		protected override void RenderHeaderBar ( ScheduleRenderingContext rcContext )
		{
			// The base builds the header bar rows; this override only adjusts the cells of row 0
			// afterwards.
			base.RenderHeaderBar ( rcContext );

			HtmlTable htRoot = rcContext.CurrentControl as HtmlTable;
			
			DateTime[] arrRenderDays = HostControl.GetRenderDays ( HostControl.StartDate );
			// Columns per day are the visible hours times the slots per hour. For example, hours 8
			// to 18 with 2 slots give 10 × 2 = 20. This matches the cells that
			// RenderTimeResolutionInvoke emits for each day, so each day header spans exactly its
			// own columns.
			int nResolutionCount = ( HostControl.DayEndHour - HostControl.DayStartHour ) * GetResolutions ( );

			if ( HostControl.ShowHeaderBar )
			{
				//  create all day row sub cells.
				HtmlTableRow htrAllDay = htRoot .Rows [ 0 ];

				int nDayCount = arrRenderDays.Length;
				for ( int i = 0; i < nDayCount; i ++ )
				{
					HtmlTableCell htcDayHeaderBar = htrAllDay .Cells [ i ] ;
					htcDayHeaderBar.ColSpan = nResolutionCount;
				}

				// if can display navigator

				if ( HostControl.ShowNavigator == true && htrAllDay .Cells .Count > 0 && !Utilities.IsDesignTime() )
				{
					switch ( HostControl.HorizontalAlign )
					{
						case Syncfusion.Web.UI.TextAlign.Justify:			
						case Syncfusion.Web.UI.TextAlign.Left:
							HtmlTableCell htcFirst = htrAllDay.Cells [ 0 ];

							htcFirst.SetStyle( CSSStyle.PaddingLeft, "20px" );
							break;

						case Syncfusion.Web.UI.TextAlign.Right:
							HtmlTableCell htcLast = htrAllDay.Cells [ nDayCount - 1 ];
							
							htcLast.SetStyle( CSSStyle.PaddingRight, "20px" );
							break;
					}
				}
			}
		}

		/// <summary>
		/// Render schedule header
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		protected override void RenderHeader( ScheduleRenderingContext rcContext )
		{	
			// Nesting is an outer div, then an inner div, then the header table. The outer div has
			// its padding reset, spans the full width and hosts the navigator buttons. The header
			// table receives the header bar rows and then the two time rows.
			Control ctrRoot = rcContext.CurrentControl;
			
			HtmlBlockElement htcPadding = new HtmlBlockElement();
			HtmlBlockElement htcTableCell = new HtmlBlockElement();
			HtmlTableEx htHeaderTable = new HtmlTableEx();
			
			ctrRoot.Controls.Add( htcPadding );
			htcPadding.Controls.Add( htcTableCell );
			htcTableCell.Controls.Add( htHeaderTable );
			
			// set padding = none to keep dayheader and resource content in same row
			htcPadding.SetStyle( CSSStyle.Padding, "hidden" );
			SetWidth100Percent(htcPadding);
			
			// The navigator is rendered only at run time with both the header bar and the
			// navigator enabled, the same condition that RenderHeaderBar uses to reserve padding
			// for it.
			if ( HostControl.ShowHeaderBar && !Utilities.IsDesignTime() && HostControl.ShowNavigator == true  )
			{
				rcContext.PushCurrentControl( htcPadding );
				RenderDayNavigation( rcContext );
				rcContext.PopCurrentControl( );
			}						
			
			rcContext.PushCurrentControl( htHeaderTable );
			// The header bar must render first so that its row is row 0 of the header table, which
			// RenderHeaderBar indexes; the time rows are appended after it.
			RenderHeaderBar ( rcContext );
			RenderHeaderTime( rcContext );
			rcContext.PopCurrentControl( );
		}

		/// <summary>
		/// Render header collapse and expand button with hourglass
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		/// <param name="eButtonType">Button type</param>
		/// <param name="bEmpty"></param>
		/// <param name="bEnabled"></param>
		protected override void RenderNavidateButton ( ScheduleRenderingContext rcContext, ScheduleButtonType eButtonType, bool bEmpty, bool bEnabled )
		{
			// At run time no button is produced here because day navigation uses
			// RenderDayNavigateButton; only the designer gets the base output.
			if ( Utilities.IsDesignTime() )
			{
				base.RenderNavidateButton ( rcContext, eButtonType, bEmpty, bEnabled );
			}
		}

		/// <summary>
		/// Set the style, className of main content cell, and the border style.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		protected override void SetupContentCell( ScheduleRenderingContext rcContext )
		{
			// The base styles the cell first; the class name it may set is then replaced below.
			base.SetupContentCell( rcContext );			

			HtmlTableCell htcContent = rcContext.CurrentControl as HtmlTableCell;

			// Two flags pick one of four classes: whether rcContext.Hour is work time, and whether
			// this is slot 0 of the hour.
			bool bIsWorkTime = GetIsWorkTime( rcContext.Hour );
			string sContentClassName = (bIsWorkTime ? c_sClassName_WorkCell : c_sClassName_NoWorkCell);
		
			if ( rcContext.Resolution == 0 )
			{
				sContentClassName = (bIsWorkTime ? c_sClassName_WorkCellFirst : c_sClassName_NoWorkCellFirst);
			}

			rcContext.CurrentControl.SetClassName( sContentClassName );

			// With no vertical grid lines, each content cell gets a 1px left padding.
			switch( HostControl.GridLines )
			{
				case	GridLines.None :
				case	GridLines.Horizontal :
					htcContent.SetStyle( CSSStyle.PaddingLeft, "1px" );
					break;
			}
			
			DateTime dtTime = rcContext.Day;
			int nHour = rcContext.Hour;
			// The slot's minute is the slot index times TimeInterval; for example, slot 3 with a
			// 15-minute interval gives minute 45.
			int nMinute = rcContext.Resolution * ( int ) HostControl.TimeInterval;

			DateTime dtCellTime = new DateTime( dtTime.Year, dtTime.Month, dtTime.Day, nHour, nMinute, 0 );

			object objCurrentResource = rcContext.CurrentResource;
			
			int nCellRowIndex = rcContext.RowIndex;

			// m_nPos is "<column>.<row>". The column counts slots from midnight of the first
			// render day, regardless of DayStartHour. For example, day index 1, hour 9, 4 slots
			// and slot 2 give (24 + 9) × 4 + 2 = 134; on row 5 that makes "134.5". The row part is
			// the same RowIndex written as m_nRowIdx on appointments.
			int nCellRenderIndex = ( rcContext.DayRenderIndex * 24 + nHour ) * GetResolutions() + rcContext.Resolution;
			htcContent .SetCustomAttribute( "m_nPos", nCellRenderIndex + "." + nCellRowIndex );
		}

		/// <summary>
		/// Set the color of time resolution cell
		/// </summary>
		/// <param name="hcCtrl">HTML control</param>
		/// <param name="bMinuteCell">is minute cell</param>
		protected override void SetTimeCellColors( HtmlControl hcCtrl, bool bMinuteCell )
		{
			base.SetTimeCellColors (  hcCtrl, bMinuteCell );
			// When appointment rows have no border style, time cells get a 1px left padding.
			if ( HostControl.AppointmentRowBorderStyle == BorderStyle.None )
			{
				hcCtrl.SetStyle( CSSStyle.PaddingLeft, "1px" );
			}
		}

		/// <summary>
		/// Render hidden control which are used to store schedule state information in order to 
		/// support post back.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		protected override void RenderPostBackData( ScheduleRenderingContext rcContext )
		{
			// Three hidden inputs carry the client's scroll, expand and splitter state across
			// postbacks, with IDs taken from IDManager.
			HtmlInputHidden txtScrollData = new HtmlInputHidden();
			ScheduleClientIDManager clientIDManager = IDManager;

			txtScrollData.ID =  clientIDManager.GetScrollDataID( false ) ;
			// The scroll state is "ScrollTop_ContentScrollLeft_ResourcesScrollLeft", for example
			// "120_300_0".
			txtScrollData.Value = HostControl.ScrollTop + "_" + HostControl.ContentScrollLeft +
				"_" + HostControl.ResourcesScrollLeft;
			rcContext.CurrentControl.Controls.Add( txtScrollData );
			

			HtmlInputHidden txtExpandData = new HtmlInputHidden();
			txtExpandData.ID = clientIDManager.GetExpandDataID( false ) ;
			// Expand data starts empty on every render.
			txtExpandData.Value = "";
			rcContext.CurrentControl.Controls.Add( txtExpandData );

			HtmlInputHidden txtSplitterData = new HtmlInputHidden();
			txtSplitterData.ID =  clientIDManager.GetSplitterDataID( false ) ;
			// The current splitter value is echoed back; RenderSchedule reads the same
			// HostControl.SplitterData to size the left pane.
			txtSplitterData.Value = HostControl.SplitterData;
			
			rcContext.CurrentControl.Controls.Add( txtSplitterData);
		}
		#endregion

		#region Render Function for Appointment

		/// <summary>
		/// Render appointment
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		protected override void RenderAppointments ( ScheduleRenderingContext rcContext )
		{
			// Appointments walk the same category and resource order as the content rows. The
			// RowIndex seen while rendering an appointment therefore equals the index of its
			// resource's content row.
			RenderAllCatogoriesInvoke( new FNProcessRenderElement( RenderResourceAppointment ), rcContext );
		}		

		/// <summary>
		/// Render internal appointment
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		protected override void RenderCustomAppointmentInternal( ScheduleRenderingContext rcContext )
		{
			// The appointment table has two rows. The first is a single cell spanning three
			// columns that holds the thin time strip. The second holds a left border cell, the
			// content cell and a right border cell.
			Syncfusion.Schedule.ScheduleAppointment appAppointment = rcContext.Appointment;
			
			HtmlTable htAppTable = rcContext.CurrentControl as HtmlTable;

			HtmlTableRow htrAppFirst = new HtmlTableRow();
			HtmlTableRow htrAppSecond = new HtmlTableRow();

			htAppTable.Rows.Add( htrAppFirst );
			htAppTable.Rows.Add( htrAppSecond );

			HtmlTableCell htCell = new HtmlTableCell();
			htrAppFirst.Cells.Add( htCell );
			htCell.ColSpan = 3;

			HtmlTableCell htcLeftBorder = new HtmlTableCell();
			HtmlTableCell htcContent = new HtmlTableCell();
			HtmlTableCell htcRightBorder = new HtmlTableCell();

			htrAppSecond.Cells.Add( htcLeftBorder );
			htrAppSecond.Cells.Add( htcContent );
			htrAppSecond.Cells.Add( htcRightBorder );

			SetHeight100Percent( htcContent );

			// Passing false gets the body colour, and true (further down) gets the time strip
			// colour. When the body colour is empty, neither the background nor the gradient is
			// applied.
			Color cBackColor = GetAppointmentDataColor( appAppointment, false );

			if ( !cBackColor.IsEmpty )
			{
				string sBackColor = ColorTranslator.ToHtml( cBackColor );
				htAppTable.SetStyle( CSSStyle.BackgroundColor, sBackColor );				
				SetupGradientEffect( rcContext, htAppTable );
			}

			RenderAppointmentBorder( htcLeftBorder, true );
			RenderAppointmentBorder( htcRightBorder, false );

			htCell.SetClassName( c_sClassName_AppointmentTimeCell );
			htcContent.SetClassName(c_sClassName_AppointmentContentCell);

			SetEventHandler( htcContent, EEventName.Min );

			// The move cursor is set only when the drawn piece includes the appointment's start,
			// that is for Full or Start.
			if ( HostControl.AllowAppointmentDrag && appAppointment.AllowDrag )
			{
				if ( rcContext.AppointmentRenderType == ScheduleAppointmentRenderType.Full || 
				          rcContext.AppointmentRenderType == ScheduleAppointmentRenderType.Start )
				{
					htCell.SetStyle( CSSStyle.Cursor, "move" );
				}
			}
			
			// Resize cursors follow the visible ends. The left border gets one when the start is
			// drawn (Full or Start), and the right border when the end is drawn (Full or End); a
			// ConsistOf piece gets neither.
			if ( HostControl.AllowAppointmentResize && appAppointment.AllowResize )
			{
				ScheduleAppointmentRenderType eRenderType = rcContext.AppointmentRenderType;

				if ( eRenderType == ScheduleAppointmentRenderType.Full || 
				          eRenderType == ScheduleAppointmentRenderType.Start )
				{
					htcLeftBorder.SetStyle( CSSStyle.Cursor, "e-resize"  );
				}
			
				if ( eRenderType == ScheduleAppointmentRenderType.Full || 
				          eRenderType == ScheduleAppointmentRenderType.End )
				{
					htcRightBorder.SetStyle( CSSStyle.Cursor, "w-resize"  );
				}
			}

			// Both border cells use the same 3px width as the splitter.
			htcLeftBorder.SetStyle ( CSSStyle.Width, c_nDefaultSplitterWidth + "px" ); 
			htcRightBorder.SetStyle ( CSSStyle.Width, c_nDefaultSplitterWidth + "px" );
		
			//render appointment start time
		
			HtmlBlockElement htTimeElement = new HtmlBlockElement ( );

			Color cTimeBackColor = GetAppointmentDataColor( appAppointment, true );

			if ( !cTimeBackColor.IsEmpty )
			{
				string sTimeBackColor = ColorTranslator.ToHtml( cTimeBackColor );
				htTimeElement.SetStyle( CSSStyle.BackgroundColor, sTimeBackColor);
			}

			htCell.Controls.Add ( htTimeElement );
			// The strip is a 2px-high div holding a non-breaking space in a 1px font, so the cell
			// keeps its strip without the font size stretching it.
			htTimeElement.InnerHtml = "&nbsp;";		//pad it with one space
			htTimeElement.SetClassName( c_sClassName_AppointmentTime );
			htTimeElement.SetStyle( CSSStyle.FontSize, "1px" );
			htTimeElement.SetStyle( CSSStyle.Height, "2px" );
			htCell.SetStyle( CSSStyle.Height, "1px" );

			
			//render appointment text
			HtmlBlockElement htTextPanel = new HtmlBlockElement();

			SetWidth100Percent ( htTextPanel );
			SetHeight100Percent ( htTextPanel ); 
			htTextPanel.SetStyle( CSSStyle.Padding, "hidden" );
		
			// The text is rendered into the panel while the panel is the current control, and only
			// then is the panel placed in the content cell.
			rcContext.PushCurrentControl( htTextPanel );
			RenderAppointmentText( rcContext );
			rcContext.PopCurrentControl();

			htcContent.SetStyle( CSSStyle.VerticalAlign, "top" );

			htcContent.Controls.Add( htTextPanel );
		
			// The time strip gets its own mousedown handler, separate from the two border cells.
			SetEventHandler( htCell, EEventName.OnMouseDown );
		}	

		/// <summary>
		/// Render appointment
		/// </summary>
		/// <param name="rcContext">Schedule rendering context </param>
		protected override void SetupAppointmentElementData( ScheduleRenderingContext rcContext )
		{
			// The base attributes are written first, then the horizontal-specific ones below.
			base.SetupAppointmentElementData( rcContext );

			Syncfusion.Schedule.ScheduleAppointment app = rcContext.Appointment;	
			
			
			Control ctrlCurrent = rcContext.CurrentControl;
			// m_nRowIdx links the appointment to its content row; it is the same count used in the
			// row part of m_nPos.
			ctrlCurrent.SetCustomAttribute( "m_nRowIdx", rcContext.RowIndex );

			DateTime[] arrRenderDays = HostControl.GetRenderDays();
			
			// A ConsistOf piece covers the whole window at both ends, so it gets no day indices
			// and no start or end flags.
			if ( rcContext.AppointmentRenderType != ScheduleAppointmentRenderType.ConsistOf )
			{
				int nStartDay = GetDayRenderedIndex (  app.StartTime );
				int nEndDay = GetDayRenderedIndex (  app.EndTime );

				// A start hour outside [DayStartHour, DayEndHour) is flagged m_bNoStart. If the
				// appointment starts after the visible hours, its visible part begins on the next
				// day. With hours 8 to 18, a start at 20:00 moves to the next day index, while a
				// start at 06:00 keeps its own day.
				if ( !(app.StartTime.Hour < HostControl.DayEndHour && app.StartTime.Hour >= HostControl.DayStartHour) )
				{
					ctrlCurrent.SetCustomAttribute ( "m_bNoStart", true );

					if ( app.StartTime.Hour >= HostControl.DayEndHour )
					{
						nStartDay ++;
					}
				}			

				// The end check mirrors the start check. An end hour outside [DayStartHour,
				// DayEndHour) is flagged m_bNoEnd, and an end before the visible hours moves back
				// one day. With hours 8 to 18, an end at 06:00 moves to the previous day index. An
				// end at exactly 18:00 is also flagged, but stays on its own day.
				if ( !( app.EndTime.Hour >= HostControl.DayStartHour  && app.EndTime.Hour < HostControl.DayEndHour ) )
				{
					ctrlCurrent.SetCustomAttribute ( "m_bNoEnd", true );
				
					if ( app.EndTime.Hour < HostControl.DayStartHour  )
					{
						nEndDay --;
					}
				}

				// An End piece has no visible start, so it gets no start index; likewise a Start
				// piece gets no end index.
				if ( rcContext.AppointmentRenderType != ScheduleAppointmentRenderType.End )
				{
					ctrlCurrent.SetCustomAttribute ( "m_nStartDayIdx" , nStartDay );
				}
			
				if ( rcContext.AppointmentRenderType != ScheduleAppointmentRenderType.Start )
				{
					ctrlCurrent.SetCustomAttribute ( "m_nEndDayIdx" , nEndDay );
				}
			}
		}
 
		/// <summary>
		/// if we can render one appointment
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		protected override ScheduleAppointmentRenderType GetRenderedAppointmentType( ScheduleRenderingContext rcContext )
		{
			// Min serves as "not drawn": RenderResourceAppointment skips any appointment
			// classified as Min.
			ScheduleAppointmentRenderType eRenderType = ScheduleAppointmentRenderType.Min;

			Syncfusion.Schedule.ScheduleAppointment appAppointment = rcContext.Appointment;

			// An empty or inverted hour range, or an appointment with zero or negative length, is
			// never drawn.
			if ( HostControl.DayStartHour >= HostControl.DayEndHour || appAppointment.StartTime >= appAppointment.EndTime )
			{
				return eRenderType;
			}
			
			object objResource = rcContext.CurrentResource;
			
			DateTime[] arrRenderDays = HostControl.GetRenderDays ( );

			// These lines require at least one render day. The window runs from DayStartHour on
			// the first render day to DayEndHour on the last, for example from the first day at
			// 08:00 to the third day at 18:00.
			DateTime dtStart	= arrRenderDays [ 0 ];
			DateTime dtEnd = arrRenderDays [  arrRenderDays.Length - 1 ];
			
			DateTime dtRenderStart = dtStart.AddHours ( HostControl.DayStartHour );
			DateTime dtRenderEnd = dtEnd.AddHours ( HostControl.DayEndHour );

			// Appointments are classified against the window. One that ends at or before the
			// window start is Min. One that starts before the window start is ConsistOf if it ends
			// after the window end, and End otherwise. One that starts inside the window is Full
			// or Start, unless the checks below rule it out. One that starts at or after the
			// window end is Min.
			if ( appAppointment.EndTime > dtRenderStart )
			{
				if ( appAppointment.StartTime < dtRenderStart )
				{
					eRenderType = ( appAppointment.EndTime > dtRenderEnd ) ? ScheduleAppointmentRenderType.ConsistOf : ScheduleAppointmentRenderType.End;
				}
				else if ( appAppointment.StartTime >= dtRenderStart && appAppointment.StartTime < dtRenderEnd )
				{
					bool bOutViewArea = false;

					// Appointments shorter than a day that end before the window end are tested
					// for lying only in hidden hours. For example, 19:00 to 21:00 with hours 8 to
					// 18 starts at or after DayEndHour and ends after it too, so it becomes Min.
					if ( appAppointment.StartTime.AddDays (1) > appAppointment.EndTime
						&& appAppointment.EndTime < dtRenderEnd )
					{
						if ( appAppointment.StartTime.Hour >= HostControl.DayEndHour )
						{
							if ( ScheduleUtilities.IsNoMoreHour ( appAppointment.EndTime, HostControl.DayStartHour ) 
								|| appAppointment.EndTime.Hour >= HostControl.DayEndHour )
							{
								bOutViewArea = true;
							}

						}
						else if ( ( appAppointment.StartTime.Hour < HostControl.DayStartHour ) 
							&& ScheduleUtilities.IsNoMoreHour ( appAppointment.EndTime, HostControl.DayStartHour ) )
						{
							bOutViewArea = true;
						}
					}

					if ( bOutViewArea )
					{
						eRenderType = ScheduleAppointmentRenderType.Min;
					}
					else
					{
						// Started inside the window: Full if it ends before the window end, Start
						// if it runs to or past it.
						eRenderType = ( appAppointment.EndTime < dtRenderEnd ) ? ScheduleAppointmentRenderType.Full : ScheduleAppointmentRenderType.Start;
					}
				}
			}
			return eRenderType;
		}

		/// <summary>
		/// Setup data for client scirpt and controller.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		protected override void SetupClientDataInternal ( ScheduleRenderingContext rcContext )
		{
			// After the base data, the number of render days is added as m_nDaysCount.
			base.SetupClientDataInternal ( rcContext );

			Control ctrlCurrent = rcContext.CurrentControl;
			
			DateTime[] arrRenderDays = HostControl.GetRenderDays();
			int nDayLength = arrRenderDays.Length;
			ctrlCurrent.SetCustomAttribute( "m_nDaysCount", nDayLength.ToString() );
		}

		/// <summary>
		/// Setting whether appointment text content contains appointment time or not
		/// </summary>
		/// <param name="appAppointment">The calendar appointment</param>
		/// <returns>Appointment time displayed in text</returns>
		protected override bool NeedShowAppointmentTimeInText( Syncfusion.Schedule.ScheduleAppointment appAppointment )
		{
			// The appointment time is never placed in the text here, because the horizontal layout
			// shows only the thin time strip.
			return false;
		}

		/// <summary>
		/// Get the appoinment image position you set
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		/// <returns>Rendered image position of appointment</returns>
		protected override Schedule.AppointmentImagePosition GetAppImagePosition ( ScheduleRenderingContext rcContext )
		{
			return Schedule.AppointmentImagePosition.HeaderLeft;
		}
		
		/// <summary>
		/// If we have to render the oval appointment
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		protected override bool NeedtoRenderAppointmentsOvalCorner ( ScheduleRenderingContext rcContext )
		{
			return false;
		}

		#endregion render Function for Appointment

		#region Helper Function for Render

		/// <summary>
		/// Render all host control resource/category items
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderScheduleHierarchyItem ( ScheduleRenderingContext rcContext )
		{
			// Resource takes precedence over category because RenderCatogoryInvoke keeps
			// CurrentCategory set while it iterates that category's resources.
			if ( rcContext.CurrentResource != null )
			{
				RenderResource( rcContext );
			}
			else if ( rcContext.CurrentCategory != null)
			{
				RenderCategory ( rcContext );
			}
		}


		/// <summary>
		/// Return the ordered  rendered category and resouce groups
		/// </summary>
		private void EnsureRendererCategories()
		{
			// The null check on one table stands for all three, so the grouping is built on the
			// first call only. Later changes to resources or categories are not seen by the same
			// renderer instance.
			if ( m_htResourcesWithNoExistCatogories == null )
			{
				m_htResourcesWithExistCategories = new Hashtable();
				m_htResourcesWithNoExistCatogories = new Hashtable();
				
				m_htResourcesWithEmptyCategories = new Hashtable();

				BuildRenderedCategories();
			}
		}

		/// <summary>
		/// To display the categories who belong to calendar's resources
		/// </summary>
		private void BuildRenderedCategories()
		{
			// Each resource lands in exactly one of the three tables. Take a host category "A": a
			// resource in "A" goes to the matched table, one in "B" goes to the unmatched table
			// under "B", and one with "" goes to the empty table, unless FindCategoryByName("")
			// finds a category.
			ScheduleWebResourceList lstResources = HostControl.GetResources();

			for ( int i = 0; i < lstResources.Count; i ++ )
			{
				Syncfusion.Schedule.ScheduleResource rescCurrent = lstResources [ i ] as Syncfusion.Schedule.ScheduleResource;

				IScheduleWebResource iResc = rescCurrent as IScheduleWebResource;
				// A resource that does not implement IScheduleWebResource is treated as having an
				// empty category name.
				string sResourceCategory = iResc != null ? iResc.Category : "";

				Hashtable htCategoryHash = null;
				ScheduleCategory schCategory = HostControl.FindCategoryByName( sResourceCategory );

				if ( schCategory == null )
				{
					htCategoryHash = Utilities.IsStringEmpty( sResourceCategory ) ? m_htResourcesWithEmptyCategories : m_htResourcesWithNoExistCatogories;
				}
				else
				{
					htCategoryHash = m_htResourcesWithExistCategories;
				}

				// The first resource seen for a name creates that name's list, and later ones
				// append to it. Each list keeps the order of GetResources.
				if ( htCategoryHash [ sResourceCategory ] == null )
				{
					htCategoryHash [ sResourceCategory ] = HostControl.DataSource.NewScheduleResourceList();
				}
				ScheduleWebResourceList lstCategoryResources = htCategoryHash [ sResourceCategory ] as ScheduleWebResourceList;
				lstCategoryResources.Add ( rescCurrent );				
			}
		}

		/// <summary>
		/// Render all category invoke function
		/// </summary>
		/// <param name="fnRenderFunction">FNProcessRenderElement function</param>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderAllCatogoriesInvoke ( FNProcessRenderElement fnRenderFunction , ScheduleRenderingContext rcContext )
		{
			// Host categories come first, in collection order; each one renders even without
			// resources, using an empty list. Unmatched categories follow in Hashtable order,
			// which is unspecified but the same on each walk of the unchanged table. The
			// empty-category group comes last. Both counters restart at 0 so every walk numbers
			// its rows identically.
			EnsureRendererCategories();

			rcContext.RowIndex = 0;
			rcContext.CategoryIndex = 0;

			ScheduleCategory catCategory;
			ScheduleWebResourceList lstWebResources;
			
			for ( int i = 0; i < HostControl.Categories.Count; i ++ )
			{
				catCategory = HostControl.Categories[ i ];
							
				lstWebResources = m_htResourcesWithExistCategories [ catCategory.Name ] as ScheduleWebResourceList;				

				if ( lstWebResources == null )
				{
					lstWebResources = new ScheduleWebResourceList( HostControl );
				}

				RenderCatogoryInvoke ( fnRenderFunction, rcContext, lstWebResources, catCategory );
			}

			
			foreach( DictionaryEntry de in m_htResourcesWithNoExistCatogories )
			{
				string sCategoryName = ( string ) de.Key;
				lstWebResources  = m_htResourcesWithNoExistCatogories [ de.Key ] as ScheduleWebResourceList;

				// These names matched no category when grouped, so each walk normally wraps them
				// in a new ScheduleCategory that carries only the name.
				ScheduleCategory schFindCategory = HostControl.FindCategoryByName ( sCategoryName );

				if ( schFindCategory == null )
				{
					//create a empty category, and add it in rcContext.
					schFindCategory = new ScheduleCategory ( sCategoryName );
				}
				RenderCatogoryInvoke ( fnRenderFunction, rcContext, lstWebResources, schFindCategory  );
			}

            // Resources with no category render last, under the host's default category; the group
            // is skipped when there are none.
            lstWebResources = m_htResourcesWithEmptyCategories[""] as ScheduleWebResourceList;
            if (lstWebResources != null)
            {
                ScheduleCategory schDeafultCategory = HostControl.GetDefaultCategory();
                RenderCatogoryInvoke(fnRenderFunction, rcContext, lstWebResources, schDeafultCategory);
            }
        
        }
		
		/// <summary>
		/// Invoke renderer function to render by category
		/// </summary>
		/// <param name="fnRenderFunction">Function to invoke</param>
		/// <param name="rcContext">Schedule rendering context</param>
		/// <param name="resResources">Resources included in the category</param>
		/// <param name="catCategory">Category to render</param>
		private void RenderCatogoryInvoke(FNProcessRenderElement fnRenderFunction, 
			ScheduleRenderingContext rcContext,
			ScheduleWebResourceList resResources,
			ScheduleCategory catCategory )
		{
			// The callback is invoked first with only the category set, to produce the category
			// row.
			rcContext.CurrentCategory = catCategory;
			rcContext.Resources = resResources;
			
			// render resource category
			fnRenderFunction( rcContext );

			// A category takes one row and each of its resources one more. For example, a category
			// with 3 resources starting at RowIndex 4 uses 4 for itself and 5, 6 and 7 for the
			// resources, and the next category starts at 8. CategoryIndex grows by one per
			// category.
			rcContext.RowIndex ++;
			rcContext.CategoryIndex ++;


			if ( resResources != null )
			{
				for ( int i = 0; i < resResources.Count; i ++ )
				{
					// CurrentResource is set for each call and cleared after it, so every callback
					// can tell category calls from resource calls.
					rcContext.CurrentResource = resResources [ i ];

					fnRenderFunction ( rcContext );

					rcContext.RowIndex ++;			
					rcContext.CurrentResource = null;
				}
			}

			// The category and list are cleared so no later rendering sees them.
			rcContext.CurrentCategory = null;
			rcContext.Resources = null;
		}
		
		/// <summary>
		/// Render all time resolution cells in invoking the render resolution function
		/// </summary>
		/// <param name="fnRenderFunction">FNProcessRenderElement function</param>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderTimeResolutionInvoke ( FNProcessRenderElement fnRenderFunction , ScheduleRenderingContext rcContext )
		{
			// The walk nests render day, then hour from DayStartHour up to but not including
			// DayEndHour, then slot. For example, 3 days, hours 8 to 18 and 2 slots give 60 calls.
			// Day, DayRenderIndex, Hour and Resolution are left at their last values afterwards.
			DateTime[] arrRenderDays = HostControl.GetRenderDays ( HostControl.StartDate );

			int nResolutionCount = GetResolutions();


			for ( int i = 0; i < arrRenderDays.Length; i ++ )
			{
				rcContext.Day = arrRenderDays [ i ];
				rcContext.DayRenderIndex = i;

				for ( int hour = HostControl.DayStartHour; hour < HostControl.DayEndHour; hour ++ )
				{
					rcContext.Hour = hour;
					for ( int res = 0; res < nResolutionCount; res ++ )
					{
						rcContext.Resolution = res;
						
						fnRenderFunction (rcContext );
					}
				}
			}
		}

		/// <summary>
		/// Render a hour cell under the first resolution cell of time
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderHeaderHourRow ( ScheduleRenderingContext rcContext )
		{
			// Called for every slot, but a cell is added only at slot 0. That cell spans all the
			// hour's slots, so each hour cell sits over its slot cells in the resolution row
			// below.
			if ( rcContext.Resolution == 0 )
			{
				HtmlTableRow htrCurrent = rcContext.CurrentControl as HtmlTableRow;
			
				HtmlTableCell htcHour = new HtmlTableCell();
				htrCurrent.Cells.Add( htcHour );
			
				//set the cell colspan = resolution count
			
				htcHour.ColSpan =  GetResolutions ( );
				htcHour.InnerHtml = GetHourHTML ( rcContext.Hour );
				htcHour.SetClassName( c_sClassName_TimeHourCell );

				SetTimeCellColors( htcHour , false );
			}
		}
		
		/// <summary>
		/// Adds one cell per slot to the resolution row. Each cell holds a 5px-high div of
		/// ResolutionWidth pixels, and its m_sTime attribute carries the slot's start time
		/// converted by ConvertDateTimeToClientString.
		/// </summary>
		private void RenderHeaderTimeResolutionRow( ScheduleRenderingContext rcContext )
		{		
			HtmlTableRow htrCurrent = rcContext.CurrentControl as HtmlTableRow;

			HtmlTableCell htcHour = new HtmlTableCell();
			htrCurrent.Cells.Add( htcHour );
			
			HtmlBlockElement htDiv = new HtmlBlockElement();
			htcHour.Controls.Add( htDiv );
			htDiv.InnerHtml = "&nbsp;";		//pad it with one space
			
			DateTime dtTime = rcContext.Day;
			int nMinute = rcContext.Resolution * ( int ) HostControl.TimeInterval ;
			// The slot time is built from the render day, the hour and the slot index times the
			// interval; hour 9, slot 1 and a 30-minute interval give 09:30.
			DateTime dtCellTime = new DateTime( dtTime.Year, dtTime.Month, dtTime.Day, rcContext.Hour, nMinute, 0 ); 

			htcHour.SetCustomAttribute( "m_sTime", HostControl.ConvertDateTimeToClientString( dtCellTime ) ); 			

			htcHour.SetStyle( CSSStyle.FontSize, "1px" ); 			

			htDiv.SetStyle( CSSStyle.Height,  c_nDefaultResolutionTimeRowHeight + "px" );  	
			htDiv.SetStyle( CSSStyle.Width,  HostControl.ResolutionWidth + "px" ); 		
			
			// Slot 0 of each hour gets its own class so the start of each hour can be styled
			// apart.
			string sClassName = rcContext.Resolution == 0 ? c_sClassName_TimeFirstResolutionCell : c_sClassName_TimeResolutionCell;
			htcHour.SetClassName( sClassName );	

			this.SetTimeCellColors( htcHour , true );
		}
		#endregion Function for Render Date

		#region Private Function for  Render Resource

		/// <summary>
		/// Set spilitter event handlers.
		/// </summary>
		/// <param name="htcSplitterCell">Splitter cell. </param>
		private void SetSplitterEventHandlers( HtmlTableCell htcSplitterCell )
		{
			// The handler text combines the page's script object name with the splitter method
			// call.
			string clientId = ScriptManager.ScriptObjectName;
			htcSplitterCell.SetOnMouseDown( clientId  + c_sSplitterEventHandlerDefault_OnMouseDown ); 
		}

		/// <summary>
		/// Render the content of resource name, description and info.
		/// </summary>
		/// <param name="rcContext">Rendering Context.</param>
		private void RenderResourceTitle( ScheduleRenderingContext rcContext )
		{
			// The title cell is bottom-aligned, and the title table inside it uses fixed layout
			// and full width.
			Control ctrlRoot = rcContext.CurrentControl;
			
			ctrlRoot.SetStyle( CSSStyle.VerticalAlign, "bottom" );

			HtmlBlockElement ctrlResourceTitleRootElement = new HtmlBlockElement();
			ctrlRoot.Controls.Add( ctrlResourceTitleRootElement );
			SetWidth100Percent( ctrlResourceTitleRootElement );
			ctrlResourceTitleRootElement.SetStyle( CSSStyle.Padding, "hidden" );
			
			HtmlTableEx ctrlResourceInfoTable = new HtmlTableEx();
			ctrlResourceTitleRootElement.Controls.Add( ctrlResourceInfoTable );
			ctrlResourceInfoTable.SetStyle( CSSStyle.TableLayout, "fixed" );
            ctrlResourceInfoTable.SetStyle(CSSStyle.VerticalAlign, "bottom"); 
			SetWidth100Percent( ctrlResourceInfoTable );
			
			rcContext.PushCurrentControl( ctrlResourceInfoTable );
			RenderResourceTitleRow( rcContext );
			rcContext.PopCurrentControl();
		}

		/// <summary>
		/// Render resource title row
		/// </summary>
		/// <param name="rcContext">Rendering Context.</param>
		private void RenderResourceTitleRow( ScheduleRenderingContext rcContext )
		{
			HtmlTable htCurrent = rcContext.CurrentControl as HtmlTable;

			HtmlTableRow htrResourceTitle = new HtmlTableRow();
			// The labels are fixed English strings. Each label's width comes from
			// c_arrDefaultResourceWidth at the same index, giving 150, 200 and 400 pixels.
			string[] arrTitles = new string[]{ "Name", "Description", "Info" };
            
		    for( int iIndex = 0; iIndex < arrTitles.Length; ++iIndex )
			{
				HtmlTableCell htcTitle = new HtmlTableCell();
				HtmlNoBreakElement htTitleElement = new HtmlNoBreakElement();
				htTitleElement.InnerText = arrTitles[ iIndex ];						
				htcTitle.Controls.Add( htTitleElement );
				
				htrResourceTitle.Cells.Add( htcTitle );
                htcTitle.SetStyle(CSSStyle.Width, c_arrDefaultResourceWidth[iIndex] + "px");
				htcTitle.SetAlign( HostControl.HorizontalAlign );
				
				// Left is used as a "no setting" value for HeaderBarVerticalAlign. Any other
				// value's ToString() is written as the CSS vertical-align.
				if ( HostControl.HeaderBarVerticalAlign != Syncfusion.Web.UI.TextAlign.Left )
				{
					htcTitle.SetStyle( CSSStyle.VerticalAlign, HostControl.HeaderBarVerticalAlign.ToString()  );
				}

				htcTitle.SetClassName( c_sClassName_HeaderResourceCell );	
				ApplyHTMLControlStyle( htcTitle, HostControl.HeaderResourceRowStyle );
				// Right border width is zeroed after ApplyHTMLControlStyle, so it overrides
				// whatever that style set.
				htcTitle.SetStyle( CSSStyle.BorderRightWidth, "0px" );
			}
			htCurrent.Rows.Add( htrResourceTitle );
		}

		/// <summary>
		/// Render the table to display the resource names, descriptions and infos.
		/// </summary>
		/// <param name="rcContext">Rendering Context.</param>
		private void RenderTableResources( ScheduleRenderingContext rcContext )
		{
			// The resource list sits in a div that always shows a vertical scrollbar and hides
			// horizontal overflow. A scroll handler is attached to that div.
			Control ctrContent = rcContext.CurrentControl;

			//div tag is used to make scroll bar of resources.
			HtmlBlockElement ctrlResourceScrollElement = new HtmlBlockElement();
			ctrContent.Controls.Add( ctrlResourceScrollElement );
			SetWidth100Percent( ctrlResourceScrollElement );
			SetHeight100Percent( ctrlResourceScrollElement );

			ctrlResourceScrollElement.SetStyle( CSSStyle.OverflowX , "hidden" );
			ctrlResourceScrollElement.SetStyle( CSSStyle.OverflowY , "scroll" );
			SetEventHandler( ctrlResourceScrollElement , EEventName.OnScroll );

			// all resources table element.
			HtmlTableEx ctrlResourcesTable = new HtmlTableEx();
			ctrlResourceScrollElement.Controls.Add( ctrlResourcesTable );
			ctrlResourcesTable.SetStyle( CSSStyle.TableLayout, "fixed" );
			SetWidth100Percent( ctrlResourcesTable );

			rcContext.PushCurrentControl( ctrlResourcesTable );

			// The resources table carries ExpandedImgSrc and CollapsedImgSrc attributes holding
			// the URLs of minus.gif and plus.gif.
			SetupExpandColaseImageSrcAttr( rcContext, true ); 
			SetupExpandColaseImageSrcAttr( rcContext, false ); 

			RenderAllCatogoriesInvoke ( new FNProcessRenderElement ( RenderScheduleHierarchyItem ), rcContext ); 

			rcContext.PopCurrentControl();

		}


		/// <summary>
		/// Render one resource as a row.
		/// </summary>
		/// <param name="rcContext">Rendering Context.</param>
		private void RenderResource( ScheduleRenderingContext rcContext )
		{
			HtmlTable htCurrent = rcContext.CurrentControl as HtmlTable;

			Syncfusion.Schedule.ScheduleResource objResource = rcContext.CurrentResource;

			// At run time every resource row is emitted, and rows under collapsed categories are
			// hidden below. In the designer, resources of collapsed categories are left out
			// entirely.
			if ( !Utilities.IsDesignTime() || ( rcContext.CurrentCategory == null || rcContext.CurrentCategory.Expanded ) )
			{
				HtmlTableRow htrResource = new HtmlTableRow();
				
				//custom attribute settings
				ScheduleWebResourceList lstResource = HostControl.GetResources ( );
				// m_nID is the resource's position in GetResources, not its UniqueID.
				int nResourceIndex = lstResource.IndexOf ( rcContext.CurrentResource );

				htrResource.SetCustomAttribute( "m_nID", nResourceIndex );
				htrResource.SetCustomAttribute( "m_sName",  objResource.Name );
			
				IScheduleWebResource webResource = objResource as IScheduleWebResource;
				string sDescription = ( webResource != null ) ? webResource.Description : "";
				string sInfo = ( webResource != null ) ? webResource.Info : "";

				// Each row gets three cells: name, description and info. Empty values become a
				// non-breaking space so the cell keeps its height; other values go in as
				// InnerText.
				string[] arrCellContent = new string[]{ objResource.Name , sDescription, sInfo};
				for ( int iIndex = 0; iIndex < arrCellContent.Length; ++ iIndex)
				{
					HtmlTableCell htcMainCell = new HtmlTableCell();
					HtmlBlockElement htiiBlock = new HtmlBlockElement();
					HtmlNoBreakElement htnbContent = new HtmlNoBreakElement();
					
					if ( Utilities.IsStringEmpty(arrCellContent[ iIndex ]) )
					{
						htnbContent.InnerHtml = "&nbsp;";
					}
					else
					{
						htnbContent.InnerText = arrCellContent[ iIndex ];
					}
					
					htcMainCell.Controls.Add( htiiBlock );
					htrResource.Cells.Add( htcMainCell );

					
					HtmlTableEx ctrlSubTable = new HtmlTableEx();
					HtmlTableRow ctrlSubTableRow = new HtmlTableRow();
	    
					htiiBlock.Controls.Add( ctrlSubTable );
					ctrlSubTable.Rows.Add( ctrlSubTableRow );
					
					SetHeight100Percent( ctrlSubTable );
					
					HtmlTableCell ctrlSubTableCell = new HtmlTableCell();
					ctrlSubTableRow.Cells.Add( ctrlSubTableCell );
					ctrlSubTableCell.Controls.Add( htnbContent );

					//set left padding for text in first cell
					if ( iIndex == 0 )
					{
						int nPad = c_nDefaultSubResourcePadding;
						ctrlSubTableCell.SetStyle( CSSStyle.PaddingLeft, nPad + "px" );
					}

					htcMainCell.SetStyle( CSSStyle.Width,  c_arrDefaultResourceWidth[iIndex] + "px");

					// Resource rows under a collapsed category are emitted with display:none.
					if ( rcContext.CurrentCategory != null && !rcContext.CurrentCategory.Expanded )
					{
						htrResource .SetStyle( CSSStyle.Display, "none" );	
					}
					
					htiiBlock.SetStyle( CSSStyle.Padding, "hidden" );

					// The block height equals ResolutionHeight, the same height RenderContentCell
					// gives each content cell, so resource rows line up with content rows.
					htiiBlock.SetStyle ( CSSStyle.Height, HostControl.ResolutionHeight + "px" );
					Style htmlStyle = HostControl.ResourceRowStyle;
					ApplyHTMLControlStyle( htcMainCell, htmlStyle );

					// The class is ResourceCell, unless auto-format is off and ResourceRowStyle
					// has a non-empty CssClass, which then replaces it.
					string sClassName = c_sClassName_ResourceCell;
					if( !UseAutoFormat && !Utilities.IsStringEmpty( htmlStyle.CssClass )  )
					{
						sClassName =  htmlStyle.CssClass;
					}
					htcMainCell.SetClassName( sClassName);

					// When a border width is set, the border style is cleared and that width is
					// applied to the left side only. With BorderStyle.None, a 1px bottom border
					// width is set instead.
					Unit unitWidth = HostControl.ResourceRowStyle.BorderWidth;
					if( !unitWidth.IsEmpty )
					{
						htcMainCell.ClearStyle( CSSStyle.BorderStyle );
						htcMainCell.SetStyle( CSSStyle.BorderLeftWidth, HostControl.ResourceRowStyle.BorderWidth.ToString() );
					}
					if ( HostControl.ResourceRowStyle.BorderStyle == BorderStyle.None )
					{
						htcMainCell.SetStyle( CSSStyle.BorderBottomWidth, "1px" );			
					}
				}
				htCurrent.Rows.Add( htrResource );
			}
		}

		/// <summary>
		/// Render composite script element
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderCategory( ScheduleRenderingContext rcContext )
		{
			HtmlTable htCurrent = rcContext.CurrentControl as HtmlTable;

			ScheduleCategory	catCategory = rcContext.CurrentCategory;

			HtmlTableRow htrCategory = new HtmlTableRow();

			// The short name falls back to Name when ShortName is empty.
			string sShortName = Utilities.IsStringEmpty( catCategory.ShortName ) ? catCategory.Name : catCategory.ShortName;
            htrCategory.SetCustomAttribute( "m_sShortName", sShortName );           

            Color cTimeSpanColor = catCategory.TimeSpanColor;
			if ( !(cTimeSpanColor.IsEmpty) )
			{
				string colortimespan = ColorTranslator.ToHtml( catCategory.TimeSpanColor );
                htrCategory.SetCustomAttribute( "m_sTimeSpanColor", colortimespan );                    
			}

			Color cBackColor = catCategory.BackColor;
			if ( !(cBackColor.IsEmpty) )
			{
				
				string colorbackcolor = ColorTranslator.ToHtml( catCategory.BackColor );
				htrCategory.SetCustomAttribute( "m_sBackColor", colorbackcolor );
				
				// The end colour of the gradient is derived from BackColor, and both colours are
				// written only when BackColor is set.
				Color cBackEndColor = GetEndGradientEffectColor( catCategory.BackColor );
				string colorbackend = ColorTranslator.ToHtml( cBackEndColor );
				htrCategory.SetCustomAttribute( "m_sBackEndColor" , colorbackend );
			}			

			string[] arrContentCell = new string[]{ catCategory.Name , catCategory.Description, catCategory.Info};
			// The category row is pushed so that SetupCategoryData writes its attributes onto this
			// row.
			rcContext.PushCurrentControl( htrCategory );
			// custom attribute settings
			SetupCategoryData( rcContext );

			for ( int iIndex = 0; iIndex < arrContentCell.Length; iIndex ++ )
			{
				HtmlTableCell htcCategory = new HtmlTableCell();
				
				HtmlBlockElement htBlock = new HtmlBlockElement();
				htcCategory.Controls.Add( htBlock );
				htBlock.SetStyle( CSSStyle.Padding, "hidden" );
				htBlock.SetStyle( CSSStyle.Height ,  HostControl.ResolutionHeight + "px");

				HtmlNoBreakElement htnbElement = new HtmlNoBreakElement();			
				if ( Utilities.IsStringEmpty( arrContentCell[ iIndex ] ) )
				{
					htnbElement .InnerHtml = "&nbsp;";
				}
				else
				{
					htnbElement .InnerText = arrContentCell[ iIndex ];
				}

				HtmlTableEx htCategoryElementTable = new HtmlTableEx();
				HtmlTableRow htrCategoryElementRow = new HtmlTableRow();

				htBlock.Controls.Add( htCategoryElementTable );
				htCategoryElementTable.Rows.Add( htrCategoryElementRow );
				
				SetHeight100Percent( htCategoryElementTable );
			
				// Only the name cell gets the expand/collapse image: minus when expanded, plus
				// when collapsed. The image is marked with m_bExpImg and hidden, though still
				// taking space, when the category has no resources.
				if ( iIndex == 0 )
				{
					HtmlTableCell htcImageCell = new HtmlTableCell();
					HtmlImage imgControl = new HtmlImage();

					htrCategoryElementRow.Cells.Add( htcImageCell );
					htcImageCell .Controls.Add (  imgControl );

					string sImageUrl = catCategory.Expanded ? "minus.gif" : "plus.gif";

					imgControl.Src = WebResourceManager.GetWebResourceUrl(EResourceFileType.Image, EResourceScope.Calendar , sImageUrl );
					if ( rcContext.Resources.Count == 0 )
					{
					    imgControl.SetStyle( CSSStyle.Visibility, "hidden");
					}

					SetEventHandler ( imgControl , EEventName.Min );
					imgControl.SetCustomAttribute( "m_bExpImg", "true" );			
				}

				HtmlTableCell htcContentCell = new HtmlTableCell();
				htrCategoryElementRow.Cells.Add( htcContentCell );
				htcContentCell .Controls.Add (  htnbElement );
				SetHeight100Percent( htcContentCell );
				htcContentCell.SetStyle( CSSStyle.VerticalAlign, "middle" );
				
				htcCategory.SetClassName( c_sClassName_ResourceCell );			

				htrCategory.Cells.Add( htcCategory ) ;
				ApplyHTMLControlStyle( htcCategory, HostControl.ResourceRowStyle );
				htcCategory.SetStyle( CSSStyle.Width, c_arrDefaultResourceWidth[iIndex] + "px");

				Unit unitWidth = HostControl.ResourceRowStyle.BorderWidth;
				if( !unitWidth.IsEmpty )
				{
					htcCategory.ClearStyle( CSSStyle.BorderStyle );
					htcCategory.SetStyle( CSSStyle.BorderLeftWidth, HostControl.ResourceRowStyle.BorderWidth.ToString() );
				}
				if ( HostControl.ResourceRowStyle.BorderStyle == BorderStyle.None )
				{
					htcCategory.SetStyle( CSSStyle.BorderBottomWidth, "1px" );
				}

			}

			rcContext.PopCurrentControl();
			
			htCurrent.Rows.Add( htrCategory );
		}
		/// <summary>
		/// Puts the URL of minus.gif (true) or plus.gif (false) on the current control as
		/// ExpandedImgSrc or CollapsedImgSrc. RenderTableResources calls it once for each value.
		/// </summary>
		private void SetupExpandColaseImageSrcAttr( ScheduleRenderingContext rcContext, bool bExpand )
		{
			string sImageUrl = bExpand ? "minus.gif" : "plus.gif";
			string url = WebResourceManager.GetWebResourceUrl(EResourceFileType.Image, EResourceScope.Calendar , sImageUrl );
			
			string sAttr = bExpand ? "ExpandedImgSrc" : "CollapsedImgSrc";
			rcContext.CurrentControl.SetCustomAttribute( sAttr, url  );
			
		}

		/// <summary>
		/// Setup category data for client scirpt and controller.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		private void SetupCategoryData( ScheduleRenderingContext rcContext )
		{
			Control ctrlCurrent = rcContext.CurrentControl;

			// m_bExpanded is written only for expanded categories; a missing attribute means
			// collapsed.
			if ( rcContext.CurrentCategory.Expanded )
			{
			    ctrlCurrent.SetCustomAttribute( "m_bExpanded", "true" );
			}
			
			// m_nRowIdx here is the category's own row number from RenderCatogoryInvoke. m_sName
			// comes from the category's ToString(), not from Name.
			ctrlCurrent.SetCustomAttribute( "m_nResCount", rcContext.Resources.Count.ToString() );
			ctrlCurrent.SetCustomAttribute( "m_nRowIdx", rcContext.RowIndex.ToString() );
			ctrlCurrent.SetCustomAttribute( "m_nCategoryIdx", rcContext.CategoryIndex.ToString() );

		    ctrlCurrent.SetCustomAttribute( "m_sName", rcContext.CurrentCategory.ToString() );
		}

		#endregion Private Function for  Render Resource

		#region Private Function for Render

		/// <summary>
		/// Render one resource content as row.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		private void RenderOneResourceContent ( ScheduleRenderingContext rcContext )
		{
			DateTime[] arrDays = HostControl.GetRenderDays();
			int nDayCount = arrDays.Length;	
		}
		
		/// <summary>
		/// Render date navigation element.
		/// </summary>
		/// <param name="rcContext">schedule rendering context</param>
		private void RenderDayNavigation( ScheduleRenderingContext rcContext )
		{		
			// Relative positioning makes the absolutely positioned navigator buttons anchor to
			// this element.
			Control ctrlRoot = rcContext.CurrentControl;
			ctrlRoot.SetStyle( CSSStyle.Position, "relative" );

			//render the navigation
			RenderDayNavigateButton( rcContext, false );
			RenderDayNavigateButton( rcContext, true );
		}

		/// <summary>
		/// Render one navigate button for left or right.
		/// </summary>
		/// <param name="rcContext">Rendering context</param>
		/// <param name="bNext">Is next</param>
		private void RenderDayNavigateButton( ScheduleRenderingContext rcContext, bool bNext )
		{
			// The back button is disabled when the first render day equals GetRealMinDate, and the
			// forward button when the last render day equals GetRealMaxDate.
			DateTime[] arrDisplayDays = HostControl.GetRenderDays();

			//Disable Navigator button if the start date is the min date.
			bool bEnableNavigator = (bNext && HostControl.GetRealMaxDate() != arrDisplayDays[arrDisplayDays.Length-1] ) || (!bNext && HostControl.GetRealMinDate() != arrDisplayDays[0]);
			

			ScheduleButtonType buttonType = bNext ? ScheduleButtonType.Forward : ScheduleButtonType.BackWard;
			HtmlButton htmlButton = BuildButtonWithImage( buttonType, bEnableNavigator );
			
			rcContext.CurrentControl.Controls.Add( htmlButton );
			// Both buttons are emitted hidden at the top-left corner of the padding element.
			htmlButton.SetStyle( CSSStyle.Display, "none" );
			htmlButton.SetStyle( CSSStyle.Position, "absolute" );
			htmlButton.SetStyle( CSSStyle.Top, "0px" ); 
			htmlButton.SetStyle( CSSStyle.Left, "0px" );
		}

		/// <summary>
		/// Pixel widths of the Name, Description and Info columns, indexed the same way in the
		/// title, resource and category rows.
		/// </summary>
		private static readonly int[] c_arrDefaultResourceWidth = new int[] { 150, 200, 400 };
		#endregion Private Function for Render

	#region RenderHeaderTime

		/// <summary>
		/// Render header time
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderHeaderTime( ScheduleRenderingContext rcContext )
		{			
			// Two rows: the hour row comes first, with one cell per hour, then the resolution row,
			// with one cell per slot. Both walk the same day, hour and slot sequence, so their
			// columns line up with the content cells.
			HtmlTable htHeader = rcContext.CurrentControl as HtmlTable;
			
			ScheduleClientIDManager clientIDManager = IDManager;

			htHeader.SetStyle( CSSStyle.VerticalAlign, "bottom" ); 
			
			HtmlTableRow htrHour = new HtmlTableRow();
			HtmlTableRow htrResolution = new HtmlTableRow();

			htHeader.Rows.Add( htrHour );
			htHeader.Rows.Add( htrResolution );

			rcContext.PushCurrentControl( htrHour );
			RenderTimeResolutionInvoke( new FNProcessRenderElement( RenderHeaderHourRow ), rcContext );
			
			// After the hour cells, RenderNonScrollUpElement appends its Time element to the same
			// row; it appends the Resolution element after the slot cells below.
			RenderNonScrollUpElement( rcContext, RenderNonScrollElementType.Time );

			rcContext.PopCurrentControl( );
			
			rcContext.PushCurrentControl( htrResolution );

			// The resolution row gets a fixed client ID from IDManager.
			htrResolution.ID = clientIDManager.GetResolutionTRID( );

			RenderTimeResolutionInvoke( new FNProcessRenderElement( RenderHeaderTimeResolutionRow ), rcContext );

			RenderNonScrollUpElement( rcContext, RenderNonScrollElementType.Resolution );

			rcContext.PopCurrentControl( );
		}
		#endregion //RenderHeaderTime
	
		#region RenderContent 

		/// <summary>
		/// Render content
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>		
		private void RenderContent( ScheduleRenderingContext rcContext  )
		{
			// The content container is positioned relative, always shows a vertical scrollbar, and
			// shows a horizontal one as needed. The host's BackColor, when set, goes on both the
			// container and the table.
			Control ctrlRoot = rcContext.CurrentControl;
			
			HtmlBlockElement htContent = new HtmlBlockElement();
			ctrlRoot.Controls.Add( htContent );
			htContent.SetClassName(c_sClassName_ContentContainer);              
            Color cBackColor = ((WebControl)this.HostControl).BackColor;
            if (!cBackColor.IsEmpty)
            {
                htContent.SetStyle(CSSStyle.BackgroundColor, ColorTranslator.ToHtml(((WebControl)HostControl).BackColor));
            }

			htContent.SetStyle( CSSStyle.Position, "relative" );
			htContent.SetStyle( CSSStyle.OverflowY, "scroll" );
			htContent.SetStyle( CSSStyle.OverflowX, "auto" );

			SetWidth100Percent( htContent);
			SetHeight100Percent( htContent);

			SetEventHandler( htContent, EEventName.OnScroll );

			HtmlTableEx htTable = new HtmlTableEx();
			htContent.Controls.Add( htTable );
			htTable.SetClassName( c_sClassName_ContentTable );

			ScheduleClientIDManager clientIDManager = IDManager;
			htTable.ID = clientIDManager.GetContTblID( );
			if ( !( ((WebControl)HostControl).BackColor.IsEmpty ) )
			{
				htTable.SetStyle( CSSStyle.BackgroundColor, ColorTranslator.ToHtml( ((WebControl)HostControl).BackColor) );
			}
			
			rcContext.PushCurrentControl( htTable );
			// Client data such as m_nDaysCount is written onto the content table before any row is
			// added.
			SetupClientDataInternal( rcContext );
			
			// Rows come from the same category walk as the resource list, so content row k belongs
			// to resource-list row k.
			RenderAllCatogoriesInvoke( new FNProcessRenderElement ( RencerContentRow ), rcContext );
			rcContext.PopCurrentControl();
		}

		/// <summary>
		/// Render a content row.  as each row  repesent one resource's day schedule.
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RencerContentRow ( ScheduleRenderingContext rcContext )
		{
			HtmlTable htTable = rcContext.CurrentControl as HtmlTable;
			
			// At run time every row is emitted. In the designer, category rows are always emitted,
			// but resource rows only when their category is expanded.
			if ( !Utilities.IsDesignTime() || ( rcContext.CurrentResource == null) || rcContext.CurrentCategory.Expanded )
			{
				HtmlTableRow htr = new HtmlTableRow();
				htTable.Rows.Add( htr );
				
				// At run time, resource rows under a collapsed category are emitted hidden;
				// category rows always stay visible.
				if ( rcContext.CurrentCategory != null && ( !rcContext.CurrentCategory.Expanded ) 
					&& ( rcContext.CurrentResource != null ))
				{
					htr .SetStyle( CSSStyle.Display, "none" );	
				}

				rcContext.PushCurrentControl( htr );
				// Every row, category rows included, gets the full set of cells: render days ×
				// visible hours × slots.
				RenderTimeResolutionInvoke( new FNProcessRenderElement ( RenderContentCell ), rcContext) ;
				rcContext.PopCurrentControl();
			}
		}

		/// <summary>
		/// Render each schedule cell in content table
		/// </summary>
		/// <param name="rcContext">Schedule rendering context</param>
		private void RenderContentCell ( ScheduleRenderingContext rcContext )
		{
			HtmlTableRow htrContent = rcContext.CurrentControl as HtmlTableRow;

			HtmlTableCell htcCell = new HtmlTableCell();
			htrContent.Cells.Add( htcCell );
						
			rcContext.PushCurrentControl( htcCell );
			// The cell is pushed so that the virtual SetupContentCell sees it as the current
			// control.
			SetupContentCell( rcContext );
			rcContext.PopCurrentControl();

			HtmlBlockElement htDiv = new HtmlBlockElement();
			htcCell.Controls.Add( htDiv );
			// The inner div sets the cell size to ResolutionWidth by ResolutionHeight pixels, and
			// the space keeps it from collapsing.
			htDiv.InnerHtml  =  "&nbsp;";	//pad it with one space
			htDiv.SetStyle( CSSStyle.Height,  HostControl.ResolutionHeight + "px" );  
			htDiv.SetStyle( CSSStyle.Width,  HostControl.ResolutionWidth + "px" ); 
		
		}

		/// <summary>
		/// Render resource row's schedule appointments.
		/// </summary>
		/// <param name="rcContext">schedule rendering context</param>
		private void RenderResourceAppointment ( ScheduleRenderingContext rcContext  )
		{
			// Category calls, where no resource is set, draw nothing.
			if ( rcContext.CurrentResource != null )
			{
				int nResourceUniqueID = rcContext.CurrentResource.UniqueID;

				// Appointments are walked from last to first. Only those whose Owner equals this
				// resource's UniqueID and that are not all-day are considered, so all-day
				// appointments are never drawn in this layout.
				ArrayList arrLayerApps = BuildOrderedAppointments ();
					
				for ( int i = arrLayerApps.Count - 1; i >= 0; i -- )
				{	
					Syncfusion.Schedule.ScheduleAppointment appAppointment = arrLayerApps [ i ] as Syncfusion.Schedule.ScheduleAppointment;

					if ( appAppointment.Owner == nResourceUniqueID )
					{
						if ( !appAppointment.AllDay )
						{
							rcContext.Appointment = appAppointment;
							
							// Each appointment is classified, drawn unless it is Min, and then
							// cleared from the context, so later steps never see a stale
							// appointment or render type.
							rcContext.AppointmentRenderType = GetRenderedAppointmentType( rcContext );
							
							if ( rcContext.AppointmentRenderType  != ScheduleAppointmentRenderType.Min )
							{
								RenderAppointment( rcContext );
							}	

							rcContext.AppointmentRenderType = ScheduleAppointmentRenderType.Min ;
							rcContext.Appointment = null;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Render the border of appointment element.
		/// </summary>
		/// <param name="ctrlBorder">Border element</param>
		/// <param name="bLeft">Bool value indicate whether it's left border</param>
		private void RenderAppointmentBorder( Control ctrlBorder, bool bLeft )
		{
			// Each border cell gets a 1px font and a 3px-wide, full-height div holding a space,
			// then a mousedown handler and the left or right border class.
			ctrlBorder.SetStyle( CSSStyle.FontSize, "1px" );

			HtmlBlockElement htBorderDiv = new HtmlBlockElement();
			ctrlBorder.Controls.Add( htBorderDiv );
			htBorderDiv.InnerHtml = "&nbsp;";
			htBorderDiv.SetStyle( CSSStyle.Width, c_nDefaultSplitterWidth + "px" );
			SetHeight100Percent( htBorderDiv );

			SetEventHandler( ctrlBorder, EEventName.OnMouseDown ); 
		
			string sClassName = bLeft ? c_sClassName_AppointmentBorderLeftCell : c_sClassName_AppointmentBorderRightCell;
			ctrlBorder.SetClassName( sClassName );
		}

		#endregion //RenderContent
	}
}
