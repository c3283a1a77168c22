// Stand-in for the audio mixer program (Managed/MixingAudio.exe) that AudioMixerUtil.ProcessTest runs:
//   MixingAudio.exe --ws=<folder> --txt=<mix list> --fwid=<temp folder> --af=<output wav>
// The mix list is AudioMixOption entries ("url=app-storage:/<file in ws>|start_time=..|end_time=..|
// offset=..|duration=..|fade_in=..|fade_out=..|volume=..|speed=..|loop=..;"). Each piece plays from its
// offset at its speed between its start and end time (looped when loop is set), with its volume and
// fades; the pieces are summed into one 44.1 kHz stereo WAV. The decoding and mixing are handed on to
// ffmpeg (Managed/ffmpeg.exe beside it); errors go to stderr, where the caller reads them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

static class MixingAudio
{
    static int Main(string[] args)
    {
        var arg = args.Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0].TrimStart('-'), a => a[1].Trim('"'));
        try
        {
            var inputs = new StringBuilder();
            var filters = new StringBuilder();
            int n = 0;
            foreach (string entry in File.ReadAllText(arg["txt"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var f = entry.Split('|').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0].Trim(), p => p.Length > 1 ? p[1] : "");
                // the list is written in the editor's culture
                Func<string, double> num = key => double.Parse(f[key], CultureInfo.CurrentCulture);
                double start = num("start_time"), span = num("end_time") - start, fadeIn = num("fade_in"), fadeOut = num("fade_out");
                if (span <= 0) continue;
                string file = Path.Combine(arg["ws"], f["url"].Substring("app-storage:/".Length));
                inputs.Append(f["loop"] != "0" ? " -stream_loop -1" : "").Append(" -i \"").Append(file).Append('"');
                filters.Append(Invariant($"[{n}:a]atrim=start={num("offset")},asetpts=PTS-STARTPTS,atempo={num("speed")},atrim=duration={span},volume={num("volume")}"));
                if (fadeIn > 0) filters.Append(Invariant($",afade=t=in:d={fadeIn}"));
                if (fadeOut > 0) filters.Append(Invariant($",afade=t=out:st={Math.Max(0, span - fadeOut)}:d={fadeOut}"));
                filters.Append(Invariant($",aresample=44100,aformat=channel_layouts=stereo,adelay={(long)Math.Round(start * 1000)}:all=1[a{n}];"));
                n++;
            }
            if (n == 0)
            {
                Console.Error.WriteLine("nothing to mix in " + arg["txt"]);
                return 1;
            }
            for (int i = 0; i < n; i++) filters.Append("[a").Append(i).Append(']');
            filters.Append("amix=inputs=").Append(n).Append(":duration=longest:normalize=0[mix]");
            var ffmpeg = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe"),
                "-y -v error" + inputs + " -filter_complex \"" + filters + "\" -map [mix] -c:a pcm_s16le -ar 44100 -ac 2 \"" + arg["af"] + "\"")
            { UseShellExecute = false };
            using (Process p = Process.Start(ffmpeg))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    static string Invariant(FormattableString s)
    {
        return s.ToString(CultureInfo.InvariantCulture);
    }
}
