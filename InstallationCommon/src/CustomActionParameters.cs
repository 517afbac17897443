/*
 * Gathers named string constants, each equal to its own name, that key installer custom-action
 * parameters for directories, passwords, database location and product naming.
 */
#region

using Microsoft.Deployment.WindowsInstaller;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;

#endregion

namespace Caltavex
{
    public abstract class CustomActionParameters
    {
        public const string BinDir = "BinDir";
        public const string InstallDir = "InstallDir";
        public const string DomainPwd = "DomainPwd";
        public const string SchedBackupPwd = "SchedBackupPwd";
        public const string DBLocation = "DBLocation";
        public const string CompanyName = "CompanyName";
        public const string DBName = "DBName";
        public const string ProductName = "ProductName";
        public const string KeysPwd = "KeysPwd";

    }
}
