/*
 * Builds the HTML table tree for a schedule view in which time runs down the page and each
 * rendered day is split into one column per resource, with an optional view strip, a side calendar
 * and a header holding resource captions and all-day appointments. The methods share a rendering
 * context: each one reads the container it must fill from rcContext.CurrentControl, creates
 * tables, rows or cells, pushes a child as the new current control, calls the next renderer and
 * pops it again. The same context carries loop state (Day, DayRenderIndex, ResourceIndex,
 * ResourceRenderIndex, CurrentResource, Hour, Resolution, Appointment). Outer loops set that state
 * before the cell and appointment renderers read it, so those renderers only work when called from
 * inside the loops. Cells also get CSS class names and custom attributes such as grid coordinates,
 * dates, times and resource IDs written into the markup.
 */
namespace Syncfusion.Web.UI.WebControls.Tools.ScheduleControl 
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Syncfusion.Schedule;
	using Syncfusion.Web.UI.WebControls.Base;
	using Syncfusion.Web.UI.WebControls.Tools.Common;
	using Syncfusion.Web.UI.WebControls.Tools;
	using Syncfusion.Web.UI.HTML;
	using Syncfusion.Web.UI;
	using CSSStyle = Syncfusion.Web.UI.CSSManager.CSSStyle;

	internal class ScheduleRendererVertical : ScheduleRendererBase
	{
		/// <summary>
		/// CSS class names written onto layout elements; the same names are used for every schedule
		/// instance.
		/// </summary>
		private const string c_sClassName_ContentContainer = "ContentContainer";
		private const string c_sClassName_HeaderCont = "HeaderCont";
		private const string c_sClassName_CalendarCont = "CalendarCont";
		private const string c_sClassName_ToolBarCont = "ToolBarCont";
		private const string c_sClassName_TopLeftIndentCell = "TopLeftIndentCell";
		private const string c_sClassName_HeaderResourceCell = "HeaderResourceCell";
		private const string c_sClassName_HeaderResourceCellToDay = "HeaderResourceCellToDay";
		private const string c_sClassName_TimeHourCell = "TimeHourCell";
		private const string c_sClassName_TimeHourCellOneHour = "TimeHourCellOneHour";
		private const string c_sClassName_TimeMinuteCell = "TimeMinuteCell";
		private const string c_sClassName_ResourcePaddingCell = "ResourcePaddingCell";
		private const string c_sClassName_WorkCell = "WorkCell";
		private const string c_sClassName_WorkCellEnd = "WorkCellEnd";
		private const string c_sClassName_NoWorkCell = "NoWorkCell";
		private const string c_sClassName_NoWorkCellEnd = "NoWorkCellEnd";

		/// <summary>
		/// CSS class names for appointment and all-day elements; these are instance fields rather
		/// than constants, but nothing in this class assigns them after construction.
		/// </summary>
		private string c_sClassName_AllDayAppointment = "AllDayAppointment";
		private string c_sClassName_AllDayAppointmentsCont = "AllDayAppointmentsCont";
		private string c_sClassName_AllDayAppointmentsContEmpty = "AllDayAppointmentsContEmpty";
		private string c_sClassName_AppointmentTime = "AppointmentTime";
		private string c_sClassName_AppointmentContentCell = "AppointmentContentCell";
		private string c_sClassName_AppointmentTimeCell = "AppointmentTimeCell";
		private string c_sClassName_AppointmentBorderTopCell = "AppointmentBorderTopCell";
		private string c_sClassName_AppointmentBorderBottomCell = "AppointmentBorderBottomCell";
		
		public ScheduleRendererVertical( Schedule schHostControl ) : base( schHostControl ){}

		protected internal override void BuildScriptElements(ScheduleWebResourceManager shwrmResourceManager)
		{
			// The base scripts are registered first, then the script for this layout is added at
			// control scope.
			base.BuildScriptElements(shwrmResourceManager);

			shwrmResourceManager.RegisterClientScriptResource("schedule.js", EResourceScope.Control);
		}

		protected override void RenderSchedule( ScheduleRenderingContext rcContext )
		{
			// Expects the context's current control to be the outer table; the view strip row, if
			// any, is added to it before the main row so it appears on top.
			HtmlTable curTable = rcContext.CurrentControl as HtmlTable;

			if (HostControl.ViewStrip)
			{
				rcContext.PushCurrentControl(curTable);
				RenderViewStripContainer(rcContext);
				rcContext.PopCurrentControl();
			}
			HtmlTableRow tr = new HtmlTableRow();
			curTable.Rows.Add(tr);

			rcContext.PushCurrentControl(tr);
			// The calendar cell is added to the row before or after the content cell, so its
			// position decides whether the calendar ends up left or right of the schedule; with
			// any other position no calendar cell is rendered.
			if ( HostControl.CalendarPosition == ScheduleCalendarPosition.Left )
			{	
				RenderCalendar( rcContext );
			}
			
			HtmlTableCell tdContent = new HtmlTableCell();
			tr.Cells.Add( tdContent );

			rcContext.PushCurrentControl( tdContent );
			RenderScheduleVisualDays( rcContext );
			rcContext.PopCurrentControl();
			
			if ( HostControl.CalendarPosition == ScheduleCalendarPosition.Right )
			{	
				RenderCalendar( rcContext );
			}
			
			rcContext.PopCurrentControl();
		}

		private void RenderScheduleVisualDays( ScheduleRenderingContext rcContext )
		{
			// Fills the content cell with a two-row table: the header row (resource captions,
			// all-day row) above the scrolling time grid.
			HtmlTableCell curControl = rcContext.CurrentControl as HtmlTableCell;

			SetHeight100Percent( curControl );
			SetWidth100Percent( curControl);

			HtmlTableEx tbl = new HtmlTableEx();
			HtmlTableRow trHeader = new HtmlTableRow();
			HtmlTableRow trContent = new HtmlTableRow();

			SetWidth100Percent( tbl );
			SetHeight100Percent( tbl );

			curControl.Controls.Add( tbl );
			tbl.Rows.Add( trHeader );
			tbl.Rows.Add( trContent );

			rcContext.PushCurrentControl( trHeader );
			RenderHeaderContainer( rcContext );
			rcContext.PopCurrentControl();

			rcContext.PushCurrentControl( trContent );
			RenderScheduleContentTable( rcContext );
			rcContext.PopCurrentControl();
		}
		
		
		private void RenderCalendar( ScheduleRenderingContext rcContext )
		{
			// Appends a cell to the current row and moves the host's calendar control into a fixed
			// 160px wide div inside it.
			HtmlTableRow tr = rcContext.CurrentControl as HtmlTableRow;
			HtmlTableCell tdCalendar = new HtmlTableCell();
			tr.Cells.Add( tdCalendar );
			
			tdCalendar.SetClassName( c_sClassName_CalendarCont );
			tdCalendar.VAlign = "top";

			// Outside design time the calendar is written with display none; at design time it
			// stays visible.
			if (!Utilities.IsDesignTime() )
			{
				HostControl.Calendar.SetStyle( CSSStyle.Display, "none" );
			}		

			HtmlBlockElement divBlock = new HtmlBlockElement();
			tdCalendar.Controls.Add( divBlock );
			
			divBlock.Controls.Add( HostControl.Calendar );
			SetHeight100Percent( divBlock );
			divBlock.SetStyle( CSSStyle.Width, "160px" );
		}

		protected override void RenderHeader( ScheduleRenderingContext rcContext )
		{
			// Header table layout: header bar rows first, then the resource caption row, then the
			// all-day row only when the host enables it; fixed table layout keeps the columns from
			// resizing to fit their content.
			Control curControl = rcContext.CurrentControl;
			
			SetWidth100Percent( curControl );

			HtmlTableEx tbl = new HtmlTableEx();
			SetWidth100Percent( tbl );
			tbl.SetStyle( CSSStyle.TableLayout,"fixed");

			
			curControl.Controls.Add( tbl );

			rcContext.PushCurrentControl( tbl );
			RenderHeaderBar( rcContext );
			rcContext.PopCurrentControl();

			HtmlTableRow trResource = new HtmlTableRow();
			tbl.Rows.Add( trResource );
			
			rcContext.PushCurrentControl( trResource );
			RenderResources( rcContext );
			rcContext.PopCurrentControl();

			// Render All day appointments if any,
			if (HostControl.AllDayAppointmentRowVisible)
			{
				HtmlTableRow trAllDay = new HtmlTableRow();
				tbl.Rows.Add( trAllDay );

				rcContext.PushCurrentControl( trAllDay );
				RenderAllDayAppointments( rcContext );
				rcContext.PopCurrentControl();
			}
		}

		protected override void SetupContentCell( ScheduleRenderingContext rcContext )
		{
			base.SetupContentCell( rcContext );

			// Called with a single grid content cell as the current control; the context must
			// already hold Day, Hour, Resolution, CurrentResource and the render indexes from the
			// enclosing loops.
			HtmlTableCell curCell = rcContext.CurrentControl as HtmlTableCell;

			// get the work time attribute
			bool bIsWorkTime = GetIsWorkTime( rcContext.Hour );
			string sClassName = bIsWorkTime ? c_sClassName_WorkCell : c_sClassName_NoWorkCell;

			ScheduleAutoFormatSettingBase setAutoFormat;

			// The today border is drawn only for today's column, when the now indicator is
			// supported and auto-format is in use: a 2px right border on the last rendered
			// resource (or the default resource) and a 2px bottom border on the very last row of
			// the day.
			if ( HasEqualYearMonthDay( rcContext.Day , DateTime.Today ) && GetIsSupportedNowIndicator() && base.UseAutoFormat )
			{
				setAutoFormat = HostControl.OwnAutoFormatImpl.CurrentAutoFormat;
				if (setAutoFormat.ShowNowIndecatorBorder)
				{
					string sBorder = GetBorderFormat( 2, setAutoFormat.NowIndecatorBorderColor );
					ScheduleWebResourceList rsResources = HostControl.GetResources();
					if (HostControl.GetRenderResourcesCount()-1 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
					{
						curCell.SetStyle( CSSStyle.BorderRight, sBorder );
					}
					if (rcContext.Hour == HostControl.DayEndHour-1 && rcContext.Resolution == GetResolutions() - 1)
					{
						curCell.SetStyle( CSSStyle.BorderBottom, sBorder );
					}
				}
			}
			// The last resolution row of each hour gets the "End" variant of the work or non-work
			// class, which marks where each hour ends.
			if (rcContext.Resolution == GetResolutions()-1)
			{
				sClassName = bIsWorkTime ? c_sClassName_WorkCellEnd : c_sClassName_NoWorkCellEnd;
			}
		
			curCell.SetClassName( sClassName );

			// Grid coordinates of the cell: nX counts columns across all rendered days and nY
			// counts rows from DayStartHour. Example: 3 rendered resources, day index 1 and
			// resource render index 2 give nX = 2 + 3*1 = 5; DayStartHour 8, Hour 10, 2
			// resolutions and resolution 1 give nY = (10-8)*2 + 1 = 5.
			int nX = GetResourceRenderIndex( rcContext.CurrentResource ) + HostControl.GetRenderResourcesCount() * rcContext.DayRenderIndex;
			int nY = ( rcContext.Hour - HostControl.DayStartHour ) * GetResolutions() + rcContext.Resolution;
			
			curCell.SetCustomAttribute( "m_nX", nX );
			curCell.SetCustomAttribute( "m_nY", nY );
		}

		protected override ScheduleAppointmentRenderType GetRenderedAppointmentType(ScheduleRenderingContext rcContext)
		{
			// Classifies how the appointment in the context crosses the visible hours of
			// rcContext.Day: Start, Middle, End or Full. If no branch matches, the result stays
			// Min. Nothing is classified when the day range is empty or the appointment has zero
			// or negative length, or when its owner resource is not in the rendered window.
			ScheduleAppointmentRenderType renderType = ScheduleAppointmentRenderType.Min;

			ScheduleAppointment app = rcContext.Appointment;

			if (HostControl.DayStartHour < HostControl.DayEndHour &&
				app.StartTime < app.EndTime)
			{
				ScheduleWebResourceList Resources = HostControl.GetResources();
				
				ScheduleResource res = Resources.Find(app.Owner) as ScheduleResource;

				if (res != null && IsRendered(res))
				{
					DateTime day = (DateTime)rcContext.Day;
					// Example with Day at midnight, DayStartHour 8 and DayEndHour 18: 09:00 to
					// 10:30 that day starts inside the range and ends before 18:00, so it is Full.
					// One running from 22:00 the previous day to 11:00 starts before 08:00 and
					// ends the same day before 18:00, so it is End. One ending after this day or
					// at 18:00 or later is Middle or Start.
					if (app.EndTime > day.AddHours(HostControl.DayStartHour))
					{
						if (app.StartTime < day.AddHours(HostControl.DayStartHour))
							renderType = (app.EndTime <= day.AddDays(1) && app.EndTime.Hour < HostControl.DayEndHour) ?
								ScheduleAppointmentRenderType.End : ScheduleAppointmentRenderType.Middle;
						else if (app.StartTime < day.AddDays(1) && app.StartTime.Hour < HostControl.DayEndHour &&
							app.StartTime.Hour >= HostControl.DayStartHour)
						{
							renderType = (app.EndTime < day.AddDays(1) && app.EndTime.Hour < HostControl.DayEndHour) ?
								ScheduleAppointmentRenderType.Full : ScheduleAppointmentRenderType.Start;
						}
					}
				}
			}
			return renderType;
		}
		protected override void RenderAppointments(ScheduleRenderingContext rcContext)
		{
			Control	curControl = rcContext.CurrentControl;

			// Appointments are visited day by day, so Day and DayRenderIndex are set before
			// GetRenderedAppointmentType and RenderAppointment read them.
			DateTime [] arrDates = HostControl.GetRenderDays( HostControl.StartDate );
			for ( int i=0; i < arrDates.Length; i++ )
			{
				rcContext.Day = arrDates[i];
				rcContext.DayRenderIndex = i;
				
				ArrayList arrOrderedAppointments = BuildOrderedAppointments();
				// The ordered list is walked from its last entry to its first; all-day
				// appointments are skipped here because the header row renders them.
				for ( int nAppointment=arrOrderedAppointments.Count-1; nAppointment >= 0; nAppointment-- )
				{
					rcContext.Appointment = arrOrderedAppointments[nAppointment] as ScheduleAppointment;
					
					if ( rcContext.Appointment.AllDay ) 
						continue;

					rcContext.AppointmentRenderType = GetRenderedAppointmentType( rcContext );

					if ( ScheduleAppointmentRenderType.Non == rcContext.AppointmentRenderType )
						continue;

					RenderAppointment( rcContext );
				}
			}
			// Clears the appointment state so that later renderers sharing the context do not see
			// the last appointment of the loop.
			rcContext.Appointment = null;
			rcContext.AppointmentRenderType = ScheduleAppointmentRenderType.Min;
		}
		
		protected override void RenderCustomAppointmentInternal( ScheduleRenderingContext rcContext )
		{
			ScheduleAppointment schAppointment = rcContext.Appointment;
			// Lays out one timed appointment as a fixed-layout table: a time strip cell spanning
			// three rows on the left, and on the right a 3px top border row, a content row and a
			// 3px bottom border row.
			HtmlTable tbl = rcContext.CurrentControl as HtmlTable;
			tbl.SetStyle( CSSStyle.TableLayout,"fixed");

			HtmlTableRow trTop = new HtmlTableRow();
			HtmlTableRow trContent = new HtmlTableRow();
			HtmlTableRow trBottom = new HtmlTableRow();

			tbl.Rows.Add( trTop );
			tbl.Rows.Add( trContent );
			tbl.Rows.Add( trBottom );

			HtmlTableCell tdTime = new HtmlTableCell();
			trTop.Cells.Add( tdTime );
			tdTime.RowSpan = 3;

			HtmlTableCell tdTop =  new HtmlTableCell();
			HtmlTableCell tdContent =  new HtmlTableCell();
			HtmlTableCell tdBottom =  new HtmlTableCell();
			
			trTop.Cells.Add( tdTop );
			trContent.Cells.Add( tdContent );
			trBottom.Cells.Add( tdBottom );

			SetWidth100Percent( tdTop );
			SetWidth100Percent( tdContent );
			tdTime.SetStyle( CSSStyle.Height,"3px");
			SetWidth100Percent( tdBottom );

			// Top and content cells take the appointment's data color. With gradient support the
			// bottom cell takes the gradient end color, otherwise the same color; if no color is
			// returned, no background is set.
			Color dataColor = GetAppointmentDataColor( schAppointment, false);
			if (!dataColor.IsEmpty)
			{
				string sColor = ColorTranslator.ToHtml(dataColor);
				tdTop.SetStyle( CSSStyle.BackgroundColor, sColor );
				tdContent.SetStyle( CSSStyle.BackgroundColor, sColor );
				if (GetIsSupportAppointmentGradient(rcContext))
				{
					Color colorGradient = GetEndGradientEffectColor( dataColor );
					string sColorGradient = ColorTranslator.ToHtml(colorGradient);
					tdContent.SetStyle( CSSStyle.GradientHorizontal, "-1");
					tdBottom.SetStyle( CSSStyle.BackgroundColor, sColorGradient );

					SetupGradientEffect( rcContext, tdContent );
				}
				else
				{
					tdBottom.SetStyle( CSSStyle.BackgroundColor, sColor );
				}
			}
			tdTop.SetClassName( c_sClassName_AppointmentBorderTopCell );
			tdTime.SetClassName( c_sClassName_AppointmentTimeCell );
			tdContent.SetClassName( c_sClassName_AppointmentContentCell );
			tdBottom.SetClassName( c_sClassName_AppointmentBorderBottomCell );

			SetEventHandler( tdContent, EEventName.Min );
				
			// The move cursor goes on the time strip only for Full and Start segments, meaning the
			// piece that holds the appointment's start on this day.
			if ( HostControl.AllowAppointmentDrag && schAppointment.AllowDrag )
			{
				if ( rcContext.AppointmentRenderType == ScheduleAppointmentRenderType.Full || rcContext.AppointmentRenderType == ScheduleAppointmentRenderType.Start  )
				{
					tdTime.SetStyle( CSSStyle.Cursor, "move");
				}
			}
			
			// Resize cursors match the segment: the top edge can be resized only where the
			// appointment starts (Full or Start) and the bottom edge only where it ends (Full or
			// End). Mouse-down handlers are still attached to both edges whenever resizing is
			// allowed.
			if ( HostControl.AllowAppointmentResize && schAppointment.AllowResize)
			{
				ScheduleAppointmentRenderType tmpenumRenderType = rcContext.AppointmentRenderType;

				if ( tmpenumRenderType == ScheduleAppointmentRenderType.Full || tmpenumRenderType == ScheduleAppointmentRenderType.Start  )
				{
					tdTop.SetStyle( CSSStyle.Cursor, "n-resize");
				}

				if ( tmpenumRenderType == ScheduleAppointmentRenderType.Full || tmpenumRenderType == ScheduleAppointmentRenderType.End )
				{
					tdBottom.SetStyle( CSSStyle.Cursor, "s-resize");
				}
							
				SetEventHandler( tdBottom, 	EEventName.OnMouseDown );
				SetEventHandler( tdTop, 		EEventName.OnMouseDown );
			}

			tdTop.SetStyle( CSSStyle.Height, 3 + "px");
			tdBottom.SetStyle( CSSStyle.Height, 3 + "px");

			HtmlBlockElement divTime = new HtmlBlockElement();

			Color dataColorTop = GetAppointmentDataColor( schAppointment, true );
			if (!dataColorTop.IsEmpty)
			{
				string sColor = ColorTranslator.ToHtml(dataColorTop);
				divTime.SetStyle( CSSStyle.BackgroundColor, sColor );
			}

			tdTime.Controls.Add( divTime );
			// The border cells and time div hold a non-breaking space with 1px line height so they
			// render with their set height instead of collapsing or growing to a text line.
			tdTop.InnerHtml = "&nbsp;";
			divTime.InnerHtml = "&nbsp;";
			divTime.SetClassName( c_sClassName_AppointmentTime );
			tdBottom.InnerHtml = "&nbsp;";
			tdTop.SetStyle( CSSStyle.LineHeight, "1px" );
			divTime.SetStyle( CSSStyle.LineHeight, "1px" );
			tdBottom.SetStyle( CSSStyle.LineHeight, "1px" );
			
			HtmlBlockElement divContent = new HtmlBlockElement();
			SetWidth100Percent( divContent );
			// The content div is given a tiny height with hidden overflow, so the appointment text
			// does not push the table taller than the height set on it.
			divContent.SetStyle( CSSStyle.Height, 5 + "px" );

			divContent.SetStyle( CSSStyle.Overflow, "hidden" );
				
			rcContext.PushCurrentControl( divContent );
			RenderAppointmentText( rcContext );
			rcContext.PopCurrentControl();

			tdContent.SetStyle( CSSStyle.VerticalAlign, "top" );
			tdContent.Controls.Add( divContent );

			SetEventHandler( tdTime, EEventName.OnMouseDown );
		}

		protected override void SetupClientDataInternal( ScheduleRenderingContext rcContext )
		{
			// Writes layout margins onto the current control (the content table, when called from
			// RenderScheduleContentTable).
			base.SetupClientDataInternal( rcContext );
			
			Control curControl = rcContext.CurrentControl;
			
			int nAppointmentMarginRight = 3;
			int nResourceColumnMarginLeft = 3;
			
			if ( base.UseAutoFormat )
			{
				ScheduleAutoFormatSettingBase setAutoFormat = rcContext.CurrentAutoFormat;
				nAppointmentMarginRight = setAutoFormat.AppointmetnsMarginRight;
				nResourceColumnMarginLeft = setAutoFormat.ResourceColumnMarginLeft;
			}
            
			// The attributes are written only when a value differs from 3, the default used when
			// auto-format is off, so the default case adds no markup.
			if ( 3 != nAppointmentMarginRight )
			{
				curControl.SetCustomAttribute("m_nAppMarginRight",nAppointmentMarginRight.ToString());			
			}
			if ( 3 != nResourceColumnMarginLeft )
			{
				curControl.SetCustomAttribute("m_nResMarginLeft",nResourceColumnMarginLeft.ToString());			
			}
		}
		protected override void SetTimeCellColors( HtmlControl hcCtrl, bool bMinuteCell )
		{
			base.SetTimeCellColors( hcCtrl , bMinuteCell );
			
			// Hour cells (not minute cells) get a 1px right border width whenever an appointment
			// row border style or a non-empty border color is configured.
			Color apRowBorderColor = HostControl.AppointmentRowBorderColor;

			if (HostControl.AppointmentRowBorderStyle != BorderStyle.None || !apRowBorderColor.IsEmpty)
			{
				if (!bMinuteCell)
				{
					hcCtrl.SetStyle( CSSStyle.BorderRightWidth, 1 + "px");
				}
			}
		}
		protected string GetBorderFormat( int nBorderWidth, string sBorderColor )
		{
			// Example: GetBorderFormat(2, "#FF0000") returns "2px solid #FF0000".
			string sBorder = string.Format("{0}px solid {1}",nBorderWidth,sBorderColor);
			return sBorder;
		}

		private void RenderResourcesInvoke( FNProcessRenderElement fnRender, ScheduleRenderingContext rcContext )
		{
			// Calls fnRender once for each rendered day and each visible resource, setting Day,
			// DayRenderIndex, ResourceIndex (absolute position), ResourceRenderIndex (position
			// inside the visible window) and CurrentResource first.
			ScheduleWebResourceList resources = HostControl.GetResources();

			DateTime [] arrDates = HostControl.GetRenderDays( HostControl.StartDate );
			int nDatesLength = arrDates.Length;

			for ( int iDay = 0; iDay < nDatesLength ; iDay++ )
			{
				rcContext.Day = arrDates[iDay];
				rcContext.DayRenderIndex = iDay;

				// With resources, only the window from GetActualStartResourceIndex of length
				// GetRenderResourcesCount is visited, and nothing at all when VisibleResources is
				// 0. With no resources, the default resource is rendered once per day.
				if ( ((CollectionBase)resources).Count > 0 )
				{
					if (HostControl.VisibleResources != 0)
					{
						int nActualStartResourceIndex = HostControl.GetActualStartResourceIndex();
						
						int nLength = HostControl.GetRenderResourcesCount();
						int nEndResourceIndex = nActualStartResourceIndex + nLength;

						for ( int iResource = nActualStartResourceIndex; iResource < nEndResourceIndex; iResource++ )
						{
							rcContext.ResourceIndex = iResource;
							rcContext.ResourceRenderIndex = ( iResource - nActualStartResourceIndex );

							rcContext.CurrentResource = resources[iResource] as ScheduleResource;
							fnRender( rcContext );
						}
					}
				}
				else
				{
					rcContext.CurrentResource = HostControl.GetDefaultResource();

					fnRender( rcContext );
				}
			}
		}

		private bool IsRendered( ScheduleResource srResource )
		{
			// A resource counts as rendered only when it has a position in the current visible
			// window; GetResourceRenderIndex returns -1 otherwise.
			bool bRendered = ( -1 != GetResourceRenderIndex( srResource ) );
			return bRendered;

		}

		private void RenderHeaderContainer( ScheduleRenderingContext rcContext )
		{
			Control	curControl = rcContext.CurrentControl;

			// Builds the header row as one cell holding a fixed-layout table with two cells: the
			// top-left indent cell, which sits above the time column, and the caption cell, which
			// RenderHeader fills.
			HtmlTableCell tdHeaderContainer = new HtmlTableCell();
			SetWidth100Percent( tdHeaderContainer );

			ScheduleClientIDManager IDManager = this.IDManager;

			HtmlTableEx tblHeaderEx = new HtmlTableEx();
			HtmlTableRow trHeader = new HtmlTableRow();
			HtmlTableCell tdTopLeftIndent = new HtmlTableCell();
			HtmlTableCell tdHeaderCaptions = new HtmlTableCell();
			
			tblHeaderEx.ID = IDManager.GetHeaderContID();
			tblHeaderEx.SetStyle( CSSStyle.TableLayout,"fixed");
			tblHeaderEx.SetClassName( c_sClassName_HeaderCont );
			SetWidth100Percent( tblHeaderEx );

			// The indent cell is filled while still detached, then appended to the header row
			// before the caption cell so it stays leftmost.
			rcContext.PushCurrentControl( tdTopLeftIndent );
			RenderTopLeftIndentCell( rcContext );
			rcContext.PopCurrentControl();

			curControl.Controls.Add( tdHeaderContainer );
			tdHeaderContainer.Controls.Add( tblHeaderEx );

			tblHeaderEx.Rows.Add( trHeader );

			trHeader.Cells.Add( tdTopLeftIndent );
			trHeader.Cells.Add( tdHeaderCaptions );

			rcContext.PushCurrentControl( tdHeaderCaptions );
			RenderHeader( rcContext );
			rcContext.PopCurrentControl();
		}
		private void RenderViewStripContainer( ScheduleRenderingContext rcContext )
		{
			// Adds a full-width row holding the host's view strip toolbar.
			HtmlTable curTable = rcContext.CurrentControl as HtmlTable;
			HtmlTableRow trToolBarCont = new HtmlTableRow();
			
			HtmlTableCell tdToolBarCont = new HtmlTableCell();
			HtmlBlockElement divToolBarCont = new HtmlBlockElement();

			curTable.Rows.Add(trToolBarCont);
			trToolBarCont.Cells.Add(tdToolBarCont);

			tdToolBarCont.Controls.Add(divToolBarCont);
			divToolBarCont.Controls.Add(HostControl.ViewStripToolBar);
			tdToolBarCont.SetClassName("ViewStripCont");
			divToolBarCont.SetClassName(c_sClassName_ToolBarCont);

            // When a calendar column exists, the row has two cells (calendar and content), so the
            // toolbar cell spans both.
            if (HostControl.CalendarPosition != ScheduleCalendarPosition.None)
				tdToolBarCont.ColSpan = 2;
		}

		private void RenderTopLeftIndentCell( ScheduleRenderingContext rcContext )
		{
			HtmlTableCell tdTopLeftIndent = rcContext.CurrentControl as HtmlTableCell;

			Style sIndentStyle = HostControl.TopLeftIndentCellStyle;
			// The host's indent cell style is applied first; its CssClass replaces the default
			// class name only when auto-format is off and the class is not empty.
			ApplyHTMLControlStyle( tdTopLeftIndent, sIndentStyle ); 

			string sClassName = c_sClassName_TopLeftIndentCell;
			if ( (!base.UseAutoFormat) && !Utilities.IsStringEmpty( sIndentStyle.CssClass ) )
			{
				sClassName = sIndentStyle.CssClass;
			}
			tdTopLeftIndent.SetClassName( sClassName );
			tdTopLeftIndent.SetCustomAttribute("nowrap","true");
	
			tdTopLeftIndent.SetStyle( CSSStyle.Overflow,"hidden");

			// With the day navigator at the bottom, this cell holds the previous and next day
			// buttons. Each button is disabled when the first or last rendered day already equals
			// the real minimum or maximum date.
			if ( HostControl.DayNavigatorPosition == ScheduleDayNavigatorPosition.Bottom )
			{
				tdTopLeftIndent.SetStyle( CSSStyle.VerticalAlign, "top");
				tdTopLeftIndent.SetStyleTextAlignment( Syncfusion.Web.UI.TextAlign.Left );

				DateTime [] arrDates = HostControl.GetRenderDays( HostControl.StartDate );
				bool bNavEnabled = ( arrDates[0] != HostControl.GetRealMinDate() );
				// Min=Preview Button
				this.RenderNavidateButton( rcContext, ScheduleButtonType.Min , false , bNavEnabled );

				bNavEnabled = ( arrDates[arrDates.Length-1] != HostControl.GetRealMaxDate() );
				this.RenderNavidateButton( rcContext, ScheduleButtonType.NextDay , false , bNavEnabled );
			}
			else
			{
				tdTopLeftIndent.InnerHtml = "&nbsp;";
			}
		}
		
		private void RenderResources( ScheduleRenderingContext rcContext )
		{
			// Caption Cells
			RenderResourcesInvoke( new FNProcessRenderElement( this.RenderCaptionResource ), rcContext );
			// Non-scroll element on Saperator
			RenderNonScrollUpElement( rcContext , RenderNonScrollElementType.Resource );
		}

		private void RenderCaptionResource( ScheduleRenderingContext rcContext )
		{
			// Called once per day/resource pair with the resource header row as the current
			// control; each call adds one caption cell and sets the row's ID again.
			HtmlTableRow trHeader = rcContext.CurrentControl as HtmlTableRow;

			ScheduleClientIDManager IDManager = this.IDManager;

			trHeader.ID = IDManager.GetResourcesTRID();
			HtmlTableCell tdCaption = new HtmlTableCell();
			trHeader.Cells.Add( tdCaption );

			rcContext.PushCurrentControl( tdCaption );

			ApplyHTMLControlStyle( tdCaption, HostControl.ResourceRowStyle ); 

			SetupResourceElementAttribute( rcContext );

			DateTime [] arrDates = HostControl.GetRenderDays();
			int nCellsCount = HostControl.GetRenderResourcesCount() * arrDates.Length;
			int nCellWidth = 0;
			if ( nCellsCount > 0 )
			{
				nCellWidth = 100 / nCellsCount;
			}

			tdCaption.SetStyle( CSSStyle.Overflow,"hidden");

			string sText = Utilities.IsStringEmpty( rcContext.CurrentResource.Name ) ? "&nbsp;" : rcContext.CurrentResource.Name;

			int nResourceRenderIndex = rcContext.ResourceRenderIndex;
			int nResourceRenderCount = HostControl.GetRenderResourcesCount();
			ScheduleWebResourceList schResources = HostControl.GetResources();

			// bFirstResource marks the leftmost caption when resources before the window are
			// hidden. Example: 5 resources with 2 visible starting at index 1: the first day's
			// cell for resource 1 has render index 0 and absolute index 1, so it is true.
			// bLastResource likewise marks the rightmost caption when resources after the window
			// are hidden.
			bool bFirstResource = ( ( nResourceRenderIndex == 0 ) && 
				( rcContext.DayRenderIndex == 0 ) && 
				!( 0 == rcContext.ResourceIndex ) );
			bool bLastResource = ((nResourceRenderIndex == nResourceRenderCount-1) &&
				(rcContext.DayRenderIndex==arrDates.Length - 1) &&
				!( rcContext.ResourceIndex == ((CollectionBase)schResources).Count - 1 ) );
		
			// Only when the window shows fewer resources than exist, and this caption is at a
			// hidden edge, is the caption wrapped in a nested table with previous/next resource
			// buttons around the text; otherwise the name is written directly.
			if (!IsUsedDefaultResource(rcContext.CurrentResource) &&
				nResourceRenderCount < ((CollectionBase)schResources).Count &&
				(bFirstResource || bLastResource))
			{
				HtmlTableEx tbl = new HtmlTableEx();
				HtmlTableRow tr = new HtmlTableRow();
				HtmlTableCell tdCaptionText = new HtmlTableCell();
							
				tdCaption.Controls.Add( tbl );
				tbl.Rows.Add( tr );
				SetWidth100Percent( tbl );
				SetWidth100Percent( tdCaptionText );
				tdCaptionText.SetStyleTextAlignment( HostControl.HorizontalAlign );

				tdCaptionText.InnerHtml = sText;
				// the scripts do not reset the font styles, so we can just apply the font styles seperatly
				if ( NeedToSetFontStyleIntoChild() )
				{
					ApplyHTMLControlFontStyle( tdCaptionText, HostControl.ResourceRowStyle ); 
				}

				if (nResourceRenderIndex == 0 || nResourceRenderIndex == nResourceRenderCount - 1)
				{
					rcContext.PushCurrentControl( tr );
					this.RenderNavidateButton( rcContext , ScheduleButtonType.PrevResource, !bFirstResource , true );
					rcContext.PopCurrentControl();

					tr.Cells.Add( tdCaptionText );
					rcContext.PushCurrentControl( tr );
					this.RenderNavidateButton( rcContext , ScheduleButtonType.NextResource , !bLastResource , true );
					rcContext.PopCurrentControl();
				}
				else
				{
					tr.Cells.Add( tdCaptionText );
				}
			}
			else
			{
				tdCaption.InnerHtml = sText;
			}

			rcContext.PopCurrentControl();
		}

		private void SetupResourceElementAttribute( ScheduleRenderingContext rcContext )
		{
			ScheduleResource schCurrentResource = rcContext.CurrentResource;

			// Styles the current caption cell and writes the resource's ID, name, category, column
			// index and date as custom attributes; name and category are written only when they
			// are not empty.
			HtmlControl curControl = rcContext.CurrentControl as HtmlControl;

			curControl.SetStyleTextAlignment( HostControl.HorizontalAlign );

			string sClassName = c_sClassName_HeaderResourceCell;

			ScheduleAutoFormatSettingBase setAutoFormat;

			// Today's caption cells get the ToDay class. With auto-format and the now-indicator
			// border enabled, they also get 1px top and bottom borders and a 2px outer left or
			// right border on the first or last rendered resource, with 1px between resources.
			if ( HasEqualYearMonthDay( rcContext.Day , DateTime.Today ) && GetIsSupportedNowIndicator() )
			{
				if ( base.UseAutoFormat)
				{
					setAutoFormat = HostControl.OwnAutoFormatImpl.CurrentAutoFormat;
					if ( setAutoFormat.ShowNowIndecatorBorder )
					{
						string sBorder = GetBorderFormat( 1, setAutoFormat.NowIndecatorBorderColor );
						string sBorder2 = GetBorderFormat( 2, setAutoFormat.NowIndecatorBorderColor );
						ScheduleWebResourceList rsResources = HostControl.GetResources();

						if (0 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
						{
							curControl.SetStyle(CSSStyle.BorderLeft, sBorder2); 
						}
						if (HostControl.GetRenderResourcesCount()-1 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
						{
							curControl.SetStyle(CSSStyle.BorderRight, sBorder2); 
						}
						else
						{
							curControl.SetStyle(CSSStyle.BorderRight, sBorder); 
						}
						curControl.SetStyle(CSSStyle.BorderTop, sBorder); 
						curControl.SetStyle(CSSStyle.BorderBottom, sBorder); 
					}
				}

				sClassName = c_sClassName_HeaderResourceCellToDay;
			}
			curControl.SetClassName( sClassName );
			
			curControl.SetCustomAttribute( "m_nID" , schCurrentResource.UniqueID );

			if ( ! Utilities.IsStringEmpty( schCurrentResource.Name ) )
			{
				curControl.SetCustomAttribute( "m_sName" , schCurrentResource.Name );
			}

			IScheduleWebResource web = schCurrentResource as IScheduleWebResource;
			string sCategory = (null != web) ? web.Category : ""; 

			if ( ! Utilities.IsStringEmpty( sCategory ) )
			{
				curControl.SetCustomAttribute( "m_sCategory" , sCategory );
			}
			
			// Uses the same column formula as SetupContentCell, so a caption and the grid cells
			// below it carry the same m_nX.
			int nX = GetResourceRenderIndex( schCurrentResource ) + HostControl.GetRenderResourcesCount() * rcContext.DayRenderIndex;

			curControl.SetCustomAttribute( "m_nX", nX );

			curControl.SetCustomAttribute( "m_sDate", HostControl.ConvertDateToClientString( rcContext.Day ) );

		}

		private void RenderScheduleContentTable( ScheduleRenderingContext rcContext )
		{
			ScheduleClientIDManager IDManager = this.IDManager;

			// Builds the scrolling part: a relatively positioned div with the scroll ID, which
			// holds a fixed-layout table with one row per resolution step of each hour from
			// DayStartHour up to, but not including, DayEndHour.
			HtmlTableRow trContent = rcContext.CurrentControl as HtmlTableRow;

			HtmlTableCell tdContent = new HtmlTableCell();
			trContent.Controls.Add( tdContent );
	
			SetWidth100Percent( tdContent );
			SetHeight100Percent( tdContent );

			// Render content div element
			HtmlBlockElement divContentCont = new HtmlBlockElement();

			divContentCont.SetStyle( CSSStyle.Overflow, Utilities.IsDesignTime() ? "hidden" : "auto");
			SetHeight100Percent( divContentCont );
			divContentCont.ID = IDManager.GetScrollID();

			divContentCont.SetStyle( CSSStyle.Position, "relative" );

			if ( ! Utilities.IsDesignTime() )
			{
				//当IsDesignTime 时不要隐藏，否则设计时看不到内容
				divContentCont.SetStyle( CSSStyle.Display, "none" );
			}
			divContentCont.SetClassName( c_sClassName_ContentContainer );

			// Outside design time the div carries the now-time color, which defaults to a fixed
			// value and is taken from the auto-format when in use, and the tail image URL, written
			// only when auto-format supplies a non-empty one.
			if ( !Utilities.IsDesignTime() )
			{
				string sNowTimeColor = "#0A246A";
				string sTimeLineTailImg = "";
				if ( base.UseAutoFormat )
				{
					sNowTimeColor = HostControl.OwnAutoFormatImpl.CurrentAutoFormat.NowTimeIndecatorColor ;
					sTimeLineTailImg = WebResourceManager.GetWebResourceUrl( EResourceFileType.Gif,EResourceScope.Control,
						HostControl.OwnAutoFormatImpl.CurrentAutoFormat.TimeLineTailImgResourcePath);
				}
				if ( !Utilities.IsStringEmpty( sTimeLineTailImg ) )
				{
					divContentCont.SetCustomAttribute( "TailImgPath", sTimeLineTailImg );
				}
				divContentCont.SetCustomAttribute( "NowTimeColor", sNowTimeColor );
			}

			// Render resource table element
			HtmlTableEx tblContent = new HtmlTableEx();
			tblContent.ID = IDManager.GetContTblID();
			tblContent.SetStyle( CSSStyle.TableLayout,"fixed");

			tdContent.Controls.Add( divContentCont );
			divContentCont.Controls.Add( tblContent );

			rcContext.PushCurrentControl( tblContent );

			// When DayStartHour is not below DayEndHour no hour rows are rendered.
			for ( int iHour = HostControl.DayStartHour ; iHour < HostControl.DayEndHour ; iHour++ )
			{
				rcContext.Hour = iHour;
				RenderOneHour( rcContext );
			}

			// Runs while the content table is still the current control, so the margin attributes
			// land on that table.
			SetupClientDataInternal( rcContext );

			rcContext.PopCurrentControl();
		}

		private void RenderOneHour( ScheduleRenderingContext rcContext )
		{
			int iHour = rcContext.Hour;

			// Render Empty TR
			HtmlTable tblContent = rcContext.CurrentControl as HtmlTable;

			SetWidth100Percent( tblContent );

			// Each hour becomes GetResolutions() rows; each row starts with the time cells and
			// then gets a grid line cell and a content cell for every rendered day and resource.
			int nResolutions = GetResolutions();
			for ( int iResolution =0 ; iResolution < nResolutions ; iResolution++ )
			{
				rcContext.Resolution = iResolution;
				HtmlTableRow trRow = new HtmlTableRow();
				tblContent.Controls.Add( trRow );

				rcContext.PushCurrentControl( trRow );
				
				RenderOneHourTime( rcContext );

				RenderResourcesInvoke( new FNProcessRenderElement( this.RenderOneHourContent ) , rcContext );

				rcContext.PopCurrentControl();
			}
		}

		private void RenderOneHourTime( ScheduleRenderingContext rcContext )
		{
			int iHour = rcContext.Hour;
			int iResolution = rcContext.Resolution;

			HtmlTableRow trRow = rcContext.CurrentControl as HtmlTableRow;
			int nResolutions = GetResolutions();
			// The hour label cell is created only on the first resolution row, with a rowspan
			// equal to the number of resolutions so it covers the whole hour.
			if ( iResolution == 0 )
			{
				HtmlTableCell tdTimeHour = new HtmlTableCell();
				trRow.Cells.Add( tdTimeHour );


				tdTimeHour.SetCustomAttribute("rowspan", nResolutions.ToString() );
				
				string sClassName = c_sClassName_TimeHourCell;
				if ( HostControl.TimeInterval == TimeInterval.OneHr )
				{
					sClassName = c_sClassName_TimeHourCellOneHour;
				}
				tdTimeHour.SetClassName( sClassName );
				tdTimeHour.InnerHtml = GetHourHTML( iHour );
				SetTimeCellColors( tdTimeHour, false );
			}
			
			HtmlTableCell tdTimeMinute = new HtmlTableCell();
			tdTimeMinute.SetClassName( c_sClassName_TimeMinuteCell );

			tdTimeMinute.SetStyle( CSSStyle.Height, HostControl.ResolutionHeight + "px" );

			// Only the first row of an hour shows minute text; with the thirty-minute interval its
			// bottom border is removed. Later rows hold a non-breaking space.
			if ( iResolution == 0 )
			{
				if ( HostControl.TimeInterval == TimeInterval.ThirtyMin )
				{
					tdTimeMinute.SetStyle( CSSStyle.BorderBottom, "0px solid");
				}

				tdTimeMinute.InnerHtml = GetTimeSeparator(iHour) + GetMinuteHTML( iHour ); 
			}
			else
			{
				tdTimeMinute.InnerHtml = "&nbsp;";
			}
			DateTime Day = rcContext.Day;
			// The row's time is Hour plus the resolution index times the integer value of
			// TimeInterval, built on rcContext.Day; that value is whatever the enclosing resource
			// loop last left in the context.
			int nMinute = rcContext.Resolution * (int)HostControl.TimeInterval;

			DateTime timeRow = new DateTime(Day.Year, Day.Month, Day.Day, iHour, nMinute, 0);
			tdTimeMinute.SetCustomAttribute( "m_sTime", HostControl.ConvertTimeToClientString( timeRow ) );

			trRow.Cells.Add( tdTimeMinute );
			SetTimeCellColors( tdTimeMinute, true );
		}

		private void RenderOneHourContent( ScheduleRenderingContext rcContext )
		{
			// Adds a padding cell and a content cell to the current row; SetupContentCell styles
			// the content cell and writes its coordinates while it is the current control.
			HtmlTableRow curTr = rcContext.CurrentControl as HtmlTableRow;

			HtmlTableCell tdGridLine = new HtmlTableCell();
			HtmlTableCell tdContent = new HtmlTableCell();

			curTr.Cells.Add( tdGridLine );
			curTr.Cells.Add( tdContent );

			rcContext.PushCurrentControl( tdContent );
			SetupContentCell( rcContext );
			rcContext.PopCurrentControl();
			
			tdContent.InnerHtml = "&nbsp;";

			tdGridLine.InnerHtml = "&nbsp;";
			// Each GridLines setting removes the padding cell borders it does not want: side
			// borders for Horizontal, top and bottom for Vertical, all for None; Both keeps them.
			switch ( HostControl.GridLines )
			{
			case GridLines.Horizontal:
				tdGridLine.SetStyle( CSSStyle.BorderLeft , "0px solid");
				tdGridLine.SetStyle( CSSStyle.BorderRight , "0px solid");
				break;
			case GridLines.Vertical:
				tdGridLine.SetStyle( CSSStyle.BorderBottom , "0px solid");
				tdGridLine.SetStyle( CSSStyle.BorderTop, "0px solid");
				break;
			case GridLines.None:
				tdGridLine.SetStyle( CSSStyle.BorderStyle , "0px" );
				break;
			case GridLines.Both:
				break;
			}

			tdContent.SetStyle( CSSStyle.Height, HostControl.ResolutionHeight + "px" );
			ScheduleWebResourceList schResources = HostControl.GetResources();
			ScheduleAutoFormatSettingBase setAutoFormat;
			// In today's column the padding cell of the first rendered resource gets a 1px right
			// border and background in the indicator color, and the day's last row gets a 2px
			// bottom border. Together with SetupContentCell's right and bottom borders this
			// outlines the column.
			if ( HasEqualYearMonthDay( rcContext.Day , DateTime.Today ) && GetIsSupportedNowIndicator() && base.UseAutoFormat )
			{
				setAutoFormat = HostControl.OwnAutoFormatImpl.CurrentAutoFormat;
				if (setAutoFormat.ShowNowIndecatorBorder)
				{
					string sBorder = GetBorderFormat( 1, setAutoFormat.NowIndecatorBorderColor );
					string sBorder2 = GetBorderFormat( 2, setAutoFormat.NowIndecatorBorderColor );

					if (0 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
					{
						tdGridLine.SetStyle( CSSStyle.BorderRight, sBorder );
						tdGridLine.SetStyle( CSSStyle.BackgroundColor, setAutoFormat.NowIndecatorBorderColor );
					}
					if (rcContext.Hour == HostControl.DayEndHour-1 && rcContext.Resolution == GetResolutions() - 1)
					{
						tdGridLine.SetStyle( CSSStyle.BorderBottom, sBorder2 );
					}
				}
			}

			tdGridLine.SetClassName( c_sClassName_ResourcePaddingCell );
		}
		private string GetTimeSeparator( int nHour )
		{
			// A colon is produced only with the one-hour interval. In 24-hour mode every hour gets
			// one; in the other mode hours 0 and 12 get a non-breaking space instead. For example,
			// hour 12 in that mode yields "&nbsp;".
			string sTimeSeparator = "&nbsp;";
			if ( HostControl.TimeInterval == TimeInterval.OneHr )
			{
				bool bStarted = ( HostControl.TimeMode == TimeMode.Hours24 ) ? true : !(0 == nHour  || 12 == nHour );
				if ( bStarted )
				{
					sTimeSeparator = ":";
				}
			}
			return sTimeSeparator;
		}

		private void RenderAllDayAppointments( ScheduleRenderingContext rcContext )
		{
			// One all-day cell is rendered per day and resource through the shared loop, followed
			// by the non-scrolling element for the all-day row.
			RenderResourcesInvoke( new FNProcessRenderElement( this.RenderCaptionAllDayAppointmentContainer ), rcContext);
			
			RenderNonScrollUpElement( rcContext, RenderNonScrollElementType.AllDayAppointment ); 
		}

		private void RenderCaptionAllDayAppointmentContainer( ScheduleRenderingContext rcContext )
		{
			// Fills one all-day cell with a nested table that gets one row for each all-day
			// appointment owned by the current resource whose render type is not Non.
			HtmlTableRow trAllDayRow = rcContext.CurrentControl as HtmlTableRow;

			ScheduleClientIDManager IDManager = this.IDManager;

			// The HTML elements for all day appoint ment
			trAllDayRow.ID = IDManager.GetAllDayRowID();
			HtmlTableCell tdCaption = new HtmlTableCell();
			tdCaption.SetStyle( CSSStyle.VerticalAlign , "top" );

			Style styleAllDayAppointmentRow = HostControl.AllDayAppointmentRowStyle;
			
			ApplyHTMLControlStyle( tdCaption, styleAllDayAppointmentRow );

			trAllDayRow.Cells.Add( tdCaption );

			DateTime [] arrDates = HostControl.GetRenderDays();
			int nCellsCount = HostControl.GetRenderResourcesCount() * arrDates.Length;
			int nCellWidth = 0;
			if ( nCellsCount > 0 )
			{
				nCellWidth = 100 / nCellsCount;
			}

            HtmlTableEx tblAppointments = new HtmlTableEx();
			tdCaption.Controls.Add( tblAppointments );
            tblAppointments.CellSpacing = 3;

			tblAppointments.SetStyle( CSSStyle.LineHeight,"fixed");
			SetWidth100Percent( tblAppointments );

			rcContext.PushCurrentControl( tblAppointments );

			// At design time and for the default resource no appointments are rendered, so the
			// cell gets the empty class and filler row.
			if (!Utilities.IsDesignTime() && !IsUsedDefaultResource(rcContext.CurrentResource))
			{
				ScheduleAppointmentList appointments = HostControl.GetAppointments();
				for ( int nAppointment=0; nAppointment<appointments.Count ; nAppointment++ )
				{
					ScheduleAppointment app = appointments[nAppointment] as ScheduleAppointment;	
					rcContext.Appointment = app;

					ScheduleWebResourceList schResources = HostControl.GetResources();
					// Ownership is checked against the UniqueID of the resource at the absolute
					// ResourceIndex, so an appointment appears only in its owner's column.
					int nCurrentResourceID = schResources[rcContext.ResourceIndex].UniqueID;
					if ( !app.AllDay || !(app.Owner == nCurrentResourceID ) )
						continue;

					ScheduleAppointmentRenderType enumRenderType = GetRenderedAppointmentType( rcContext );
					if ( ScheduleAppointmentRenderType.Non == enumRenderType  )
						continue;

					RenderAllDayAppointment( rcContext );
				}
			}
			// The empty/non-empty class is chosen before the filler row is added, so it reflects
			// only the appointments. A non-empty CssClass on the row style overrides it when
			// auto-format is off.
			string sClassName = (0 == tblAppointments.Rows.Count) ? c_sClassName_AllDayAppointmentsContEmpty : c_sClassName_AllDayAppointmentsCont;
			if ( !base.UseAutoFormat && !Utilities.IsStringEmpty( styleAllDayAppointmentRow.CssClass ) )
			{
				sClassName = styleAllDayAppointmentRow.CssClass;
			}
			tdCaption.SetClassName( sClassName );

			// Ensure not to sqeuse the cell up
			if (0 == tblAppointments.Rows.Count)
			{
				HtmlTableRow tr = new HtmlTableRow();
				HtmlTableCell emptyTD = new HtmlTableCell();

				tblAppointments.Rows.Add( tr );
				tr.Cells.Add( emptyTD );
				emptyTD.InnerHtml = "&nbsp;";
				emptyTD.SetStyle( CSSStyle.LineHeight, "1px");
				SetWidth100Percent( emptyTD );
			}

			// Today's all-day cells get a 1px top border and 2px outer borders on the first and
			// last rendered resources, matching the borders drawn on the caption cells and the
			// grid.
			if ( HasEqualYearMonthDay( rcContext.Day , DateTime.Today ) && GetIsSupportedNowIndicator()  && base.UseAutoFormat )
			{
				ScheduleAutoFormatSettingBase setAutoFormat = HostControl.OwnAutoFormatImpl.CurrentAutoFormat;
				if ( setAutoFormat.ShowNowIndecatorBorder )
				{
					string sBorder = GetBorderFormat( 1, setAutoFormat.NowIndecatorBorderColor );
					string sBorder2 = GetBorderFormat( 2, setAutoFormat.NowIndecatorBorderColor );
					tdCaption.SetStyle( CSSStyle.BorderTop, sBorder );
					ScheduleWebResourceList schResources2 = HostControl.GetResources();
					if (0 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
					{
						tdCaption.SetStyle( CSSStyle.BorderLeft, sBorder2 );
					}
					if (HostControl.GetRenderResourcesCount()-1 == rcContext.ResourceRenderIndex || IsUsedDefaultResource(rcContext.CurrentResource))
					{
						tdCaption.SetStyle( CSSStyle.BorderRight, sBorder2 );
					}
				}
			}
			rcContext.PopCurrentControl();
		}

		private void RenderAllDayAppointment( ScheduleRenderingContext rcContext )
		{
			// Appends one row and cell to the current appointments table and renders the
			// appointment into that cell, which is the current control meanwhile.
			ScheduleAppointment schAppointment = rcContext.Appointment;

			HtmlTable tblAppointments = rcContext.CurrentControl as HtmlTable;
			HtmlTableRow trApp = new HtmlTableRow();
			HtmlTableCell tdApp = new HtmlTableCell();

			tblAppointments.Rows.Add( trApp );
			trApp.Cells.Add( tdApp );

			// Must add to the table, otherwise , the expression < document.all("objId") > will append otherelements such as < document.all("td") >
			tdApp.SetClassName( c_sClassName_AllDayAppointment );

			SetEventHandler( tdApp , EEventName.Min);
			SetEventHandler( tdApp , EEventName.OnMouseDown );
			
			rcContext.PushCurrentControl( tdApp );

			// When oval corners are needed the cell gets 1px margin and padding and the corner
			// wrapper calls RenderAllDayAppointmentInternal for the inner content; otherwise it is
			// called directly.
			if (NeedtoRenderAppointmentsOvalCorner(rcContext))
			{
				tdApp.SetStyle( CSSStyle.Margin , "1px");
				tdApp.SetStyle( CSSStyle.Padding ,  "1px"); 
				RenderAppointmentsOvalCorner( rcContext,  new FNProcessRenderElement( RenderAllDayAppointmentInternal ) );
			}
			else
			{
				RenderAllDayAppointmentInternal( rcContext);
			}
			string sAppToolTip = GetAppointmentToolTip( schAppointment );
			if ( ! Utilities.IsStringEmpty( sAppToolTip ) )
			{
				tdApp.SetTitle( sAppToolTip );
			}

			// Client data is written while tdApp is still current, so it is attached to the
			// appointment cell rather than the table.
			SetupAppointmentClientData( rcContext );
			rcContext.PopCurrentControl();

			tblAppointments.SetStyle( CSSStyle.TableLayout,"fixed");
			SetWidth100Percent( tdApp );
			SetWidth100Percent( tblAppointments );
		}
		private void RenderAllDayAppointmentInternal( ScheduleRenderingContext rcContext )
		{
			// Paints the current control with the appointment's data color and gradient setup,
			// only when a color is returned, then writes the appointment text into it.
			ScheduleAppointment schAppointment = rcContext.Appointment;

			Control curControl = rcContext.CurrentControl;

			Color dataColor = GetAppointmentDataColor( schAppointment, false );
			if (!dataColor.IsEmpty)
			{
				string sColor = ColorTranslator.ToHtml(dataColor);
				curControl.SetStyle(CSSStyle.BackgroundColor, sColor);
				SetupGradientEffect(rcContext, curControl);
			}

			RenderAppointmentText( rcContext );
		}
	}
}
