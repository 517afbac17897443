/*
 * Signs and symmetrically encrypts policy messages. SetSignatureKey loads an RSA key from XML into
 * a provider created on first use, and SetEncryptionKey stores a Base64-decoded symmetric key.
 * Both setters must run before SignMessage and EncryptMessage are called.
 * LegacyPolicyCryptoService differs only in signing with MD5.
 */
using System;
using System.Security.Cryptography;
using Caltavex.Common.Policy;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Policy {
  public class PolicyCryptoService : Caltavex.Common.Policy.IPolicyCryptoService, IDisposable {

    public virtual void SetSignatureKey(string value) {
      // The RSA provider is created only on the first call. Later calls load a new key into the
      // same provider.
      if (this._rsaCryptoProvider == null) {
        this._rsaCryptoProvider = CryptoUtils.GetPolicyRsaCryptoProvider();
      }
      this._rsaCryptoProvider.FromXmlString(value);
    }

    public virtual void SetEncryptionKey(string value) {
      this.symKey_ = Convert.FromBase64String(value);
    }

    public virtual byte[] EncryptMessage(byte[] message, out byte[] IV) {
      SymmetricAlgorithm algorithm;
      CryptoUtils.GetPolicySymmetricAlgorithmProviderFromTLS(out algorithm);
      algorithm.Key = this.symKey_;
      // A fresh IV is generated for each message and returned through the out parameter, since the
      // receiver needs it to decrypt.
      algorithm.GenerateIV();
      IV = algorithm.IV;

      return BasicCryptoUtils.EncryptMessage(message, algorithm);
    }

    public virtual byte[] SignMessage(byte[] message) {
      return BasicCryptoUtils.SignMessage(message, this._rsaCryptoProvider);
    }

    #region IDisposable Members

    public void Dispose() {
      if (this._rsaCryptoProvider != null) {
        // Clear releases the RSA provider's key resources. The symmetric key bytes are left as
        // they are.
        this._rsaCryptoProvider.Clear();
      }
    }

    #endregion

    protected byte[] symKey_ = null;
    protected RSACryptoServiceProvider _rsaCryptoProvider = null;
  }

  /// <summary>
  /// Overrides only signing, using MD5. Encryption and key handling are inherited unchanged.
  /// </summary>
  public class LegacyPolicyCryptoService : PolicyCryptoService {
    public override byte[] SignMessage(byte[] message) {
      return BasicCryptoUtils.SignMessageMD5(message, this._rsaCryptoProvider);
    }
  }

}
