/*
 * Supplies the event-viewing UI with small pictures for event attributes, localized query names,
 * and a clipboard export of device details. The static constructor loads the pictures once from
 * embedded resources through GetResourceImage and GetResourceIcon and keeps them in static fields.
 * The ToImage overloads, ToIcon and ShadowImage then map a value to one of those cached pictures
 * and return either a clone or null, so the shared originals are not returned directly.
 * ToImage(Enum) picks the matching overload by reflection, based on the value's runtime enum type.
 * CopyDeviceInformation turns a device event into a small members XML document and places it on
 * the Windows clipboard as text.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Data;
using System.Resources;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    /// <summary>
    /// Has only static members; its state is the picture cache filled once by the static
    /// constructor and read by the conversion methods.
    /// </summary>
    public class EventUiUtils
    {
        #region Constants
        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString by GetDynamicQueryName and
        /// GetUntitledQueryName.
        /// </summary>
        const string DynamicQueryNameKey  = "DynamicQueryName";
        /// <summary>
        /// The lookup uses this string value, not the constant's name, so the resource entry must
        /// be named exactly this, including the trailing Key.
        /// </summary>
        const string UntitledQueryNameKey = "UntitledQueryNameKey";
        #endregion

        #region Fields
        /// <summary>
        /// Fallback for ToImage(Event.Types), ToImage(Event.FileOperations) and ToImage(Event.Ids)
        /// when no case matches.
        /// </summary>
        static Image img_Unknown_;            // used for unknown value

        /// <summary>
        /// Returned where the code wants a blank cell rather than the unknown marker:
        /// ToImage(OSNames), a PolicyTypes value with none of the three checked flags,
        /// ClientConsoleUnknown, and AzureRightsManagement.
        /// </summary>
        static Image img_Empty_;              // empty
        static Image imgEventType_Alert_;
        static Image imgEventType_Log_;

        /// <summary>
        /// Held as Icon rather than Image because they come from GetResourceIcon; ToIcon returns
        /// clones of these.
        /// </summary>
        static System.Drawing.Icon iconEventSource_Client_;
        static System.Drawing.Icon iconEventSource_Server_;
        static System.Drawing.Icon iconEventSource_File_;

        /// <summary>
        /// Several event ids map to the same field in ToImage(Event.Ids), so adding an id usually
        /// means pointing it at an existing picture rather than adding a field.
        /// </summary>
        static Image imgEventId_Admin_;
        static Image imgEventId_AdminEncrypt_;
        static Image imgEventId_Allowed_;
        static Image imgEventId_Encrypted_;
        static Image imgEventId_Disconnected_;
        static Image imgEventId_Blocked_;
        static Image imgEventId_Error_;
        static Image imgEventId_PolicyUpdated_;
        static Image imgEventId_PolicyUpdateFailed_;
        static Image imgEventId_ReadOnly_;
        static Image imgEventId_Restricted_;
        static Image imgEventId_TamperingAttempt_;
        static Image imgEventId_LisenceViolation_;
        static Image imgEventId_PolicySuspended_;
        static Image imgEventId_PolicyResumed_;
        static Image imgEventId_InspectionWarning_;
        static Image imgEventId_AskUserProceed_;
        static Image imgEventId_AskUserAbort_;
        static Image imgEventId_ClassifyProceed_;
        static Image imgEventId_ClassifyAbort_;
        static Image imgEventId_EncryptFileProceed_;
        static Image imgEventId_EncryptFileAbort_;
        static Image imgEventId_EncryptionInitialized_;
        static Image imgEventId_EncryptionRemoved_;
        static Image imgEventId_PasswordReset_;
        static Image imgEventId_Warning_;

        /// <summary>
        /// ToImage(Event.FileOperations) sorts operations into read, write or burning and hands out
        /// clones of these.
        /// </summary>
        static Image imgFileOperation_Read_;
        static Image imgFileOperation_Write_;
        static Image imgFileOperation_Burning_;
        static Image imgFileOperation_None_;

        /// <summary>
        /// Chosen by flag priority in ToImage(PolicyTypes): suspended first, then user, then
        /// machine.
        /// </summary>
        static Image imgPolicyType_Machine_;
        static Image imgPolicyType_User_;
        static Image imgPolicyType_Suspended_;

        /// <summary>
        /// imgFileType_AllOthers_ also serves as the default in ToImage(RawBuiltinFileTypeGroups).
        /// </summary>
        static Image imgFileType_AllOthers_;
        static Image imgFileType_PublishedDocuments_;
        static Image imgFileType_Images_;
        static Image imgFileType_WebPages_;
        static Image imgFileType_MicrosoftOffice_;
        static Image imgFileType_TextProgramCode_;
        static Image imgFileType_Multimedia_;
        static Image imgFileType_Compressed_;
        static Image imgFileType_CdDvdImageFiles_;
        static Image imgFileType_Executables_;
        static Image imgFileType_PgpEncrypted_;
        static Image imgFileType_CAD_;
        static Image imgFileType_MicrosoftOutlook_;
        static Image imgFileType_Databases_;
        static Image imgFileType_FrameMaker_;

        /// <summary>
        /// Only these three inspection results have pictures; any other result makes
        /// ToImage(Event.ContentInspectionResults) return null.
        /// </summary>
        static Image imgContentInspectionResult_SensitiveData_;
        static Image imgContentInspectionResult_NonSensitiveData_;
        static Image imgContentInspectionResult_ParsingFailed_;

        static Image imgFileShadowProperties_ShadowExists_;

        static Image imgMobileAdministration_;

        /// <summary>
        /// Unlike most other groups, channels have no fallback picture; ToImage(Channels) returns
        /// null for a channel with no case.
        /// </summary>
        static Image imgChannel_Email_;
        static Image imgChannel_Web_;
        static Image imgChannel_Webmail_;
        static Image imgChannel_ExternalStorage_;
        static Image imgChannel_CloudStorage_;
        static Image imgChannel_LocalPrinter_;
        static Image imgChannel_NetworkPrinter_;
        static Image imgChannel_CdDvd_;
        static Image imgChannel_Discovery_;
        static Image imgChannel_ApplicationGroup_;
        static Image imgChannel_WPD_;
        static Image imgChannel_FTP_;
        static Image imgChannel_NetworkShare_;
        #endregion

        #region Construction
        /// <summary>
        /// Runs once, before the first use of the class. If any resource load throws, the type
        /// fails to initialize and every later use of EventUiUtils throws
        /// TypeInitializationException, so a missing or misnamed resource breaks all of these
        /// helpers, not just one picture.
        /// </summary>
        static EventUiUtils()
        {
            img_Unknown_ = GetResourceImage("General.Unknown.gif");

            // Create picture of 1x1 to represent "empty"
            img_Empty_ = new Bitmap(1, 1);

            // Event type
            imgEventType_Alert_ = GetResourceImage("EventTypes.Alert.gif");
            imgEventType_Log_ = GetResourceImage("EventTypes.Log.gif");

            // Event sources
            iconEventSource_Client_ = GetResourceIcon("EventSource.ClientEvents.ico");
            iconEventSource_Server_ = GetResourceIcon("EventSource.ServerEvents.ico");
            iconEventSource_File_ = GetResourceIcon("EventSource.FileEvents.ico");

            // Event Id
            imgEventId_Admin_ = GetResourceImage("EventIds.Admin.gif");
            imgEventId_AdminEncrypt_ = GetResourceImage("EventIds.AdminEncrypt.gif");
            imgEventId_Allowed_ = GetResourceImage("EventIds.Allowed.gif");
            imgEventId_Encrypted_ = GetResourceImage("EventIds.Encrypted.gif");
            imgEventId_Disconnected_ = GetResourceImage("EventIds.Disconnected.gif");
            imgEventId_Blocked_ = GetResourceImage("EventIds.Blocked.gif");
            imgEventId_Error_ = GetResourceImage("EventIds.Error.gif");
            imgEventId_PolicyUpdated_ = GetResourceImage("EventIds.PolicyUpdated.gif");
            imgEventId_PolicyUpdateFailed_ = GetResourceImage("EventIds.PolicyUpdateFailed.gif");
            imgEventId_ReadOnly_ = GetResourceImage("EventIds.ReadOnly.gif");
            imgEventId_Restricted_ = GetResourceImage("EventIds.Restricted.gif");
            imgEventId_TamperingAttempt_ = GetResourceImage("EventIds.TamperingAttempt.gif");
            imgEventId_LisenceViolation_ = GetResourceImage("EventIds.LisenceViolation.gif");
            imgEventId_PolicySuspended_ = GetResourceImage("EventIds.PolicySuspended.gif");
            imgEventId_PolicyResumed_ = GetResourceImage("EventIds.PolicyResumed.gif");
            imgEventId_InspectionWarning_ = GetResourceImage("EventIds.InspectionWarning.gif");

            imgEventId_EncryptionInitialized_ = GetResourceImage("EventIds.EncryptionInitialized.gif");
            imgEventId_EncryptionRemoved_ = GetResourceImage("EventIds.EncryptionRemoved.gif");
            imgEventId_PasswordReset_ = GetResourceImage("EventIds.PasswordReset.gif");

            imgEventId_Warning_ = GetResourceImage("EventIds.Warning.gif");
            // Loaded through GetResourceImage, not GetResourceIcon, so it is held as an Image and
            // can be returned by ToImage(Event.Ids) like the other event-id pictures.
            imgMobileAdministration_ = GetResourceImage("EventIds.MobileAdministration.ico");

            // These six fields reuse the Allowed, Blocked and Encrypted files. Each
            // GetResourceImage call opens its own stream and builds its own Image, so they show
            // the same picture but are separate objects.
            imgEventId_AskUserProceed_ = GetResourceImage("EventIds.Allowed.gif");
            imgEventId_AskUserAbort_ = GetResourceImage("EventIds.Blocked.gif");
            imgEventId_ClassifyProceed_ = GetResourceImage("EventIds.Allowed.gif"); ;
            imgEventId_ClassifyAbort_ = GetResourceImage("EventIds.Blocked.gif");
            imgEventId_EncryptFileProceed_ = GetResourceImage("EventIds.Encrypted.gif");
            imgEventId_EncryptFileAbort_ = GetResourceImage("EventIds.Blocked.gif");

            // File operation
            imgFileOperation_Read_ = GetResourceImage("FileOperations.Read.gif");
            imgFileOperation_Write_ = GetResourceImage("FileOperations.Write.gif");
            imgFileOperation_None_ = GetResourceImage("FileOperations.None.gif");
            imgFileOperation_Burning_ = GetResourceImage("FileOperations.Burning.gif");

            // Policy type
            imgPolicyType_Machine_ = GetResourceImage("PolicyTypes.Machine.gif");
            imgPolicyType_User_ = GetResourceImage("PolicyTypes.User.gif");
            imgPolicyType_Suspended_ = GetResourceImage("PolicyTypes.Suspended.gif");

            // The names given here must match the embedded file names exactly, including
            // extension, because GetResourceImage only prefixes the namespace and ".Images.".
            imgFileType_AllOthers_ = GetResourceImage("RawBuiltinFileTypeGroups.AllOthers.gif");
            imgFileType_PublishedDocuments_ = GetResourceImage("RawBuiltinFileTypeGroups.PublishedDocuments.gif");
            imgFileType_Images_ = GetResourceImage("RawBuiltinFileTypeGroups.Images.gif");
            imgFileType_WebPages_ = GetResourceImage("RawBuiltinFileTypeGroups.WebPages.gif");
            imgFileType_MicrosoftOffice_ = GetResourceImage("RawBuiltinFileTypeGroups.MicrosoftOffice.gif");
            imgFileType_TextProgramCode_ = GetResourceImage("RawBuiltinFileTypeGroups.TextProgramCode.gif");
            imgFileType_Multimedia_ = GetResourceImage("RawBuiltinFileTypeGroups.Multimedia.gif");
            imgFileType_Compressed_ = GetResourceImage("RawBuiltinFileTypeGroups.Compressed.gif");
            imgFileType_CdDvdImageFiles_ = GetResourceImage("RawBuiltinFileTypeGroups.CdDvdImageFiles.gif");
            imgFileType_Executables_ = GetResourceImage("RawBuiltinFileTypeGroups.Executables.gif");
            imgFileType_PgpEncrypted_ = GetResourceImage("RawBuiltinFileTypeGroups.PgpEncrypted.gif");
            imgFileType_CAD_ = GetResourceImage("RawBuiltinFileTypeGroups.CAD.gif");
            imgFileType_MicrosoftOutlook_ = GetResourceImage("RawBuiltinFileTypeGroups.MicrosoftOutlook.gif");
            imgFileType_Databases_ = GetResourceImage("RawBuiltinFileTypeGroups.Databases.gif");
            imgFileType_FrameMaker_ = GetResourceImage("RawBuiltinFileTypeGroups.FrameMaker.gif");

            imgContentInspectionResult_NonSensitiveData_ = GetResourceImage("ContentInspectionResults.NonSensitiveData.gif");
            imgContentInspectionResult_SensitiveData_ = GetResourceImage("ContentInspectionResults.SensitiveData.gif");
            imgContentInspectionResult_ParsingFailed_ = GetResourceImage("ContentInspectionResults.ParsingFailed.gif");

            imgFileShadowProperties_ShadowExists_ = GetResourceImage("FileShadowProperties.Shadow.gif");

            //Channels
            imgChannel_Email_ = GetResourceImage("Channels.ic_email_16.ico");
            imgChannel_Web_ = GetResourceImage("Channels.ic_net_16.ico");
            imgChannel_Webmail_ = GetResourceImage("Channels.ic_web-mail_16.gif");
            imgChannel_CdDvd_ = GetResourceImage("Channels.ic_cd-dvd_16.gif");
            imgChannel_ExternalStorage_ = GetResourceImage("Channels.ic_diskonkey_16.gif");
            imgChannel_CloudStorage_ = GetResourceImage("Channels.ic_cloud_storage_16.ico");
            imgChannel_LocalPrinter_ = GetResourceImage("Channels.ic_local-printer_16.gif");
            imgChannel_NetworkPrinter_ = GetResourceImage("Channels.ic_network-printer_16.gif");
            imgChannel_Discovery_ = GetResourceImage("Channels.ic_discoverer_16.ico");
            imgChannel_ApplicationGroup_ = GetResourceImage("Channels.ic_appGroup_16.ico");
            imgChannel_WPD_ = GetResourceImage("Channels.ic_wpd_16.ico");
            imgChannel_FTP_ = GetResourceImage("Channels.ic_ftp_16.ico");
            imgChannel_NetworkShare_ = GetResourceImage("Channels.ic_network-share_16.ico");
        }
        #endregion

        #region Methods - Resources
        /// <summary>
        /// Resource names are the class namespace plus ".Images." plus the given name. For example,
        /// "EventIds.Blocked.gif" resolves to
        /// "Caltavex.Protector.Admin.UI.Worlds.Events.Images.EventIds.Blocked.gif", so the file's
        /// folder and build action must match that path. GDI+ needs the source stream to stay open
        /// for the life of an Image from FromStream, which is why the stream is not disposed.
        /// </summary>
        public static Image GetResourceImage(string name)
        {
            System.Reflection.Assembly assembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when no resource has this name, so a wrong
            // name or build action shows up as a failure inside Image.FromStream rather than here.
            Stream s = assembly.GetManifestResourceStream(typeof(EventUiUtils).Namespace + ".Images." + name);
            return Image.FromStream(s);
        }

        /// <summary>
        /// Builds the resource name the same way as GetResourceImage. For example,
        /// "EventSource.ClientEvents.ico" becomes the class namespace plus
        /// ".Images.EventSource.ClientEvents.ico". The stream is not disposed here either.
        /// </summary>
        public static System.Drawing.Icon GetResourceIcon(string name)
        {
            System.Reflection.Assembly assembly = Assembly.GetExecutingAssembly();
            Stream s = assembly.GetManifestResourceStream(typeof(EventUiUtils).Namespace + ".Images." + name);
            System.Drawing.Icon icon = new System.Drawing.Icon(s);
            return icon;

        }
        #endregion

        #region Methods - Conversions
        /// <summary>
        /// Maps Log and Alert to their pictures; any other value falls back to the unknown picture.
        /// </summary>
        public static Image ToImage(Event.Types type)
        {
            Image img = img_Unknown_;

            switch (type)
            {
                case Event.Types.Log:
                    img = imgEventType_Log_;
                    break;

                case Event.Types.Alert:
                    img = imgEventType_Alert_;
                    break;
            }

            // Cloning gives each caller its own Image, so disposing or drawing on the result does
            // not touch the cached original that later calls return copies of.
            return (Image)img.Clone();
        }

        /// <summary>
        /// The osName argument is not read; every value gets a fresh copy of the 1x1 blank bitmap.
        /// </summary>
        public static Image ToImage(OSNames osName)
        {
            return (Image)img_Empty_.Clone();
        }

        /// <summary>
        /// Dispatches a value typed only as Enum to the overload for its concrete enum type. For
        /// example, an Event.Ids value passed as Enum reaches ToImage(Event.Ids). A null val throws
        /// NullReferenceException at val.GetType().
        /// </summary>
        public static Image ToImage(Enum val)
        {
            // ExactBinding asks for an overload whose single parameter type equals val's runtime
            // type, so this ToImage(Enum) overload is not selected for a concrete enum value and
            // the call does not recurse into itself.
            MethodInfo methodInfo = typeof(EventUiUtils).GetMethod("ToImage", BindingFlags.ExactBinding | BindingFlags.Public | BindingFlags.Static, null, new Type[] { val.GetType() }, new ParameterModifier[] { });

            // Reached when val's enum type has no ToImage overload here; adding support for a new
            // enum means adding a public static ToImage taking exactly that type.
            if (methodInfo == null)
            {
                throw new System.NotImplementedException(String.Format("{0}.ToImage({1})", typeof(EventUiUtils).Name, val.GetType().ToString()));
            }

            // The target is null because the overloads are static. An exception thrown inside the
            // chosen overload arrives wrapped in TargetInvocationException.
            return (Image)methodInfo.Invoke(null, new object[] { val });
        }

        /// <summary>
        /// Collapses many operations into three pictures: read-like operations, changes to a file,
        /// and disc burning. Unlisted operations fall back to the unknown picture.
        /// </summary>
        public static Image ToImage(Event.FileOperations operation)
        {
            Image img = img_Unknown_;

            switch (operation)
            {
                //file read operations
                case Event.FileOperations.Activate:
                    img = (Image)imgFileOperation_Read_.Clone();
                    break;
                case Event.FileOperations.Read:
                    img = (Image)imgFileOperation_Read_.Clone();
                    break;
                case Event.FileOperations.VirtualMount:
                    img = (Image)imgFileOperation_Read_.Clone();
                    break;
                case Event.FileOperations.Copy:
                    img = (Image)imgFileOperation_Read_.Clone();
                    break;
                case Event.FileOperations.Move:
                    img = (Image)imgFileOperation_Read_.Clone();
                    break;
                //file write operations    
                case Event.FileOperations.Write:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.Create:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.Append:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.ModifyMetadata:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.Duplicate:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.Delete:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                //media burning operations   
                case Event.FileOperations.BurnMediaStarted:
                    img = (Image)imgFileOperation_Burning_.Clone();
                    break;
                case Event.FileOperations.BurnMediaFinished:
                    img = (Image)imgFileOperation_Burning_.Clone();
                    break;
                case Event.FileOperations.SaveAs:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
                case Event.FileOperations.Rename:
                    img = (Image)imgFileOperation_Write_.Clone();
                    break;
            }

            // Matched cases were already cloned and are cloned again here. Unmatched operations
            // get a copy of the unknown picture through this same line.
            return (Image)img.Clone();
        }

        /// <summary>
        /// The type argument is not read, so every data source type gets a clone of the
        /// client-events icon.
        /// </summary>
        public static Icon ToIcon(DataSource.Types type)
        {
            Icon icon = iconEventSource_Client_;
            return (Icon)icon.Clone();
        }
        #region Channels
        /// <summary>
        /// Starts from null instead of the unknown picture, so a channel with no case gives null
        /// and the caller must check before using the result.
        /// </summary>
        public static Image ToImage(Channels channel)
        {
            Image img = null;

            switch (channel)
            {
                case Channels.Email :
                    img = imgChannel_Email_;
                    break;
                case Channels.Web :
                    img = imgChannel_Web_;
                    break;
                case Channels.Webmail :
                    img = imgChannel_Webmail_;
                    break;
                case Channels.ExternalStorage:
                    img = imgChannel_ExternalStorage_;
                    break;
                case Channels.CloudStorage:
                    img = imgChannel_CloudStorage_;
                    break;
                case Channels.LocalPrinter :
                    img = imgChannel_LocalPrinter_;
                    break;
                case Channels.NetworkPrinter :
                    img = imgChannel_NetworkPrinter_;
                    break;
                case Channels.CdDvd :
                    img = imgChannel_CdDvd_;
                    break;
                case Channels.Discovery:
                    img = imgChannel_Discovery_;
                    break;
                case Channels.ApplicationGroup :
                    img = imgChannel_ApplicationGroup_;
                    break;
                case Channels.WPD :
                    img = imgChannel_WPD_;
                    break;
                case Channels.FTP :
                    img = imgChannel_FTP_;
                    break;
                case Channels.NetworkShare :
                    img = imgChannel_NetworkShare_;
                    break;
            }

            // Avoids calling Clone on null for unmatched channels.
            if(img == null)
                return null;
            return (Image)img.Clone();
        }
        #endregion
        /// <summary>
        /// Maps each event id to a picture, with many ids sharing one. Ids not listed get the
        /// unknown picture; ClientConsoleUnknown instead gets the blank one.
        /// </summary>
        public static Image ToImage(Event.Ids id)
        {
            Image img = img_Unknown_;

            switch (id)
            {
                case Event.Ids.ClientTamper:
                    img = imgEventId_TamperingAttempt_;
                    break;
              
                case Event.Ids.ClientSemiAllowed:
                    img = imgEventId_Allowed_;
                    break;

                case Event.Ids.ClientReadOnly:
                    img = imgEventId_ReadOnly_;
                    break;

                case Event.Ids.ClientRestricted:
                    img = imgEventId_Restricted_;
                    break;

                case Event.Ids.ClientBlocked:
                    img = imgEventId_Blocked_;
                    break;

               case Event.Ids.ClientDisconnect:
                    img = imgEventId_Disconnected_;
                    break;
 
                case Event.Ids.ClientContentInspectionWarning:
                    img = imgEventId_InspectionWarning_;
                    break;

                case Event.Ids.ClientEncrypted:
                    img = imgEventId_Encrypted_;
                    break;

                case Event.Ids.ServerClientPolicyUpdated:
                    img = imgEventId_PolicyUpdated_;
                    break;

                case Event.Ids.ServerClientPolicyUpdateFailed:
                    img = imgEventId_PolicyUpdateFailed_;
                    break;

                case Event.Ids.ServerClientPolicySuspended:
                    img = imgEventId_PolicySuspended_;
                    break;

                case Event.Ids.ServerClientPolicyResumed:
                    img = imgEventId_PolicyResumed_;
                    break;

                case Event.Ids.ServerClientError:
                    img = imgEventId_Error_;
                    break;

                case Event.Ids.ServerClientDisconnect:
                    img = imgEventId_Disconnected_;
                    break;

                case Event.Ids.ServerClientLicenseViolation:
                    img = imgEventId_LisenceViolation_;
                    break;

               case Event.Ids.ServerClientAdmin:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ServerClientAdminFileEncryptionTool:
                    img = imgEventId_AdminEncrypt_;
                    break;

                // Both Initialized and ReInitialized show the encryption-initialized picture.
                case Event.Ids.ServerClientStorageEncryptionInitialized:
                    img = imgEventId_EncryptionInitialized_;
                    break;

                case Event.Ids.ServerClientStorageEncryptionReInitialized:
                    img = imgEventId_EncryptionInitialized_;
                    break;

                case Event.Ids.ServerClientStorageEncryptionRemoved:
                    img = imgEventId_EncryptionRemoved_;
                    break;

                // Completed shares the encryption-removed picture with Removed.
                case Event.Ids.ServerClientStorageEncryptionCompleted:
                    img = imgEventId_EncryptionRemoved_;
                    break;
 
                case Event.Ids.ServerClientStoragePasswordSet:
                    img = imgEventId_PasswordReset_;
                    break;
                
                // A storage format attempt uses the same picture as ClientTamper.
                case Event.Ids.ServerClientStorageFormatAttempt:
                    img = imgEventId_TamperingAttempt_;
                    break;

                case Event.Ids.ServerClientAdminCompleted:
                    img = imgEventId_Warning_;
                    break;

                // All five of these ids share the admin-encrypt picture through case fall-through.
                case Event.Ids.ServerClientSAStart:
                case Event.Ids.ServerClientSAConnect:
                case Event.Ids.ServerClientSADisconnect:
                case Event.Ids.ServerClientSAEnd:
                case Event.Ids.ServerClientSAOperation:
                    img = imgEventId_AdminEncrypt_;
                    break;

                case Event.Ids.ServerClientStorageMobileAdministration:
                    img = imgMobileAdministration_;
                    break;

                // Most console, backup, login and queue ids below share the admin picture; only
                // the console error, ask-user, classify, encrypt-file and unknown ids differ.
                case Event.Ids.ClientConsoleCreated:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleApproved:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleDenied:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleTransferred:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleRemoved :
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleExpired :
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleError :
                    img = imgEventId_Error_;
                    break;

                case Event.Ids.ClientConsoleQuery :
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsolePolicyUpdate :
                    img = imgEventId_Admin_;
                    break;
                case Event.Ids.ClientBackupPolicyResumed :
                    img = imgEventId_Admin_;
                    break;
                case Event.Ids.ClientBackupPolicySuspended :
                    img = imgEventId_Admin_;
                    break;
                case Event.Ids.ClientConsoleLogin:
                    img = imgEventId_Admin_;
                    break;
                case Event.Ids.ClientConsoleChangePassword:
                    img = imgEventId_Admin_;
                    break;

                case Event.Ids.ClientConsoleAskUserProceed:
                    img = imgEventId_AskUserProceed_;
                    break;

                case Event.Ids.ClientConsoleAskUserAbort :
                    img = imgEventId_AskUserAbort_;
                    break;

                case Event.Ids.ClientConsoleClassifyProceed:
                    img = imgEventId_ClassifyProceed_;
                    break;

                case Event.Ids.ClientConsoleClassifyAbort :
                    img = imgEventId_ClassifyAbort_;
                    break;

                case Event.Ids.ClientConsoleEncryptFileProceed :
                    img = imgEventId_EncryptFileProceed_;
                    break;

                case Event.Ids.ClientConsoleEncryptFileAbort :
                    img = imgEventId_EncryptFileAbort_;
                    break;
                // Gives a blank cell, distinct from the unknown picture that ids with no case
                // receive.
                case Event.Ids.ClientConsoleUnknown:
                    img = img_Empty_;
                    break;
                case Event.Ids.ClientConsoleDeleteQueues:
                    img = imgEventId_Admin_;
                    break;
                // The four format and mount start/stop ids share the admin-encrypt picture.
                case Event.Ids.AdminEncryptionFormatStarted :
                    img = imgEventId_AdminEncrypt_;
                    break;
                case Event.Ids.AdminEncryptionFormatStopped :
                    img = imgEventId_AdminEncrypt_;
                    break;
                case Event.Ids.AdminEncryptionMountStarted :
                    img = imgEventId_AdminEncrypt_;
                    break;
                case Event.Ids.AdminEncryptionMountStopped :
                    img = imgEventId_AdminEncrypt_;
                    break;
            }

            return (Image)img.Clone();
        }

        /// <summary>
        /// Treats PolicyTypes as bit flags and checks them in a fixed order, so the first set flag
        /// wins. For example, User | Suspended gives the suspended picture, User | Machine gives
        /// the user picture, and a value with none of the three bits gives the blank bitmap.
        /// </summary>
        public static Image ToImage(PolicyTypes type)
        {
            Image img = img_Empty_;

            if ((type & PolicyTypes.Suspended) != 0)
            {
                img = imgPolicyType_Suspended_;
            }
            else if ((type & PolicyTypes.User) != 0)
            {
                img = imgPolicyType_User_;
            }
            else if ((type & PolicyTypes.Machine) != 0)
            {
                img = imgPolicyType_Machine_;
            }

            return (Image)img.Clone();
        }

        /// <summary>
        /// Unlisted groups fall back to the AllOthers picture, the same one the explicit AllOthers
        /// case uses; AzureRightsManagement is the only group mapped to the blank bitmap.
        /// </summary>
        public static Image ToImage(RawBuiltinFileTypeGroups fileType)
        {
            Image img = imgFileType_AllOthers_;

            switch (fileType)
            {
                case RawBuiltinFileTypeGroups.PublishedDocuments:
                    img = imgFileType_PublishedDocuments_;
                    break;

                case RawBuiltinFileTypeGroups.Images:
                    img = imgFileType_Images_;
                    break;

                case RawBuiltinFileTypeGroups.WebPages:
                    img = imgFileType_WebPages_;
                    break;

                case RawBuiltinFileTypeGroups.MicrosoftOffice:
                    img = imgFileType_MicrosoftOffice_;
                    break;

                case RawBuiltinFileTypeGroups.TextProgramCode:
                    img = imgFileType_TextProgramCode_;
                    break;

                case RawBuiltinFileTypeGroups.Multimedia:
                    img = imgFileType_Multimedia_;
                    break;

                case RawBuiltinFileTypeGroups.Compressed:
                    img = imgFileType_Compressed_;
                    break;

                case RawBuiltinFileTypeGroups.CdDvdImageFiles:
                    img = imgFileType_CdDvdImageFiles_;
                    break;

                case RawBuiltinFileTypeGroups.Executables:
                    img = imgFileType_Executables_;
                    break;

                case RawBuiltinFileTypeGroups.PgpEncrypted:
                    img = imgFileType_PgpEncrypted_;
                    break;

                case RawBuiltinFileTypeGroups.AllOthers:
                    img = imgFileType_AllOthers_;
                    break;

                case RawBuiltinFileTypeGroups.CAD:
                    img = imgFileType_CAD_;
                    break;
                
                case RawBuiltinFileTypeGroups.MicrosoftOutlook:
                    img = imgFileType_MicrosoftOutlook_;
                    break;

                case RawBuiltinFileTypeGroups.Databases:
                    img = imgFileType_Databases_;
                    break;

                case RawBuiltinFileTypeGroups.FrameMaker:
                    img = imgFileType_FrameMaker_;
                    break;
                    
                case RawBuiltinFileTypeGroups.AzureRightsManagement:
                    img = img_Empty_;
                    break;
            }

            return (Image)img.Clone();
        }

        /// <summary>
        /// Returns a clone for Match, NoMatch or ParsingFailed and null for anything else, leaving
        /// the empty case to the caller.
        /// </summary>
        public static Image ToImage(Event.ContentInspectionResults result)
        {
            Image img = null;

            switch (result)
            {
                case Event.ContentInspectionResults.Match:
                    img = (Image)imgContentInspectionResult_SensitiveData_.Clone();
                    break;

                case Event.ContentInspectionResults.NoMatch:
                    img = (Image)imgContentInspectionResult_NonSensitiveData_.Clone();
                    break;

                case Event.ContentInspectionResults.ParsingFailed:
                    img = (Image)imgContentInspectionResult_ParsingFailed_.Clone();
                    break;

                default:
                    return null; // let the caller decide what to do
            }

            return img;
        }
        #endregion

        #region Methods - Images
        /// <summary>
        /// Each read returns a new clone of the cached shadow picture, so callers may dispose it
        /// freely.
        /// </summary>
        public static Image ShadowImage
        {
            get
            {
                Image img = null;

                img = imgFileShadowProperties_ShadowExists_;

                return (Image)img.Clone();
            }
        }
        #endregion

        #region Methods - Misc.
        /// <summary>
        /// Returns the localized string stored under DynamicQueryNameKey in the given resource
        /// manager.
        /// </summary>
        public static string GetDynamicQueryName(ResourceManager resourceManager)
        {
            return LocalizationUtils.GetString(resourceManager, DynamicQueryNameKey);
        }

        /// <summary>
        /// Returns the localized string stored under the UntitledQueryNameKey constant's value,
        /// which is itself "UntitledQueryNameKey".
        /// </summary>
        public static string GetUntitledQueryName(ResourceManager resourceManager)
        {
            return LocalizationUtils.GetString(resourceManager, UntitledQueryNameKey);
        }

        /// <summary>
        /// Copies one device from an event to the clipboard as XML of the form &lt;members
        /// Type="EditGroup" GroupType="..."&gt; holding a single member element. The event's
        /// built-in group and attributes choose one of three shapes: CD/DVD media, a Wi-Fi site, or
        /// a hardware device, optionally narrowed to one instance. Enum.Parse throws
        /// ArgumentException when an attribute string is not a name or value of its enum, and
        /// nothing is copied in that case.
        /// </summary>
        public static void CopyDeviceInformation(Event ev)
        {
            CustomGroup.Member member = new CustomGroup.Member();
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // The root element is filled with attributes first and only added to the document
            // after the branch below, so every branch writes into the same element.
            System.Xml.XmlElement rootElement = xmlDocument.CreateElement("members");
            XmlUtils.SetAttributeValue(rootElement, "Type", "EditGroup", false);
            // BuiltinGroup decides the branch: only CdDvd takes the media path; every other group
            // goes on to the port-based paths.
            RawBuiltinDeviceGroups deviceType = (RawBuiltinDeviceGroups)Enum.Parse(typeof(RawBuiltinDeviceGroups), ev[Event.Attributes.BuiltinGroup]);
            if (deviceType == RawBuiltinDeviceGroups.CdDvd)
            {
                // For media, the volume name comes from DeviceDescription and the short
                // fingerprint from ProcessingDeviceDistinctId.
                member.SetAttribute("volumeName", ev[Event.Attributes.DeviceDescription]);
                member.SetAttribute("longFingerprint", ev[Event.Attributes.LongMediaFingerprint]);
                member.SetAttribute("shortFingerprint", ev[Event.Attributes.ProcessingDeviceDistinctId]);
                member.SetAttribute("size", ev[Event.Attributes.DiskSize]);
                member.SetAttribute("type", deviceType.ToString());
                XmlUtils.SetAttributeValue(rootElement, "GroupType", CustomGroup.GroupTypes.Media.ToString(), false);
            }
            else
            {
                // Parsed before the Wi-Fi check because both remaining branches write the port, so
                // an unparsable port fails Wi-Fi events as well.
                var restrictedPort = (Common.Device.PortId.RestrictedPort)Enum.Parse(typeof(Common.Device.PortId.RestrictedPort), ev[Event.Attributes.ProcessingDevicePort]);
                      
                // Wi-Fi events reuse the generic device attributes: DeviceDescription becomes the
                // ssid and ProcessingDeviceDistinctId becomes the mac, alongside the parsed auth
                // and encryption types.
                if (EventUtils.CheckIsWiFiType(ev))
                {
                    var encrypt = (WifiEncryptTypes)Enum.Parse(typeof(WifiEncryptTypes), ev[Event.Attributes.NetworkEncrypt]);
                    var auth = (WifiAuthTypes)Enum.Parse(typeof(WifiAuthTypes), ev[Event.Attributes.NetworkAuth]);
                    member.SetAttribute("port", restrictedPort.ToString());
                    member.SetAttribute("type", BuiltinWifiLinks.WifiSite.ToString());
                    member.SetAttribute("ssid", ev[Event.Attributes.DeviceDescription]);
                    member.SetAttribute("mac", ev[Event.Attributes.ProcessingDeviceDistinctId]);
                    member.SetAttribute("auth", auth.ToString());
                    member.SetAttribute("encrypt", encrypt.ToString());
                    XmlUtils.SetAttributeValue(rootElement, "GroupType", CustomGroup.GroupTypes.WiFi.ToString(), false);
                }
                else
                {
                    // Storage-like scopes are Storage, CloudStorage, Discovery, File and
                    // ExtendedProtocoollStorage; any other scope writes IsStorage as "False".
                    bool isStorage = ev.Scope == Event.Scopes.Storage || ev.Scope == Event.Scopes.CloudStorage || ev.Scope == Event.Scopes.Discovery || ev.Scope == Event.Scopes.File || ev.Scope == Event.Scopes.ExtendedProtocoollStorage;
                    // The hardware id is derived from the port, vendor and model only; the
                    // distinct id is added further down only when present.
                    string deviceId = Common.Device.PortId.FormatHardwareId(restrictedPort, ev[Event.Attributes.ProcessingDeviceVendor], ev[Event.Attributes.ProcessingDeviceModel]);
                    member.SetAttribute("IsStorage", Convert.ToString(isStorage));
                    member.SetAttribute("port", restrictedPort.ToString());
                    member.SetAttribute("description", ev[Event.Attributes.DeviceDescription]);
                    member.SetAttribute("deviceInfo", ev[Event.Attributes.DeviceInfo]);
                    member.SetAttribute("vendor", ev[Event.Attributes.ProcessingDeviceVendor]);
                    member.SetAttribute("model", ev[Event.Attributes.ProcessingDeviceModel]);
                    member.SetAttribute("serialNumber", ev[Event.Attributes.ProcessingDeviceDistinctId]);
                    member.SetAttribute("deviceId", deviceId);
                    XmlUtils.SetAttributeValue(rootElement, "GroupType", CustomGroup.GroupTypes.Hardware.ToString(), false);
                    // A non-empty distinct id, used here as the serial number, adds an instance id
                    // from port, vendor, model and serial, and sets GroupType a second time, now
                    // to HardwareInstance. An empty one leaves the member at Hardware.
                    if (ev[Event.Attributes.ProcessingDeviceDistinctId].Length > 0)
                    {
                        string isntanceId = Common.Device.PortId.FormatInstanceId(restrictedPort, ev[Event.Attributes.ProcessingDeviceVendor], ev[Event.Attributes.ProcessingDeviceModel], ev[Event.Attributes.ProcessingDeviceDistinctId]);
                        member.SetAttribute("deviceInstanceId", isntanceId);
                        XmlUtils.SetAttributeValue(rootElement, "GroupType", CustomGroup.GroupTypes.HardwareInstance.ToString(), false);
                    }
                }
            }

            xmlDocument.AppendChild(rootElement);
            // The member element is built against xmlDocument, so it belongs to the same document
            // as the root it is appended to.
            rootElement.AppendChild(member.ToXml(xmlDocument));
            // Windows Forms clipboard calls need an STA thread. Passing true keeps the XML text on
            // the clipboard after the application exits.
            System.Windows.Forms.Clipboard.SetDataObject(xmlDocument.OuterXml, true);
        }

        #endregion
    }
}
