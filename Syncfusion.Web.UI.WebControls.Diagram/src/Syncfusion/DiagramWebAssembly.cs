using System;
using System.Reflection;
namespace Syncfusion
{
	/// <summary>
	/// Each CLR Assembly has only 1 Entry Point. It cannot be distributed.So On the way to multi-folder situation and in order to find more easy the way for the
	/// context identification in bulk of projects/assemblies with the same name but 
	/// only with different internal structure this additional class has been created.
	/// </summary>
	public class DiagramWebAssembly
	{
		static DiagramWebAssembly()
		{
			Assembly = typeof(SharedWebAssembly).Assembly;

			string s = Assembly.FullName;
			int i = s.IndexOf(",");
			Name = s.Substring(0, i);
		}
		public static readonly string Name;
		
		public static readonly Assembly Assembly;

		public static readonly string RootNamespace="Syncfusion.Diagram.Web";

		public const string RootVirtualDir="/Syncfusion_5_0_0_0/";



		public static Assembly AssemblyResolver(object sender, ResolveEventArgs e)
		{

			// This uses StartsWith, so any request whose name begins with the shared base name
			// returns that assembly, with or without a version.
			if (e.Name.StartsWith(SharedBaseAssembly.Name))
			{
				// Load directly
				return SharedBaseAssembly.Assembly;
			}

			if (e.Name.StartsWith(CoreAssembly.Name))
			{
				// Load directly
				return CoreAssembly.Assembly;
			}

			Assembly[] asLoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int nAssembliesCounter = 0; nAssembliesCounter < asLoadedAssemblies.Length; nAssembliesCounter++)
			{
				// This matches a request by bare simple name or by full display name.
				if (asLoadedAssemblies[nAssembliesCounter].GetName().Name == e.Name || asLoadedAssemblies[nAssembliesCounter].FullName == e.Name)
				{
					return asLoadedAssemblies[nAssembliesCounter];
				}
			}

			// Returning null leaves the load unresolved.
			return null;
		}
	}
	
	/// <summary>
	/// There isnt any single AssemblyInfo.vb/cs file. So all necessary Assembly Information
	/// is stored right in <see cref="DiagramWebAssembly"/> AND also is redirected to <see cref="SharedWebAssembly"/>.
	/// </summary>
	internal class AssemblyInfo : SharedWebAssembly
	{
	}
}
