/*
 * Checks the vendor and model identifiers entered for a custom device group and reports each
 * failure in an error message box. ValidateData loads the assembly's ".Strings" resources into a
 * shared static ResourceManager, then picks a check by port image index: indexes 0 and 5 need four
 * hex digits in each field, index 4 caps each field at 64 characters, and any other index passes.
 * The private checks read that static field, so they work only after ValidateData has set it.
 * ShowValidationMessage stands apart: it takes a caller-supplied ResourceManager and a result
 * dictionary keyed by PortId.ValidationError, and builds resource keys from the stored values.
 */
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Device;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    public class CustomGroupPropertiesUtils
    {
        #region Members

        /// <summary>
        /// Set on every ValidateData call and read by both private checks; it is null until the
        /// first call.
        /// </summary>
        private static ResourceManager _resourceManager;
        #endregion Members

        /// <summary>
        /// Returns true when the string parses as a hexadecimal int and false on any exception, so
        /// an empty string, null or more than eight digits all give false. For example, "1A2B"
        /// gives true and "12G4" gives false.
        /// </summary>
        private static bool _IsHexDigits(string s)
        {
            try
            {
                int.Parse(s, System.Globalization.NumberStyles.HexNumber);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Limits vendor and model to 64 characters each, so a 64-character value passes and a
        /// 65-character one fails. Only one box is shown, and the case where both are too long
        /// takes a combined message ahead of the single-field ones.
        /// </summary>
        private static bool _CheckValidPCMCIA(string vendor, string model)
        {
            bool validate = true;
            string message = null;
            string title = null;
            if (vendor.Length > 64 &&
                model.Length > 64)
            {
                validate = false;
                message =
                    LocalizationUtils.GetString(_resourceManager, "VendorAndModelInvalid_PCMCIA");
                title = LocalizationUtils.GetString(_resourceManager, "VendorAndModelInvalidTitle");
            }
            else if (vendor.Length > 64)
            {
                validate = false;
                message =
                    LocalizationUtils.GetString(_resourceManager, "VendorInvalid_PCMCIA");
                title = LocalizationUtils.GetString(_resourceManager, "VendorInvalidTitle");
            }
            else if (model.Length > 64)
            {
                validate = false;
                message =
                    LocalizationUtils.GetString(_resourceManager, "ModelInvalid_PCMCIA");
                title = LocalizationUtils.GetString(_resourceManager, "ModelIInvalidTitle");
            }
            if (!validate)
            {
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return validate;
        }

        /// <summary>
        /// Each field must be exactly four characters and parse as hex. For example, vendor "1A2B"
        /// with model "12" passes the vendor test and fails the model test, so only the model
        /// message is shown and false is returned.
        /// </summary>
        private static bool _CheckVendorAndModel_4_Digits(string vendor, string model)
        {
            bool isVendorOk = vendor.Length == 4 && _IsHexDigits(vendor);
            bool isModelOk = model.Length == 4 && _IsHexDigits(model);
            bool validate = true;
            string message = null;
            string title = null;

            // Both failures are tested first so a single combined message replaces the two
            // separate ones.
            if (!isVendorOk && !isModelOk)
            {
                validate = false;
                message = LocalizationUtils.GetString(_resourceManager, "VendorAndModelInvalid_USB_PCI");
                title = LocalizationUtils.GetString(_resourceManager, "VendorAndModelInvalidTitle");
            }
            else if (!isVendorOk)
            {
                validate = false;
                message = LocalizationUtils.GetString(_resourceManager, "VendorInvalid_USB_PCI");
                title = LocalizationUtils.GetString(_resourceManager, "VendorInvalidTitle");
            }
            else if (!isModelOk)
            {
                validate = false;
                message = LocalizationUtils.GetString(_resourceManager, "ModelInvalid_USB_PCI");
                title = LocalizationUtils.GetString(_resourceManager, "ModelInvalidTitle");
            }
            if (!validate)
            {
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return validate;

        }

        /// <summary>
        /// Each message key is the dictionary value's ToString() plus a suffix. If the Vendor entry
        /// holds a value that prints as X, the key is "X_Both" when a Model entry is also present
        /// and "X_OnlyVendor" otherwise. An empty dictionary shows nothing.
        /// </summary>
        public static void ShowValidationMessage(System.Collections.IDictionary result, ResourceManager resourceManager)
        {
            const string MSG_BOTH = "_Both";
            const string MSG_VENDOR = "_OnlyVendor";
            const string MSG_MODEL = "_OnlyModel";
            const string MSG_SN = "_OnlySn";

            string id;

            string message = null;
            string title = null;

            if (result.Contains(PortId.ValidationError.Vendor) &&
                result.Contains(PortId.ValidationError.Model))
            {
                title = LocalizationUtils.GetString(resourceManager, "VendorAndModelInvalidTitle");
                id = result[PortId.ValidationError.Vendor].ToString() + MSG_BOTH;
                message = LocalizationUtils.GetString(resourceManager, id);
            }
            else if (result.Contains(PortId.ValidationError.Vendor))
            {
                title = LocalizationUtils.GetString(resourceManager, "VendorInvalidTitle");
                id = result[PortId.ValidationError.Vendor].ToString() + MSG_VENDOR;
                message = LocalizationUtils.GetString(resourceManager, id);
            }
            else if (result.Contains(PortId.ValidationError.Model))
            {
                title = LocalizationUtils.GetString(resourceManager, "ModelInvalidTitle");
                id = result[PortId.ValidationError.Model].ToString() + MSG_MODEL;
                message = LocalizationUtils.GetString(resourceManager, id);
            }

            // A serial-number error goes on its own line under any vendor or model message. When
            // it is the only error, title stays null, because only the branches above set a title.
            if (result.Contains(PortId.ValidationError.SerialNumber))
            {
                if (message == null)//no need to include the other error
                {
                    message = LocalizationUtils.GetString(resourceManager, result[PortId.ValidationError.SerialNumber].ToString() + MSG_SN);
                }
                else
                {
                    message += System.Environment.NewLine + LocalizationUtils.GetString(resourceManager, result[PortId.ValidationError.SerialNumber].ToString() + MSG_SN);
                }
            }
            if (message != null)
            {
                MessageBoxUtils.ShowError(message, title);
            }
        }

        public static bool ValidateData(int selectedPortImageIndex, string vendor, string model)
        {
            // GetName().Name gives the simple assembly name, which is joined with ".Strings" to
            // form the resource base name.
            string fullAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            const string STRINGS = ".Strings";
            // The resources are reopened on every call, before the switch, so the private checks
            // always see a loaded manager.
            _resourceManager = LocalizationUtils.OpenResource(fullAssemblyName + STRINGS);
            // An index that falls to default skips validation and returns true, and no message is
            // shown.
            switch (selectedPortImageIndex)
            {
                case 0:
                    if(!_CheckVendorAndModel_4_Digits(vendor, model))
                        return false;
                    break;
                case 4:
                    if(!_CheckValidPCMCIA( vendor, model))
                        return false;
                    break;
                case 5:
                    if(!_CheckVendorAndModel_4_Digits(vendor, model))
                        return false;
                    break;
                default:
                    break;
            }

            return true;
        }
    }
}
