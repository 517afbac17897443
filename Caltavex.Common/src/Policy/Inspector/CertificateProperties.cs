using System;
using System.Security.Cryptography.X509Certificates;

using Caltavex.Utils.Trace;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// The signature of an executable file: whether it is signed, and the signing certificate's
    /// subject and issuer.
    /// </summary>
    [Serializable]
    public class CertificateProperties
    {
        private readonly string fileName_;

        /// <summary>Creates the (not yet read) signature properties of the file.</summary>
        public CertificateProperties(string fileName)
        {
            fileName_ = fileName;
            IssuedTo = string.Empty;
            IssuedBy = string.Empty;
        }

        /// <summary>Whether the file carries a signature.</summary>
        public bool SignatureStatus { get; set; }
        /// <summary>The subject of the signing certificate.</summary>
        public string IssuedTo { get; set; }
        /// <summary>The issuer of the signing certificate.</summary>
        public string IssuedBy { get; set; }

        /// <summary>
        /// Reads the file's signing certificate; an unsigned file (or one whose signature cannot be
        /// read) gets no signature and empty names.
        /// </summary>
        public void CertResolve(Tracer tracer)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName_));
                IssuedTo = certificate.GetNameInfo(X509NameType.SimpleName, false);
                IssuedBy = certificate.GetNameInfo(X509NameType.SimpleName, true);
                SignatureStatus = true;
            }
            catch (Exception e)
            {
                tracer.Debug("No signature read from {0}: {1}", fileName_, e.Message);
                SignatureStatus = false;
                IssuedTo = string.Empty;
                IssuedBy = string.Empty;
            }
        }
    }
}
