/*
 * Builds a versioned resource manifest from a list of files, carrying over uid, tags, access and
 * version numbers from a previous manifest when one is given. GenerateRRRPD_v1 hashes each
 * existing file through RRDItem.CreateFromFile, matches it to an old entry by file name, and
 * collects files absent on disk in a separate list. Each new manifest records a Level one above
 * its predecessor's and the predecessor's URL, so manifests form a chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;



namespace Vision.RRRP
{
    #region 工具
    /// <summary>
    /// Parsing drops empty pieces, so "a,,b," gives [a, b]; a null or empty source leaves tags
    /// null.
    /// </summary>
    public class Tags
    {
        public const char split = ',';
        public string[] tags;
        public Tags(string source = "")
        {
            if (!string.IsNullOrEmpty(source))
            {
                List<string> tags = new List<string>();
                string[] strs = source.Split(split);
                for (int i = 0; i < strs.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(strs[i]))
                        tags.Add(strs[i]);
                }
                this.tags = tags.ToArray();
            }
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < tags.Length; ++i)
            {
                builder.Append(tags[i]);
                if (i != tags.Length - 1)
                    builder.Append(split);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Concatenates left then right without removing duplicates; a null array counts as empty,
        /// so the result's tags array is never null.
        /// </summary>
        public static Tags operator +(Tags left, Tags right)
        {
            Tags res = new Tags("") ;
            List<string> tags = new List<string>();
            if(left.tags != null)
                tags.AddRange(left.tags);
            if(right.tags != null)
                tags.AddRange(right.tags);
            res.tags = tags.ToArray();

            return res;
        }
    }

    public class RRDIPredicate : IComparer<RRDItem>
    {
        /// <summary>
        /// Reports every pair of items as equal.
        /// </summary>
        public int Compare(RRDItem x, RRDItem y)
        {
            return 0;
        }
    }
    #endregion

    public class RemoteResourceData
    {

        public DateTime UpdateTime { get; set; }
        public int Level { get; set; }
        public string prev_JsonURL { get; set; }
        public List<RRDItem> Items { get; set; }


        public RemoteResourceData()
        {
            UpdateTime = DateTime.Now;
            Level = 1;
            prev_JsonURL = "";
            Items = new List<RRDItem>();
        }
        /// <summary>
        /// Level is one above the given level, so a predecessor at Level 3 yields Level 4. Level 0
        /// gives Level 1, the same as the parameterless constructor.
        /// </summary>
        public RemoteResourceData(int level = 0, string url = "")
        {
            UpdateTime = DateTime.Now;
            Level = level + 1;
            prev_JsonURL = url;
            Items = new List<RRDItem>();
        }
    }

    public class RRDItem
    {
        public string Name { get; set; }
        public string SHA_1 { get; set; }
        public string RequestURL { get; set; }
        public int Version { get; set; }
        public int Type { get; set; }
        public string Tags { get; set; }

        public int Access { get; set; }

        public string uid { get; set; }

        public string Thumbnail { get; set; }

        public string Append { get; set; } 

        /// <summary>
        /// RequestURL drops the first rootdir.Length characters of the full path, so C:\res\a.png
        /// under root C:\res gives \a.png. Version starts at version + 1, which is 1 by default,
        /// and Access starts at 0xffff.
        /// </summary>
        internal static RRDItem CreateFromFile(FileInfo file, string rootdir, int version = 0)
        {
            return new RRDItem()
            {
                Name = file.Name,
                SHA_1 = InternalTools.Get_SHA1(File.ReadAllBytes(file.FullName)),
                Access = 0xffff,
                Append = string.Empty,
                RequestURL = file.FullName.Remove(0, rootdir.Length),
                Tags = String.Empty,
                Thumbnail = string.Empty,
                Type = (int)InternalTools.GetFileTypeByFileName(file.Name),
                uid = UidGenerator.GetId(InternalTools.RandonString(8)),
                Version = version + 1,
            };
        }

    }

    public class RemoteResourceRequestProtocol
    {
        public static RemoteResourceData GenerateRRRPD_v1(List<FileInfo> files,out List<FileInfo> missingFiles, RemoteResourceData oldVersion = null, string old_url = "", string rootDir = "", Action<string, float> loghandle = null, Action<string> onerror = null)
        {
            try
            {
                missingFiles = new List<FileInfo>();
                bool oldExist = oldVersion != null;
                // A missing predecessor counts as level 0, giving the new manifest Level 1.
                int level = oldVersion == null ? 0 : oldVersion.Level; 
                RemoteResourceData newVersion = new RemoteResourceData(level, old_url);

                List<RRDItem> oldItems = new List<RRDItem>();
                if (oldExist)
                    oldItems.AddRange(oldVersion.Items);

                float progress = 0;

                foreach (var file in files)
                {
                    // Progress rises before each report, so with 4 files the handler receives
                    // 0.25, 0.5, 0.75 and 1.0.
                    ++progress;
                    loghandle?.Invoke(file.FullName, progress/files.Count);
                    if (file.Exists)
                    {
                        var item = RRDItem.CreateFromFile(file, rootDir);
                        // Matching uses the file name only, so files of the same name in different
                        // folders all match the first old entry with that name.
                        var oldItem = oldItems.Find(oit => oit.Name.Equals(item.Name));
                        

                        if (oldItem != null)
                        {
                            // A fresh item has empty tags, so the merge yields the old entry's
                            // tags, re-joined without empty pieces.
                            item.Tags = (new Tags(item.Tags) + new Tags(oldItem.Tags)).ToString();
                            item.uid = oldItem.uid;
                            // Version rises only when the content hash changes: old Version 3 with
                            // a new hash gives 4, and an unchanged hash keeps 3.
                            if (item.SHA_1 != oldItem.SHA_1)
                                item.Version = oldItem.Version + 1;
                            else
                                item.Version = oldItem.Version;
                            item.Access = oldItem.Access;
                        }
                        newVersion.Items.Add(item);
                    }
                    else
                    {
                        // Files absent on disk get no entry in the new manifest and are reported
                        // to the caller instead.
                        missingFiles.Add(file);
                    }
                }


                return newVersion;
            }
            catch (Exception e)
            {
                onerror?.Invoke(e.ToString());
            }

            // Reached only after an exception has been passed to onerror; the whole input list is
            // then returned as missing, with no manifest.
            missingFiles = files;
            return null;
        }
    }

    public enum FileType
    {
        NONE = 0x0,
        PPRL = 0x1,
        PREL = 0x2,
        bundle = 0x3,
        VSKF = 0x4,
    }

}
