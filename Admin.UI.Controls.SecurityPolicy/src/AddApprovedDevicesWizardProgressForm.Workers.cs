using System;
using System.Data;
using System.Xml;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.Utils.Exceptions;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// The workers of the progress form. Each reads the computers of the started device list
	/// import (a "Computer" element with name and lastUser attributes holding "Device" and "Wifi"
	/// elements) into returnList_ until the list ends or ThreadRun_ is cleared.
	/// </summary>
	public partial class AddApprovedDevicesWizardProgressForm
	{
		private void ProcessDeviceModels_()
		{
			ProcessDevices_((row, device) => { SetDeviceModelsGroup_(row, device); return true; });
		}

		private void ProcessDistinctDevices_()
		{
			ProcessDevices_(SetDistinctDeviceGroup_);
		}

		private void ProcessStorageModels_()
		{
			ProcessDevices_((row, device) => { SetStorageModelGroup_(row, device); return true; });
		}

		private void ProcessDistinctStorage_()
		{
			ProcessDevices_(SetDistinctStorageGroup_);
		}

		/// <summary>
		/// One row per device; a device its grouping refuses (false) gets no row.
		/// </summary>
		private void ProcessDevices_(Func<DataRow, Device, bool> setGroup)
		{
			DeviceDataSet devices = new DeviceDataSet();
			returnList_ = devices;
			ReadComputers_("Device", (element, computer, user) =>
			{
				Device.PortType port;
				if (!Enum.TryParse(element.GetAttribute("port"), true, out port))
				{
					port = Device.PortType.USB;
				}
				string iid = element.GetAttribute("iid");
				Device device = new Device(port, element.GetAttribute("hid"), iid.Length == 0 ? null : iid,
					String.Compare(element.GetAttribute("isStorage"), Boolean.TrueString, true) == 0);
				DeviceDataSet.DevicesRow row = (DeviceDataSet.DevicesRow)devices.Devices.NewRow();
				if (!setGroup(row, device))
				{
					return;
				}
				row.PortWiz = device.Port.ToString();
				row.DescriptionWiz = GetText_(element, "description");
				row.DeviceInfoWiz = GetText_(element, "deviceInfo");
				row.DistinctID = device.IID;
				row.SerialNumberWiz = device.IIDPF;
				row.HardwareID = device.HID;
				row.VendorWiz = device.VID;
				row.ModelWiz = device.PID;
				row.IsStorage = device.IsStorage;
				row["IsConnected"] = String.Compare(element.GetAttribute("connected"), Boolean.TrueString, true) == 0;
				row["ComputerName"] = computer;
				row["LastUser"] = user;
				devices.Devices.Rows.Add(row);
			});
		}

		private void ProcessWifiNetworks_()
		{
			WifiNetworksDataSet networks = new WifiNetworksDataSet();
			returnList_ = networks;
			ReadComputers_("Wifi", (element, computer, user) =>
			{
				Wifi wifi = new Wifi(element);
				WifiNetworksDataSet.WifiNetworksRow row = (WifiNetworksDataSet.WifiNetworksRow)networks.WifiNetworks.NewRow();
				SetWifiNetworkGroup_(row, wifi);
				row.SSID = wifi.SSID;
				row.MAC = wifi.MAC;
				row.AuthenticationType = wifi.Authentication;
				row.EncryptionType = wifi.Encryption;
				row.WifiLinkType = BuiltinWifiLinks.Wifi.ToString();
				row.PortWiz = Device.PortType.WirelessLocalAreaNetwork.ToString();
				row["IsConnected"] = String.Compare(element.GetAttribute("connected"), Boolean.TrueString, true) == 0;
				row["ComputerName"] = computer;
				row["LastUser"] = user;
				networks.WifiNetworks.Rows.Add(row);
			});
		}

		/// <summary>
		/// Hands each child element named itemName of each computer to readItem, logs the computer
		/// and moves the bar by the share of the file read. A failure is kept in ex_. The dialog
		/// is closed at the end when shown.
		/// </summary>
		private void ReadComputers_(string itemName, Action<XmlElement, string, string> readItem)
		{
			try
			{
				long read = 0;
				foreach (object entry in policyManager_.GetDeviceListComputers())
				{
					XmlElement computer = entry as XmlElement;
					if (!ThreadRun_)
					{
						break;
					}
					if (computer == null)
					{
						continue;
					}
					string name = computer.GetAttribute("name");
					foreach (XmlNode node in computer.ChildNodes)
					{
						if (node is XmlElement && node.Name == itemName)
						{
							readItem((XmlElement)node, name, computer.GetAttribute("lastUser"));
						}
					}
					read += computer.OuterXml.Length;
					if (toShow_)
					{
						computerNameArray_[0] = name;
						Invoke(addLineToLogListBoxDelegate_, computerNameArray_);
						busyBarValueArray_[0] = fileSize_ > 0 ? (int)Math.Min(100, read * 100 / fileSize_) : 100;
						Invoke(setBusyBarValueDelegate_, busyBarValueArray_);
					}
				}
			}
			catch (Exception e)
			{
				ex_ = e as SOperationAbortedException ?? SOperationAbortedException.FromException(e, Errors.ReadFromFileFailed);
			}
			finally
			{
				if (toShow_)
				{
					SafeClose_();
				}
			}
		}

		/// <summary>The attribute's text, or the "not available" text when it is missing or empty.</summary>
		private string GetText_(XmlElement element, string name)
		{
			string text = element.GetAttribute(name);
			return text.Length == 0 ? notAvailable_ : text;
		}
	}
}
