/*
 * Reads a binary STL from a stream: the 80-byte header, a uint32 triangle count, then that many
 * 50-byte records, each handed to STL_Triangle.Create. readExactly loops because Stream.Read may
 * return fewer bytes than requested, and it turns an early end into EndOfStreamException.
 */
using System;
using System.IO;

namespace Talbevik.Graphic3D
{
    /// <summary>
    /// 二进制 STL 文件: 80 字节的文件头, 4 字节的三角形数 (小端), 然后每个三角形 50 字节.
    /// </summary>
    public class STL
    {
        public STL_Header header;
        public STL_Triangle[] triangles;

        public uint TriangleCount
        {
            get { return (uint)triangles.Length; }
        }

        /// <summary>
        /// 从流的当前位置读一个二进制 STL. 数据不足时抛出 EndOfStreamException.
        /// </summary>
        public static STL CreateFromBinary(Stream stream)
        {
            byte[] head = readExactly(stream, 80);
            uint count = BitConverter.ToUInt32(readExactly(stream, 4), 0);
            STL stl = new STL();
            stl.header = new STL_Header(head);
            // Sizes the array from the count before any triangle is read, so a count of 1000
            // allocates 1000 slots even if the stream ends sooner.
            stl.triangles = new STL_Triangle[count];
            for (uint i = 0; i < count; i++)
            {
                stl.triangles[i] = STL_Triangle.Create(readExactly(stream, 50));
            }
            return stl;
        }

        static byte[] readExactly(Stream stream, int length)
        {
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = stream.Read(data, read, length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("STL data ends after " + read + " of " + length + " bytes.");
                }
                read += n;
            }
            return data;
        }
    }
}
