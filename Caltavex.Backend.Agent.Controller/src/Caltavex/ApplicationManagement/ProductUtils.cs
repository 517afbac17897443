using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Microsoft.Win32;

using Caltavex.Utils.Trace;

namespace Caltavex.ApplicationManagement
{
	/// <summary>
	/// Finds the installed products: <see cref="MsiProduct"/>s through Windows Installer and
	/// <see cref="RegProduct"/>s through the uninstall list of the registry. Where Windows
	/// Installer is not there, no MSI product is found.
	/// </summary>
	public static class ProductUtils
	{
		private const string UNINSTALL_KEY_ = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
		private const string UNINSTALL_KEY_32_ = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

		/// <summary>
		/// Every installed product of the kind; with <paramref name="loadFileTables"/> set, MSI
		/// products read their packages' tables at once.
		/// </summary>
		public static IEnumerable<T> ListProducts<T>(Tracer tracer, bool loadFileTables) where T : Product
		{
			List<T> products = new List<T>();
			if (typeof(T) == typeof(RegProduct))
			{
				foreach (RegProduct product in RegistryProducts_(tracer))
				{
					products.Add((T)(Product)product);
				}
				return products;
			}
			try
			{
				foreach (string code in MsiProduct.EnumProductCodes())
				{
					string package = MsiProduct.ProductInfo(code, "LocalPackage");
					if (string.IsNullOrEmpty(package))
					{
						continue;
					}
					MsiProduct product = new MsiProduct(package, code, tracer, !loadFileTables);
					product.Name = MsiProduct.ProductInfo(code, "InstalledProductName");
					product.ProductVersion = MsiProduct.ProductInfo(code, "VersionString");
					product.ProductPublisher = MsiProduct.ProductInfo(code, "Publisher");
					product.HelpLink = MsiProduct.ProductInfo(code, "HelpLink");
					product.URLInfoAbout = MsiProduct.ProductInfo(code, "URLInfoAbout");
					product.InstallLocation = MsiProduct.ProductInfo(code, "InstallLocation");
					products.Add((T)(Product)product);
				}
			}
			catch (DllNotFoundException)
			{
				tracer.Info("Windows Installer is not available: no MSI products");
			}
			return products;
		}

		/// <summary>
		/// The products of the key: for MSI products the one the package at the path
		/// <paramref name="key"/> describes; for registry products those installed in a folder
		/// holding the file <paramref name="key"/>.
		/// </summary>
		public static IEnumerable<T> GetProduct<T>(Tracer tracer, string key) where T : Product
		{
			List<T> products = new List<T>();
			if (typeof(T) == typeof(RegProduct))
			{
				foreach (RegProduct product in RegistryProducts_(tracer))
				{
					if (!string.IsNullOrEmpty(product.InstallLocation) &&
						key.StartsWith(product.InstallLocation.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
					{
						products.Add((T)(Product)product);
					}
				}
				return products;
			}
			try
			{
				MsiProduct package = new MsiProduct(key, null, tracer, true);
				package.ReadPackageProperties();
				if (package.ProductCode != null)
				{
					package.InstallLocation = MsiProduct.ProductInfo(package.ProductCode, "InstallLocation");
					products.Add((T)(Product)package);
				}
			}
			catch (DllNotFoundException)
			{
				tracer.Info("Windows Installer is not available: {0} not read", key);
			}
			return products;
		}

		/// <summary>
		/// True when the folder belongs to one application: not a drive's root, nor the system's,
		/// the program files', the common files', the temporary files' or a user profile's own
		/// folder.
		/// </summary>
		public static bool IsPathPrivate(string directory, Tracer tracer)
		{
			string path = Path.GetFullPath(directory).TrimEnd('\\', '/');
			if (path.Length == 0 || Path.GetPathRoot(directory).TrimEnd('\\', '/') == path)
			{
				return false;
			}
			Environment.SpecialFolder[] general =
			{
				Environment.SpecialFolder.Windows, Environment.SpecialFolder.System, Environment.SpecialFolder.SystemX86,
				Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86,
				Environment.SpecialFolder.CommonProgramFiles, Environment.SpecialFolder.CommonProgramFilesX86,
				Environment.SpecialFolder.UserProfile
			};
			foreach (Environment.SpecialFolder folder in general)
			{
				string generalPath = Environment.GetFolderPath(folder).TrimEnd('\\', '/');
				if (generalPath.Length > 0 && string.Equals(generalPath, path, StringComparison.OrdinalIgnoreCase))
				{
					tracer.Debug("{0} is a general folder", directory);
					return false;
				}
			}
			return !string.Equals(Path.GetTempPath().TrimEnd('\\', '/'), path, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// True when a product of the display name is in the machine's uninstall list: installed
		/// for all users (a per-user installation is listed under the user's own key).
		/// </summary>
		public static bool IsApplicationForAllUsers(string displayName)
		{
			return RegistryProducts_(TracerFactory.GetTracer(typeof(ProductUtils))).Exists(product => product.Name == displayName);
		}

		private static List<RegProduct> RegistryProducts_(Tracer tracer)
		{
			List<RegProduct> products = new List<RegProduct>();
			foreach (string keyName in new[] { UNINSTALL_KEY_, UNINSTALL_KEY_32_ })
			{
				using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(keyName))
				{
					if (uninstall == null)
					{
						continue;
					}
					foreach (string name in uninstall.GetSubKeyNames())
					{
						using (RegistryKey entry = uninstall.OpenSubKey(name))
						{
							string displayName = entry == null ? null : entry.GetValue("DisplayName") as string;
							if (string.IsNullOrEmpty(displayName))
							{
								continue;
							}
							RegProduct product = new RegProduct();
							product.Name = displayName;
							// An entry without a publisher, install location or uninstall command
							// gives empty ones, which the application cache stores as it is.
							product.ProductPublisher = entry.GetValue("Publisher", "") as string;
							product.ProductVersion = entry.GetValue("DisplayVersion") as string;
							product.InstallLocation = entry.GetValue("InstallLocation", "") as string;
							product.UninstallLocation = entry.GetValue("UninstallString", "") as string;
							product.HelpLink = entry.GetValue("HelpLink") as string;
							product.URLInfoAbout = entry.GetValue("URLInfoAbout") as string;
							products.Add(product);
						}
					}
				}
			}
			tracer.Debug("{0} products in the uninstall list", products.Count);
			return products;
		}
	}

	/// <summary>
	/// Stamps and hashes of installer packages and executables.
	/// </summary>
	public static class MsiUtils
	{
		/// <summary>
		/// The time the package was last written (UTC file time); a newer package has a larger stamp.
		/// </summary>
		public static long GetMsiTimeStamp(string msiPath)
		{
			return File.GetLastWriteTimeUtc(msiPath).ToFileTimeUtc();
		}

		/// <summary>
		/// The MD5 hash of the file's content as hex digits (the hash Windows Installer keeps for files).
		/// </summary>
		public static string GetHash(string filePath)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream stream = File.OpenRead(filePath))
			{
				StringBuilder hash = new StringBuilder(32);
				foreach (byte b in md5.ComputeHash(stream))
				{
					hash.Append(b.ToString("X2"));
				}
				return hash.ToString();
			}
		}
	}
}
