// Stand-in for the ActiveDs COM interop (Interop.ActiveDs): IADsNameTranslate without a directory,
// translating by the forms of the names alone: "CN=user,OU=..,DC=corp,DC=com" (1779),
// "CORP\user" (NT4) and "user@corp.com" (user principal name).
using System;
using System.Linq;

namespace ActiveDs
{
    /// <summary>Name formats of a translation.</summary>
    public enum ADS_NAME_TYPE_ENUM
    {
        ADS_NAME_TYPE_1779 = 1,
        ADS_NAME_TYPE_NT4 = 3,
        ADS_NAME_TYPE_USER_PRINCIPAL_NAME = 9
    }

    /// <summary>Translates a directory object's name between formats.</summary>
    public interface IADsNameTranslate
    {
        /// <summary>Sets the name to translate, in the given format.</summary>
        void Set(int lnSetType, string bstrADsPath);

        /// <summary>The name in the given format.</summary>
        string Get(int lnFormatType);
    }

    /// <summary>
    /// Name translation by form: the account name and the domain (NetBIOS name as the first DC
    /// label, DNS name as all DC labels) are taken from the name set and written in the format
    /// asked for. A DN can't be rebuilt from NT4 or UPN names without a directory.
    /// </summary>
    public class NameTranslateClass : IADsNameTranslate
    {
        private string account_;
        private string[] domain_;
        private string distinguishedName_;

        /// <inheritdoc />
        public void Set(int lnSetType, string bstrADsPath)
        {
            switch ((ADS_NAME_TYPE_ENUM)lnSetType)
            {
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_1779:
                    distinguishedName_ = bstrADsPath;
                    string[] parts = bstrADsPath.Split(',').Select(p => p.Trim()).ToArray();
                    account_ = parts[0].Substring(parts[0].IndexOf('=') + 1);
                    domain_ = parts.Where(p => p.StartsWith("DC=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(3)).ToArray();
                    break;
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_NT4:
                    int slash = bstrADsPath.IndexOf('\\');
                    account_ = bstrADsPath.Substring(slash + 1);
                    domain_ = slash < 0 ? new string[0] : new[] { bstrADsPath.Substring(0, slash) };
                    distinguishedName_ = null;
                    break;
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_USER_PRINCIPAL_NAME:
                    int at = bstrADsPath.IndexOf('@');
                    account_ = at < 0 ? bstrADsPath : bstrADsPath.Substring(0, at);
                    domain_ = at < 0 ? new string[0] : bstrADsPath.Substring(at + 1).Split('.');
                    distinguishedName_ = null;
                    break;
                default:
                    throw new ArgumentException("Unsupported name type " + lnSetType);
            }
        }

        /// <inheritdoc />
        public string Get(int lnFormatType)
        {
            if (account_ == null)
            {
                throw new InvalidOperationException("No name was set");
            }
            switch ((ADS_NAME_TYPE_ENUM)lnFormatType)
            {
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_NT4:
                    return domain_.Length == 0 ? account_ : domain_[0].ToUpperInvariant() + "\\" + account_;
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_USER_PRINCIPAL_NAME:
                    return domain_.Length == 0 ? account_ : account_ + "@" + string.Join(".", domain_).ToLowerInvariant();
                case ADS_NAME_TYPE_ENUM.ADS_NAME_TYPE_1779:
                    if (distinguishedName_ == null)
                    {
                        throw new InvalidOperationException("A distinguished name needs the directory");
                    }
                    return distinguishedName_;
                default:
                    throw new ArgumentException("Unsupported name type " + lnFormatType);
            }
        }
    }

    /// <summary>The NameTranslate object.</summary>
    public class NameTranslate : NameTranslateClass
    {
    }
}
