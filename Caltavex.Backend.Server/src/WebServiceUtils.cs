/*
 * Turns named configuration items into runtime objects: a regex search-replace transformer built
 * from a configuration string, or an IConfiguration instance created from an app-settings entry
 * that names an assembly and a type. The dictionary overload of
 * GetNameTransformerFromConfiguration only stores the single-item result under another key.
 */
using System;
using System.Configuration;
using System.Runtime.Remoting;
using System.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using static Caltavex.Utils.TextUtils;
using Caltavex.Utils;

namespace Caltavex.Backend.Server
{
	/// <summary>
	/// WebServiceUtils class contains utility methods for creating configuration providers and search-replace transformers from
	/// web service configuration files.
	/// </summary>
	public class WebServiceUtils
	{
		/// <summary>
		/// This method creates an ISearchReplace instance from the configuration retrieved
		/// from the config file.
		/// </summary>
		/// <param name="itemName">The item name in the */policyServer/configurables configuration section.</param>
		/// <param name="config">The IConfiguration instance representing  */policyServer/configurables configuration section.</param>
		/// <returns>The IConfiguration interface instance defined by the config string.</returns>
		public static ISearchReplace GetNameTransformerFromConfiguration(string itemName, IConfiguration config)
		{
			ArgumentGuard.NotNull(config, "config");
			ArgumentGuard.NotNullOrEmpty(itemName, "itemName");

			// An absent item yields a NullSearchReplace rather than null, so callers can always
			// apply the result.
			if (!config.HasItem(itemName))
				return new NullSearchReplace();

			string customConfig = (string)config[itemName];

			return new ConfigBasedRegExSearchReplace(customConfig);
		}

		/// <summary>
		/// This method retrieves ISearchReplace configuration from one configuration source to another 
		/// (from the item in configuration as string to the same item as IConfiguration)
		/// </summary>
		/// <param name="fromConfig">From where to get the configuration</param>
		/// <param name="itemName">Item from where to get the configuration</param>
		/// <param name="toConfig">To where to put the ISearchReplace object</param>
		/// <param name="toItemName">To item name</param>
		public static void GetNameTransformerFromConfiguration(IConfiguration fromConfig, string itemName, IDictionary toConfig, string toItemName)
		{
			ArgumentGuard.NotNull(toConfig, "toConfig");
			ArgumentGuard.NotNullOrEmpty(toItemName, "toItemName");

			// fromConfig and itemName are validated by the called overload.
			ISearchReplace transform = GetNameTransformerFromConfiguration(itemName, fromConfig);
			toConfig[toItemName] = transform;
		}

		/// <summary>
		/// Loads a settings class which is used for the optional featuers (have config keys set to a different file)
		/// </summary>
		/// <param name="key">The key name</param>
		/// <returns>The configuration object</returns>
		[Throws(typeof(System.TypeLoadException), "Failed to load the configuration class for the input webservice")]
		public static IConfiguration GetConfigurationFromAppSettings(string key)
		{
			// A missing key is reported as TypeLoadException, matching the declared Throws
			// attribute.
			string value = ConfigurationManager.AppSettings[key];
			if (value == null)
				throw new TypeLoadException(string.Format("Configuration key {0} is undefined", key));

			// Splits on the first comma only, so the second token keeps any further commas; "A,
			// B.C, D" gives "A" and "B.C, D". A value without a comma throws
			// IndexOutOfRangeException at tokens[1].
			string[] tokens = value.Split(new char[] { ',' }, 2);
			string assemblyFileName = tokens[0].Trim();
			string typeName = tokens[1].Trim();

			ObjectHandle handle = Activator.CreateInstance(typeName, assemblyFileName);
			// The created object must implement IConfiguration, or the cast throws
			// InvalidCastException.
			return (IConfiguration)handle.Unwrap();
		}
	}
}
