using System;
using System.Collections;
using System.Globalization;

using Caltavex.Common.Policy;

namespace Caltavex.Common.Device
{
    /// <summary>
    /// Plug and Play ids of devices on restricted ports: a hardware id names a model
    /// ("USB\VID_0781&amp;PID_5567", "1394\VENDOR&amp;MODEL", "PCMCIA\MAKER-PRODUCT"), an
    /// instance id adds the device's own id after a backslash.
    /// </summary>
    public static class PortId
    {
        /// <summary>
        /// The ports device control restricts; stored by value. Names callers of different
        /// versions give the same port share its value.
        /// </summary>
        public enum RestrictedPort : uint
        {
            /// <summary>USB.</summary>
            Usb = 0,
            /// <summary>USB.</summary>
            USB = Usb,
            /// <summary>USB.</summary>
            UsbPort = Usb,
            /// <summary>FireWire.</summary>
            FireWire = 1,
            /// <summary>FireWire.</summary>
            Firewire = FireWire,
            /// <summary>FireWire.</summary>
            FireWirePort = FireWire,
            /// <summary>16-bit PC Card.</summary>
            PCMCIA = 2,
            /// <summary>16-bit PC Card.</summary>
            Pcmcia16Port = PCMCIA,
            /// <summary>32-bit PC Card.</summary>
            PCMCIA32 = 3,
            /// <summary>32-bit PC Card.</summary>
            Pcmcia32Port = PCMCIA32,
            /// <summary>A USB bridge.</summary>
            UsbBridge = 4,
        }

        /// <summary>
        /// The parts of an id <see cref="Validate"/> checks.
        /// </summary>
        public enum ValidationError
        {
            /// <summary>The vendor id.</summary>
            Vendor,
            /// <summary>The model id.</summary>
            Model,
            /// <summary>The serial number.</summary>
            SerialNumber,
        }

        /// <summary>
        /// Why a part of an id is invalid; the name starts the resource name of the message.
        /// </summary>
        public enum ValidationFailure
        {
            /// <summary>The part is empty.</summary>
            Empty,
            /// <summary>The part is too long for its port.</summary>
            TooLong,
            /// <summary>The part holds characters its port does not allow.</summary>
            InvalidCharacters,
        }

        /// <summary>
        /// Splits a hardware or instance id into vendor, model, hardware id, the device's own id
        /// (empty for a hardware id) and what follows the model in its part (such as a
        /// revision), and finds its port.
        /// </summary>
        /// <exception cref="ArgumentException">The id is not one of a restricted port.</exception>
        public static void Extract(string id, out string vendor, out string model, out string hardwareId,
            out string distinctId, out string rest, out RestrictedPort port)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("No device id", "id");
            }
            string[] parts = id.Split(new[] { '\\' }, 3);
            if (parts.Length < 2)
            {
                throw new ArgumentException("Not a device id: " + id, "id");
            }
            distinctId = parts.Length > 2 ? parts[2] : string.Empty;
            rest = string.Empty;
            string bus = parts[0].ToUpperInvariant();
            string[] fields;
            switch (bus)
            {
                case "USB":
                case "USBSTOR":
                    port = RestrictedPort.Usb;
                    fields = parts[1].Split('&');
                    vendor = Field_(fields, "VID_");
                    model = Field_(fields, "PID_");
                    if (fields.Length > 2)
                    {
                        rest = string.Join("&", fields, 2, fields.Length - 2);
                    }
                    break;
                case "1394":
                case "SBP2":
                    port = RestrictedPort.FireWire;
                    fields = parts[1].Split('&');
                    vendor = fields[0];
                    model = fields.Length > 1 ? fields[1] : string.Empty;
                    break;
                case "PCMCIA":
                    fields = parts[1].Split('-');
                    port = RestrictedPort.PCMCIA;
                    vendor = fields[0];
                    model = fields.Length > 1 ? fields[1] : string.Empty;
                    if (fields.Length > 2)
                    {
                        rest = string.Join("-", fields, 2, fields.Length - 2);
                    }
                    break;
                case "PCI":
                    port = RestrictedPort.PCMCIA32;
                    fields = parts[1].Split('&');
                    vendor = Field_(fields, "VEN_");
                    model = Field_(fields, "DEV_");
                    break;
                default:
                    throw new ArgumentException("Not a device id of a restricted port: " + id, "id");
            }
            hardwareId = FormatHardwareId(port, vendor, model);
        }

        /// <summary>
        /// Returns the hardware id of the model <paramref name="model"/> of
        /// <paramref name="vendor"/> on <paramref name="port"/>.
        /// </summary>
        public static string FormatHardwareId(RestrictedPort port, string vendor, string model)
        {
            switch (port)
            {
                case RestrictedPort.FireWire:
                    return string.Format("1394\\{0}&{1}", vendor, model);
                case RestrictedPort.PCMCIA:
                    return string.Format("PCMCIA\\{0}-{1}", vendor, model);
                case RestrictedPort.PCMCIA32:
                    return string.Format("PCI\\VEN_{0}&DEV_{1}", vendor, model);
                default:
                    return string.Format("USB\\VID_{0}&PID_{1}", vendor, model);
            }
        }

        /// <summary>
        /// Returns the instance id of the device <paramref name="distinctId"/> of the model.
        /// </summary>
        public static string FormatInstanceId(RestrictedPort port, string vendor, string model, string distinctId)
        {
            return FormatHardwareId(port, vendor, model) + "\\" + distinctId;
        }

        /// <summary>The hardware id of a group member's vendor and model on the port.</summary>
        public static string FormatHardwareId(RestrictedPort port, CustomGroup.Member member)
        {
            return FormatHardwareId(port, member.GetAttribute("vendor"), member.GetAttribute("model"));
        }

        /// <summary>The instance id of a group member's vendor, model and serial number on the port; null without a serial number.</summary>
        public static string FormatInstanceId(RestrictedPort port, CustomGroup.Member member)
        {
            string serialNumber = member.GetAttribute("serialNumber");
            return string.IsNullOrEmpty(serialNumber) ? null
                : FormatInstanceId(port, member.GetAttribute("vendor"), member.GetAttribute("model"), serialNumber);
        }

        /// <summary>The bus of a group member's device id (the text before its first '\', e.g. "USB" or "1394").</summary>
        public static string GetPortOfMember(CustomGroup.Member member)
        {
            string id = member.GetAttribute("deviceId") ?? member.GetAttribute("deviceInstanceId") ?? string.Empty;
            int slash = id.IndexOf('\\');
            return slash < 0 ? id : id.Substring(0, slash);
        }

        /// <summary>Whether the member was entered as a free text device id (its "isFreeText" attribute).</summary>
        public static bool IsFreeTextMember(CustomGroup.Member member)
        {
            bool freeText;
            return bool.TryParse(member.GetAttribute("isFreeText"), out freeText) && freeText;
        }

        /// <summary>Whether the member is a 16-bit PCMCIA device.</summary>
        public static bool IsPcmcia16(CustomGroup.Member member)
        {
            return string.Equals(GetPortOfMember(member), "PCMCIA", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether the member is a 32-bit PCMCIA (CardBus, on the PCI bus) device.</summary>
        public static bool IsPcmcia32(CustomGroup.Member member)
        {
            return string.Equals(GetPortOfMember(member), "PCI", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true when <paramref name="id"/> can be used as a hardware or instance id typed
        /// by hand: a bus and an id separated by a backslash, without spaces at either end.
        /// </summary>
        public static bool IsValidFreeTextId(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Trim() != id)
            {
                return false;
            }
            int slash = id.IndexOf('\\');
            return slash > 0 && slash < id.Length - 1 && id.IndexOfAny(new[] { '*', '?', '"', '<', '>', '|' }) < 0;
        }

        /// <summary>
        /// Checks the vendor, model and serial (null when not given) of a device on
        /// <paramref name="port"/>; returns the failures keyed by <see cref="ValidationError"/>,
        /// empty when all are valid. USB ids are 4 hex digits, PCI ids too, FireWire ids 6.
        /// </summary>
        public static IDictionary Validate(RestrictedPort port, string vendor, string model, string serialNumber)
        {
            Hashtable errors = new Hashtable();
            int length = port == RestrictedPort.FireWire ? 6 : port == RestrictedPort.PCMCIA ? 64 : 4;
            bool hex = port != RestrictedPort.PCMCIA;
            Check_(errors, ValidationError.Vendor, vendor, length, hex);
            Check_(errors, ValidationError.Model, model, length, hex);
            if (serialNumber != null)
            {
                Check_(errors, ValidationError.SerialNumber, serialNumber, 255, false);
            }
            return errors;
        }

        private static void Check_(Hashtable errors, ValidationError part, string value, int maxLength, bool hex)
        {
            if (string.IsNullOrEmpty(value))
            {
                errors[part] = ValidationFailure.Empty;
            }
            else if (value.Length > maxLength)
            {
                errors[part] = ValidationFailure.TooLong;
            }
            else
            {
                foreach (char c in value)
                {
                    if (hex ? !Uri.IsHexDigit(c) : (c == '\\' || c == '&' || char.IsControl(c)))
                    {
                        errors[part] = ValidationFailure.InvalidCharacters;
                        return;
                    }
                }
            }
        }

        private static string Field_(string[] fields, string prefix)
        {
            foreach (string field in fields)
            {
                if (field.StartsWith(prefix, true, CultureInfo.InvariantCulture))
                {
                    return field.Substring(prefix.Length);
                }
            }
            return string.Empty;
        }
    }
}
