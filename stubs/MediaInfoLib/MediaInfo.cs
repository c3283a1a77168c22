// Stand-in for MediaInfoLib's MediaInfo (the MediaInfo C# binding): handed on to Debian's libmediainfo
// (package libmediainfo0v5) through its narrow-string entry points, set to UTF-8.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MediaInfoLib
{
    public class MediaInfo
    {
        private const string Lib = "libmediainfo.so.0";

        [DllImport(Lib)] private static extern IntPtr MediaInfoA_New();
        [DllImport(Lib)] private static extern void MediaInfoA_Delete(IntPtr handle);
        [DllImport(Lib)] private static extern IntPtr MediaInfoA_Open(IntPtr handle, byte[] fileName);
        [DllImport(Lib)] private static extern void MediaInfoA_Close(IntPtr handle);
        [DllImport(Lib)] private static extern IntPtr MediaInfoA_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, byte[] parameter, IntPtr infoKind, IntPtr searchKind);
        [DllImport(Lib)] private static extern IntPtr MediaInfoA_Option(IntPtr handle, byte[] option, byte[] value);

        private readonly IntPtr handle;

        public MediaInfo()
        {
            handle = MediaInfoA_New();
            MediaInfoA_Option(handle, Utf8("CharSet"), Utf8("UTF-8"));
        }

        ~MediaInfo()
        {
            MediaInfoA_Delete(handle);
        }

        /// <summary>Opens and reads the file; 1 when it was read, 0 when not.</summary>
        public int Open(string fileName)
        {
            return (int)MediaInfoA_Open(handle, Utf8(fileName)).ToInt64();
        }

        public void Close()
        {
            MediaInfoA_Close(handle);
        }

        /// <summary>The text of one field ("Format", "Duration" in ms, ...), empty when the file has none.</summary>
        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            // 1 = InfoKind.Text, 0 = InfoKind.Name
            var p = MediaInfoA_Get(handle, (IntPtr)(int)streamKind, (IntPtr)streamNumber, Utf8(parameter), (IntPtr)1, (IntPtr)0);
            return FromUtf8(p);
        }

        private static byte[] Utf8(string s)
        {
            return Encoding.UTF8.GetBytes((s ?? "") + "\0");
        }

        private static string FromUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero) return "";
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0) n++;
            var bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
