using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

namespace Caltavex.Utils.Resources
{
    /// <summary>
    /// The brand of the product: names, colours and images read from the brand resources
    /// "Branding" (the file Branding.resources in the brand folder when one is set, else the
    /// embedded resource "Branding.resources" or "*.Branding.resources" of the brand assembly,
    /// the loaded assemblies or the assemblies in the program's folder). A missing text reads
    /// as its key and a missing image as null.
    /// </summary>
    public static class BrandingUtils
    {
        /// <summary>
        /// Brand templates; <see cref="BrandText(string)"/> turns them into the brand's values.
        /// </summary>
        public static class BrandingConstants
        {
            /// <summary>The IIS application name of the console's web services.</summary>
            public const string IIS_CONSOLE_APPLICATION_NAME = "$$IIS_CONSOLE_APPLICATION_NAME$$";

            /// <summary>The IIS application name of the agents' web services.</summary>
            public const string IIS_CLIENT_APPLICATION_NAME = "$$IIS_CLIENT_APPLICATION_NAME$$";
        }

        /// <summary>
        /// The assembly holding the brand resources; the program's assembly when not set.
        /// </summary>
        public static Assembly BrandAssembly
        {
            get { return brandAssembly_ ?? Assembly.GetEntryAssembly(); }
            set { brandAssembly_ = value; Reset_(); }
        }

        /// <summary>
        /// A folder holding Branding.resources, used before any assembly; null or empty for none.
        /// </summary>
        public static string BrandDirectory
        {
            get { return brandDirectory_; }
            set { brandDirectory_ = value; Reset_(); }
        }

        /// <summary>
        /// Returns the brand text of the key, or the key when the brand has none.
        /// </summary>
        public static string GetText(string key)
        {
            ResourceManager brand = Brand_();
            string text = brand == null ? null : brand.GetString(key, LocalizationUtils.CultureInfo);
            return text ?? key;
        }

        /// <summary>
        /// Replaces every "$$KEY$$" whose KEY the brand has by the brand text; other tokens stay.
        /// </summary>
        public static string BrandText(string text)
        {
            return BrandText(text, false);
        }

        /// <summary>
        /// Replaces every "$$KEY$$" whose KEY the brand has by the brand text, XML-escaped when
        /// <paramref name="xmlEscape"/> is true (for XML documents).
        /// </summary>
        public static string BrandText(string text, bool xmlEscape)
        {
            if (text == null)
            {
                return null;
            }
            return TOKEN_.Replace(text, delegate(Match match)
            {
                string key = match.Groups[1].Value;
                string value = GetText(key);
                if (value == key)
                {
                    return match.Value;
                }
                return xmlEscape ? System.Security.SecurityElement.Escape(value) : value;
            });
        }

        /// <summary>
        /// Returns the bytes of the brand image of the key (as stored, e.g. PNG or ICO), or null.
        /// </summary>
        public static byte[] GetImage(string key)
        {
            ResourceManager brand = Brand_();
            object value = brand == null ? null : brand.GetObject(key, LocalizationUtils.CultureInfo);
            if (value is byte[] || value == null)
            {
                return (byte[])value;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                if (value is Icon)
                {
                    ((Icon)value).Save(stream);
                }
                else
                {
                    ((Image)value).Save(stream, ImageFormat.Png);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Returns the brand image of an enum key (named as in
        /// <see cref="LocalizationUtils.GetString{T}"/>), or null.
        /// </summary>
        public static Image GetImage<T>(T key) where T : struct, Enum
        {
            byte[] bytes = GetImage(LocalizationUtils.EnumKey_(key));
            return bytes == null ? null : Image.FromStream(new MemoryStream(bytes));
        }

        /// <summary>
        /// Every brand text by its key.
        /// </summary>
        public static IDictionary BrandedStringsDictionary
        {
            get
            {
                Hashtable result = new Hashtable();
                ResourceManager brand = Brand_();
                ResourceSet set = brand == null ? null : brand.GetResourceSet(LocalizationUtils.CultureInfo, true, true);
                if (set != null)
                {
                    foreach (DictionaryEntry entry in set)
                    {
                        if (entry.Value is string)
                        {
                            result[entry.Key] = entry.Value;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The product's folder for shared application data: &lt;common application data&gt;\&lt;COMPANY_NAME&gt;.
        /// </summary>
        public static string GetApplicationDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), GetText("COMPANY_NAME"));
        }

        #region Implementation

        /// <summary>
        /// Forgets the brand resources read so far; the next use reads them again.
        /// </summary>
        internal static void Reset_()
        {
            lock (lock_)
            {
                brand_ = null;
                brandRead_ = false;
            }
        }

        private static ResourceManager Brand_()
        {
            lock (lock_)
            {
                if (!brandRead_)
                {
                    brandRead_ = true;
                    if (!string.IsNullOrEmpty(brandDirectory_) && File.Exists(Path.Combine(brandDirectory_, BRAND_RESOURCE + ".resources")))
                    {
                        brand_ = ResourceManager.CreateFileBasedResourceManager(BRAND_RESOURCE, brandDirectory_, null);
                    }
                    else
                    {
                        Predicate<string> isBrand = delegate(string name)
                        {
                            return name == BRAND_RESOURCE + ".resources" || name.EndsWith("." + BRAND_RESOURCE + ".resources");
                        };
                        Assembly assembly = LocalizationUtils.FindAssembly_(isBrand, BrandAssembly);
                        if (assembly != null)
                        {
                            string name = Array.Find(assembly.GetManifestResourceNames(), isBrand);
                            brand_ = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
                        }
                    }
                }
                return brand_;
            }
        }

        private const string BRAND_RESOURCE = "Branding";
        private static readonly Regex TOKEN_ = new Regex(@"\$\$([A-Za-z0-9_]+)\$\$");

        private static readonly object lock_ = new object();
        private static Assembly brandAssembly_;
        private static string brandDirectory_;
        private static ResourceManager brand_;
        private static bool brandRead_;

        #endregion
    }
}
