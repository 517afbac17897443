/*
 * Renders a SecurityActions cell as text from an assigned mapping and as an icon read from
 * resources embedded in the executing assembly. The icon depends on the action and on whether the
 * grid element's Tag converts to true, which selects the destination-group variant. Icons live in
 * one static cache shared by all instances and keyed by file name. The static constructor fills
 * that cache before first use.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using Xceed.Grid;
    using Xceed.Grid.Viewers;

    public class SecurityActionCellViewer : CellViewerManager
    {
        /// <summary>
        /// Because the key is the file name, Encrypt and DLPForceEncrypt share one Image object.
        /// </summary>
        private static readonly Dictionary<string, Image> IMAGES_CACHE = new Dictionary<string, Image>();

        private IDictionary<SecurityActions, String> textMappings_;

        public IDictionary<SecurityActions, String> ActionToTextMapping
        {
            set { textMappings_ = value; }
        }
        static SecurityActionCellViewer()
        {
            // "warm up" the cache
            GetImageForSecurityAction(SecurityActions.DontCare, true);
            // Fourteen calls cover seven actions with both flags. The DLPForceEncrypt pair
            // resolves to the Encrypted files, so those two calls hit the cache.
            GetImageForSecurityAction(SecurityActions.DontCare, false);
            GetImageForSecurityAction(SecurityActions.Allow, true);
            GetImageForSecurityAction(SecurityActions.Allow, false);
            GetImageForSecurityAction(SecurityActions.Encrypt, true);
            GetImageForSecurityAction(SecurityActions.Encrypt, false);
            GetImageForSecurityAction(SecurityActions.Block, true);
            GetImageForSecurityAction(SecurityActions.Block, false);
            GetImageForSecurityAction(SecurityActions.Classify, true);
            GetImageForSecurityAction(SecurityActions.Classify, false);
            GetImageForSecurityAction(SecurityActions.AskUser, true);
            GetImageForSecurityAction(SecurityActions.AskUser, false);
            GetImageForSecurityAction(SecurityActions.DLPForceEncrypt, true);
            GetImageForSecurityAction(SecurityActions.DLPForceEncrypt, false);
        }

        public static Image GetImageForSecurityAction(SecurityActions action, bool hasDestinationGroup)
        {
            string imagename;
            switch (action)
            {
                case SecurityActions.DontCare:
                    // Without a destination group, some actions use .ico and others .gif. With
                    // one, all but Classify use WithDest.gif; for example, Block with a group
                    // gives "Device_Control.BlockedWithDest.gif".
                    imagename = "Device_Control.NotConfigured" + (hasDestinationGroup ? "WithDest.gif" : ".ico");
                    break;
                case SecurityActions.Allow:
                    imagename = "Device_Control.Allowed" + (hasDestinationGroup ? "WithDest.gif" : ".gif");
                    break;
                case SecurityActions.Encrypt:
                    imagename = "Device_Control.Encrypted" + (hasDestinationGroup ? "WithDest.gif" : ".gif");
                    break;
                case SecurityActions.Block:
                    imagename = "Device_Control.Blocked" + (hasDestinationGroup ? "WithDest.gif" : ".gif");
                    break;
                case SecurityActions.Classify:
                    imagename = "Device_Control.Classify" + (hasDestinationGroup ? "WithDest.ico" : ".ico");
                    break;
                case SecurityActions.AskUser:
                    imagename = "Device_Control.AskUser" + (hasDestinationGroup ? "WithDest.gif" : ".ico");
                    break;
                case SecurityActions.DLPForceEncrypt:
                    imagename = "Device_Control.Encrypted" + (hasDestinationGroup ? "WithDest.gif" : ".gif");
                    break;
                default:
                    // Actions not listed return null without touching the cache.
                    return null;
            }

            Image img;
            if (IMAGES_CACHE.TryGetValue(imagename, out img))
                return img;
            
            // The manifest name is the namespace prefix plus the file name, e.g.
            // "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Device_Control.Blocked.gif".
            Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images." + imagename);
            // The stream is left open, since Image.FromStream needs it for the image's lifetime.
            img = manifestResourceStream == null ? null : Image.FromStream(manifestResourceStream);
            // A null is cached too, so a missing resource is not searched for again.
            IMAGES_CACHE.Add(imagename, img);
            return img;
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo,
                                                        GridElement gridElement)
        {
            SecurityActions action = (SecurityActions)value;
            // An action absent from the mapping throws KeyNotFoundException.
            return textMappings_[action];
        }

        protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo,
                                                        GridElement gridElement)
        {
            SecurityActions action = (SecurityActions)value;
            // A null Tag converts to false, and a string "True" converts to true. A Tag that
            // cannot be converted throws.
            return GetImageForSecurityAction(action, Convert.ToBoolean(gridElement.Tag));
        }
    }
}
