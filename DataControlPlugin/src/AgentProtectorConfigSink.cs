/*
 * Rewrites each published policy's "$$$protector" body and the shared "globalPolicyBody" setting
 * from values in the service configuration. Publish passes every policy to ConfigurePolicy_, which
 * parses both bodies and lets four helpers change them in a fixed order. It then stores the
 * protector body back into the policy and the settings body back into the configuration, under the
 * configuration's modification lock. The settings body is read from the configuration and written
 * back on each pass, so a second policy starts from the text the first pass wrote. Unpublish and
 * Dispose do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex
{
    public class AgentProtectorConfigSink : IPublishSink
    {
		#region Public Methods

        /// <summary>
        /// targetColture and persist are not read, and only the Value of each pair is used. An
        /// empty dictionary leaves both the configuration and the policies untouched.
        /// </summary>
        public void Publish( IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, CultureInfo targetColture, IConfiguration persist )
        {
            foreach( KeyValuePair<PolicyTypes, PublishedPolicy> p in policies )
            {
                ConfigurePolicy_( config, p.Value.Policy );
            }
        }

        public void Unpublish( IConfiguration config, DlpPolicy master, Dictionary<PolicyTypes, PublishedPolicy> policies, IConfiguration persist )
        {
            // Do nothing
        }

        public void Dispose()
        {
            // Do nothing
        }

        /// <summary>
        /// Reports the class's own type name, "AgentProtectorConfigSink".
        /// </summary>
        public string Name { get { return typeof( AgentProtectorConfigSink ).Name; } }
        public bool IsMandatory { get { return true; } }

        #endregion

		#region Private Methods

        /// <summary>
        /// Both helpers that need the settings body run before it is serialized. The protector body
        /// is stored with ProtectorPolicyBody.Version before the settings body is written. An
        /// exception in any helper leaves the policy and the configuration unchanged.
        /// </summary>
        private void ConfigurePolicy_( IConfiguration config, DlpPolicy policy )
        {
	        SecurityPolicyFormatter securityPolicy = new SecurityPolicyFormatter( policy.GetBody( "$$$protector" ).GetLegacyBody() );

			// The cast requires "globalPolicyBody" to hold a string. The item is re-read on every
			// call, so changes written for an earlier policy are carried forward.
			SettingsPolicyBody settingsPolicy = new SettingsPolicyBody( (string)config["globalPolicyBody"] );
	        SetEventActionsForClientEvents_( settingsPolicy );
            SetContentInspectionConfig_( config, securityPolicy, settingsPolicy );
            SetExternalStorageCustomGroups_( config, securityPolicy );
			SetSecurityProperties_( config, securityPolicy );

            policy.SetBody( "$$$protector", new ProtectorPolicyBody( securityPolicy.ToString() ), ProtectorPolicyBody.Version );

			// Only the settings body goes to configuration; the protector body was stored in the
			// policy object just above.
			config.AcquireModificationLock();
			config[ "globalPolicyBody" ] = settingsPolicy.ToString();
			config.ReleaseModificationLock();
		}

		private static void SetEventActionsForClientEvents_( SettingsPolicyBody settingsPolicy )
		{
			// Builds the client-event key from DataControlReportEvents and sets its action to
			// GenerateEvent, overwriting any value already there.
			settingsPolicy[string.Format(SettingsPolicyBody.ClientEventsValueFormat, ClientEvents.DataControlReportEvents)] = EventActions.GenerateEvent;
		}

		/// <summary>
		/// Both flags are unboxed from configuration, so each item must hold a bool. The
		/// content-inspection flag is copied into the settings body as is; the rest of this method
		/// changes only the protector body.
		/// </summary>
		private static void SetContentInspectionConfig_( IConfiguration config, SecurityPolicyFormatter securityPolicy, SettingsPolicyBody settingsPolicy)
		{
			bool saharaEnabled = (bool)config[ "SaharaInspectionEnabledBoolean" ];
			bool suspended = (bool) config[ "SuspendedBoolean" ];

            // Instruct DLP to attach Sahara's content inspection into the agent
            settingsPolicy[ SettingsPolicyProperties.ContentInspection.Enabled.ToString() ] = saharaEnabled;

			// Enable file shadowing (implicitly)
			if ( saharaEnabled )
			{
				// When content inspection is on, an AllFileTypes port set to anything other than
				// BlockData is raised to RegularAccess. A BlockData setting is kept, so turning
				// inspection on does not replace a block here.
				SecurityActions currentAction = securityPolicy.GetSecurityOfPort(Ports.AllFileTypes);
				if (currentAction != SecurityActions.BlockData)
				{
					// Scan all - again I suspect we can use "auto-nontext only" here - stop me before I break something :)
					securityPolicy.SetSecurityOfPort(Ports.AllFileTypes, SecurityActions.RegularAccess);
				}
			}

			// If we're in suspended mode, change builtin file type monitoring to none/log off.
			if (suspended)
			{
				// Every value of RawBuiltinFileTypeGroups except CloudStorage and GoogleDrive is
				// changed; those two keep whatever the policy already had.
				foreach ( RawBuiltinFileTypeGroups group in Enum.GetValues( typeof( RawBuiltinFileTypeGroups ) ) )
				{
					if ( group != RawBuiltinFileTypeGroups.CloudStorage && group != RawBuiltinFileTypeGroups.GoogleDrive )
					{
						// The call with false always gets NoAccess. The call with true depends on
						// content inspection: with it on, the group gets Stream plus GenerateEvent
						// logging; with it off, it gets NoAccess like the first call.
						securityPolicy.SetSecurityOfBuiltInFileTypeGroup( group, false, SecurityActions.NoAccess );

						if ( saharaEnabled )
						{ // if saharaEnabled image depends on log/stream mode.
							securityPolicy.SetSecurityOfBuiltInFileTypeGroup( group, true, SecurityActions.Stream );
							securityPolicy.SetLoggingOfBuiltInFileTypeGroup( group, true, EventActions.GenerateEvent );
						}
						else
						{
							securityPolicy.SetSecurityOfBuiltInFileTypeGroup( group, true, SecurityActions.NoAccess );
						}
					}
				}
            }
		}

		/// <summary>
		/// Each entry of the "ExternalStorageCustomGroups" list is XML-decoded and loaded into one
		/// reused XmlDocument, since LoadXml replaces the previous content. Each group is added to
		/// the protector body and then given Shadow for file shadowing and file type control, plus
		/// GenerateEvent logging, all keyed by group.Name. A malformed entry makes LoadXml throw
		/// out of ConfigurePolicy_ before either body is stored.
		/// </summary>
		private void SetExternalStorageCustomGroups_( IConfiguration config, SecurityPolicyFormatter securityPolicy )
		{
			var doc = new XmlDocument();

			foreach ( string customGroup in (IList)config[ "ExternalStorageCustomGroups" ])
			{
				doc.LoadXml(customGroup.XmlDecodeValue());
				var group = new CustomGroup( doc.DocumentElement );
				tracer_.Info( "Adding custom storage group: " + group.Name );
				securityPolicy.AddCustomStorageDeviceGroup( group );

				securityPolicy.SetFileShadowingActionOfStorageDevicesActivity(group.Name, FileTypeControlActions.Shadow);
				securityPolicy.SetFileTypeControlActionOfStorageDevicesActivity(group.Name, FileTypeControlActions.Shadow);
				securityPolicy.SetLoggingOfStorageDevicesActivity(group.Name, EventActions.GenerateEvent);
			}
		}

		/// <summary>
		/// The item hardDiskEncryptionEnabled feeds the DiscovererEncrypt property, while the other
		/// two items map to properties of the same name. Each item must hold a bool.
		/// </summary>
		private static void SetSecurityProperties_( IConfiguration config, SecurityPolicyFormatter securityPolicy )
		{
			securityPolicy.SetSecurityPropertyValue( SecurityPolicyFormatter.SecurityProperties.DiscovererEncrypt, new BooleanPropertyValue((bool)config[ "hardDiskEncryptionEnabled" ] ) );
			securityPolicy.SetSecurityPropertyValue( SecurityPolicyFormatter.SecurityProperties.ProcessFilteringEnabledBoolean, new BooleanPropertyValue( (bool)config[ "ProcessFilteringEnabledBoolean" ] ) );
			securityPolicy.SetSecurityPropertyValue( SecurityPolicyFormatter.SecurityProperties.CloudStorageInspectionEnabled, new BooleanPropertyValue( (bool)config[ "CloudStorageInspectionEnabled" ] ) );
        }

		#endregion

		#region Private Members

		/// <summary>
		/// Instance tracer used by SetExternalStorageCustomGroups_, which is an instance method
		/// because it reads this field.
		/// </summary>
		private readonly Tracer tracer_ = TracerFactory.GetTracer(typeof (AgentProtectorConfigSink));

		#endregion
	}
}
