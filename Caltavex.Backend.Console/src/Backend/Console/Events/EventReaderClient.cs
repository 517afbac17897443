/*
 * Keeps a sliding cache of event result pages for a paged UI, backed by a remote IEventReader.
 * GetPage first decides where the requested page lies: already cached, in the block just before or
 * after the cache, or farther away and needing a fresh load. FetchEvents_ then pulls uiPageCount_
 * pages' worth of rows in one blocking call and splits them into per-page DataTables keyed by page
 * index. The page indices, the server cursor id and hasMoreRows_ are shared by these calls, and
 * each change is reported through OnPageAdded, OnPageRemoved, OnClear and OnDataChanged. After
 * construction or Reset no page is current until GetPage runs.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Config;
using Caltavex.Common.Queries;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;

namespace Caltavex.Backend.Console.Events
{
	public class EventReaderClient:IEventReaderClient
	{
		#region Consts
		/// <summary>
		/// Keys looked up in the configuration at construction; the three values fix the page
		/// geometry for the object's lifetime.
		/// </summary>
		private static class ConfigItems
		{
			public const string UI_PAGE_SIZE = "eventReaderUIPageSize";
			public const string DB_PAGE_COUNT = "eventReaderDataSourcePageCount";
			public const string UI_PAGE_COUNT = "eventReaderUIPageCount";
		}
		#endregion

		#region C'tor + Dctor
		public EventReaderClient(IConfiguration config, IEventReader reader)
		{
            ArgumentGuard.NotNull(config);                 
            ArgumentGuard.NotNull(reader);

			Reader = reader;
            uiPageSize_ = (int)config[ConfigItems.UI_PAGE_SIZE];
            uiPageCount_ = (int)config[ConfigItems.UI_PAGE_COUNT];
			dbPageCount_ = (int)config[ConfigItems.DB_PAGE_COUNT];
			cursorId_ = null;

			// Sets both page indices to -1 so the first GetPage(0) takes the full reload path;
			// OnClear fires here, but nothing can have subscribed yet.
			ResetCache_();
		}
		#endregion

		#region Events
		public event EventHandler OnDataChanged
		{
			add
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				// Lock-free subscribe: the combined delegate is swapped in only if the field still
				// holds the value read, otherwise the loop rereads and retries, so concurrent add
				// and remove calls never lose a handler. Every accessor below uses the same
				// pattern.
				do 
				{
					prev_handler=test_OnDataChanged_;
					new_handler=(EventHandler)Delegate.Combine(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnDataChanged_,new_handler,prev_handler)!=prev_handler);
			}
			remove
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnDataChanged_;
					new_handler=(EventHandler)Delegate.Remove(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnDataChanged_,new_handler,prev_handler)!=prev_handler);
			}
		}

		public event EventHandler OnPageAdded
		{
			add
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnPageAdded_;
					new_handler=(EventHandler)Delegate.Combine(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnPageAdded_,new_handler,prev_handler)!=prev_handler);
			}
			remove
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnPageAdded_;
					new_handler=(EventHandler)Delegate.Remove(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnPageAdded_,new_handler,prev_handler)!=prev_handler);
			}
		}

		public event EventHandler OnPageRemoved
		{
			add
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnPageRemoved_;
					new_handler=(EventHandler)Delegate.Combine(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnPageRemoved_,new_handler,prev_handler)!=prev_handler);
			}
			remove
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnPageRemoved_;
					new_handler=(EventHandler)Delegate.Remove(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnPageRemoved_,new_handler,prev_handler)!=prev_handler);
			}
		}

		public event EventHandler OnClear
		{
			add
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnClear_;
					new_handler=(EventHandler)Delegate.Combine(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnClear_,new_handler,prev_handler)!=prev_handler);
			}
			remove
			{
				EventHandler prev_handler;
				EventHandler new_handler;
				do 
				{
					prev_handler=test_OnClear_;
					new_handler=(EventHandler)Delegate.Remove(prev_handler,value);
				} 
				while (System.Threading.Interlocked.CompareExchange(ref test_OnClear_,new_handler,prev_handler)!=prev_handler);
			}
		}
		#endregion

		#region IEventReaderClient Members
		public IEventReader Reader { get; private set; }

		public int FirstPageIndex { get; private set; }

		/// <summary>
		/// Counts cached pages, not the total pages of the result set.
		/// </summary>
		public int PageCount { get { return pages_.Count; } }

        /// <summary>
        /// Get the current page index
        /// </summary>
		public int CurrentPageIndex { get; private set; }

		public bool TextFilterExactMatch { get; set; }

		public bool TextFilterEnableMultipleValues { get; set; }

		public Query Filter { get; set; }

		public string Text { get; set; }

		public DirectoryObject.ObjectType ObjectTypes { get; set; }

		public List<uint> OrganizationalUnits { get; set; }

		public bool SearchByText { get; set; }

        /// <summary>
        /// Get the DataTable of Events loaded at the CurrentPageIndex
        /// </summary>
		public DataTable Data
		{
			get
			{
				// Hashtable returns null for an uncached key (including -1 after a reset), so the
				// schema-only table kept from the last empty fetch is returned instead.
				return pages_[CurrentPageIndex] as DataTable ?? emptyTable_;
			}
		}

		public bool HasNextPage { get; private set; }

		public bool HasPrevPage { get; private set; }

		public void GetPage(int pageIndex)
		{
			if (pageIndex<0)
				return;

			if (pageIndex==0)
			{
				// Page 0 is already cached, so only the current index moves; otherwise the cache
				// is dropped and the per-source max event ids are reread, which bounds every fetch
				// until the next reload.
				if (FirstPageIndex==0)           
					CurrentPageIndex=pageIndex; 
				else
				{
					ResetCache_();
					FirstPageIndex=0;
					CurrentPageIndex=0;
					maxEventIds_=Reader.GetMaxEventIds(Filter);
					FetchEvents_(0);			
				}
			
				HasNextPage=pages_.Count>1;
				HasPrevPage=false;
			}
			else
			{
				if (pageIndex>=FirstPageIndex && pageIndex<FirstPageIndex+pages_.Count)
				{					
					CurrentPageIndex=pageIndex;
				}
				else if (FirstPageIndex>=uiPageCount_ && pageIndex<FirstPageIndex && pageIndex>=FirstPageIndex-uiPageCount_)
				{
					// Offset of the last cached page, taken before any removal so the eviction
					// loop walks down from the tail.
					int cnt=pages_.Count-1;					
					if (pages_.Count>(dbPageCount_-1)*uiPageCount_)
					{
						for (int i=pages_.Count-(dbPageCount_-1)*uiPageCount_,j=0;j<i;j++)
						{
							pages_.Remove(FirstPageIndex+cnt-j);
							FireOnPageRemoved_(FirstPageIndex+cnt-j);
						}
					}
					FirstPageIndex-=uiPageCount_;
					FetchEvents_(FirstPageIndex);					
					CurrentPageIndex=pageIndex;
				}
				else if (FirstPageIndex>=0 && pageIndex>=FirstPageIndex+pages_.Count && pageIndex<FirstPageIndex+pages_.Count+uiPageCount_)
				{
					if (pages_.Count>(dbPageCount_-1)*uiPageCount_)
					{
						for (int i=pages_.Count-(dbPageCount_-1)*uiPageCount_,j=0;j<i;j++)
						{
							pages_.Remove(FirstPageIndex+j);
							FireOnPageRemoved_(FirstPageIndex+j);
						}
						FirstPageIndex+=uiPageCount_;
					}			
					FetchEvents_(FirstPageIndex+pages_.Count);					
					CurrentPageIndex=pageIndex;
				}
				else
				{
					// Anything farther away discards the cache and loads a fresh block starting at
					// the requested page.
					pages_.Clear();
					FireOnClear_();
					FirstPageIndex=pageIndex;
					CurrentPageIndex=pageIndex;
					FetchEvents_(FirstPageIndex);
				}
				
				HasPrevPage=pageIndex>0;
				// True when a later page is cached or the server reported rows beyond the last
				// fetch.
				HasNextPage=(pageIndex<FirstPageIndex+pages_.Count-1) || hasMoreRows_;
			}
			FireOnDataChanged_();
		}

		public void GetFirstPage()
		{
			GetPage(0);
		}

		public void GetNextPage()
		{
			GetPage(CurrentPageIndex+1);
		}

		public void GetPrevPage()
		{
			GetPage(CurrentPageIndex-1);
		}

		public void Reset()
		{
			ResetCache_();
		}

		/// <summary>
		/// Releases cached tables without firing OnClear, then closes the server cursor only if a
		/// fetch has handed one back.
		/// </summary>
		public void Dispose()
		{		
			ResetCache_(false);
			if (Reader!=null && cursorId_!=null)
				Reader.CloseCursor(cursorId_);
		}

		#endregion

        /// <summary>
        /// Blocks the calling thread until the remote read completes; the result is null when the
        /// operation's result is not a DataTable.
        /// </summary>
        public DataTable ReadEvent(object id,DataSource.Types type)
		{
			IAsyncOperation op=Reader.ReadEvent(Convert.ToInt64(id),type);
			RemotingUtils.AssignNetworkCredentialToChannel(op,null);
			SingletonAsyncManager.Manager.BlockUntilDone(op);

			return op.Result as DataTable;
		}

		#region Private
		private bool hasMoreRows_;

        private readonly int uiPageSize_;
        private readonly int uiPageCount_;
		private readonly int dbPageCount_;
		private Hashtable pages_; // idx=>datatable
		private DataTable emptyTable_;
		/// <summary>
		/// Per-source upper bound passed to every fetch; read only when page 0 is reloaded and set
		/// to null by ResetCache_.
		/// </summary>
		private Dictionary<DataSource.Types,ulong?> maxEventIds_;
		/// <summary>
		/// Server-side cursor returned by each fetch and passed into the next, so successive blocks
		/// continue the same query.
		/// </summary>
		private object cursorId_;
        
		/// <summary>
		/// Disposes every cached page table before clearing; the first call, from the constructor,
		/// creates the Hashtable instead.
		/// </summary>
		private void ResetCache_(bool fireEvent)
		{	
			if (pages_!=null)
			{
				foreach (DictionaryEntry entry in pages_)
				{
					((DataTable)entry.Value).Dispose();
				}
				pages_.Clear();
			}
			else
				pages_=new Hashtable();

			if (emptyTable_!=null)
				emptyTable_.Dispose();

			CurrentPageIndex=-1;
			FirstPageIndex=-1;
			
			HasNextPage=false;
			HasPrevPage=false;

			maxEventIds_=null;

			if (fireEvent)
				FireOnClear_();
		}

		private void ResetCache_()
		{
			ResetCache_(true);
		}

		private void FetchEvents_(int startingPage)
		{
			IAsyncOperation op=null;
			// Rows are addressed in whole UI pages: startingPage 7 with uiPageSize_ 50 starts at
			// row 350 and asks for up to uiPageCount_*50 rows, e.g. 250 for five pages.
			ulong startingRow=((ulong)startingPage)*((ulong)uiPageSize_);
			ulong maxRows=((ulong)uiPageCount_)*((ulong)uiPageSize_);

			if (SearchByText)
			{
				op=Reader.BeginFetchByName(ObjectTypes,Text,TextFilterExactMatch,TextFilterEnableMultipleValues,Filter,startingRow,maxRows,maxEventIds_,cursorId_);
			}
			else
			{
				op=Reader.BeginFetchByOU(ObjectTypes,OrganizationalUnits,Filter,startingRow,maxRows,maxEventIds_,cursorId_);
			}
			RemotingUtils.AssignNetworkCredentialToChannel(op,null);
			SingletonAsyncManager.Manager.BlockUntilDone(op);

			FetchResult r=(FetchResult)op.Result;
            cursorId_=r.NextCursorId;
            hasMoreRows_=r.HasMoreRows;

			// The fetched table is disposed when this block ends, so each page copies the column
			// schema and imports rows rather than sharing them.
			using(DataTable newData=r.Data)
			{
				int rowCount=newData.Rows.Count;				
				if (rowCount==0)
				{
					// Keeps a schema-only copy of the empty result so Data can still return a
					// table with the right columns.
					if (emptyTable_!=null)
						emptyTable_.Dispose();
					emptyTable_=newData.Clone();
				}

				// Seperate the data to uiPageCount_ pages
				for (int i=0;i<uiPageCount_ && rowCount>0;i++)
				{
					// 120 rows with uiPageSize_ 50 give pages of 50, 50 and 20; the loop stops
					// when rows run out, so fewer than uiPageCount_ pages may be added.
					DataTable page=new DataTable(newData.TableName);
					foreach (DataColumn col in newData.Columns)					
						page.Columns.Add(new DataColumn(col.ColumnName,col.DataType));
					
					for (int j=0;j<uiPageSize_ && rowCount>0;j++,rowCount--)
					{
						page.ImportRow(newData.Rows[i*uiPageSize_+j]);
					}
					// Hashtable.Add throws on an index that is already cached, so each fetch must
					// target uncached positions.
					pages_.Add(startingPage,page);
					FireOnPageAdded_(startingPage++);					
				}
			}
		}
		#endregion

		#region Fire
		private void FireOnDataChanged_()
		{
			// The handler is copied to a local so a concurrent unsubscribe cannot null the field
			// between the check and the call.
			EventHandler handler=test_OnDataChanged_;
			if (handler!=null)
				handler(this,null);
		}

		private void FireOnPageAdded_(int pageIndex)
		{
			EventHandler handler=test_OnPageAdded_;
			if (handler!=null)
				handler(this,new EventReaderClientEventArgs(pageIndex));
		}

		private void FireOnPageRemoved_(int pageIndex)
		{
			EventHandler handler=test_OnPageRemoved_;
			if (handler!=null)
				handler(this,new EventReaderClientEventArgs(pageIndex));
		}

		private void FireOnClear_()
		{
			EventHandler handler=test_OnClear_;
			if (handler!=null)
				handler(this,null);
		}
		#endregion

		#region Vars
		private EventHandler test_OnDataChanged_;
		private EventHandler test_OnPageAdded_;
		private EventHandler test_OnPageRemoved_;
		private EventHandler test_OnClear_;
		#endregion
	}
}
