/*
 * Constant names for embedded white-list group images: a namespace prefix read from this class at
 * run time, a folder path fragment and four image file names.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
    using System.Windows.Forms;
    using System.Resources;

	internal abstract class CommonStrings
	{
        public static readonly string AddDeviceWizardNamespace = typeof(CommonStrings).Namespace;

        /// <summary>
        /// The leading and trailing dots let this fragment sit between the namespace and a file
        /// name.
        /// </summary>
        public const string WhitListImagesPath	= ".Images.WhiteListImages.";
		public const string MediaGroupImageFile = "MediaGroup.gif";
		public const string DeviceModelsGroupImageFile = "DeviceModelsGroup.gif";
		public const string DistinctDevicesImageFile = "DistinctDevicesGroup.gif";
		public const string WifiGroupImageFile = "WifiGroup.gif";

	}
}
