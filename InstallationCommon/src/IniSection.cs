/*
 * Holds one named INI section as a key-to-value dictionary. It is read from a file through
 * IniFileUtils and written through IniFileWriter. ValidateIniSection reads a section and throws on
 * the first required key that is absent.
 */
#region

using System;
using System.Collections.Generic;
using Caltavex.Utils.WinOS;

#endregion

namespace Caltavex
{
    public class IniSection
    {
        public IniSection()
        {
            Name = string.Empty;
            Values = new Dictionary<string, string>();
        }

        public IniSection(string name, string iniFile)
        {
            Read(name, iniFile);
        }

        public IniSection(string name, Dictionary<string, string> values)
        {
            Name = name;
            Values = values;
        }

        public void Read(string name, string iniFile)
        {
            Name = name;
            Values = IniFileUtils.GetSection(iniFile, name);
        }

        /// <summary>
        /// Opens its own writer and disposes it after this one section. To send several sections
        /// through one writer, use the overload that takes a writer.
        /// </summary>
        public void Write(string iniFile)
        {
            using (var ini = new IniFileWriter(iniFile))
            {
                Write(ini);
            }
        }

        /// <summary>
        /// The section header is written first so the values that follow land under it. Values come
        /// out in dictionary enumeration order.
        /// </summary>
        public void Write(IniFileWriter iniFile)
        {
            iniFile.WriteSection(Name);
            foreach (var kvp in Values)
            {
                iniFile.WriteValue(kvp.Key, kvp.Value);
            }
        }

        public string Name { get; set; }
           
        public Dictionary<string,string> Values { get; set; }

        public static IniSection ValidateIniSection(string iniPath, string sectionName, IEnumerable<string> keys)
        {
            var section = new IniSection(sectionName, iniPath);
            foreach (var key in keys)
            {
                if (!section.Values.ContainsKey(key))
                {
                    throw new Exception(string.Format("Key name '{0}' is missing in section '{1}'", key, sectionName));
                }
            }
            return section;
        }
    }
}
