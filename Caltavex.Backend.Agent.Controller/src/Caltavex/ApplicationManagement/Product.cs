using System;

namespace Caltavex.ApplicationManagement
{
	/// <summary>
	/// An application installed on the machine, as its installer registered it.
	/// </summary>
	public class Product : IDisposable
	{
		/// <summary>The product name.</summary>
		public string Name { get; set; }

		/// <summary>The publisher.</summary>
		public string ProductPublisher { get; set; }

		/// <summary>The version.</summary>
		public string ProductVersion { get; set; }

		/// <summary>The product code (MSI products); null for others.</summary>
		public string ProductCode { get; set; }

		/// <summary>The support link.</summary>
		public string HelpLink { get; set; }

		/// <summary>The publisher's product page.</summary>
		public string URLInfoAbout { get; set; }

		/// <summary>The folder the product is installed in; null when not known.</summary>
		public string InstallLocation { get; set; }

		/// <summary>
		/// True when the product is a 64-bit one: on a 64-bit system, one not installed under the
		/// 32-bit program files folder.
		/// </summary>
		public bool Is64Bit
		{
			get
			{
				string programFilesX86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
				return Environment.Is64BitOperatingSystem && !string.IsNullOrEmpty(InstallLocation) &&
					(string.IsNullOrEmpty(programFilesX86) || !InstallLocation.StartsWith(programFilesX86, StringComparison.OrdinalIgnoreCase));
			}
		}

		/// <summary>
		/// Releases what the product holds open.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// A product registered in the uninstall list of the registry.
	/// </summary>
	public class RegProduct : Product
	{
		/// <summary>The command line that uninstalls the product.</summary>
		public string UninstallLocation { get; set; }
	}

	/// <summary>
	/// A row of the File table of an MSI package: the file's key, its name ("short|long") and its
	/// component.
	/// </summary>
	public class FileRecord
	{
		/// <summary>
		/// Creates the record.
		/// </summary>
		public FileRecord(string file, string fileName, string component)
		{
			File = file;
			FileName = fileName;
			Component = component;
		}

		/// <summary>The file key.</summary>
		public string File { get; private set; }

		/// <summary>The name as the package holds it ("short|long" or one name).</summary>
		public string FileName { get; private set; }

		/// <summary>The component the file belongs to.</summary>
		public string Component { get; private set; }

		/// <summary>
		/// The long name of the file.
		/// </summary>
		public string LongName()
		{
			int bar = FileName.IndexOf('|');
			return bar < 0 ? FileName : FileName.Substring(bar + 1);
		}
	}
}
