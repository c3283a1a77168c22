/*
 * Renders SVG text to images by parsing it as XML with external resolution off, opening it as an
 * SvgDocument and drawing a Bitmap. The PNG paths encode that bitmap into memory, and the callback
 * overload runs the conversion on a thread-pool task.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Svg;

namespace CalraRio.SVG {
    public class SVGUtil {
        public static Bitmap ReadSvg(string xml) {
            var doc = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external DTDs or entities named in the
            // markup.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            var svgDocument = SvgDocument.Open(doc);
            return svgDocument.Draw();
        }

        public static MemoryStream SVG2Stream(string svgXml) {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(svgXml);
            var svgDocument = SvgDocument.Open(doc);
            var bitmap = svgDocument.Draw();
            var stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            return stream;
        }
        public static Byte[] SVG2Png(string svgXml) {
            return SVG2Stream(svgXml).ToArray();
        }
        public static void ReadSvg(string svgXml, Action<byte[]> saver) {
            // The method returns at once and gives no Task, so the caller cannot await completion
            // or see exceptions thrown while converting.
            Task.Run(() => {
                var bytes = SVG2Png(svgXml);
                // With a null saver the PNG bytes are computed and then dropped.
                saver?.Invoke(bytes);
            });
        }
    }
}
