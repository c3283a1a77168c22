/// <summary>
/// 素材库里的一个素材: 文件地址 url, 缩略图地址 thumbnail, 文件大小 size (字节) 与 md5.
/// vip 是使用权限 (3 VIP, 4 团队), commercial 为 "Y" 时是隐藏素材.
/// </summary>
public class TelvarelAssetInfo
{
    /// <summary>
    /// 素材的附加信息: 预览视频地址和文件格式.
    /// </summary>
    public class Profile
    {
        public string preview;
        public string format;
    }

    public string name;
    public string url;
    public string thumbnail;
    public string md5;
    public int size;
    public int vip;
    public string commercial;
    public Profile profile;
}
