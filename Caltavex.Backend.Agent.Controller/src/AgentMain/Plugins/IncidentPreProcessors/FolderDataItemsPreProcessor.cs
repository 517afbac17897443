using System;
using System.Collections.Generic;
using System.IO;
using Caltavex.Common.DataInspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins.IncidentPreProcessors
{
	/// <summary>
	/// Converts folder data items to data items ofo the files in the folder.
	/// </summary>
	internal abstract class FolderDataItemsPreProcessor : BaseChannelPreProcessor
	{
		public FolderDataItemsPreProcessor(IRawBytesRepository repos) : base(SchedulerPriority.High)
		{
			_repos = repos;
		}

		protected override ItemData InternalProcess_(Context initialContext, IList<DataItemBag> initialItemsList)
		{
			// Folders are collected first and the list is changed only after the loop, because
			// changing a list while enumerating it throws.
			List<DataItemBag> folderDataItems = new List<DataItemBag>();
			List<DataItemBag> fileDataItems = new List<DataItemBag>();

			// gather folder and file data items
			foreach (DataItemBag current in initialItemsList)
			{
				// Items without bytes or without a file path pass through untouched.
				if (current.Bytes == null)
				{
					continue;
				}

				string filePath = current.Bytes.FilePath;
				if (String.IsNullOrEmpty(filePath))
				{
					continue;
				}

				if (Directory.Exists(filePath))
				{
					folderDataItems.Add(current);
					fileDataItems.AddRange(GetFileItems_(filePath,initialContext));
				}
			}

			// remove folder data items
			foreach (DataItemBag item in folderDataItems)
			{
				initialItemsList.Remove(item);
			}

			// add file items
			foreach (DataItemBag item in fileDataItems)
			{
				initialItemsList.Add(item);
			}

			// return an empty item data
			return new ItemData(initialContext.Id, initialContext.ParentId, null, initialContext);
		}


		private IEnumerable<DataItemBag> GetFileItems_(string folderPath, Context initialContext)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(folderPath);
			
			// Only the immediate entries are listed here; subfolders are walked through recursion.
			FileSystemInfo[] entries = dirInfo.GetFileSystemInfos();
			
			// delete empty folder, used only to enclose the channel
			if (entries.Length == 0)
			{
				// An empty folder is deleted from disk, including subfolders met during recursion;
				// it still yields no items.
				dirInfo.Delete();
			}

			List<DataItemBag> toReturn = new List<DataItemBag>();

			foreach (FileSystemInfo entry in entries)
			{
				if (Directory.Exists(entry.FullName))
				{
					toReturn.AddRange(GetFileItems_(entry.FullName,initialContext));
				}
				else
				{
					DataItemBag fileItem = new DataItemBag();
					fileItem.Bytes = new RawBytes(entry.FullName,_repos,false,true);
					// Each file needs its own context copy, since per-file info added below would
					// otherwise overwrite the shared one.
					fileItem.Context = initialContext.Clone(); // needed because the context is inspected by the 
					//plugins for decryption info.
					fileItem.Context.AddInfo("DataLocation", entry.FullName, true);
					fileItem.Context.AddInfo("FileSize", fileItem.Bytes.Size.ToString(), true);
					fileItem.Context.AddInfo("DataSize", fileItem.Bytes.Size.ToString(), true);
					// Every expanded file is marked as binary whatever its real content.
					fileItem.Context.AddInfo("DataFormat", FileFormats.FileFormatBinary.ToString(), true);
					toReturn.Add(fileItem);
				}
			}
			return toReturn;
		}

		private IRawBytesRepository _repos;
	}
}
