/*
 * Event data classes for a schedule control. Each one stores the values passed to its constructor
 * and exposes them through properties, so handlers can read what changed or what was clicked. Only
 * CheckVisibleDayEventArgs lets a handler write back: Hidden has a setter, so the value the raiser
 * reads after the event can differ from the one it passed in.
 */
using System;
using Syncfusion.Schedule;

namespace Syncfusion.Web.UI.WebControls.Tools
{
	public class CheckVisibleDayEventArgs : EventArgs
	{
		/// <summary>
		/// These field initializers never survive, because the only constructor assigns both
		/// fields.
		/// </summary>
		private DateTime m_dtDate	= DateTime.Now;
		private bool	 m_bHidden	= true;

		public CheckVisibleDayEventArgs(DateTime dtDate, bool bHidden)
		{
			m_dtDate = dtDate;
			m_bHidden = bHidden;
		}
		
		public DateTime Date
		{
			get
			{
				return m_dtDate;
			}
		}

		public bool Hidden
		{
			get
			{
				return m_bHidden;
			}

			set
			{
				m_bHidden = value;
			}
		}
	};

	public class ResourceIndexChangedEventArgs : EventArgs
	{
		private int	 m_nOldStartResourceIndex	= -1;
		
		/// <summary>
		/// Carries only the start resource index from before the change, not the new one.
		/// </summary>
		public ResourceIndexChangedEventArgs(int nOldIdx)
		{
			m_nOldStartResourceIndex = nOldIdx;
		}

		public int OldStartResourceIndex
		{
			get
			{
				return m_nOldStartResourceIndex;
			}
		}
	};


	public class StartDateChangedEventArgs : EventArgs
	{
		private DateTime m_dtIOldStartDate	= DateTime.Now;

		public StartDateChangedEventArgs(DateTime dtOldStartDate)
		{
			m_dtIOldStartDate = dtOldStartDate;
		}

		public DateTime OldStartDate
		{
			get
			{
				return m_dtIOldStartDate;
			}
		}

	};

	public class ScheduleClickEventArgs : EventArgs
	{
		private DateTime				m_dtTime;
		private IScheduleResource		m_resResource;
		
		/// <summary>
		/// Pairs the clicked time with a resource reference, which is stored exactly as passed.
		/// </summary>
		public ScheduleClickEventArgs(DateTime dtTime, IScheduleResource resResource)
		{
			m_dtTime	 = dtTime;
			m_resResource= resResource;
		}
		
		public DateTime Date
		{
			get
			{
				return m_dtTime;
			}
		}

		public IScheduleResource Resource
		{
			get
			{
				return m_resResource;
			}
		}
	};

	public class AppointmentEventArgs : EventArgs
	{
		private ScheduleWebAppointment m_appAppointment;
		
		public AppointmentEventArgs(ScheduleWebAppointment appAppointment)
		{
			m_appAppointment = appAppointment;
		}
		
		public ScheduleWebAppointment Appointment
		{
			get
			{
				return m_appAppointment;
			}
		}
	};
}
