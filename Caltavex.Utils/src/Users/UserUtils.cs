using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Caltavex.Utils.Users
{
    /// <summary>
    /// A Windows user profile of this machine.
    /// </summary>
    [Serializable]
    public class UserProfile
    {
        /// <summary>A profile of the user of the SID.</summary>
        public UserProfile(string sid, string localAppData)
        {
            SID = sid;
            LocalAppData = localAppData;
        }

        /// <summary>The user's SID.</summary>
        public string SID { get; private set; }

        /// <summary>The user's local application data folder.</summary>
        public string LocalAppData { get; private set; }
    }

    /// <summary>
    /// The user profiles of this machine, as the registry's profile list records them.
    /// </summary>
    public static class UserUtils
    {
        private const string PROFILE_LIST_ = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
        private const string SHELL_FOLDERS_ = @"\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";

        /// <summary>The profiles of the machine's users (none where there is no profile list).</summary>
        public static UserProfile[] GetUserProfiles()
        {
            List<UserProfile> profiles = new List<UserProfile>();
            using (RegistryKey list = Registry.LocalMachine.OpenSubKey(PROFILE_LIST_))
            {
                foreach (string sid in list == null ? new string[0] : list.GetSubKeyNames())
                {
                    UserProfile profile = GetUserProfile(sid);
                    if (profile != null) profiles.Add(profile);
                }
            }
            return profiles.ToArray();
        }

        /// <summary>The profile of the user of the SID, or null when the user has none.</summary>
        public static UserProfile GetUserProfile(string sid)
        {
            string profilePath = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + PROFILE_LIST_ + @"\" + sid, "ProfileImagePath", null) as string;
            if (string.IsNullOrEmpty(profilePath)) return null;
            // The loaded hive tells where the folder is; else it is the default under the profile.
            string localAppData = Registry.GetValue(@"HKEY_USERS\" + sid + SHELL_FOLDERS_, "Local AppData", null) as string
                ?? Path.Combine(Environment.ExpandEnvironmentVariables(profilePath), @"AppData\Local");
            return new UserProfile(sid, localAppData);
        }
    }
}
