/*
 * Parses an .srt file line by line into paragraphs. Blank lines separate blocks, a line holding
 * only an integer is skipped as the index, the time line gives the start and end, and the
 * following non-blank lines form the text. Both comma and dot are accepted before the fraction.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// 读取的 srt 字幕文件: 按文件中的顺序排列的段落, 时间单位是毫秒.
/// </summary>
public class SRT
{
    /// <summary>
    /// srt 的一段: 开始和结束时间 (毫秒), 文字 (多行以 \n 连接).
    /// </summary>
    public class SrtParagraph
    {
        public int StartTime;
        public int EndTime;
        public string Text;
    }

    public SrtParagraph[] SubTitles;

    /// <summary>
    /// Groups 1 to 4 hold the start hours, minutes, seconds and fraction, and groups 5 to 8 the
    /// end; toMilliseconds reads four groups starting at the index it is given.
    /// </summary>
    static readonly Regex timeLine = new Regex(
        @"(\d+):(\d+):(\d+)[,.](\d+)\s*-->\s*(\d+):(\d+):(\d+)[,.](\d+)");

    /// <summary>
    /// 逐段读取; 没有时间行的段落被跳过, 段首的序号行可以没有.
    /// </summary>
    public static SRT ReadFile(string fileName)
    {
        var paragraphs = new List<SrtParagraph>();
        string[] lines = File.ReadAllLines(fileName);
        int i = 0;
        while (i < lines.Length)
        {
            // 跳过段落之间的空行
            if (lines[i].Trim().Length == 0)
            {
                i++;
                continue;
            }
            if (int.TryParse(lines[i].Trim(), out _))
            {
                i++;
            }
            // If the file ends right after an index line, Match.Empty makes the block count as not
            // matched.
            Match m = i < lines.Length ? timeLine.Match(lines[i]) : Match.Empty;
            if (!m.Success)
            {
                // 不是时间行: 跳到下一个空行之后
                while (i < lines.Length && lines[i].Trim().Length > 0) i++;
                continue;
            }
            i++;
            var text = new List<string>();
            while (i < lines.Length && lines[i].Trim().Length > 0)
            {
                // Text lines keep their original spacing, because only the blank-line test trims.
                text.Add(lines[i]);
                i++;
            }
            paragraphs.Add(new SrtParagraph
            {
                StartTime = toMilliseconds(m, 1),
                EndTime = toMilliseconds(m, 5),
                Text = string.Join("\n", text),
            });
        }
        return new SRT { SubTitles = paragraphs.ToArray() };
    }

    static int toMilliseconds(Match m, int first)
    {
        int h = int.Parse(m.Groups[first].Value);
        int min = int.Parse(m.Groups[first + 1].Value);
        int s = int.Parse(m.Groups[first + 2].Value);
        string msText = m.Groups[first + 3].Value;
        // 毫秒部分按小数读: ",5" 是 500 毫秒
        int ms = int.Parse((msText + "00").Substring(0, 3));
        // For example, 01:02:03,450 gives ((1*60+2)*60+3)*1000+450 = 3723450.
        return ((h * 60 + min) * 60 + s) * 1000 + ms;
    }
}
