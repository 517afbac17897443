using System;
using System.Collections.Generic;

using Caltavex.Utils.Trace;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// What the application resolver knows of an executable: the file, its signature, the
    /// installations it belongs to, and when it was resolved.
    /// </summary>
    [Serializable]
    public class ApplicationProperties
    {
        [NonSerialized]
        private readonly Tracer tracer_;

        /// <summary>Creates the (not yet resolved) properties of the executable at the path.</summary>
        public ApplicationProperties(string fullName, Tracer tracer)
        {
            FullName = fullName;
            tracer_ = tracer;
            ExeProp = new ExeProperties(fullName);
            CertificProp = new CertificateProperties(fullName);
            InstallerPropArray = new List<InstallerProperties>();
        }

        /// <summary>The full path of the executable.</summary>
        public string FullName { get; private set; }
        /// <summary>The executable's file properties.</summary>
        public ExeProperties ExeProp { get; set; }
        /// <summary>The executable's signature.</summary>
        public CertificateProperties CertificProp { get; set; }
        /// <summary>The installations the executable belongs to.</summary>
        public List<InstallerProperties> InstallerPropArray { get; private set; }
        /// <summary>Whether the executable is seen for the first time (not reported yet).</summary>
        public bool IsFirstTime { get; set; }
        /// <summary>When the executable was resolved.</summary>
        public DateTime ResolveTimeStamp { get; set; }

        /// <summary>
        /// Whether more than the interval (in minutes) has passed since the executable was resolved.
        /// </summary>
        public bool HasCacheValidationIntervalElapsed(int intervalMinutes)
        {
            return DateTime.Now - ResolveTimeStamp > TimeSpan.FromMinutes(intervalMinutes);
        }

        /// <summary>Writes the resolved properties to the tracer.</summary>
        public void TraceApp()
        {
            if (tracer_ == null)
            {
                return;
            }
            tracer_.Info("Application {0}: size {1}, hash {2}, company '{3}', version '{4}', signed {5} by '{6}' to '{7}', first time {8}, resolved {9}",
                FullName, ExeProp.Size, ExeProp.ExecutableHash, ExeProp.CompanyName, ExeProp.ProductVersion,
                CertificProp.SignatureStatus, CertificProp.IssuedBy, CertificProp.IssuedTo, IsFirstTime, ResolveTimeStamp);
            foreach (InstallerProperties installer in InstallerPropArray)
            {
                tracer_.Info("  installed by {0} ({1}): '{2}' {3} code {4}, '{5}'",
                    installer.InstallerName, installer.InstType, installer.ProductName, installer.ProductVersion,
                    installer.ProductCode, installer.Manufacturer);
            }
        }
    }
}
