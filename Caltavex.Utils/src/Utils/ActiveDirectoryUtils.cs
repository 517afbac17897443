using System.DirectoryServices;

namespace Caltavex.Utils
{
    /// <summary>
    /// Accounts of a machine, through its WinNT directory provider.
    /// </summary>
    public static class ActiveDirectoryUtils
    {
        /// <summary>
        /// Creates a user account on the given machine with the given password.
        /// </summary>
        public static void CreateUser(string machineName, string userName, string password)
        {
            using (DirectoryEntry machine = new DirectoryEntry("WinNT://" + machineName + ",computer"))
            using (DirectoryEntry user = machine.Children.Add(userName, "user"))
            {
                user.Invoke("SetPassword", password);
                user.CommitChanges();
            }
        }
    }
}
