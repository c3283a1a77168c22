/*
 * Maps one font row to a table through SQLite4Unity3d attributes, keyed by originPath, so each
 * path has at most one row.
 */
using SQLite4Unity3d;

/// <summary>
/// 字库数据库的一行: 一个字体文件的路径 (主键), 名称, MD5 和预览图的字节.
/// </summary>
public class SystemWindowsFontDetails
{
    [PrimaryKey]
    public string originPath { get; set; }
    public string FontFamilyName { get; set; }
    public string FontName { get; set; }
    public string FontNameOriginal { get; set; }
    public string FontNameSystem { get; set; }
    public string fontHash { get; set; }
    public byte[] fontThumb { get; set; }
}
