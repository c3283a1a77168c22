using System;
using System.IO;
using Talbevik.Graphic3D;
using Xunit;

namespace Jobs4
{
    public class StlTriangleTests
    {
        [Fact]
        public void AFiftyByteRecordReadsNormalThreeCornersAndAttributeInOrder()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            for (int i = 1; i <= 12; i++) w.Write((float)i);
            w.Write((ushort)7);
            var tri = STL_Triangle.Create(ms.ToArray());
            Assert.Equal(new float[] { 1, 2, 3 }, tri.Normal);
            Assert.Equal(new float[] { 4, 5, 6 }, tri.Vertex1);
            Assert.Equal(new float[] { 7, 8, 9 }, tri.Vertex2);
            Assert.Equal(new float[] { 10, 11, 12 }, tri.Vertex3);
            Assert.Equal(7, tri.AttrData);

            Assert.Null(STL_Triangle.Create(new byte[49]));
            Assert.Null(STL_Triangle.Create(null));
        }
    }
}
