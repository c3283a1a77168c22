using System.Collections.Generic;

/// <summary>
/// 字体预览生成程序写出的结果 (udres.json): 每个字体文件一项.
/// </summary>
public class SystemWindowsFontCreateDetailsResult
{
    public List<Item> items = new List<Item>();

    public class Item
    {
        public string originPath;
        public string FontFamilyName;
        public string FontName;
        public string FontNameOriginal;
        public string FontNameSystem;
        /// <summary>
        /// 算不出散列时为 "err".
        /// </summary>
        public string fontHash;
        /// <summary>
        /// 临时预览图文件的路径.
        /// </summary>
        public string fontThumb;
    }
}
