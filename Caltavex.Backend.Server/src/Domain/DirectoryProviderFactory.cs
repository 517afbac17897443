/*
 * Builds and initializes an IDirectoryProvider for a config's provider type, and keeps one
 * process-wide provider that SetDirectoryProviderConfig replaces and Provider reads.
 */
using System;
using System.Threading;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Domain
{
	public class DirectoryProviderFactory
	{
		/// <summary>
		/// Null until SetDirectoryProviderConfig first runs, so Provider returns null before that.
		/// </summary>
		private static Object provider_;
		
		private DirectoryProviderFactory()
		{
		}
		
		public static void SetDirectoryProviderConfig( DirectoryProviderConfig config )
		{
			// The new provider is fully initialized before the swap, so readers never see one
			// mid-Init; if creation throws, the old one stays.
			Interlocked.Exchange(ref provider_, CreateProvider_(config) );
		}

		public static IDirectoryProvider Provider
		{
			get
			{
				return (provider_ as IDirectoryProvider);
			}
		}
		
		/// <summary>
		/// Returns a new initialized instance on each call without replacing the shared one.
		/// </summary>
		public static IDirectoryProvider GetProvider( DirectoryProviderConfig config )
		{
			return CreateProvider_(config);
		}

		/// <summary>
		/// A factory method for creating IDirectoryProvider implementations according to the provider config.
		/// </summary>
		/// <param name="config">Provider configuration(type and tracer object)</param>
		private static IDirectoryProvider CreateProvider_( DirectoryProviderConfig config )
		{
			IDirectoryProvider newProvider;
			if (config.ProviderType == DirectoryProviderType.EDirectoryProvider)
				newProvider = new EDirectoryProvider();
			else if (config.ProviderType == DirectoryProviderType.ActiveDirectroyProvider)
				newProvider = new ActiveDirectoryProvider();
			else
			{
				config.Tracer.Warning("Invalid DirectoryProvider type, falling back to ActiveDirectoryProvider.");
				newProvider = new ActiveDirectoryProvider();
			}
			
			newProvider.Init(config);
			return newProvider;
		}
	}
}
