/*
 * Holds a four-part version number plus a free-text mark. The > and < operators order versions
 * part by part, and ToString prints them as dotted text.
 */
namespace Vision.Module
{
    /// <summary>
    /// 编辑器版本号: Version.Topic.Fixed.Patch 加一个标记 (如 "beta").
    /// 由升级检查的 JSON 读入, 也作为 history.db 的一行保存 (忽略的版本).
    /// </summary>
    public class VisionEditorVersion
    {
        public int Version { get; set; }
        public int Topic { get; set; }
        public int Fixed { get; set; }
        public int Patch { get; set; }
        public string Mark { get; set; }

        // 依次比较 Version, Topic, Fixed, Patch; Mark 不参与比较.
        private static int Compare(VisionEditorVersion a, VisionEditorVersion b)
        {
            if (a.Version != b.Version) return a.Version.CompareTo(b.Version);
            if (a.Topic != b.Topic) return a.Topic.CompareTo(b.Topic);
            if (a.Fixed != b.Fixed) return a.Fixed.CompareTo(b.Fixed);
            return a.Patch.CompareTo(b.Patch);
        }

        public static bool operator >(VisionEditorVersion a, VisionEditorVersion b)
        {
            return Compare(a, b) > 0;
        }

        public static bool operator <(VisionEditorVersion a, VisionEditorVersion b)
        {
            return Compare(a, b) < 0;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3} {4}", Version, Topic, Fixed, Patch, Mark).TrimEnd();
        }
    }
}
