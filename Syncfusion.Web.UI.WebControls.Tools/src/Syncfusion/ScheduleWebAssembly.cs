/*
 * Caches this assembly and its simple name in static fields that the static constructor sets once.
 * It also supplies a handler with the ResolveEventHandler signature that maps a requested assembly
 * name to an assembly that is already loaded. The handler tries four known assemblies by name
 * prefix before it scans the current AppDomain.
 */
using System;
using System.Web;
using System.Security.Permissions;
using Syncfusion.Schedule;

namespace Syncfusion
{
	/// <summary>
	/// ScheduleWebAssembly class contains static assembly information.
	/// </summary>
	public class ScheduleWebAssembly
	{
		public static readonly String Name;

		public static readonly System.Reflection.Assembly Assembly;

        public static readonly string RootNamespace = "Syncfusion.Schedule.Web";
		
		public const String RootVirtualDir = "/Syncfusion_4_0_0_0/";
		

		static ScheduleWebAssembly()
		{
			Assembly = typeof(ScheduleWebAssembly).Assembly;
			String FullName = Assembly.FullName;
			int i = FullName.IndexOf(",");
			Name = FullName.Substring(0, i);
		}

        /// <summary>
        /// The checks run in order and match by prefix, so the first known assembly whose Name
        /// begins e.Name wins even when the request carries version or culture parts.
        /// </summary>
        public static System.Reflection.Assembly AssemblyResolver(object sender, ResolveEventArgs e)
        {
            
            if (e.Name.StartsWith(ToolsWebAssembly.Name))
                return ToolsWebAssembly.Assembly;
            if (e.Name.StartsWith(SharedWebAssembly.Name))
                return SharedWebAssembly.Assembly;
            if (e.Name.StartsWith(ScheduleBaseAssembly.Name))
                return ScheduleBaseAssembly.Assembly;
            if (e.Name.StartsWith(CoreAssembly.Name))
                return CoreAssembly.Assembly;
            System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assemblies.Length; i++)
            {
                // This matches a request by bare simple name or by full display name.
                if (assemblies[i].GetName().Name == e.Name || assemblies[i].FullName == e.Name)
                    return assemblies[i];
            }
            // Returning null leaves the request unresolved by this handler.
            return null;
        }
	}

    internal class AssemblyInfo : ScheduleWebAssembly
    {
    }

}
