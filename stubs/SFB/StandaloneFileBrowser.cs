// Stand-in for StandaloneFileBrowser (SFB): the open/save file panels, handed on to the WinForms dialogs
// (real under Mono). Cancelling gives an empty array / an empty string, as SFB does.
using System.Linq;
using System.Windows.Forms;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            return OpenFilePanel(title, directory, FromExtension(extension), multiselect);
        }

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = title ?? "";
                dialog.Multiselect = multiselect;
                if (!string.IsNullOrEmpty(directory)) dialog.InitialDirectory = directory;
                dialog.Filter = ToFilter(extensions);
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileNames : new string[0];
            }
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return SaveFilePanel(title, directory, defaultName, FromExtension(extension));
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title ?? "";
                if (!string.IsNullOrEmpty(directory)) dialog.InitialDirectory = directory;
                dialog.FileName = defaultName ?? "";
                dialog.Filter = ToFilter(extensions);
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
            }
        }

        private static ExtensionFilter[] FromExtension(string extension)
        {
            return string.IsNullOrEmpty(extension) ? null : new[] { new ExtensionFilter("", extension) };
        }

        // "Name (*.a;*.b)|*.a;*.b|...", or all files when there is no filter
        private static string ToFilter(ExtensionFilter[] extensions)
        {
            if (extensions == null || extensions.Length == 0) return "All files (*.*)|*.*";
            return string.Join("|", extensions.Select(f =>
            {
                var patterns = string.Join(";", (f.Extensions ?? new string[0]).Select(e => e == "*" ? "*.*" : "*." + e.TrimStart('.')));
                var name = string.IsNullOrEmpty(f.Name) ? patterns : f.Name + " (" + patterns + ")";
                return name + "|" + patterns;
            }));
        }
    }
}
