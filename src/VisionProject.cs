/*
 * Project containers that hand out save entries, each a path and a stream.
 * VisionProjectPackageMemory keeps two separate lists. GetEntries returns the list filled by
 * append, while the indexer searches only IndexItems. VisionScene keeps header constants and raw
 * content fields; its GetEntries logs an error and returns an empty array.
 */
using System.IO;
using System.Collections.Generic;
using System;
using System.Linq;

using System.Text;
using Vision.MovieDirector;

public abstract class IVisionProject
{
    public abstract SaveLoadEntry[] GetEntries();
}
public class SaveLoadEntry
{
    public string path;
    public Stream stream;
}
public class VisionProjectPackageMemory : IVisionProject
{
    List<SaveLoadEntry> saveLoads = new List<SaveLoadEntry>();
    public SaveLoadEntry Index;
    public List<SaveLoadEntry> IndexItems = new List<SaveLoadEntry>();

    public SaveLoadEntry this[string path]
    {
        get
        {
            // This returns the first entry whose path matches exactly, or null if there is none.
            return IndexItems.Where((SaveLoadEntry e) =>
            {
                return string.Equals(e.path, path);
            }).FirstOrDefault();
        }
    }

    public override SaveLoadEntry[] GetEntries()
    {
        return saveLoads.ToArray();
    }
    internal void append(SaveLoadEntry ss)
    {
        saveLoads.Add(ss);
    }

    internal VisionScene VScene;
}

public class VisionScene : IVisionProject
{
    static public Encoding defaultTextEncoding = System.Text.Encoding.UTF8;

    public class MayNotAnVisionSceneFileException : Exception
    {
        public MayNotAnVisionSceneFileException(string file) : base("这也许不是个正常的场景文件(VisionScene): " + file) { }
    }

    public readonly static char[] headfx = new char[4] { 'v', 's', 'e', 'n' };
    public const int headerSize = 80;

    public short contentType = 0;
    public int contentSize = 0;
    public string desc = null;
    public byte[] datas = null;

    public override SaveLoadEntry[] GetEntries()
    {
        // An empty array is returned rather than null, so callers can still loop over the result.
        TalbevikDebug.LogError("过时的项目处理方案,无法获取资源入口,请从cache目录加载内容");
        return new SaveLoadEntry[0];
    }
}
