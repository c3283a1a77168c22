using UnityEngine;
using Xunit;

namespace Jobs7
{
    [Collection("UnityEngine loop")]
    public class FontThumbnailTests
    {
        const string Sans = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        [Fact]
        public void AFontFileGetsOnePreviewOfItsFamilyNameSharedByItsMd5AndAMissingFileNone()
        {
            var font = new FontFile(Sans, "DejaVu Sans", "jobs7-dejavu-sans", "DejaVu Sans");
            var thumb = (Texture2D)Jobs0Kit.CallOn(typeof(FontFilePreviewCollection), null, "GetThumbnail", font);
            Assert.NotNull(thumb);
            Assert.True(thumb.width > 10 && thumb.height > 10);
            var same = new FontFile("/no/such/copy.ttf", "DejaVu Sans", "jobs7-dejavu-sans", "DejaVu Sans");
            Assert.Null(Jobs0Kit.CallOn(typeof(FontFilePreviewCollection), null, "GetThumbnail", same));
            var copy = new FontFile(Sans, "DejaVu Sans", "jobs7-dejavu-sans", "DejaVu Sans");
            Assert.Same(thumb, Jobs0Kit.CallOn(typeof(FontFilePreviewCollection), null, "GetThumbnail", copy));

            // a transparent 5 px margin around the name
            Assert.Equal(0f, thumb.GetPixel(2, 2).a);
        }
    }
}
