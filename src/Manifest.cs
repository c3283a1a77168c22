/*
 * Parses a Unity-style YAML manifest text into a Manifest that holds the CRC, class types, hashes,
 * prefab asset names and dependency bundle names. CreateFromString unescapes the text and hands it
 * to the nested line parser, which groups indented and "- " lines under the last header. It then
 * reads fixed keys from the result and shortens asset and dependency paths to bare file names. The
 * Dependencies property filters out the "[]" placeholder on both get and set, so callers such as
 * BundleManager see only real names.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

public class Manifest
{
    /// <summary>
    /// Maps each header to its lines. Header lines have no leading marker, and every marked line
    /// after one goes into the list it opened.
    /// </summary>
    private class CatcherCFF
    {
        public Dictionary<string, List<string>> dats;
        const string p1 = "  ";
        const string p2 = "    ";
        const string p3 = "- ";
        public CatcherCFF(string message)
        {
            dats = GetDictionary(message);
        }

        [Obsolete("using new get dictionoary method instead")]
        private void methodOld(string message) {
            string[] f1 = Regex.Split(message, "\n");

            dats = new Dictionary<string, List<string>>();

            string header = string.Empty;
            string p2 = "    ", p1 = "  ", p3 = "- ";
            for (int i = 0; i < f1.Length; i++)
            {
                string str = f1[i];
                if (str.StartsWith(p2))
                {
                    continue;
                }
                else if (str.StartsWith(p1) || str.StartsWith(p3))
                {
                    continue;
                }


                f1[i] = Regex.Replace(str, ": ", "\n" + p3);


            }

            List<string> l1 = new List<string>();
            for (int i = 0; i < f1.Length; i++) l1.AddRange(Regex.Split(f1[i], "\n"));

            f1 = l1.ToArray();
            for (int i = 0; i < l1.Count; i++)
            {
                string value = l1[i];
            }
            foreach (string fx in f1)
            {
                if (string.IsNullOrWhiteSpace(fx))
                {
                    continue;
                }
                if (fx.StartsWith(p2)) dats[header].Add(Regex.Replace(fx, p2, string.Empty));
                else if (fx.StartsWith(p1)) dats[header].Add(Regex.Replace(fx, p1, string.Empty));
                else if (fx.StartsWith(p3)) dats[header].Add(Regex.Replace(fx, p3, string.Empty));
                else
                {
                    header = Regex.Replace(fx, ":", string.Empty);

                    if (!dats.ContainsKey(header)) dats.Add(header, new List<string>());
                }
            }
        }
        Dictionary<string, List<string>> GetDictionary(string origin) {

            // Moves each "key: value" value onto its own two-space line, so "CRC: 123" becomes a
            // "CRC:" header followed by "  123".
            origin = Regex.Replace(origin, ": ", "\n"+p1);
            string[] strs = origin.Split('\n');

            Dictionary<String, List<String>> data = new Dictionary<string, List<string>>();

            List<string> temp = null;
            bool prevush = false;
            for (int i = 0; i < strs.Length; i++) {
                string str = strs[i];
                // A "- " list item. prevush marks it so that a following two-space line is treated
                // as its continuation. The text must start with a header, since temp stays null
                // until one is read.
                if (str.StartsWith(p3))
                {
                    str = str.Substring(p3.Length);
                    temp.Add(str);
                    prevush = true;
                    continue;
                }

                // Checked before the two-space case, because four spaces would also match p1.
                if (str.StartsWith(p2))
                {
                    str = str.Substring(p2.Length);
                    temp.Add(str);

                    prevush = false;
                    continue;
                }


                if (str.StartsWith(p1))
                {
                    str = str.Substring(p1.Length);
                    // Rejoins a "- " item split by the ": " replacement: "- Class: 1" became "-
                    // Class:" and "  1", and this turns them back into "Class: 1".
                    if (prevush)
                    {
                        str = Regex.Replace(str, "\n", string.Empty );
                        temp[temp.Count - 1] += " " + str;
                    }
                    else {
                        temp.Add(str);
                    }
                    continue;
                }

                prevush = false;
                // The header is the text before the first colon. A header seen again does not
                // switch lists, so its lines go to the list that was current.
                string[] head = str.Split(':');
                if (!data.ContainsKey(head[0]))
                {
                    data.Add(head[0], new List<string>());
                    temp = data[head[0]];

                    continue;
                }


            }

            return data;
        }
    }
    const string _t_prefab = ".prefab";
    public int ManifestFileVersion;
    public long CRC;
    public string[] Hashes;
    public int HashAppended;
    public string[] ClassTypes;
    public string[] Assets;
    string[] _Dependencies;
    /// <summary>
    /// Returns a fresh copy without "[]" entries, or null when unset; the setter applies the same
    /// filter.
    /// </summary>
    public string[] Dependencies {
        get {
            if (_Dependencies == null) return null;
            List<string> result = new List<string>(_Dependencies);
            result.RemoveAll(str => str.Equals("[]"));
            return result.ToArray();
            
        }
        set {
            if (value == null)
            {
                _Dependencies = null;
            }
            else
            {
                List<string> result = new List<string>(value);
                result.RemoveAll(str => str.Equals("[]"));
                _Dependencies = result.ToArray();
            }
            
        }
    }

    public static Manifest CreateFromFile(FileInfo file)
    {
      
        using (StreamReader reader = file.OpenText())
        {
            string msg = reader.ReadToEnd();
            return CreateFromString(msg);
        }
    }

    /// <summary>
    /// Returns null when the file is missing; the FileInfo overload instead lets OpenText throw.
    /// </summary>
    public static Manifest CreateFromFile(string fileName)
    {
        if (File.Exists(fileName))
        {
            string data = File.ReadAllText(fileName);
            return CreateFromString(data); 
        }
        return null;
    }



    /// <summary>
    /// Every key read below (CRC, ClassTypes, Hashes, Assets, Dependencies) must be present, or the
    /// dictionary lookup throws. CRC must parse as a long, and ManifestFileVersion and HashAppended
    /// are fixed at 0.
    /// </summary>
    public static Manifest CreateFromString(string msg) {

        msg = Regex.Unescape(msg);

        CatcherCFF res = new CatcherCFF(msg);
        Dictionary<string, List<string>> data = res.dats;
        Manifest result = new Manifest();
        result.ManifestFileVersion = 0;
        result.CRC = long.Parse(data["CRC"][0]);
        result.ClassTypes = data["ClassTypes"].ToArray();
        result.Hashes = data["Hashes"].ToArray();
        result.HashAppended = 0;


        // Only prefab entries remain, each reduced to its name without the extension:
        // "Assets/UI/Panel.prefab" becomes "Panel".
        data["Assets"].RemoveAll(item => !item.Contains(_t_prefab));

        result.Assets = data["Assets"].ToArray();
        for (int i = 0; i < result.Assets.Length; i++)
        {
            string ast = result.Assets[i];
            if (ast.Contains(_t_prefab)) {
                ast = GetName(result.Assets[i]);
                result.Assets[i] = Regex.Replace(ast, _t_prefab, string.Empty);
            }
        }

        // Each dependency path becomes its file name, matching how BundleManager names files on
        // disk. "Dependencies: []" parses as the single item "[]", which is kept here and removed
        // by the Dependencies getter.
        result._Dependencies = data["Dependencies"].ToArray();
        for (int i = 0; i < result._Dependencies.Length; i++) {
            string path = GetName( result._Dependencies[i]);
            if (!path.Equals("[]"))
                result._Dependencies[i] = path;
        }

        return result;
    }


    /// <summary>
    /// 仅允许唯一文件扩展,获取文件名.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    static string GetName(string path)
    {
      // Strips : * < > " | ? so FileInfo can take the last path segment; "C:/b/ui" becomes
      // "C/b/ui", whose name is "ui".
      path = Regex.Replace(path, @"[:*<>""|?]", string.Empty);
      return new FileInfo(path).Name;
    }



}
