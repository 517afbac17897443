using System;
using System.Collections;
using System.ComponentModel;
using Syncfusion.Schedule;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl;
using Syncfusion.Web.UI.WebControls.Tools.ScheduleControl.Designers;
using System.Runtime.Serialization;

namespace Syncfusion.Web.UI.WebControls.Tools
{
	/// <summary>
	/// This class holds all the information regarding appointments like start date, end date,category etc
	/// </summary>
	[Serializable]
	public class ScheduleWebAppointment : ArrayListAppointment, IScheduleWebAppointment, ICloneable, IObjectWithHostControl
	{
		#region Member Variables
		/// <summary>
		/// Not serialized, and the deserialization constructor does not restore it, so a
		/// deserialized appointment has a null host until the owning list stamps it again.
		/// </summary>
		[NonSerialized]
		private ISchedule	m_schHost;
		#endregion

		#region Constructor & Desctuctor
		/// <summary>
		/// Public Constructor.
		/// Initializes a new instance of ScheduleWebAppointment class.
		/// </summary>
		public ScheduleWebAppointment() : base()
		{
			// The host stays null until a list or host control assigns it through
			// IObjectWithHostControl.
			m_schHost			= null;
		}
	
		/// <summary>
		/// Protected Constructor for De-Serialization Mechanism
		/// Initializes a new instance of ScheduleWebAppointment class.
		/// </summary>
		/// <param name="info">Serialization Information</param>
		/// <param name="context">Streaming context</param>
		protected ScheduleWebAppointment(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#endregion
		#region Properties
		/// <summary>
		/// Determines whether an appoint reminder must occur.
		/// </summary>
		/// <value><para>True to indicate reminder is enabled for the appointment,
        /// else False.</para></value>
		[Browsable(false)]
		public override bool Reminder
		{
			get
			{
				return base.Reminder;
			}
			set
			{
				base.Reminder = value;
			}
		}  
		/// <summary>
		/// Gets or sets the interval between appointment activated time and auto
		/// reminder appearance time
		/// </summary>
		/// <value><para>Lead time interval for appointment reminder occurrance.</para></value>
		[Browsable(false)]
		public override int ReminderValue
		{
			get
			{
				return base.ReminderValue;
			}
			set
			{
				base.ReminderValue = value;
			}
		}

		#endregion

		#region Interface IObjectWithHostControl Implementation
		ISchedule IObjectWithHostControl.HostControl
		{
			get
			{
				return m_schHost;
			}
			set
			{
				m_schHost = value;	
			}
		}
		#endregion // Interface IObjectWithHostControl Implementation
	}

	/// <summary>
	/// Stores <see cref="ScheduleWebAppointment"/> objects.
	/// </summary>
	[Serializable]
	public class ScheduleWebAppointmentList : ArrayListAppointmentList, IObjectWithHostControl 
	{
		/// <summary>
		/// Host control for appointments.
		/// We do not serialize this, because upon de-serialization, we don't have access to host control. 
		/// Even if we do we dont want to serialize the whole control includig all appointments...
		/// </summary>
		[NonSerialized]
		private ISchedule m_schHost;
		/// <summary>
		/// Default constructor
		/// </summary>
		public ScheduleWebAppointmentList() : this(null)
		{
		}
		/// <summary>
		/// Default constructor specifying host control for appointments
		/// </summary>
		/// <param name="oSheduler"></param>
		public ScheduleWebAppointmentList(ISchedule oSheduler) : base()
		{
			// Assigns the field directly rather than through the setter, so no refresh runs; the
			// list is empty at this point anyway.
			m_schHost = oSheduler;
		}

		/// <summary>
		/// Protected Constructor for De-Serialization Mechanism
		/// Initializes a new instance of ScheduleWebAppointmentList class.
		/// </summary>
		/// <param name="info">Serialization Information</param>
		/// <param name="context">Streaming context</param>
		protected ScheduleWebAppointmentList(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/// <summary>
		/// Internally used by host controls to 'mark' appointment objects with their owners
		/// </summary>
		protected internal ISchedule HostControl
		{
			get
			{
				return m_schHost;
			}
			set
			{
				// The refresh runs only when the host actually changes, so assigning the same host
				// again does not re-stamp items that were added without one.
				if (m_schHost != value)
				{
					m_schHost = value;
					RefreshHostControlRecursive();
				}
			}
		}
		/// <summary>
		/// Returns the next start of an available period after the given start time
		/// and given appointment duration.
		/// </summary>
		/// <param name="dtStart">Lead boundary time</param>
		/// <param name="nMinutes">Appointment duration in minutes</param>
		/// <returns></returns>
		public new ScheduleWebAppointment NextAreaAvailable(DateTime dtStart, int nMinutes)
		{
			IScheduleAppointment oAppointment = null;

			if(HostControl != null)
			{
				ISchedule schedule = (ISchedule) HostControl;
				// With a host, the search is bounded by the host's time interval, its
				// MinDate/MaxDate range and its DayStartHour..DayEndHour; without one, the
				// unbounded base overload is used.
				oAppointment = base.NextAreaAvailable(dtStart, nMinutes,
					(int) schedule.TimeInterval,
					schedule.MinDate, schedule.MaxDate,
					schedule.DayStartHour, schedule.DayEndHour
					);
			}
			else
				oAppointment = base.NextAreaAvailable(dtStart, nMinutes);

			// Yields null when the base search returns null or an appointment that is not a
			// ScheduleWebAppointment.
			return oAppointment as ScheduleWebAppointment;
		}
		/// <summary>
		/// Provokes a recursive calls to HostControl property setters of appointments in the list and sub-trees.
		/// E.g. if the host control of this object was no initialized then we will have to call this method explicitly
		/// afterwards if we want the appointments to recognize their owners.
		/// </summary>
		protected virtual void RefreshHostControlRecursive()
		{
			// Every item must implement IObjectWithHostControl; the foreach cast throws
			// InvalidCastException for any item that does not.
			foreach (IObjectWithHostControl oIwhc in this)
				oIwhc.HostControl = HostControl;
		}
		#region Collection handling

		#region Typed Indexer
		/// <summary>
		/// Gives typed access to arraylist's indexed item
		/// </summary>
		public new ScheduleWebAppointment this[int nIdx]
		{
			get
			{
				// Throws InvalidCastException if an item of another type was stored through the
				// untyped base API.
				return (ScheduleWebAppointment) base[nIdx];
			}
			set
			{
				base[nIdx] = value;
			}
		}
		#endregion // Typed Indexer
		#region Public Methods: Typed versions of base class methods
		/// <summary>
		/// Adds this appoitment to the list of all appointments
		/// </summary>
		/// <param name="appointment">The appointment to add</param>
		public void Add(ScheduleWebAppointment appointment)
		{
			// The host is stamped before the item joins the list, so the appointment knows its
			// owner as soon as it is in it. A null appointment skips the stamping.
			if(appointment is IObjectWithHostControl)
				(appointment as IObjectWithHostControl).HostControl = HostControl;
			base.Add(appointment);
		}
		/// <summary>
		/// Retrieves the index to the given appointment object object in the list
		/// </summary>
		/// <param name="appointment">The appointment to locate</param>
		public int IndexOf(ScheduleWebAppointment appointment)
		{
			return base.IndexOf(appointment);
		}
		/// <summary>
		/// Inserts the given appointment object in the list at the given index
		/// </summary>
		/// <param name="nIdx">The zero based index at which the object should be inserted</param>
		/// <param name="appointment">The appointment to insert</param>
		public void Insert(int nIdx, ScheduleWebAppointment appointment)
		{
			// Stamped before insertion for the same reason as in Add.
			if(appointment is IObjectWithHostControl)
				(appointment as IObjectWithHostControl).HostControl = HostControl;
			base.Insert(nIdx, appointment);
		}
		/// <summary>
		/// Removes the given appointment object from the list
		/// </summary>
		/// <param name="appointment">The appointment to remove</param>
		public void Remove(ScheduleWebAppointment appointment)
		{
			base.Remove(appointment);
		}
		/// <summary>
		/// Determines whether the given object is contained in the list
		/// </summary>
		/// <param name="appointment">The object to locate</param>
		public bool Contains(ScheduleWebAppointment appointment)
		{
			return base.Contains(appointment);
		}
		/// <summary>
		/// Creates a new instance of IScheduleAppointment which is property initialized. Note: The instanceis not yet added
		/// to the appointment list automatically.
		/// </summary>
		/// <returns>A new instance of a ScheduleAppointment</returns>
		public override IScheduleAppointment NewScheduleAppointment()
		{
			ScheduleWebAppointment oSAppt= new ScheduleWebAppointment();
			// The new appointment gets this list's host although it is not added to the list.
			if(oSAppt is IObjectWithHostControl)
				(oSAppt as IObjectWithHostControl).HostControl = HostControl;
			return oSAppt;
		}
	
		#endregion // Public Methods: Typed versions of base class methods
		#endregion // Collection handling

		#region Interface IObjectWithHostControl Implementation
		ISchedule IObjectWithHostControl.HostControl
		{
			get
			{
				return HostControl;
			}
			set
			{
				// Routes through the typed setter so that a host change set through the interface
				// still reaches every appointment.
				HostControl = value;	
			}
		}
		#endregion // Interface IObjectWithHostControl Implementation
	}

	/// <summary>
	/// Maintains a list of available <see cref="ScheduleCategory"/>ies
	/// </summary>
	[ Serializable()]
	[Editor(typeof(ScheduleCategoryCollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
	public class ScheduleCategoryCollection : CollectionBase
	{
		#region Member Vars

		/// <summary>
		/// We do not serialize this, because upon de-serialization, we don't have access to host control. 
		/// Even if we do we dont want to serialize the whole control includig all appointments...
		/// </summary>
		[NonSerialized] 
		private ISchedule m_schHost;
		#endregion

		#region Construction and persistence
		/// <summary>
		/// Default constructor
		/// </summary>
		public ScheduleCategoryCollection() : base()
		{
		}

		#endregion

		#region Properties
		/// <summary>
		/// Internally used by host controls to 'mark' appointment objects with their owners
		/// </summary>
		protected internal ISchedule HostControl
		{
			get
			{
				return m_schHost;
			}
			set
			{
				// Unlike the appointment list, changing the host here is not passed on to the
				// contained categories.
				m_schHost = value;
			}
		}

		#endregion

		/// <summary>
		/// Retrieves the category object whose Name matches the given string
		/// </summary>
		public IScheduleCategory GetCategoryByName( string sName)
		{
			IScheduleCategory scCategory = null;
			// Linear scan in which the first match wins when names repeat. The string ==
			// comparison is ordinal and case-sensitive, and a null name matches a category whose
			// Name is null.
			foreach(IScheduleCategory sc in this )
				if(sc.Name == sName)
				{
					scCategory = sc;
					break;
				}
			// Null when no category matches, including when the collection is empty.
			return scCategory;
		}
		#region Collection handling
		/// <summary>
		/// Retrieves the category by ordinal index
		/// </summary>
		public ScheduleCategory this[int nIdx]
		{
			get
			{
				// Throws InvalidCastException if a non-ScheduleCategory was added through the
				// untyped IList interface.
				return (ScheduleCategory) List[nIdx];
			}
		}		
		#region Public Methods
		/// <summary>
		/// Adds this category to the list of available categories
		/// </summary>
		/// <param name="category">The category to add</param>
		public int Add(ScheduleCategory  category)
		{
			// Returns the zero-based index at which the category was stored.
			return List.Add(category);
		}
		/// <summary>
		/// Retrieves the index to the given Category
		/// </summary>
		/// <param name="category">The category to locate</param>
		public int IndexOf(ScheduleCategory category)
		{
			return List.IndexOf(category);
		}
		/// <summary>
		/// Inserts the given category at the given index
		/// </summary>
		/// <param name="nIdx">Index for insert operation</param>
		/// <param name="category">The category to add</param>
		public void Insert( int nIdx, ScheduleCategory category)
		{
			List.Insert(nIdx, category);
		}
		/// <summary>
		/// Removes the given Category from the list
		/// </summary>
		/// <param name="category"></param>
		public void Remove(ScheduleCategory  category)
		{
			List.Remove(category);
		}
		/// <summary>
		/// Determines whether the given  Category is contained in the list
		/// </summary>
		/// <param name="category"></param>
		public bool Contains(ScheduleCategory  category)
		{
			return List.Contains(category);
		}
		#endregion // Public Methods
		#endregion // Collection handling
	}
}
