/*
 * Builds and shows a modal dialog for one of three encryption key kinds (general recovery,
 * one-time access, reset), picking per kind the localized title and labels, the response handler
 * and the email formatter. ShowEncryptionForm stores the new form in the static keysForm_ and
 * lazily opens the shared resourceManager_. The three formatter methods are handed to the form and
 * later read the host name, note and key back from keysForm_, so their output comes from whichever
 * form ShowEncryptionForm created most recently.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Encryptor;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

using Caltavex.Protector.Admin.UI.Controls.Domain;

namespace Caltavex.Protector.Admin.App.UI
{
    public abstract class EncryptionKeysFormFactory
    {
        /// <summary>
        /// Callback passed unchanged to every EncryptionKeys form built here; it takes a host name
        /// and a note and returns a byte array.
        /// </summary>
        public delegate byte[] GetEncryptionSecretHandler(string hostName, string note);

        /// <summary>
        /// Resource keys for the title, top label, group title, email subject, email body and key
        /// label of each key kind, and each constant's value equals its own name. The methods below
        /// pass the same keys as string literals, so a renamed key has to change in both places.
        /// </summary>
        private abstract class Strings
        {
            public const string EncryptionKeysFormFactory_Recovery_Title = "EncryptionKeysFormFactory_Recovery_Title";
            public const string EncryptionKeysFormFactory_Recovery_TopLabel = "EncryptionKeysFormFactory_Recovery_TopLabel";
            public const string EncryptionKeysFormFactory_Recovery_GroupTitle = "EncryptionKeysFormFactory_Recovery_GroupTitle";
            public const string EncryptionKeysFormFactory_Recovery_EmailSubject = "EncryptionKeysFormFactory_Recovery_EmailSubject";
            public const string EncryptionKeysFormFactory_Recovery_EmailBody = "EncryptionKeysFormFactory_Recovery_EmailBody";
            public const string EncryptionKeysFormFactory_Recovery_KeyLabel = "EncryptionKeysFormFactory_Recovery_KeyLabel";

            public const string EncryptionKeysFormFactory_Reset_Title = "EncryptionKeysFormFactory_Reset_Title";
            public const string EncryptionKeysFormFactory_Reset_TopLabel = "EncryptionKeysFormFactory_Reset_TopLabel";
            public const string EncryptionKeysFormFactory_Reset_GroupTitle = "EncryptionKeysFormFactory_Reset_GroupTitle";
            public const string EncryptionKeysFormFactory_Reset_EmailSubject = "EncryptionKeysFormFactory_Reset_EmailSubject";
            public const string EncryptionKeysFormFactory_Reset_EmailBody = "EncryptionKeysFormFactory_Reset_EmailBody";
            public const string EncryptionKeysFormFactory_Reset_KeyLabel = "EncryptionKeysFormFactory_Reset_KeyLabel";

            public const string EncryptionKeysFormFactory_OTA_Title = "EncryptionKeysFormFactory_OTA_Title";
            public const string EncryptionKeysFormFactory_OTA_TopLabel = "EncryptionKeysFormFactory_OTA_TopLabel";
            public const string EncryptionKeysFormFactory_OTA_GroupTitle = "EncryptionKeysFormFactory_OTA_GroupTitle";
            public const string EncryptionKeysFormFactory_OTA_EmailSubject = "EncryptionKeysFormFactory_OTA_EmailSubject";
            public const string EncryptionKeysFormFactory_OTA_EmailBody = "EncryptionKeysFormFactory_OTA_EmailBody";
            public const string EncryptionKeysFormFactory_OTA_KeyLabel = "EncryptionKeysFormFactory_OTA_KeyLabel";
        }

        /// <summary>
        /// Form most recently created by ShowEncryptionForm. The email formatters read HostName,
        /// Note and Key from here rather than from their sender argument, so this must refer to the
        /// form that invokes them.
        /// </summary>
        private static EncryptionKeys keysForm_ = null;

        /// <summary>
        /// Opened on the first ShowEncryptionForm call and reused by later calls and by the
        /// formatters.
        /// </summary>
        private static ResourceManager resourceManager_;

        /// <summary>
        /// Only tracer is checked for null, and the other arguments go to the form as given.
        /// ShowDialog blocks until the dialog closes, so this method returns only after the user is
        /// done.
        /// </summary>
        public static void ShowEncryptionForm(EncryptionKeyType type, string hostName, IWin32Window owner, 
            GetEncryptionSecretHandler getEncryptionSecretHandler, 
            LegacyChallengeResponseHandler legacyChallengeResponseHandler, 
            GenerateRecoveryResponseHandler recoveryResponseHandler,
            Tracer tracer)
        {
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            // The formatters also read resourceManager_, which is set by then because the form
            // that calls them is created only after this step.
            if (resourceManager_ == null)
            {
                resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            }

            // Each case gives the constructor the matching formatter and sets the handler that
            // kind uses. Recovery gets recoveryResponseHandler, while one-time access and reset
            // get legacyChallengeResponseHandler, and reset sets no HelpTopic.
            switch (type)
            {
                case EncryptionKeyType.GeneralRecovery:
                    keysForm_ = new EncryptionKeys(resourceManager_, RecoveryKeyEmailFormatter_, type, getEncryptionSecretHandler, tracer);
                    keysForm_.Text = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_Title");
                    keysForm_.TopLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_TopLabel");
                    keysForm_.KeyLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_KeyLabel");
                    keysForm_.KeyGroupTitle = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_GroupTitle");
                    keysForm_.RecoveryResponseHandler = recoveryResponseHandler;
                    keysForm_.HelpTopic = HelpTopics.ClientsWorld.GrantDataRecoveryKey;
                    break;
                case EncryptionKeyType.OneTimeAccess:
                    keysForm_ = new EncryptionKeys(resourceManager_, OTAKeyEmailFormatter_, type, getEncryptionSecretHandler, tracer);
                    keysForm_.Text = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_Title");
                    keysForm_.TopLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_TopLabel");
                    keysForm_.KeyLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_KeyLabel");
                    keysForm_.KeyGroupTitle = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_GroupTitle");
                    keysForm_.ChallengeResponseHandler = legacyChallengeResponseHandler;
                    keysForm_.HelpTopic = HelpTopics.ClientsWorld.OneTimeAccess;
                    break;
                case EncryptionKeyType.Reset:
                    keysForm_ = new EncryptionKeys(resourceManager_, ResetKeyEmailFormatter_, type, getEncryptionSecretHandler, tracer);
                    keysForm_.Text = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_Title");
                    keysForm_.TopLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_TopLabel");
                    keysForm_.KeyLabel = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_KeyLabel");
                    keysForm_.KeyGroupTitle = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_GroupTitle");
                    keysForm_.ChallengeResponseHandler = legacyChallengeResponseHandler;
                    break;
            }

            // Settings common to all three kinds, applied after the kind-specific ones.
            keysForm_.HostName = hostName;
            keysForm_.Icon = ControlUtils.CompanyIcon;
            keysForm_.Font = LocalizationUtils.NormalFont;
            keysForm_.StartPosition = FormStartPosition.CenterScreen;

            keysForm_.ShowDialog(owner);
        }

        /// <summary>
        /// The reset email body is the localized body text, the current short date and long time,
        /// then an optional host line, the note line and the key line. Each section ends in
        /// "%0A%0A", the percent-encoding of two line feeds, so once decoded the parts are
        /// separated by a blank line.
        /// </summary>
        private static void ResetKeyEmailFormatter_(object sender, out string emailSubject, out string emailBody)
        {
            emailSubject = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_EmailSubject");
            // 100 is only the starting capacity; the builder grows for longer notes or keys.
            StringBuilder sb = new StringBuilder(100);
            // For body text T this section reads T, a space, the short date, a space, the long
            // time, then %0A%0A. DateTime.Now is read twice, so the date and time come from two
            // separate clock reads.
            sb.Append(string.Format("{0} {1} {2}{3}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_EmailBody"),
                                                      DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(),
                                                      "%0A%0A"));
            // The host line appears only for a non-empty host name; otherwise the body goes
            // straight from the timestamp to the note.
            if (keysForm_.HostName.Length > 0)
            {
                sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeys_GrantedForHost"), 
                                                      keysForm_.HostName, "%0A%0A"));
            }

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeys_noteLabel"), 
                                                  keysForm_.Note, "%0A%0A"));

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Reset_KeyLabel"), 
                                                  keysForm_.Key, "%0A%0A"));

            emailBody = sb.ToString();
        }

        /// <summary>
        /// Same layout as the reset formatter but with the recovery keys and no host line, even
        /// when keysForm_.HostName is set.
        /// </summary>
        private static void RecoveryKeyEmailFormatter_(object sender, out string emailSubject, out string emailBody)
        {
            emailSubject = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_EmailSubject");
            StringBuilder sb = new StringBuilder(100);
            sb.Append(string.Format("{0} {1} {2}{3}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_EmailBody"), 
                                                      DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(),
                                                      "%0A%0A"));

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeys_noteLabel"),
                                                  keysForm_.Note, "%0A%0A"));

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_Recovery_KeyLabel"),
                                                  keysForm_.Key, "%0A%0A"));

            emailBody = sb.ToString();
        }

        /// <summary>
        /// Same layout as the reset formatter, including the host line for a non-empty host name,
        /// but with the one-time-access subject, body text and key label.
        /// </summary>
        private static void OTAKeyEmailFormatter_(object sender, out string emailSubject, out string emailBody)
        {
            emailSubject = LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_EmailSubject");
            StringBuilder sb = new StringBuilder(100);
            sb.Append(string.Format("{0} {1} {2}{3}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_EmailBody"),
                                                      DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(),
                                                      "%0A%0A"));
            if (keysForm_.HostName.Length > 0)
            {
                sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeys_GrantedForHost"), 
                                                      keysForm_.HostName, "%0A%0A"));
            }

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeys_noteLabel"),
                                                  keysForm_.Note, "%0A%0A"));

            sb.Append(string.Format("{0} {1}{2}", LocalizationUtils.GetString(resourceManager_, "EncryptionKeysFormFactory_OTA_KeyLabel"),
                                                  keysForm_.Key, "%0A%0A"));

            emailBody = sb.ToString();
        }
    }
}
