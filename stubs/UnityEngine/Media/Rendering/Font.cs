// Stand-in for Unity's engine (UnityEngine.Font): a font named by family or by font file, and the
// operating system's fonts, from System.Drawing and the usual font folders.
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Font : Object
    {
        static readonly string[] s_FontExtensions = { ".ttf", ".otf", ".ttc" };

        /// <summary>A font by family name or by the path of a font file (as the OS font paths give).</summary>
        public Font(string name)
        {
            this.name = name;
        }

        /// <summary>The operating system's font of that family name, at that size.</summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname);
        }

        public static string[] GetOSInstalledFontNames()
        {
            using (var installed = new InstalledFontCollection())
                return installed.Families.Select(f => f.Name).ToArray();
        }

        /// <summary>Every font file in the system's and the user's font folders.</summary>
        public static string[] GetPathsToOSFonts()
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var folders = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                "/Library/Fonts",
                "/System/Library/Fonts"
            };
            if (!string.IsNullOrEmpty(home))
            {
                folders.Add(Path.Combine(home, ".fonts"));
                folders.Add(Path.Combine(home, ".local", "share", "fonts"));
                folders.Add(Path.Combine(home, "Library", "Fonts"));
            }
            var paths = new List<string>();
            foreach (var folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)).Distinct())
            {
                try
                {
                    paths.AddRange(Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                        .Where(p => s_FontExtensions.Contains(Path.GetExtension(p).ToLowerInvariant())));
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return paths.ToArray();
        }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }
}
