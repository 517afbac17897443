using System;
using System.Collections.Generic;
using System.Linq;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.WinOS;

namespace Caltavex.ErasIntegration
{
	public class ErasClientUpdaterCreator: IHostVisitorCreator
	{
		/// <summary>
		/// Keys into the configuration dictionary. The value type each key expects is listed on the
		/// constructor.
		/// </summary>
		public abstract class ConfigItems{
			//
			// Not public constants since the client code referring to those constants
			// needs to know the type of values in the dictionary. We will prefer keeping
			// client code free from those details.
			//
			public static readonly string Impersonator =
				"impersonator";
        
			public static readonly string GenericError =
				"genericError";

			public static readonly string ServerDBConfig =
				"serverDBConfig";

			public static readonly string ERASIntegrationConfig =
				"erasIntegrationConfig";

			public static readonly string DBManagerFactory =
				"dbManagerFactory";
		}

		private Dictionary<string, object> configuration_;

		//
		// Expects:
		//
		// configuration:		A dictionary containing the following
		//						information (pairs of key/value)
		//
		// [new] ConfigItems.Impersonator       <WindowsUserImpersonator>
        //
        // [new] ConfigItems.GenericError       <string>
        //
        // [new] ConfigItems.ServerDBConfig		<IConfiguration>
        //
        // [new] ConfigItems.ERASIntegrationConfig  <string>
        //
        // [new] ConfigItems.DBManagerFactory       <IDBManagerFactory>
        //
		public ErasClientUpdaterCreator(Dictionary<string, object> configuration)
        {
            // GenericError is not checked, because it is optional and Create defaults it to empty.
            ArgumentGuard.NotNull(configuration);

            if (!configuration.ContainsKey(ConfigItems.Impersonator))
	            throw new ArgumentException("missing Impersonator");
		
			if(!configuration.ContainsKey(ConfigItems.ServerDBConfig))
				throw new ArgumentException("missing ServerDBConfig");

			if (!configuration.ContainsKey(ConfigItems.ERASIntegrationConfig))
				throw new ArgumentException("missing ERASIntegrationConfig");

			if (!configuration.ContainsKey(ConfigItems.DBManagerFactory))
				throw new ArgumentException("missing DBManagerFactory");

			configuration_ = configuration;
		}

		//
		// IHostVisitorCreator:
		//
		public IHostVisitor Create(ClientNotifications message){
			// The casts throw InvalidCastException here, not in the constructor, if a value has
			// the wrong type.
			IConfiguration serverDBConfig = (IConfiguration)configuration_[ConfigItems.ServerDBConfig];

			IErasDataFetcher erasDataFetcher = new ErasDataFetcher(
				serverDBConfig, new ErasIntegrationConfig((string)configuration_[ConfigItems.ERASIntegrationConfig]));

            IDBManagerFactory dbManagerFactory = (IDBManagerFactory)configuration_[ConfigItems.DBManagerFactory];
            IErasProfilePersist erasProfilePersist = new ErasDBWriter(dbManagerFactory);

			// Every visitor receives the same impersonator instance, and each visit disposes it.
			WindowsUserImpersonator impersonator =
				(WindowsUserImpersonator)configuration_[ConfigItems.Impersonator];

			string genericError = configuration_.ContainsKey(ConfigItems.GenericError)
				? (string)configuration_[ConfigItems.GenericError]
				: string.Empty;

			// A new fetcher and writer are built for each message. Only the impersonator and the
			// factory are shared.
			return(new ErasClientUpdater(message,
					erasDataFetcher, erasProfilePersist, impersonator, genericError));
		}
	}
}
