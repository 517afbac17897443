using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Caltavex.Utils.Trace;

namespace Caltavex.ApplicationManagement
{
	/// <summary>
	/// A product installed by Windows Installer, read from its cached package (.msi) through
	/// msi.dll: its properties, its File table and the folders its files go to.
	/// </summary>
	public class MsiProduct : Product
	{
		private const uint ERROR_SUCCESS_ = 0;
		private const uint ERROR_NO_MORE_ITEMS_ = 259;

		private readonly Tracer tracer_;
		private Dictionary<string, FileRecord> fileTable_;
		private Dictionary<string, string> componentDirectories_;
		private Dictionary<string, string[]> directories_;

		/// <summary>
		/// The product of the cached package <paramref name="cachedMsi"/>; with
		/// <paramref name="lazy"/> unset the package's tables are read at once.
		/// </summary>
		public MsiProduct(string cachedMsi, string productCode, Tracer tracer, bool lazy)
		{
			CachedMSI = cachedMsi;
			ProductCode = productCode;
			tracer_ = tracer;
			if (!lazy)
			{
				ReadTables_();
			}
		}

		/// <summary>The path of the cached package.</summary>
		public string CachedMSI { get; private set; }

		/// <summary>The package's File table by file key.</summary>
		public Dictionary<string, FileRecord> FileTable
		{
			get
			{
				ReadTables_();
				return fileTable_;
			}
		}

		/// <summary>
		/// The installed path of the file: the folder of its component (under the install
		/// location, or under the standard folder the package names) and the file's name.
		/// </summary>
		public string FindFilePath(FileRecord record, string fileName)
		{
			ReadTables_();
			string directory;
			componentDirectories_.TryGetValue(record.Component, out directory);
			return Path.Combine(DirectoryPath_(directory, 0), fileName);
		}

		/// <summary>
		/// Reads the product's properties from its package's Property table.
		/// </summary>
		internal void ReadPackageProperties()
		{
			foreach (string[] row in Query_("SELECT `Property`, `Value` FROM `Property`"))
			{
				switch (row[0])
				{
					case "ProductName": Name = row[1]; break;
					case "ProductCode": ProductCode = row[1]; break;
					case "ProductVersion": ProductVersion = row[1]; break;
					case "Manufacturer": ProductPublisher = row[1]; break;
					case "ARPHELPLINK": HelpLink = row[1]; break;
					case "ARPURLINFOABOUT": URLInfoAbout = row[1]; break;
				}
			}
		}

		private void ReadTables_()
		{
			if (fileTable_ != null)
			{
				return;
			}
			Dictionary<string, FileRecord> files = new Dictionary<string, FileRecord>();
			foreach (string[] row in Query_("SELECT `File`, `FileName`, `Component_` FROM `File`"))
			{
				files[row[0]] = new FileRecord(row[0], row[1], row[2]);
			}
			componentDirectories_ = new Dictionary<string, string>();
			foreach (string[] row in Query_("SELECT `Component`, `Directory_` FROM `Component`"))
			{
				componentDirectories_[row[0]] = row[1];
			}
			directories_ = new Dictionary<string, string[]>();
			foreach (string[] row in Query_("SELECT `Directory`, `Directory_Parent`, `DefaultDir` FROM `Directory`"))
			{
				directories_[row[0]] = new[] { row[1], row[2] };
			}
			fileTable_ = files;
		}

		private string DirectoryPath_(string directory, int depth)
		{
			string[] entry;
			if (directory == null || depth > 64 || !directories_.TryGetValue(directory, out entry))
			{
				return InstallLocation ?? string.Empty;
			}
			string root = StandardFolder_(directory);
			if (root != null)
			{
				return root;
			}
			if (string.IsNullOrEmpty(entry[0]) || entry[0] == directory)
			{
				return InstallLocation ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			}
			// DefaultDir is "target[:source]", each "short|long"; "." keeps the parent folder.
			string name = entry[1].Split(':')[0];
			name = name.Substring(name.IndexOf('|') + 1);
			string parent = DirectoryPath_(entry[0], depth + 1);
			return name == "." ? parent : Path.Combine(parent, name);
		}

		private string StandardFolder_(string directory)
		{
			switch (directory)
			{
				case "INSTALLDIR":
				case "INSTALLLOCATION":
					return string.IsNullOrEmpty(InstallLocation) ? null : InstallLocation;
				case "ProgramFilesFolder":
				case "ProgramFiles64Folder":
					return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				case "CommonFilesFolder":
				case "CommonFiles64Folder":
					return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
				case "SystemFolder":
				case "System64Folder":
					return Environment.GetFolderPath(Environment.SpecialFolder.System);
				case "WindowsFolder":
					return Environment.GetFolderPath(Environment.SpecialFolder.Windows);
				default:
					return null;
			}
		}

		private List<string[]> Query_(string query)
		{
			List<string[]> rows = new List<string[]>();
			IntPtr database = IntPtr.Zero;
			IntPtr view = IntPtr.Zero;
			try
			{
				if (MsiOpenDatabase(CachedMSI, IntPtr.Zero, out database) != ERROR_SUCCESS_ ||
					MsiDatabaseOpenView(database, query, out view) != ERROR_SUCCESS_ ||
					MsiViewExecute(view, IntPtr.Zero) != ERROR_SUCCESS_)
				{
					tracer_.Warning("Failed reading {0} of {1}", query, CachedMSI);
					return rows;
				}
				int columns = query.Split(',').Length;
				IntPtr record;
				while (MsiViewFetch(view, out record) == ERROR_SUCCESS_)
				{
					string[] row = new string[columns];
					for (int i = 0; i < columns; i++)
					{
						row[i] = RecordString_(record, (uint)(i + 1));
					}
					rows.Add(row);
					MsiCloseHandle(record);
				}
			}
			finally
			{
				if (view != IntPtr.Zero)
				{
					MsiCloseHandle(view);
				}
				if (database != IntPtr.Zero)
				{
					MsiCloseHandle(database);
				}
			}
			return rows;
		}

		private static string RecordString_(IntPtr record, uint field)
		{
			int length = 256;
			StringBuilder value = new StringBuilder(length);
			uint result = MsiRecordGetString(record, field, value, ref length);
			if (result == 234)
			{
				value = new StringBuilder(++length);
				result = MsiRecordGetString(record, field, value, ref length);
			}
			return result == ERROR_SUCCESS_ ? value.ToString() : string.Empty;
		}

		/// <summary>
		/// The installed products' codes, as Windows Installer lists them.
		/// </summary>
		internal static List<string> EnumProductCodes()
		{
			List<string> codes = new List<string>();
			StringBuilder code = new StringBuilder(39);
			for (int i = 0; MsiEnumProducts(i, code) == ERROR_SUCCESS_; i++)
			{
				codes.Add(code.ToString());
			}
			return codes;
		}

		/// <summary>
		/// A property Windows Installer holds for the installed product; null when it has none.
		/// </summary>
		internal static string ProductInfo(string productCode, string property)
		{
			int length = 1024;
			StringBuilder value = new StringBuilder(length);
			return MsiGetProductInfo(productCode, property, value, ref length) == ERROR_SUCCESS_ ? value.ToString() : null;
		}

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiGetProductInfo(string szProduct, string szProperty, StringBuilder lpValueBuf, ref int pcchValueBuf);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiOpenDatabase(string szDatabasePath, IntPtr szPersist, out IntPtr phDatabase);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, out IntPtr phView);

		[DllImport("msi.dll")]
		private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);

		[DllImport("msi.dll")]
		private static extern uint MsiViewFetch(IntPtr hView, out IntPtr phRecord);

		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern uint MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder szValueBuf, ref int pcchValueBuf);

		[DllImport("msi.dll")]
		private static extern uint MsiCloseHandle(IntPtr hAny);
	}
}
