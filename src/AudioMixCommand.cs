using TalbevikCor;

public class AudioMixCommand
{
    public const string WorkSpace = "Temp";
    public const string ConfigFile = "Temp/audiocfg";

    /// <summary>
    /// 临时目录，将以片段的形式将解码的音频存储到该文件夹
    /// 文件夹以~开头， 将被视频生成器忽略，
    /// 因为该文件夹仅生成器有用
    /// </summary>
    public const string TmpDir = "~vision_temp_audiomx";
    /// <summary>
    /// 输出文件，用于到时视频生成器生成视频使用的了
    /// </summary>
    public const string OutputFile = "Temp/mxaudio.wav";

    public override string ToString()
    {
        // Each value is wrapped in quotes, for example --ws="Temp" --txt="Temp/audiocfg".
        return string.Format("--ws=\"{0}\" --txt=\"{1}\" --fwid=\"{2}\" --af=\"{3}\"",WorkSpace,ConfigFile, TmpDir,OutputFile);
    }
}
