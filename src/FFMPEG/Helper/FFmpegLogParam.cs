/*
 * Turns text from FFmpeg log lines into name and value pairs. ConvertToParams splits a line on
 * commas and passes each piece to CreateFromString, which splits that piece at its first separator
 * and trims both sides. A piece without the separator becomes a name with a null value. An empty
 * piece becomes an object whose properties are both null.
 */
using System;

namespace FFMPEG.Helper
{
    public class FFmpegLogParam
    {
        public string propertyName { get; set; }
        public string value { get; set; }

        public static FFmpegLogParam CreateFromString(string line, string separator = ":")
        {
            if (string.IsNullOrEmpty(line))
            {
                return new FFmpegLogParam();
            }

            try
            {
                if (line.Contains(separator))
                {
                    FFmpegLogParam param = new FFmpegLogParam();
                    // Only the first separator splits the text, so "Duration: 00:01:02" gives name
                    // "Duration" and value "00:01:02".
                    int sepindex = line.IndexOf(separator);
                    param.propertyName = line.Substring(0, sepindex).Trim();
                    param.value = line.Substring(sepindex + 1).Trim();

                    return param;
                }

                return new FFmpegLogParam()
                {
                    propertyName = line.Trim()
                };
            }
            catch
            {
            }

            // This is reached only when parsing throws; the exception is discarded.
            return null;
        }

        public static FFmpegLogParam[] ConvertToParamsValues(string line)
        {
            var size = VisionHelper.Between(line, "size=", "time=");
            var time = VisionHelper.Between(line, "time=", "bitrate=");
            var bitrate = VisionHelper.Between(line, "bitrate=", "speed=");
            var spedd = line.Substring(line.LastIndexOf('=') + 1);

            return null;
        }

        public static FFmpegLogParam[] ConvertToParams(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return new FFmpegLogParam[0];
            }

            // Commas inside a value also split it. A trailing comma yields an empty piece, which
            // becomes an object with null properties.
            var splits = line.Split(new[] { ',' });
            var len = splits.Length;
            FFmpegLogParam[] r = new FFmpegLogParam[len];

            for (int i = 0; i < len; i++)
            {
                r[i] = CreateFromString(splits[i]);
            }

            return r;
        }
    }
}
