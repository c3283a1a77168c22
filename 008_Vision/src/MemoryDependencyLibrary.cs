using System.Collections.Generic;

/// <summary>
/// 编辑器内存里的依赖库: 每个 md5 记住最近登记的原始数据链接.
/// </summary>
public class MemoryDependencyLibrary
{
    Dictionary<string, VisionRawDataLink> links = new Dictionary<string, VisionRawDataLink>();

    /// <summary>
    /// 登记链接; 同一 md5 的旧链接被新的替换.
    /// </summary>
    internal void UpdateNew(VisionRawDataLink link)
    {
        links[link.md5 ?? string.Empty] = link;
    }
}
