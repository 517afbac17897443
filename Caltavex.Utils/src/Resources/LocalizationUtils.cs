using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml;

using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Resources
{
    /// <summary>
    /// Localized strings, fonts and files of the application. String resources are opened by name
    /// (<see cref="OpenResource(string)"/>): from the resource folder when one is set, else from
    /// the resource assembly, the loaded assemblies or the assemblies in the program's folder.
    /// A missing key reads as the key itself. An enum key K.V reads the resource
    /// "&lt;K's name within its namespace&gt;_V", e.g. "EventDataProcessor+Strings_PolicyNameFormat".
    /// </summary>
    public static class LocalizationUtils
    {
        /// <summary>
        /// Called when the localization settings (culture, resources, branding) change.
        /// </summary>
        public delegate void DefaultConfigurationChangeHandler();

        #region Settings

        /// <summary>
        /// The culture strings are read in.
        /// </summary>
        public static CultureInfo CultureInfo
        {
            get { return cultureInfo_ ?? CultureInfo.CurrentUICulture; }
            set { cultureInfo_ = value; }
        }

        /// <summary>
        /// A folder of .resources files searched before any assembly; null or empty for none.
        /// </summary>
        public static string ResourceDirectory
        {
            get { return resourceDirectory_; }
            set { lock (lock_) { resourceDirectory_ = value; resources_.Clear(); } }
        }

        /// <summary>
        /// The assembly searched first for embedded resources.
        /// </summary>
        public static Assembly ResourceAssembly
        {
            get { return resourceAssembly_; }
            set { lock (lock_) { resourceAssembly_ = value; resources_.Clear(); } }
        }

        /// <summary>
        /// The assembly holding the brand resources (same as <see cref="BrandingUtils.BrandAssembly"/>).
        /// </summary>
        public static Assembly BrandAssembly
        {
            get { return BrandingUtils.BrandAssembly; }
            set { BrandingUtils.BrandAssembly = value; }
        }

        /// <summary>
        /// Registers a handler called by <see cref="FireDefaultConfigurationChanged"/>.
        /// </summary>
        public static void AddDefaultConfigurationChangeHandler(DefaultConfigurationChangeHandler handler)
        {
            lock (lock_)
            {
                changeHandlers_ += handler;
            }
        }

        /// <summary>
        /// Tells every registered handler that the localization settings changed; the brand
        /// resources are read again too.
        /// </summary>
        public static void FireDefaultConfigurationChanged()
        {
            BrandingUtils.Reset_();
            DefaultConfigurationChangeHandler handlers = changeHandlers_;
            if (handlers != null)
            {
                handlers();
            }
        }

        #endregion

        #region Fonts

        /// <summary>
        /// Sets the application fonts (the tiny font is not used by the application).
        /// </summary>
        public static void SetFonts(Font tinyFont, Font smallFont, Font normalFont, Font largeFont, Font hugeFont)
        {
            smallFont_ = smallFont;
            normalFont_ = normalFont;
            largeFont_ = largeFont;
            hugeFont_ = hugeFont;
        }

        /// <summary>The small application font.</summary>
        public static Font SmallFont
        {
            get { return smallFont_ ?? (smallFont_ = new Font(SystemFonts.DefaultFont.FontFamily, 7.5f)); }
        }

        /// <summary>The normal application font.</summary>
        public static Font NormalFont
        {
            get { return normalFont_ ?? (normalFont_ = new Font(SystemFonts.DefaultFont.FontFamily, 8.25f)); }
        }

        /// <summary>The large application font.</summary>
        public static Font LargeFont
        {
            get { return largeFont_ ?? (largeFont_ = new Font(SystemFonts.DefaultFont.FontFamily, 9.75f, FontStyle.Bold)); }
        }

        /// <summary>The huge application font.</summary>
        public static Font HugeFont
        {
            get { return hugeFont_ ?? (hugeFont_ = new Font(SystemFonts.DefaultFont.FontFamily, 12f, FontStyle.Bold)); }
        }

        #endregion

        #region Resources

        /// <summary>
        /// Opens the string resources "&lt;calling assembly's name&gt;.Strings".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ResourceManager OpenResource()
        {
            return OpenResource(Assembly.GetCallingAssembly().GetName().Name + ".Strings");
        }

        /// <summary>
        /// Opens the resources of the given name (the .resources file or embedded resource
        /// "&lt;name&gt;.resources"). Throws Errors.ResourceNotFound when there is none.
        /// </summary>
        public static ResourceManager OpenResource(string name)
        {
            ResourceManager result = FindResource_(name);
            if (result == null)
            {
                throw new SOperationAbortedException(Errors.ResourceNotFound, "Resource '{0}' was not found", name);
            }
            return result;
        }

        /// <summary>
        /// Opens several resources as one: a key is looked up in each, in order.
        /// </summary>
        public static ResourceManager OpenResource(IList<string> names)
        {
            List<ResourceManager> managers = new List<ResourceManager>();
            foreach (string name in names)
            {
                managers.Add(OpenResource(name));
            }
            return new CompositeResourceManager(managers);
        }

        /// <summary>
        /// Opens every resource of the resource folder, or else of the resource assembly.
        /// </summary>
        public static IList<ResourceManager> OpenResources(Tracer tracer)
        {
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(ResourceDirectory))
            {
                foreach (string file in Directory.GetFiles(ResourceDirectory, "*" + RESOURCES_EXTENSION))
                {
                    names.Add(Path.GetFileName(file));
                }
            }
            else
            {
                names.AddRange((ResourceAssembly ?? Assembly.GetEntryAssembly()).GetManifestResourceNames());
            }
            List<ResourceManager> result = new List<ResourceManager>();
            foreach (string name in names)
            {
                if (name.EndsWith(RESOURCES_EXTENSION))
                {
                    string baseName = name.Substring(0, name.Length - RESOURCES_EXTENSION.Length);
                    tracer.Info("Opening resource {0}", baseName);
                    result.Add(OpenResource(baseName));
                }
            }
            return result;
        }

        #endregion

        #region Strings

        /// <summary>
        /// Returns the string of the key in the current culture, formatted with the arguments.
        /// </summary>
        public static string GetString(ResourceManager resourceManager, string key, params object[] args)
        {
            return GetString(resourceManager, CultureInfo, false, key, args);
        }

        /// <summary>
        /// Returns the string of the key in the given culture, formatted with the arguments.
        /// </summary>
        public static string GetString(ResourceManager resourceManager, CultureInfo culture, string key, params object[] args)
        {
            return GetString(resourceManager, culture, false, key, args);
        }

        /// <summary>
        /// Returns the string of the key in the given culture, formatted with the arguments. A
        /// missing key throws Errors.ResourceNotFound when <paramref name="mustExist"/> is true
        /// and otherwise reads as the key. Without a resource manager (a designer property set
        /// before the control's Init gives it one) every key is missing.
        /// </summary>
        public static string GetString(ResourceManager resourceManager, CultureInfo culture, bool mustExist, string key, params object[] args)
        {
            string text = null;
            try
            {
                text = resourceManager == null ? null : resourceManager.GetString(key, culture);
            }
            catch (MissingManifestResourceException)
            {
            }
            if (text == null)
            {
                if (mustExist)
                {
                    throw new SOperationAbortedException(Errors.ResourceNotFound, "Resource key '{0}' was not found", key);
                }
                text = key;
            }
            return args == null || args.Length == 0 ? text : string.Format(culture, text, args);
        }

        /// <summary>
        /// Returns the string of an enum key, formatted with the arguments.
        /// </summary>
        public static string GetString<T>(ResourceManager resourceManager, T key, params object[] args) where T : struct, Enum
        {
            return GetString(resourceManager, CultureInfo, key, args);
        }

        /// <summary>
        /// Returns the string of an enum key in the given culture, formatted with the arguments.
        /// </summary>
        public static string GetString<T>(ResourceManager resourceManager, CultureInfo culture, T key, params object[] args) where T : struct, Enum
        {
            string found = null;
            string prefix = EnumKey_(key);
            prefix = prefix.Substring(0, prefix.Length - key.ToString().Length);
            // An aliased value has several names and ToString gives any of them: its names are
            // tried in declaration order, and without a string the first one is the key.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), key))
                {
                    if (HasString_(resourceManager, culture, prefix + field.Name))
                    {
                        found = prefix + field.Name;
                        break;
                    }
                    found = found ?? prefix + field.Name;
                }
            }
            return GetString(resourceManager, culture, found ?? EnumKey_(key), args);
        }

        /// <summary>
        /// Copies every string of the resource into the configuration, each under its key, in the
        /// current culture.
        /// </summary>
        public static void ResourceToConfiguration(IConfiguration config, ResourceManager resourceManager)
        {
            CompositeResourceManager composite = resourceManager as CompositeResourceManager;
            if (composite != null)
            {
                // The first manager's string of a key wins, as in GetString.
                for (int i = composite.Managers.Count - 1; i >= 0; i--)
                {
                    ResourceToConfiguration(config, composite.Managers[i]);
                }
                return;
            }
            ResourceSet strings = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            if (strings == null)
            {
                return;
            }
            foreach (DictionaryEntry entry in strings)
            {
                if (entry.Value is string)
                {
                    config[(string)entry.Key] = resourceManager.GetString((string)entry.Key, CultureInfo);
                }
            }
        }

        /// <summary>
        /// Replaces every "$$KEY$$" in the text by the string of KEY; tokens without a string stay.
        /// </summary>
        public static string Localize(string text, ResourceManager resourceManager)
        {
            return TOKEN_.Replace(text, delegate(Match match)
            {
                string value = null;
                try
                {
                    value = resourceManager.GetString(match.Groups[1].Value, CultureInfo);
                }
                catch (MissingManifestResourceException)
                {
                }
                return value ?? match.Value;
            });
        }

        #endregion

        #region Errors

        /// <summary>
        /// Returns the localized message of the error: the string "Error_&lt;code&gt;" formatted
        /// with the arguments (the exception's details when none are given), or the exception's
        /// message when there is no such string.
        /// </summary>
        public static string GetErrorText(ResourceManager resourceManager, SOperationAbortedException ex, params object[] args)
        {
            return GetErrorText(resourceManager, CultureInfo, ex, args);
        }

        /// <summary>
        /// Returns the localized message of the error in the given culture.
        /// </summary>
        public static string GetErrorText(ResourceManager resourceManager, CultureInfo culture, SOperationAbortedException ex, params object[] args)
        {
            string key = ERROR_KEY_PREFIX + ex.Error;
            string text = GetString(resourceManager, culture, key, args == null || args.Length == 0 ? ex.Details : args);
            return text == key ? ex.Message : text;
        }

        /// <summary>
        /// Returns the localized title of the error: the string "Error_&lt;code&gt;_Title", or
        /// else the string "ERROR_TITLE", or else "Error".
        /// </summary>
        public static string GetErrorTitle(ResourceManager resourceManager, SOperationAbortedException ex, params object[] args)
        {
            return GetErrorTitle(resourceManager, CultureInfo, ex, args);
        }

        /// <summary>
        /// Returns the localized title of the error in the given culture.
        /// </summary>
        public static string GetErrorTitle(ResourceManager resourceManager, CultureInfo culture, SOperationAbortedException ex, params object[] args)
        {
            string key = ERROR_KEY_PREFIX + ex.Error + "_Title";
            string text = GetString(resourceManager, culture, key, args);
            if (text == key)
            {
                text = GetString(resourceManager, culture, ERROR_TITLE_KEY);
            }
            return text == ERROR_TITLE_KEY ? "Error" : text;
        }

        #endregion

        #region Files

        /// <summary>
        /// Returns the file name of the current culture: "dir\name.ext" gives "dir\name.en-US.ext".
        /// </summary>
        public static string GetLocalizedFileName(string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(fileName) ?? string.Empty,
                Path.GetFileNameWithoutExtension(fileName) + "." + CultureInfo.Name + Path.GetExtension(fileName));
        }

        /// <summary>
        /// Returns the text of a file; with <paramref name="localized"/> the current culture's
        /// file (<see cref="GetLocalizedFileName"/>) is read when it exists.
        /// </summary>
        public static string GetText(string path, bool localized)
        {
            if (localized && File.Exists(GetLocalizedFileName(path)))
            {
                path = GetLocalizedFileName(path);
            }
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Reads an XML file after the localizer (when given) has replaced its localizable text.
        /// </summary>
        public static XmlDocument ReadLocalizedFile(string path, ILocalizer localizer)
        {
            string text = File.ReadAllText(path);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(localizer == null ? text : localizer.Localize(text));
            return doc;
        }

        #endregion

        #region Implementation

        private static bool HasString_(ResourceManager resourceManager, CultureInfo culture, string key)
        {
            try
            {
                return resourceManager.GetString(key, culture) != null;
            }
            catch (MissingManifestResourceException)
            {
                return false;
            }
        }

        /// <summary>
        /// The resource key of an enum value: "&lt;type's name within its namespace&gt;_&lt;value&gt;".
        /// </summary>
        internal static string EnumKey_<T>(T key) where T : struct, Enum
        {
            Type type = typeof(T);
            string typeName = type.Namespace == null ? type.FullName : type.FullName.Substring(type.Namespace.Length + 1);
            return typeName + "_" + key;
        }

        /// <summary>
        /// Finds a resource: in the resource folder, then the resource assembly, the loaded
        /// assemblies, and the assemblies in the program's folder. Null when there is none.
        /// </summary>
        private static ResourceManager FindResource_(string name)
        {
            lock (lock_)
            {
                ResourceManager result;
                if (resources_.TryGetValue(name, out result))
                {
                    return result;
                }
                string manifestName = name + RESOURCES_EXTENSION;
                if (!string.IsNullOrEmpty(resourceDirectory_) && File.Exists(Path.Combine(resourceDirectory_, manifestName)))
                {
                    result = ResourceManager.CreateFileBasedResourceManager(name, resourceDirectory_, null);
                }
                else
                {
                    Assembly assembly = FindAssembly_(delegate(string resource) { return resource == manifestName; });
                    result = assembly == null ? null : new ResourceManager(name, assembly);
                }
                if (result != null)
                {
                    resources_[name] = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the first assembly, in resource search order, with an embedded resource the
        /// predicate accepts.
        /// </summary>
        internal static Assembly FindAssembly_(Predicate<string> resourceMatch, params Assembly[] first)
        {
            List<Assembly> candidates = new List<Assembly>(first);
            candidates.Add(resourceAssembly_);
            candidates.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly assembly in candidates)
            {
                if (assembly != null && !assembly.IsDynamic && Array.Exists(assembly.GetManifestResourceNames(), resourceMatch))
                {
                    return assembly;
                }
            }
            // The program's folder: for a web application, its bin folder.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath ?? string.Empty);
            List<string> files = new List<string>(Directory.GetFiles(folder, "*.dll"));
            files.AddRange(Directory.GetFiles(folder, "*.exe"));
            foreach (string file in files)
            {
                try
                {
                    Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    if (Array.Exists(assembly.GetManifestResourceNames(), resourceMatch))
                    {
                        return assembly;
                    }
                }
                catch (Exception)
                {
                    // Not a .NET assembly, or one that can't be loaded here: not a candidate.
                }
            }
            return null;
        }

        /// <summary>
        /// Looks a key up in several resource managers in turn.
        /// </summary>
        private class CompositeResourceManager : ResourceManager
        {
            public CompositeResourceManager(IList<ResourceManager> managers)
            {
                managers_ = managers;
            }

            public override string GetString(string name, CultureInfo culture)
            {
                foreach (ResourceManager manager in managers_)
                {
                    string text = manager.GetString(name, culture);
                    if (text != null)
                    {
                        return text;
                    }
                }
                return null;
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                foreach (ResourceManager manager in managers_)
                {
                    object value = manager.GetObject(name, culture);
                    if (value != null)
                    {
                        return value;
                    }
                }
                return null;
            }

            public IList<ResourceManager> Managers
            {
                get { return managers_; }
            }

            private readonly IList<ResourceManager> managers_;
        }

        private const string RESOURCES_EXTENSION = ".resources";
        private const string ERROR_KEY_PREFIX = "Error_";
        private const string ERROR_TITLE_KEY = "ERROR_TITLE";
        private static readonly Regex TOKEN_ = new Regex(@"\$\$([A-Za-z0-9_]+)\$\$");

        private static readonly object lock_ = new object();
        private static readonly Dictionary<string, ResourceManager> resources_ = new Dictionary<string, ResourceManager>();
        private static CultureInfo cultureInfo_;
        private static string resourceDirectory_;
        private static Assembly resourceAssembly_;
        private static DefaultConfigurationChangeHandler changeHandlers_;
        private static Font smallFont_;
        private static Font normalFont_;
        private static Font largeFont_;
        private static Font hugeFont_;

        #endregion
    }
}
