/*
 * Translates a security policy into calls on DeviceFilterControl, and keeps the last applied
 * policy in a file so that later calls only push the settings that changed. ApplyPolicy reads the
 * saved policy and compares it with the new one for each port, each built-in group and each custom
 * storage group. It calls the matching Allow or Set method for every difference, then saves the
 * new policy and renames the Bluetooth kernel extension folder. Custom groups are applied one
 * member at a time, with each member turned into vendor, product, serial and port values. The
 * tracer and the saved-policy path are static, so every instance shares them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Events;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Control
{
    public class ObvilixController : IControlConnector
    {
        /// <summary>
        /// _tracer is static, so only the first instance built sets it; later instances keep that
        /// first clone and ignore their own tracer argument.
        /// </summary>
        public ObvilixController(Tracer tracer)
        {
            if (_tracer == null)
                _tracer = tracer.Clone(GetType().Name);
        }


        public void ApplyPolicy(SecurityPolicyFormatter	policy)
        {
            _tracer.Info("Applying policy");
            // The previous policy comes from the saved file, not from _effectivePolicy, so the
            // comparison still works after the agent restarts; a missing or unreadable file yields
            // null.
            SecurityPolicyFormatter prevPolicy = _GetcurrentPolicy();
            
            // With no saved policy the filter gets its default setup first, and every
            // _ShouldApplyPolicy check below returns true, so every setting is pushed.
            if (prevPolicy == null)
            {
                DeviceFilterControl.ApplyDefaultSetup(EventManager.OBVILIX_LOG_PATH);
            }
            // Ports are either on or off: only Permit enables a port, and any other action,
            // ReadOnly included, blocks it.
            if (_ShouldApplyPolicy(prevPolicy, policy, Ports.Modem))
            {
                DeviceFilterControl.AllowModem(SecurityActions.Permit == policy.GetSecurityOfPort(Ports.Modem));
            }
            if (_ShouldApplyPolicy(prevPolicy, policy, Ports.Wireless))
            {
                DeviceFilterControl.AllowWireless(SecurityActions.Permit == policy.GetSecurityOfPort(Ports.Wireless));
            }
            if (_ShouldApplyPolicy(prevPolicy, policy, Ports.Infrared))
            {
                DeviceFilterControl.AllowIR(SecurityActions.Permit == policy.GetSecurityOfPort(Ports.Infrared));
            }
            if (_ShouldApplyPolicy(prevPolicy, policy, Ports.Bluetooth))
            {
                DeviceFilterControl.AllowBluetooth(SecurityActions.Permit == policy.GetSecurityOfPort(Ports.Bluetooth));
            }


            //BuiltinPnpDeviceGroups
            if (_ShouldApplyPolicy(prevPolicy, policy, BuiltinPnpDeviceGroups.Cameras))
            {
                // One camera setting drives both the camera switch and the video camera switch.
                bool isAllowed = (SecurityActions.Permit == policy.GetSecurityOfBuiltinPnpDeviceGroup(BuiltinPnpDeviceGroups.Cameras));
                DeviceFilterControl.AllowCameras(isAllowed);
                DeviceFilterControl.AllowVideoCameras(isAllowed);
            }
            // CD/DVD maps to two switches: Permit allows read and write, ReadOnly allows read
            // only, and any other action blocks both.
            if (_ShouldApplyPolicy(prevPolicy, policy, BuiltinStorageDeviceGroups.CDROM))
            {
                SecurityActions action = policy.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.CDROM);
                if (SecurityActions.Permit == action)
                {
                    DeviceFilterControl.AllowReadCDDVD(true);
                    DeviceFilterControl.AllowWriteCDDVD(true);
                }
                else if (SecurityActions.ReadOnly == action)
                {
                    DeviceFilterControl.AllowReadCDDVD(true);
                    DeviceFilterControl.AllowWriteCDDVD(false);
                }
                else
                {
                    DeviceFilterControl.AllowReadCDDVD(false);
                    DeviceFilterControl.AllowWriteCDDVD(false);
                }
            }
            if (_ShouldApplyPolicy(prevPolicy, policy, BuiltinStorageDeviceGroups.DiskOnKey))
            {
                SecurityActions action = policy.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.DiskOnKey);
                DeviceFilterControl.SetDOKOptions(_Convert(action));
            }
            // External storage uses one rights value, converted by _Convert, for both USB and
            // FireWire storage.
            if (_ShouldApplyPolicy(prevPolicy, policy, BuiltinStorageDeviceGroups.ExternalStorage))
            {
                SecurityActions action = policy.GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.ExternalStorage);
                DeviceFilterControl.StorageRights rights = _Convert(action);
                DeviceFilterControl.SetUSBStorageOptions(rights);
                DeviceFilterControl.SetFireWireStorageOptions(rights);
            }
            // Custom storage groups are compared by group name inside this call rather than
            // through _ShouldApplyPolicy.
            _ApplyCustomStorageGroupsPolicy(prevPolicy, policy);

            // The in-memory and saved policy are updated only after every filter call above
            // returned without throwing; an exception leaves both at the previous policy, so the
            // next call compares against that.
            _effectivePolicy = policy;
            _SaveCurrentPolicy(policy);
            _tracer.Info("Device Filter of Obvilix is configured successfully");

            // Bluetooth is also handled by renaming its kernel extension folder. This runs after
            // the policy is saved, so an exception from the folder moves reaches the caller even
            // though the new policy is already recorded.
            _TreatBluetooth(SecurityActions.Permit == policy.GetSecurityOfPort(Ports.Bluetooth));
        }

        /// <summary>
        /// Null until ApplyPolicy first completes on this instance.
        /// </summary>
        public SecurityPolicyFormatter EffectivePolicy
        {
            get
            {
                return _effectivePolicy;
            }
        }

        /// <summary>
        /// Pause and resume switch the whole filter off and on without touching the stored or saved
        /// policy.
        /// </summary>
        public void PauseProtection()
        {
            DeviceFilterControl.Enable(false);
        }

        public void ResumeProtection()
        {
            DeviceFilterControl.Enable(true);
        }

        /// <summary>
        /// Each overload returns true when there is no previous policy or the setting for the given
        /// group or port differs; for example, a CDROM group that was ReadOnly and stays ReadOnly
        /// returns false, and its switches are left as they are.
        /// </summary>
        private static bool _ShouldApplyPolicy(SecurityPolicyFormatter	currentPolicy, SecurityPolicyFormatter newpolicy, BuiltinStorageDeviceGroups group)
        {
            return (null == currentPolicy) || (currentPolicy.GetSecurityOfBuiltinStorageDeviceGroup(group) != newpolicy.GetSecurityOfBuiltinStorageDeviceGroup(group));
        }

        private static bool _ShouldApplyPolicy(SecurityPolicyFormatter currentPolicy, SecurityPolicyFormatter newpolicy, BuiltinPnpDeviceGroups group)
        {
            return (null == currentPolicy) || (currentPolicy.GetSecurityOfBuiltinPnpDeviceGroup(group) != newpolicy.GetSecurityOfBuiltinPnpDeviceGroup(group));
        }
        private static bool _ShouldApplyPolicy(SecurityPolicyFormatter currentPolicy, SecurityPolicyFormatter newpolicy, Ports port)
        {
            return (null == currentPolicy) || (currentPolicy.GetSecurityOfPort(port) != newpolicy.GetSecurityOfPort(port));
        }
        /// <summary>
        /// Groups are matched by name. Example: the old policy has A and B and the new one has B
        /// and C, with B unchanged; A's members are removed, B is skipped and C's members are
        /// added. A group whose content, security or logging changed is removed and then re-added.
        /// </summary>
        private void _ApplyCustomStorageGroupsPolicy(SecurityPolicyFormatter currPolicy, SecurityPolicyFormatter newPolicy)
        {
            CustomGroup[] newGroups = newPolicy.GetAllCustomStorageDeviceGroups();
            // With no previous policy, every new group counts as added.
            CustomGroup[] currGroups = (null != currPolicy) ? currPolicy.GetAllCustomStorageDeviceGroups() : new CustomGroup[0];

            Dictionary<string, CustomGroup> newList = new Dictionary<string, CustomGroup>();
            Dictionary<string, CustomGroup> oldList = new Dictionary<string, CustomGroup>();
            // Only the keys are used: the union of old and new group names, each listed once. If
            // two groups share a name, the later one in the array replaces the earlier one.
            Dictionary<string, object> unifiedGroups = new Dictionary<string, object>();

            foreach (CustomGroup grp in newGroups)
            {
                newList[grp.Name] = grp;
                unifiedGroups[grp.Name] = null;
            }
            foreach (CustomGroup grp in currGroups)
            {
                oldList[grp.Name] = grp;
                unifiedGroups[grp.Name] = null;
            }

            foreach (string groupName in unifiedGroups.Keys)
            {
                bool isInCurr = oldList.ContainsKey(groupName);
                bool isInNew = newList.ContainsKey(groupName);

                bool isUnchanged = false;
                if (isInCurr && isInNew)
                {
                    // A group counts as unchanged only if the group objects are Equal and both the
                    // security action and the logging action match; any difference forces
                    // remove-then-add.
                    isUnchanged = (oldList[groupName].Equals(newList[groupName])) &&
                        (currPolicy.GetSecurityOfCustomStorageDeviceGroup(groupName) == newPolicy.GetSecurityOfCustomStorageDeviceGroup(groupName)) &&
                        (currPolicy.GetLoggingOfStorageDevicesActivity(groupName) == newPolicy.GetLoggingOfStorageDevicesActivity(groupName));
                }
                // Removal comes before addition, so a changed group's members are cleared before
                // they are registered again with the new rights and context.
                if (isInCurr && !isUnchanged)
                {
                    _RemoveGroup(oldList[groupName]);
                }

                if (isInNew && !isUnchanged)
                {
                    SecurityActions securityAction = newPolicy.GetSecurityOfCustomStorageDeviceGroup(groupName);
                    EventActions logAction = newPolicy.GetLoggingOfStorageDevicesActivity(groupName);
                    _AddGroup(newList[groupName], securityAction, logAction);
                }
            }
        }

        private void _RemoveGroup(CustomGroup group)
        {
            _tracer.Info("Removing {0} external storage group.", group.Name);

            // Each member has its own try block, so a member that fails is traced and the rest are
            // still processed.
            for (int i = 0; i < group.Size; ++i)
            {
                try
                {
                    CustomGroup.Member member = group.GetMember(i);
                    _RemoveExternalHD(member, group.Type);
                }
                catch (Exception ex)
                {
                    _tracer.Error(ex, "Failed to remove usb device.");
                }
            }
        }

        private void _AddGroup(CustomGroup group, SecurityActions securityAction, EventActions logAction)
        {
            _tracer.Info("Applying {0} external storage group.", group.Name);

            // The context string carries the group name and the log action, and it is built once
            // for all members of the group.
            string context = _GenerateContext(group.Name, logAction);

            for (int i = 0; i < group.Size; ++i)
            {
                try
                {
                    CustomGroup.Member member = group.GetMember(i);
                    _AddExternalHD(member, securityAction, context, group.Type);
                }
                catch (Exception ex)
                {
                    _tracer.Error(ex, "Failed to add usb device.");
                }
            }
        }

        private string _GenerateContext(string groupName, EventActions logAction)
        {
            LogContext context = new LogContext(groupName, logAction);
            return context.ToString();

        }
        private void _RemoveExternalHD(CustomGroup.Member member, CustomGroup.GroupTypes groupType)
        {
            DeviceParameters devParams = new DeviceParameters();
            _GetDeviceParameters(member, groupType, devParams);

            // Free-text members carry no device identity, so they are skipped without any filter
            // call.
            if (false == _GetDeviceParameters(member, groupType, devParams)) return;

            // Only USB and FireWire ports are handled; any other port is traced and ignored.
            if (Device.PortType.USB == devParams.port)
            {
                DeviceFilterControl.RemoveUsbExternalHD(devParams.vendorId, devParams.productId, devParams.serial);
            }
            else if (Device.PortType.FireWire == devParams.port)
            {
                DeviceFilterControl.RemoveFireWireHD(devParams.vendorId, devParams.productId, devParams.serial);
            }
            else
            {
                _tracer.Error("Unsuported device group {0}", devParams.port);
            }
        }

        private void _AddExternalHD(CustomGroup.Member member, SecurityActions action, string context, CustomGroup.GroupTypes groupType)
        {
            DeviceParameters devParams = new DeviceParameters();

            if (false == _GetDeviceParameters(member, groupType, devParams)) return;

            // Rights follow _Convert: Permit becomes Allow, ReadOnly becomes ReadOnly, and
            // anything else becomes Block.
            DeviceFilterControl.StorageRights rights = _Convert(action);

            if (Device.PortType.USB == devParams.port)
            {
                DeviceFilterControl.AddUsbExternalHD(devParams.vendorId, devParams.productId, devParams.serial, context, rights);
            }
            else if (Device.PortType.FireWire == devParams.port)
            {
                DeviceFilterControl.AddFireWireHD(devParams.vendorId, devParams.productId, devParams.serial, context, rights);
            }
            else
            {
                _tracer.Error("Unsuported device group {0}", devParams.port);
            }
        }

        /// <summary>
        /// Fills devParams and returns false only for members whose isFreeText attribute parses as
        /// true; a missing or unparsable attribute counts as false.
        /// </summary>
        private bool _GetDeviceParameters(CustomGroup.Member member, CustomGroup.GroupTypes groupType, DeviceParameters devParams)
        {
            devParams.isFreeText = _GetAttribute<bool>(member, "isFreeText", false);
            if (devParams.isFreeText) return false;

            Device device = Device.CreateDevice(member);
            // Underscores in the vendor and product ids are replaced by spaces before the ids
            // reach the filter.
            devParams.vendorId = device.VID.Replace('_', ' ');
            devParams.productId = device.PID.Replace('_', ' ');
            // Only Storage-type groups match devices by serial (IIDPF); other group types pass an
            // empty serial.
            devParams.serial = (CustomGroup.GroupTypes.Storage == groupType) ? device.IIDPF : string.Empty;

            devParams.port = device.Port;

            return true;
        }

        /// <summary>
        /// Any action other than Permit or ReadOnly maps to Block.
        /// </summary>
        private static DeviceFilterControl.StorageRights _Convert(SecurityActions action)
        {
            if (SecurityActions.Permit == action) return DeviceFilterControl.StorageRights.Allow;
            if (SecurityActions.ReadOnly == action) return DeviceFilterControl.StorageRights.ReadOnly;

            return DeviceFilterControl.StorageRights.Block;
        }

        /// <summary>
        /// Returns defaultValue when the attribute is missing or fails to parse. Enums go through
        /// Enum.Parse and other types through Convert.ChangeType. Example with a bool: "true" gives
        /// true, while "yes" throws a FormatException inside and gives the default.
        /// </summary>
        private static T _GetAttribute<T>(CustomGroup.Member member, string attributeName, T defaultValue)
        {
            string attributeValue = member.GetAttribute(attributeName);

            if (null == attributeValue)
            {
                return defaultValue;
            }

            try
            {
                Type type = typeof(T);
                return (T)(type.IsEnum ? Enum.Parse(type, attributeValue) : Convert.ChangeType(attributeValue, type));
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        private static T _GetAttribute<T>(CustomGroup.Member member, string attributeName)
        {
            string attributeValue = member.GetAttribute(attributeName);

            if (null == attributeValue)
            {
                throw new Exception(string.Format("The attribute <{0}> is missing the value.", attributeName));
            }

            Type type = typeof(T);
            return (T)(type.IsEnum ? Enum.Parse(type, attributeValue) : Convert.ChangeType(attributeValue, type));
        }

        private class DeviceParameters
        {
            public string vendorId;
            public string productId;
            public string serial;
            public bool isFreeText;
            public Device.PortType port;
        }

        /// <summary>
        /// Any failure to read or parse the file is treated as having no previous policy, which
        /// makes ApplyPolicy push the default setup and every setting.
        /// </summary>
        private static SecurityPolicyFormatter _GetcurrentPolicy()
        {
            SecurityPolicyFormatter policy = null;
            try
            {
                using (StreamReader reader = new StreamReader(EFFECITIVE_POLICY_PATH))
                {
                    policy = new SecurityPolicyFormatter(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {
                _tracer.Info("Current policy file doesn't exist. Applying full policy");
            }
            return policy;
        }

        /// <summary>
        /// Overwrites the file in UTF-8. A write failure is only traced, so the next ApplyPolicy
        /// compares against whatever file is left.
        /// </summary>
        private static void _SaveCurrentPolicy(SecurityPolicyFormatter policy)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(EFFECITIVE_POLICY_PATH, false, Encoding.UTF8))
                {
                    sw.Write(policy.ToString());
                }
            }
            catch (Exception e)
            {
                _tracer.Error(e, "Failed to save effective policy");
            }
        }

        /// <summary>
        /// Enabling moves the .disabled folder back to the extension path, but only when the
        /// extension is absent and the disabled copy exists.
        /// </summary>
        private void _TreatBluetooth(bool isBluetoothAllowed)
        {
            if(isBluetoothAllowed)
            {
                if (!Directory.Exists(BLUETOOTH_KERNEL_EXTENSION_PATH) &&
                    Directory.Exists(BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH))
                {
                    Directory.Move(BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH, BLUETOOTH_KERNEL_EXTENSION_PATH);
                    _tracer.Info("Enabled bluetooth (will work after restart)");
                }
                else
                {
                    _tracer.Info("Bluetooth is allowed but does not exist on this computer.");
                }
            }
            else
            {
                // Disabling first deletes any older .disabled copy, because Directory.Move fails
                // when the destination already exists, and then renames the extension folder.
                if (Directory.Exists(BLUETOOTH_KERNEL_EXTENSION_PATH))
                {
                    if (Directory.Exists(BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH))
                    {
                        Directory.Delete(BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH, true);
                    }
                    Directory.Move(BLUETOOTH_KERNEL_EXTENSION_PATH, BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH);
                    _tracer.Info("Disabled bluetooth (will work after restart)");
                }
            }
        }
        const string BLUETOOTH_KERNEL_EXTENSION_PATH = "/System/Library/Extensions/IOBluetoothFamily.kext";
        const string KERNEL_EXTENSION_DISABLED_SUFFIX = ".disabled";
        /// <summary>
        /// The disabled path is the extension path with .disabled appended.
        /// </summary>
        const string BLUETOOTH_DISABLED_KERNEL_EXTENSION_PATH = BLUETOOTH_KERNEL_EXTENSION_PATH + KERNEL_EXTENSION_DISABLED_SUFFIX;

        /// <summary>
        /// Holds the last applied policy in the agent's application data folder.
        /// </summary>
        private static readonly string EFFECITIVE_POLICY_PATH = Path.Combine(
            AgentUtils.GetApplicationDataFolder(), "EffectivePolicy.xml");

        private SecurityPolicyFormatter _effectivePolicy = null;
        private static Tracer _tracer;
    }
}
