using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;

namespace Caltavex
{
	/// <summary>
	/// Static helpers for the updater. ServerBinFolder must be set before AssemblyResolve is
	/// hooked, because every resolved path is built from it.
	/// </summary>
	public abstract class UpdaterUtils
	{
        public static string ServerBinFolder; 

		#region Members

		/// <summary>
		/// Stores unique Assemblies by their path
		/// </summary>
		/// <remarks>
		/// This dictionary is used to prevent from loading and initializing the same assembly twice or more
		/// thus preserving resources and time
		/// </remarks>
		private static Dictionary<string, Assembly> loadedAssemblies_;
		protected UpdaterUtils()
		{
		}
		static UpdaterUtils()
		{
			loadedAssemblies_ = new Dictionary<string, Assembly>();
		}

		#endregion

		#region Methods

		public static void Unzip(Stream inputStream, string targetDirectory, string fileFilter)
		{
			//Unzip file in buffered chunks. Overwrite existing files.
			FastZip fastZip = new FastZip
			{
				EntryFactory = new ZipEntryFactory
				{
					//  Set UTF8 on to avoid 'The local file header is corrupted' ICSharpCode exception
					IsUnicodeText = true
				},
				RestoreDateTimeOnExtract = true
			};
			// A null filter extracts every entry, and existing files in targetDirectory are
			// replaced without asking. The last two flags restore entry timestamps and let FastZip
			// close the stream.
			fastZip.ExtractZip(inputStream, targetDirectory, FastZip.Overwrite.Always, null, fileFilter, null, true, true);
		}

		/// <summary>
		/// Use this method as a DomainAssemblyResolve method on appdomains to locate missing assemblies
		/// </summary>
		/// <remarks>
		/// Example usage:
		/// appDomain.AssemblyResolve += UpdaterUtils.AssemblyResolve;
		/// </remarks>
		public static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			string assemblyName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll" : args.Name;
			if (!assemblyName.Contains("."))
			{
				assemblyName += ".dll";
			}
            var assemblyPath = Path.Combine(ServerBinFolder, assemblyName);
			// The cache is keyed by full path, so a repeated request returns the same Assembly
			// instance.
			if (loadedAssemblies_.ContainsKey(assemblyPath)) return loadedAssemblies_[assemblyPath];
			if (!File.Exists(assemblyPath)) return null;
			using (FileStream inFile = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (BinaryReader binaryReader = new BinaryReader(inFile))
			{
				// Loading from bytes means the DLL on disk is not held open once loaded.
				var assembly = Assembly.Load(binaryReader.ReadBytes((int)inFile.Length)); 
				loadedAssemblies_[assemblyPath] = assembly;
				return assembly;
			}
		}

		#endregion
	}
}
