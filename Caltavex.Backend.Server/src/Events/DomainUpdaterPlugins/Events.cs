/*
 * Updates per-client information from incoming events. DiscoveryDomainUpdater maps discovery scan
 * events and discovery policy arrivals to status, scan revision, last-scan date and policy name.
 * SettingsDomainUpdater handles settings-scope PolicyArrived events and writes the machine and
 * effective policy names through UpdatePolicy_. Both plugins ignore DeviceAgent clients and change
 * clientInfo through its indexer. DomainUpdaterUtils supplies int and uint parsing that returns a
 * fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;

using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins {
  #region DiscoveryDomainUpdater


  /// <summary>
  /// Tied to ApplicationFeatures.Discovery through the base constructor.
  /// </summary>
  internal class DiscoveryDomainUpdater : BaseDomainUpdaterPlugin {
    public DiscoveryDomainUpdater(Tracer tracer, IClientManager clientManager)
      : base(tracer, clientManager, ApplicationFeatures.Discovery) {
    }


    public override void Process(Event evt, ref ClientInformation clientInfo) {
      if( clientInfo.AgentType == AgentTypes.DeviceAgent ) {
        // Managed Devices do not support Discovery policy.
        return;
      }

      DateTime evtGMTTime = evt.GMTTime;

      // Event ids not listed here leave clientInfo unchanged.
      switch ( evt.Id ) {
        case Event.Ids.PeriodicScanIsAboutToStart:
          clientInfo[ ClientInformation.ClientInformationItems.DiscoveryStatus ] = DiscoveryStatusTypes.ScanInProgress;
          if( evt.Contains( Event.Attributes.ProcessingDiscoveryRescanRevision ) )
            clientInfo[ ClientInformation.ClientInformationItems.DiscoveryScanRevision ] = int.Parse( evt[ Event.Attributes.ProcessingDiscoveryRescanRevision ] );
          break;
        case Event.Ids.ScanCompletedSuccessfully:
          clientInfo[ ClientInformation.ClientInformationItems.DiscoveryStatus ] = DiscoveryStatusTypes.ScanCompleted;
          // The event's GMT time becomes the last scan date, so the server's time of receipt does
          // not matter.
          clientInfo[ ClientInformation.ClientInformationItems.DiscoveryDateOfLastScan ] = evtGMTTime;
          break;
        case Event.Ids.StoppedScanningPause:
          // STOPPED_SCANNING_PAUSE event is sent when the user launches the Caltavex Agent when Discovery is in the process of scanning.
          clientInfo[ ClientInformation.ClientInformationItems.DiscoveryStatus ] = DiscoveryStatusTypes.ScanPaused;
          break;
        case Event.Ids.PolicyArrived:
          // The name is cleared first. If no discovery policies arrive it stays null, and in that
          // case EffectivePolicyLastUpdate is not touched.
          clientInfo[ ClientInformation.ClientInformationItems.DiscoveryPolicyName ] = null;
          PolicyTypes arrivedPolicyType;
          // GetPolicies_ reads the EffectivePolicies attribute, using the client's software
          // version. It returns the arrived policy type through arrivedPolicyType, which this case
          // does not use.
          Dictionary<string, PoliciesManager.PolicyInformation> discoveryPolicies = GetPolicies_( evt, ( string )clientInfo[ ClientInformation.ClientInformationItems.SoftwareVersion ], Event.Attributes.EffectivePolicies, out arrivedPolicyType );
          if( discoveryPolicies == null )
            break;
          if( discoveryPolicies.Count == 0 )
            break;
          // Each pass overwrites the name, so only the last policy enumerated is kept. For
          // example, policies A and B leave B, in Dictionary enumeration order.
          foreach( PoliciesManager.PolicyInformation policyInfo in discoveryPolicies.Values ) {
            clientInfo[ ClientInformation.ClientInformationItems.DiscoveryPolicyName ] = policyInfo.Name;
          }
          clientInfo[ ClientInformation.ClientInformationItems.EffectivePolicyLastUpdate ] = evtGMTTime;
          break;
      }
    }
  }


  #endregion DiscoveryDomainUpdater


  #region DomainUpdaterUtils
  /// <summary>
  /// Parsing helpers that turn null, malformed and out-of-range input into a caller-supplied
  /// fallback.
  /// </summary>
  public class DomainUpdaterUtils {

    /// <summary>
    /// Does int.parse but also ignores parsing errors.
    /// </summary>
    /// <param name="intValue">The string value to be parsed into an int value.</param>
    /// <param name="fallback">Default value in case int.Parse fails.</param>
    /// <returns>The parsing result, of fallback if parsing fails.</returns>
    public static int SafeParseInt(string intValue, int fallback) {
      // For example, "12" gives 12; null, "abc" or "99999999999" with fallback 5 gives 5.
      // Exceptions other than FormatException and OverflowException still propagate.
      if( intValue == null ) return fallback;
      try {
        return int.Parse(intValue);
      } catch( System.FormatException ) {
        return fallback;
      } catch( System.OverflowException ) {
        return fallback;
      }
    }
    /// <summary>
    /// Does uint.parse but also ignores parsing errors.
    /// </summary>
    /// <param name="uintValue">The string value to be parsed into an uint value.</param>
    /// <param name="fallback">Default value in case uint.Parse fails.</param>
    /// <returns>The parsing result, of fallback if parsing fails.</returns>
    public static uint SafeParseUint(string uintValue, uint fallback) {
      // A negative string such as "-1" raises OverflowException in uint.Parse and so returns the
      // fallback.
      if( uintValue == null ) return fallback;
      try {
        return uint.Parse(uintValue);
      } catch( System.FormatException ) {
        return fallback;
      } catch( System.OverflowException ) {
        return fallback;
      }
    }
  }

  #endregion
}

namespace Caltavex.Backend.Server.Events.DomainUpdaterPlugins {
  #region SettingsDomainUpdater


  /// <summary>
  /// Passes ApplicationFeatures.None to the base constructor.
  /// </summary>
  internal class SettingsDomainUpdater : BaseDomainUpdaterPlugin {
    public SettingsDomainUpdater(Tracer tracer, IClientManager clientManager)
      : base(tracer, clientManager, ApplicationFeatures.None) {
    }

    #region IDomainUpdaterPlugin
    public override void Process(Event evt, ref ClientInformation clientInfo) {
      // Acts only on settings-scope PolicyArrived events from clients that are not DeviceAgent.
      // Every other event is ignored.
      if( clientInfo.AgentType != AgentTypes.DeviceAgent && evt.Scope == Event.Scopes.Settings && evt.Id == Event.Ids.PolicyArrived ) {
        DateTime evtGMTTime = evt.GMTTime;

        PolicyTypes arrivedPolicyType;
        // Machine policies are handled first and effective policies second. The second
        // GetPolicies_ call overwrites arrivedPolicyType, and the machine update has already used
        // the first value by then.
        Dictionary<string, PoliciesManager.PolicyInformation> machinePolicies = GetPolicies_( evt, ( string )clientInfo[ ClientInformation.ClientInformationItems.SoftwareVersion ], "$$$settings", Event.Attributes.MachinePolicies, out arrivedPolicyType );
        string machinePoliciesNames = ConcatenatePolicies_( machinePolicies );
        // A null name string skips the update entirely, while an empty string reaches
        // UpdatePolicy_ and clears the stored names.
        if( machinePoliciesNames != null )
          UpdatePolicy_( clientInfo, evtGMTTime, arrivedPolicyType, machinePoliciesNames, false );

        Dictionary<string, PoliciesManager.PolicyInformation> effectivePolicies = GetPolicies_( evt, ( string )clientInfo[ ClientInformation.ClientInformationItems.SoftwareVersion ], "$$$settings", Event.Attributes.EffectivePolicies, out arrivedPolicyType );
        string effectivePoliciesNames = ConcatenatePolicies_( effectivePolicies );
        if( effectivePoliciesNames != null )
          UpdatePolicy_( clientInfo, evtGMTTime, arrivedPolicyType, effectivePoliciesNames, true );
      }
    }
    #endregion
    #region Local functions
    /// <summary>
    /// Updates the Effective/MachinePoliciesNames/LastUpdate members of the ClientInformation struct according to the the given policy type.
    /// </summary>
    /// <param name="clientInfo">The struct being updates.</param>
    /// <param name="evtGMTTime"></param>
    /// <param name="policyType"></param>
    /// <param name="policyNames"></param>
    /// <param name="updateEffective"></param>
    private static void UpdatePolicy_(ClientInformation clientInfo, DateTime evtGMTTime, PolicyTypes policyType, string policyNames, bool updateEffective) {
      // For non-empty names, the machine name is set only when policyType includes the Machine
      // flag. The effective name and update time are set only when updateEffective is true.
      if( string.IsNullOrEmpty( policyNames ) == false ) {
        if( ( policyType & PolicyTypes.Machine ) != 0 )
          clientInfo[ ClientInformation.ClientInformationItems.SettingsMachinePolicyName ] = policyNames;

        if( updateEffective ) {
          clientInfo[ ClientInformation.ClientInformationItems.SettingsEffectivePolicyName ] = policyNames;
          clientInfo[ ClientInformation.ClientInformationItems.EffectivePolicyLastUpdate ] = evtGMTTime;
        }
      } else {
        // For empty names, the machine name is cleared whatever policyType is, so an
        // effective-only update also blanks it.
        clientInfo[ ClientInformation.ClientInformationItems.SettingsMachinePolicyName ] = string.Empty;
        if( updateEffective ) {
          clientInfo[ ClientInformation.ClientInformationItems.SettingsEffectivePolicyName ] = string.Empty;
          clientInfo[ ClientInformation.ClientInformationItems.EffectivePolicyLastUpdate ] = evtGMTTime;
        }
      }
    }
    #endregion
  }

  #endregion SettingsDomainUpdater
}
