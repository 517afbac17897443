/*
 * Data providers whose factory overrides make the generic schedule provider classes create
 * web-specific appointments, appointment lists, resources and resource lists.
 * ArrayListWebDataProvider also keeps a lazily created category collection. It writes its master
 * appointment list to XML under a WebMasterList element and hides the inherited array property
 * from the serializer. It adds static loaders for XML and binary files, plus helpers that fill a
 * list with random data and assign owners taken from a resource list.
 */
using System;
using System.Xml.Serialization;
using System.Web.UI.WebControls;
using System.IO;

using Syncfusion.Schedule;
using Syncfusion.Shared;
using Syncfusion.Shared.Web;

#pragma warning disable 1591
namespace Syncfusion.Web.UI.WebControls.Tools
{
    [Serializable]
	public class ScheduleWebDataProvider : ScheduleDataProvider, IScheduleWebDataProvider
	{
		#region Properties
		ScheduleCategoryCollection IScheduleWebDataProvider.GetCategories()
		{
			return null;
		}
		#endregion Properties
	
		#region ScheduleDataProvider overrides
		/// <summary>
		/// Callers holding a ScheduleDataProvider reference get the web types from these overrides.
		/// </summary>
		public override IScheduleAppointment NewScheduleAppointment() 
		{
			return new ScheduleWebAppointment();
		}

		public override IScheduleAppointmentList NewScheduleAppointmentList()
		{
			return new ScheduleWebAppointmentList();
		}

		public override IScheduleResource NewScheduleResource() 
		{
			return new ScheduleWebResource();
		}

		public override IScheduleResourceList NewScheduleResourceList() 
		{
			return new ScheduleWebResourceList();
		}
		#endregion ScheduleDataProvider overrides

		#region IScheduleWebDataProvider implementation
		public virtual ScheduleWebAppointmentList GetSchedule()
		{
			return null;
		}
		#endregion IScheduleWebDataProvider implementation
	}

	[Serializable]
	public class ArrayListWebDataProvider : ArrayListDataProvider, IScheduleWebDataProvider
	{
		#region Fields
		private ScheduleCategoryCollection m_arrCategories;
		#endregion Fields

		#region ArrayListDataProvider overrides
		/// <summary>
		/// Replaces the first master-list entry that equals the original item; if MasterList is
		/// null or nothing matches, the list is left unchanged. The return stops after one
		/// replacement, so any later duplicates stay.
		/// </summary>
		public override void SaveModifiedItem(IScheduleAppointment appModifiedItem, IScheduleAppointment appOriginalItem)
		{
			if (MasterList != null)
			{
				for(int i = 0; i < MasterList.Count; i++)
					if (MasterList[i].Equals(appOriginalItem))
					{
						MasterList[i] = appModifiedItem as ScheduleWebAppointment;
						return;
					}
			}
		}

		[XmlIgnore]
		public ScheduleCategoryCollection Categories
		{
			get
			{
				// The collection is created on first read, so the getter never returns null;
				// setting null just makes the next read create a new empty collection.
				if (m_arrCategories == null) m_arrCategories = new ScheduleCategoryCollection();
				return m_arrCategories;
			}
			set { m_arrCategories = value; }
		}
		#endregion ArrayListDataProvider overrides

		#region IScheduleWebDataProvider implementation
		public virtual ScheduleWebAppointmentList GetSchedule()
		{
			// Returns null when MasterList is not a ScheduleWebAppointmentList, because the cast
			// uses as.
			return MasterList as ScheduleWebAppointmentList;
		}
		#endregion IScheduleWebDataProvider implementation

		#region Serialization supporting methods

		/// <summary>
		/// Returns nothing and ignores writes, so the inherited array is neither written nor read;
		/// WebMasterListArray carries the appointments instead.
		/// </summary>
		[XmlIgnore]
		public override ArrayListAppointment[] MasterListArray
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[XmlElement("WebMasterList")]
		public ScheduleWebAppointment[] WebMasterListArray
		{
			get
			{
				return MasterList.GetList().ToArray(typeof(ScheduleWebAppointment)) as ScheduleWebAppointment[];
			}
			set
			{
				// Appends to the existing list instead of replacing it, and skips a null or empty
				// array. Example: reading three appointments into a list that already holds two
				// leaves five.
				if (value != null && 0 < value.GetLength(0))
				MasterList.GetList().AddRange(value);
			}
		}

		#endregion

		#region Serialization support
		public static ArrayListWebDataProvider LoadXML(string fileName)
		{
            ArrayListWebDataProvider obj = null;
            // The file stream is closed in finally even if deserialization throws.
            Stream reader = File.OpenRead(fileName);
            try
            {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ArrayListWebDataProvider));
                obj = ser.Deserialize(reader) as ArrayListWebDataProvider;
            }
            finally
            {
                reader.Close();
            }
			return obj;
		}

		public override void SaveXML(string fileName)
        {
            // Runs the inherited preprocessing before the serializer reads the lists.
            PreprocessListsBeforeWrite();
			System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ArrayListWebDataProvider));
			TextWriter writer = new StreamWriter(fileName);
			ser.Serialize(writer, this);
			writer.Close();
		}
		#endregion Serialization

		#region Binary serialization
		public static ArrayListWebDataProvider LoadBinary(string fileName)
		{
			// Builds an empty provider and sets FileName before calling the inherited instance
			// LoadBinary.
			ArrayListWebDataProvider m_arrCol = new ArrayListWebDataProvider();

			m_arrCol.FileName = fileName;
			m_arrCol.LoadBinary();
			return m_arrCol;
		}
		#endregion Binary serialization

		#region ScheduleDataProvider overrides
		public override IScheduleAppointment NewScheduleAppointment() 
		{
			return new ScheduleWebAppointment();
		}

		public override IScheduleAppointmentList NewScheduleAppointmentList()
		{
			return new ScheduleWebAppointmentList();
		}

		public override IScheduleResource NewScheduleResource() 
		{
			return new ScheduleWebResource();
		}

		public override IScheduleResourceList NewScheduleResourceList() 
		{
			return new ScheduleWebResourceList();
		}
		#endregion ScheduleDataProvider overrides

		#region IScheduleWebDataProvider implementation
		/// <summary>
		/// Returns the lazily created Categories, so the result is never null.
		/// </summary>
		public ScheduleCategoryCollection GetCategories()
		{
			return Categories;
		}

		public static ScheduleWebAppointmentList InitializeRandomData()
		{
			// Fills a fresh web list through the inherited single-argument overload, then casts
			// the result back.
			ScheduleWebAppointmentList masterList = new ScheduleWebAppointmentList();
			masterList = InitializeRandomData(masterList) as ScheduleWebAppointmentList;
			return masterList;
		}

		public static ScheduleWebAppointmentList InitializeRandomData(ScheduleWebAppointmentList masterList, 
			ScheduleWebResourceList arrOwners)
		{
			masterList = InitializeRandomData(masterList) as ScheduleWebAppointmentList;

			// A fixed seed, so the same appointment list and owner list get the same owner
			// assignment on every run.
			Random	rand = new Random(28882701);
			// Owners are assigned only when the owner list is non-null and non-empty; otherwise
			// the appointments keep their current owners.
			if ((arrOwners != null) && (arrOwners.Count > 0))
			{
				
				for(int i=0;i<masterList.Count;i++)
				{
					IScheduleAppointment as1 = masterList[i];
					// Next(Count) returns 0 to Count-1, so with three owners each appointment gets
					// the UniqueID of owner 0, 1 or 2.
					int nNumOwner = rand.Next(arrOwners.Count);
					as1.Owner = arrOwners[nNumOwner].UniqueID;
				} 
			}
			return masterList;
		}
		#endregion IScheduleWebDataProvider implementation
	}
}
#pragma warning restore 1591
