/*
 * SQLite rows for font files. FontFile is keyed by an auto-increment id and needs a unique font
 * name and md5, while FontFilePreview stores a thumbnail byte array keyed by md5.
 */
using SQLite4Unity3d;
using UnityEngine;

public class FontFile
{
    public FontFile()
    {
        md5 = string.Empty;
        FilePath = string.Empty;
        FontName = string.Empty;
        TrueTypeName = string.Empty;
    }

    public FontFile(string fileName, string trueTypeName, string md5, string fontName)
    {
        this.md5 = md5;
        this.FilePath = fileName;
        this.FontName = fontName;
        this.TrueTypeName = trueTypeName;
    }

    [PrimaryKey, AutoIncrement, Unique]
    public int id { get; set; }
    public string FilePath { get; set; }
    public string TrueTypeName { get; set; }
    [Unique]
    public string FontName { get; set; }
    [Unique]
    public string md5 { get; set; }
}

public class FontFilePreview
{
    [PrimaryKey, Unique]
    public string md5 { get; set; }
    public byte[] thumb { get; set; }
}
