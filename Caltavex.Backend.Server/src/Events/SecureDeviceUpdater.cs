/*
 * Turns device events from EndPointProtector agents into SecureDevice records in the device data
 * source. For each event, GetCommonDeviceInfo_ fills version, owner, last-used time and vendor,
 * the event id sets the device status, and ExtractHwProperties_ takes the serial from the device
 * instance id before the device is stored. Init takes the tracer and the data source from the
 * shared config dictionary, using names given as attributes of the XML init element. Each event is
 * handled in its own try block, so one failure is logged as a warning and the loop goes on.
 * Process always returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Common.Events;
using Caltavex.Common.Domain;

namespace Caltavex.Backend.Server.Events {
  public class SecureDeviceUpdater : Caltavex.Utils.Collections.IListProcessor {
    #region attributes

    /// <summary>
    /// Member names become XML attribute names through ToString in Init.
    /// </summary>
    public enum DeviceUpdaterInitAttributes {
      tracer = 0,
      secureDeviceDataSource,
    }

    #endregion
    #region Fields
    private Tracer tracer_;
    private Backend.Server.Device.ISecureDeviceDataSource deviceDataSource_;
    #endregion

    #region IListProcessor Members

    public void Init(XmlElement initElement, IDictionary<string, object> config) {
      string tracerName = Caltavex.Utils.Xml.XmlUtils.GetAttributeValue(initElement,
        DeviceUpdaterInitAttributes.tracer.ToString(), true);
      string secureDeviceDataSourceName = Caltavex.Utils.Xml.XmlUtils.GetAttributeValue(initElement,
        DeviceUpdaterInitAttributes.secureDeviceDataSource.ToString(), true);
      tracer_ = (Tracer)config[tracerName];
      // If the configured object does not implement ISecureDeviceDataSource, the cast gives null.
      deviceDataSource_ = config[secureDeviceDataSourceName] as Backend.Server.Device.ISecureDeviceDataSource;
    }

    public bool Process(IList events, object info) {
      try {
        EventProcessingContext procCtx = (EventProcessingContext)info;

        Caltavex.Common.Events.ClientEventSource clientSource = procCtx.Source as ClientEventSource;
        //process only events from endPointProtector agents
        if (clientSource == null || clientSource.AgentType != AgentTypes.EndPointProtector)
          return true;
        Caltavex.Common.Device.SecureDevice device;
        Caltavex.Common.Device.SecureDevice.DeviceStatus status;
        foreach (Event evt in events) {
          try {
            // The device is built before the event id is checked, so events with other ids build
            // it and then discard it at the continue below.
            device = GetCommonDeviceInfo_(evt, clientSource);
            switch (evt.Id) {
              case Event.Ids.EndPointProtectorDeviceEncryptionProcess:
                string statusString = evt[Event.Attributes.SecureDeviceStatus];
                // An unknown status string makes Enum.Parse throw. The inner catch logs it, and
                // only this event is skipped.
                status = (Caltavex.Common.Device.SecureDevice.DeviceStatus)Enum.Parse(typeof(Caltavex.Common.Device.SecureDevice.DeviceStatus), statusString);
                break;
              //event is sent when the DO app is launched with .exe
              case Event.Ids.EndPointProtectorSecureDeviceFirstUse:
                //not an encrypted device - auto encryption failed
                status = Caltavex.Common.Device.SecureDevice.DeviceStatus.NotActivated;
                break;
              case Event.Ids.EndPointProtectorUpdateDevice:
                status = Caltavex.Common.Device.SecureDevice.DeviceStatus.Active;
                break;
              default:
                // Other event ids are not written to the data source.
                continue;
            }
            // status is always assigned here because the default branch continues the loop before
            // this line.
            device.Status = status;

            ExtractHwProperties_(evt, device);

            //let's update the device object in server datasource
            deviceDataSource_.UpdateDevice(device);

            tracer_.Info(string.Format("Device datasource updated. Serial {0}.", device.Serial));
          } catch (Exception e) {
            tracer_.Warning(e, "Failed to process event: {0}", evt);
          }
        }
      }
      catch (Exception e) {
        tracer_.Error(e);
      }
      return true;
    }


    private static void ExtractHwProperties_(Event evt, Caltavex.Common.Device.SecureDevice device) {
      string vendorStr;
      string deviceIdStr;
      string instanceIdStr;
      string high;
      string serialNumber;
      Caltavex.Common.Device.PortId.RestrictedPort restrictedPort;
      // PortId.Extract splits the device instance id into several parts, but only the serial
      // number is kept on the device.
      Caltavex.Common.Device.PortId.Extract(evt[Event.Attributes.DeviceInstanceId], out vendorStr, out deviceIdStr, out instanceIdStr, out serialNumber, out high, out restrictedPort);
      device.Serial = serialNumber;
    }
    #endregion

    #region CreateDevice_
    private static Caltavex.Common.Device.SecureDevice GetCommonDeviceInfo_(Event evt, ClientEventSource clientSource) {
      Caltavex.Common.Device.SecureDevice device = new Caltavex.Common.Device.SecureDevice();

      // Throws if ClientVersion is not a valid version string, which skips the event through the
      // inner catch.
      device.Version = new Version(clientSource.ClientVersion);
      device.Owner = evt.User;
      device.LastUsed = evt.GMTTime;
      device.Vendor = Caltavex.Common.Device.SecureDevice.DeviceVendor.Caltavex;

      return device;
    }
    #endregion
  }
}
