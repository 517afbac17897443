using System;
using System.Globalization;
using System.Xml;

using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The settings of a mobile devices policy. Their text form (the body's settings text) is
    /// <c>&lt;mobileSettings authorizationMethod useMultipleDeviceLimit multipleDeviceLimit/&gt;</c>.
    /// </summary>
    [Serializable]
    public class MobilePolicySettings
    {
        private MobileAuthorizationMethod authorizationMethod_;
        private bool useMultipleDeviceLimit_;
        private decimal multipleDeviceLimit_;

        /// <summary>How the mobile devices of a user are authorized.</summary>
        public MobileAuthorizationMethod AuthorizationMethod
        {
            get { return authorizationMethod_; }
            set { authorizationMethod_ = value; }
        }

        /// <summary>Whether the number of devices a user may have is limited.</summary>
        public bool UseMultipleDeviceLimit
        {
            get { return useMultipleDeviceLimit_; }
            set { useMultipleDeviceLimit_ = value; }
        }

        /// <summary>The number of devices a user may have when limited.</summary>
        public decimal MultipleDeviceLimit
        {
            get { return multipleDeviceLimit_; }
            set { multipleDeviceLimit_ = value; }
        }

        /// <summary>The text form of the settings.</summary>
        public override string ToString()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("mobileSettings");
            element.SetAttribute("authorizationMethod", authorizationMethod_.ToString());
            element.SetAttribute("useMultipleDeviceLimit", useMultipleDeviceLimit_.ToString());
            element.SetAttribute("multipleDeviceLimit", multipleDeviceLimit_.ToString(CultureInfo.InvariantCulture));
            return element.OuterXml;
        }

        internal static MobilePolicySettings Parse(string text)
        {
            MobilePolicySettings result = new MobilePolicySettings();
            if (!string.IsNullOrEmpty(text))
            {
                XmlElement element = XmlUtils.LoadXml(text).DocumentElement;
                result.authorizationMethod_ = (MobileAuthorizationMethod)Enum.Parse(typeof(MobileAuthorizationMethod),
                    element.GetAttribute("authorizationMethod"));
                result.useMultipleDeviceLimit_ = element.GetAttribute("useMultipleDeviceLimit") == bool.TrueString;
                result.multipleDeviceLimit_ = Decimal.Parse(element.GetAttribute("multipleDeviceLimit"), CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
