/*
 * Talks to a remote device server over a REST client authenticated with basic credentials.
 * Handshake sends the server's certificate, name, this provider's GUID and the events RSA public
 * key. UpdateDevice PUTs a device record to a serial-specific path and returns the server's reply.
 * Both calls attach a certificate-validation callback to the process-wide ServicePointManager only
 * for the duration of the request.
 */
using System.Security;
using Caltavex.Common.Cluster;
using Caltavex.Common.Device;
using Caltavex.Utils.Rest;
using Caltavex.Utils.Trace;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;


namespace Caltavex.Backend.Server.Device
{
    public class BlockMasterSecureDeviceProvider : ISecureDeviceProvider
    {
        /// <summary>
        /// A fixed identifier, returned by Id and sent as uid in the handshake payload.
        /// </summary>
        private readonly Guid guid_ = new Guid("{164901F8-5627-4a8e-B8EF-A78B7534EDA2}");
        private readonly RemoteCertificateValidationCallback validationCallback_;
        private readonly Tracer tracer_;
        private readonly RestServer server_;

        public BlockMasterSecureDeviceProvider(string serverUrl, string userName, string userdomain, string userPwd, Tracer tracer)
        {
            tracer_ = tracer;

            tracer_.Info("Server URL is {0}, user name is {1}", serverUrl, userName);

            CredentialCache cache = new CredentialCache();
            // Credentials are registered only for the exact server URL with the Basic scheme.
            cache.Add(new Uri(serverUrl), "Basic", new NetworkCredential (userName, userPwd));

            server_ = new RestServer(serverUrl, cache, tracer_.Clone(typeof(RestServer)));

            // Accepts a server certificate only when SSL reports no policy errors at all.
            validationCallback_ = delegate(object param0, X509Certificate param1, X509Chain param2, SslPolicyErrors param3) { return param3 == SslPolicyErrors.None; };
        }

      

        #region ISecureDeviceProvider Members

        public Guid Id
        {
            get { return guid_; }
        }

        public void Handshake(ManagementClusterNode server, RSAParameters eventsPublicKey)
        {
            HandshakeParams data = new HandshakeParams();
            data.key = new HandshakeParams.Key();
            // The modulus and exponent travel as base64 strings inside the key object.
            data.key.mod = Convert.ToBase64String(eventsPublicKey.Modulus);
            data.key.exp = Convert.ToBase64String(eventsPublicKey.Exponent);
            data.cert = server.Certificate;
            data.uid = guid_.ToString();
            data.server = server.Name;

            tracer_.Info("Performing handshake");

            // ServicePointManager is static, so while attached the callback applies to every
            // request in the process; the finally block detaches it even if the call throws.
            ServicePointManager.ServerCertificateValidationCallback += validationCallback_;
            try
            {
                server_.JsonCall<HandshakeParams, object>("/rest/caltavex?impersonate=[CALTAVEX_W]", "PUT", data);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= validationCallback_;
            }

            tracer_.Info("Handshake completed successfully");
        }

      

        public SecureDevice UpdateDevice(SecureDevice device)
        {

            tracer_.Info("Updating device {0} with status {1}", device.Serial, device.Status);
            
            ServicePointManager.ServerCertificateValidationCallback += validationCallback_;

            SecureDevice result;
            try
            {
                string uri = string.Format("/rest/safesticks/{0}?impersonate=[SAFESTICK_W]", device.Serial);
                // The serial is formatted into the path unescaped.
                result = server_.JsonCall<SecureDevice, SecureDevice>(uri, "PUT", device);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback -= validationCallback_;
            }

            // This trace reports the fields of the device passed in, not those of the returned
            // result.
            tracer_.Info("Device {0} is now in status {1} with revision {2}", device.Serial, device.Status, device.StatusRevisionNumber);
            
            return result;
        }

        /// <summary>
        /// Nothing is held open between calls, so there is nothing to release.
        /// </summary>
        public void Disconnect()
        {
        }
     #endregion

      /// <summary>
      /// Request body for the handshake PUT; key holds the base64 RSA modulus and exponent.
      /// </summary>
      private class HandshakeParams
        {
            public Key key;
            public string cert;
            public string uid;
            public string server;

            public class Key { public string mod, exp; }
        }
    }
}
