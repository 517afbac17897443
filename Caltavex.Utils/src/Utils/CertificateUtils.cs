using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Caltavex.Utils.Trace;
using MonoX509 = Mono.Security.X509;

namespace Caltavex.Utils
{
    /// <summary>
    /// Certificates of the local machine's stores.
    /// </summary>
    public static class CertificateUtils
    {
        /// <summary>
        /// The thumbprint of the machine's certificate (in the local machine's personal store,
        /// with its private key) issued to and by <paramref name="issuer"/>, made self-signed (RSA
        /// 2048, SHA-256, ten years) when there is none yet. The certificate is made here, so the
        /// Windows SDK's makecert, in the folder <paramref name="makecertPath"/>, is not run.
        /// </summary>
        public static string CreateDefaultCertificate(string makecertPath, string issuer, Tracer tracer)
        {
            string subject = "CN=" + issuer;
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                foreach (X509Certificate2 existing in store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, subject, false))
                {
                    if (existing.HasPrivateKey && existing.NotAfter > DateTime.Now)
                    {
                        tracer.Info("Certificate {0} of {1} already installed", existing.Thumbprint, subject);
                        return existing.Thumbprint;
                    }
                }
                using (RSA key = new RSACryptoServiceProvider(2048))
                {
                    MonoX509.X509CertificateBuilder builder = new MonoX509.X509CertificateBuilder(3);
                    builder.SerialNumber = Guid.NewGuid().ToByteArray();
                    builder.IssuerName = subject;
                    builder.SubjectName = subject;
                    builder.NotBefore = DateTime.UtcNow.AddDays(-1);
                    builder.NotAfter = DateTime.UtcNow.AddYears(10);
                    builder.SubjectPublicKey = key;
                    builder.Hash = "SHA256";
                    string password = Guid.NewGuid().ToString();
                    MonoX509.PKCS12 pfx = new MonoX509.PKCS12();
                    pfx.Password = password;
                    pfx.AddCertificate(new MonoX509.X509Certificate(builder.Sign(key)));
                    pfx.AddPkcs8ShroudedKeyBag(key);
                    X509Certificate2 certificate = new X509Certificate2(pfx.GetBytes(), password,
                        X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
                    store.Add(certificate);
                    tracer.Info("Certificate {0} of {1} created", certificate.Thumbprint, subject);
                    return certificate.Thumbprint;
                }
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Whether the certificate (Base64) is in the local machine's store; with
        /// <paramref name="install"/> a missing one is added (and true returned).
        /// </summary>
        /// <exception cref="CryptographicException">The certificate does not have the thumbprint.</exception>
        public static bool CheckCertificate(StoreName storeName, string certificate, string thumbprint, bool install)
        {
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(certificate));
            if (!string.Equals(cert.Thumbprint, (thumbprint ?? string.Empty).Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase))
            {
                throw new CryptographicException(string.Format("The certificate {0} does not have the thumbprint {1}", cert.Subject, thumbprint));
            }
            X509Store store = new X509Store(storeName, StoreLocation.LocalMachine);
            store.Open(install ? OpenFlags.ReadWrite : OpenFlags.ReadOnly);
            try
            {
                if (store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false).Count > 0) return true;
                if (install) store.Add(cert);
                return install;
            }
            finally
            {
                store.Close();
            }
        }
    }
}
