/*
 * Parses an INI file at construction into an ordered list of sections, each an ordered list of
 * key/value pairs. Lookups walk those lists with case-insensitive ordinal comparison. Each Write
 * updates or appends one pair and then rewrites the whole file in UTF-8. Comment and blank lines
 * are not kept, so the first Write drops them from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TalbevikCor
{
    /// <summary>
    /// INI 配置文件: [节] 下的 键=值. 构造时读入, 每次 Write 立即写回文件.
    /// 键与节的名字不区分大小写.
    /// </summary>
    public class IniFile
    {
        readonly string m_Path;
        // 节名 -> (键 -> 值), 保持文件里的顺序
        readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> m_Sections = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniFile(string path)
        {
            m_Path = path;
            // A missing file starts empty; the file and its folder are created on the first Write.
            if (!File.Exists(path))
            {
                return;
            }
            // Keys before the first header go to the empty-named section, which save writes
            // without a header.
            List<KeyValuePair<string, string>> current = getSection(string.Empty, true);
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                // A header needs both brackets, so a line like '[a' falls through and, lacking
                // '=', is ignored.
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    // A repeated header, in any letter case, continues the earlier section.
                    current = getSection(line.Substring(1, line.Length - 2).Trim(), true);
                    continue;
                }
                int eq = line.IndexOf('=');
                // Skips lines with no '=' or an empty key such as '=x'. A repeated key keeps its
                // first spelling and position and takes the last value: 'a=1' then 'A=2' stores 2
                // under 'a'.
                if (eq > 0)
                {
                    set(current, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
                }
            }
        }

        /// <summary>
        /// 键不存在时返回 null.
        /// </summary>
        public string Read(string key, string section)
        {
            List<KeyValuePair<string, string>> entries = getSection(section, false);
            if (entries != null)
            {
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return entry.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 键存在时用 converter 转换后写入 obj; 不存在时 obj 不变. converter 的异常向外传.
        /// </summary>
        public void Read<T>(string key, ref T obj, Func<string, T> converter, string section)
        {
            string value = Read(key, section);
            if (value != null)
            {
                obj = converter(value);
            }
        }

        public void Write(string key, object value, string section)
        {
            set(getSection(section, true), key, value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            save();
        }

        /// <summary>
        /// A null name means the unnamed section; create chooses between appending an empty section
        /// and returning null.
        /// </summary>
        List<KeyValuePair<string, string>> getSection(string name, bool create)
        {
            name = name ?? string.Empty;
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> section in m_Sections)
            {
                if (string.Equals(section.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return section.Value;
                }
            }
            if (!create)
            {
                return null;
            }
            List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();
            m_Sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(name, entries));
            return entries;
        }

        static void set(List<KeyValuePair<string, string>> entries, string key, string value)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (string.Equals(entries[i].Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    entries[i] = new KeyValuePair<string, string>(entries[i].Key, value);
                    return;
                }
            }
            entries.Add(new KeyValuePair<string, string>(key, value));
        }

        void save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> section in m_Sections)
            {
                // Sections with no keys, such as an unused unnamed one, are not written.
                if (section.Value.Count == 0)
                {
                    continue;
                }
                if (section.Key.Length > 0)
                {
                    sb.Append('[').Append(section.Key).Append("]\n");
                }
                foreach (KeyValuePair<string, string> entry in section.Value)
                {
                    sb.Append(entry.Key).Append('=').Append(entry.Value).Append('\n');
                }
            }
            // The folder is created first, so a path inside a missing directory can still be
            // written.
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(m_Path, sb.ToString(), Encoding.UTF8);
        }
    }
}
