/*
 * Models the raw records of a binary STL file. STL_Header keeps the header bytes and turns them
 * into text with the system default encoding. STL_Triangle decodes one 50-byte triangle record,
 * and STL_Triangle_Tmp copies a triangle's three vertices into intermediate vectors.
 */
using System;

namespace Talbevik.Graphic3D
{
    public class STL_Header
    {
        public byte[] data;

        public STL_Header(byte[] data)
        {
            this.data = data;
        }

        public override string ToString()
        {
            // Encoding.Default depends on the platform, so the same header bytes can decode to
            // different text on different machines.
            return System.Text.Encoding.Default.GetString(data);
        }
    }

    /// <summary>
    /// Tri package
    /// </summary>
    public class STL_Triangle
    {
        /// <summary>
        /// 法线
        /// </summary>
        public float[] Normal;
        /// <summary>
        /// 三点之一
        /// </summary>
        public float[] Vertex1;
        /// <summary>
        /// 三点之一
        /// </summary>
        public float[] Vertex2;
        /// <summary>
        /// 三点之一
        /// </summary>
        public float[] Vertex3;
        /// <summary>
        /// 这比特意义底层没有规定
        /// </summary>
        public UInt16 AttrData;

        /// <summary>
        /// 私有化构造方法 构造时需要先另外处理参数
        /// </summary>
        private STL_Triangle()
        {
            // Each array holds x, y and z, filled in that order by Create.
            Normal = new float[3];
            Vertex1 = new float[3];
            Vertex2 = new float[3];
            Vertex3 = new float[3];
        }

        /// <summary>
        /// 根据byte的50长度数组生成一个STL_Triangle对象。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static STL_Triangle Create(byte[] data)
        {
            // Any input that is null or not exactly 50 bytes long yields null instead of throwing.
            if (data != null)
            {
                if (data.Length == 50)
                {
                    int position = 0;
                    // Reads the float at the current offset and advances by four bytes. Twelve
                    // calls therefore walk offsets 0 to 44: the normal, then vertices one to
                    // three. BitConverter reads in the machine's byte order.
                    Func<float> getFloat = () =>
                    {
                        position += 4;
                        return BitConverter.ToSingle(data, position - 4);
                    };

                    STL_Triangle sTL_Triangle = new STL_Triangle();

                    for (int j = 0; j < 3; j++)
                    {
                        sTL_Triangle.Normal[j] = getFloat();
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        sTL_Triangle.Vertex1[j] = getFloat();
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        sTL_Triangle.Vertex2[j] = getFloat();
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        sTL_Triangle.Vertex3[j] = getFloat();
                    }
                    // The two bytes after the twelve floats, at offset 48, complete the 50-byte
                    // record.
                    sTL_Triangle.AttrData = BitConverter.ToUInt16(data, 48);

                    return sTL_Triangle;
                }
            }
            return null;
        }
    }

    internal struct STL_Triangle_Tmp
    {
        public IntermediateData.Vector3 Vertex1;
        public IntermediateData.Vector3 Vertex2;
        public IntermediateData.Vector3 Vertex3;

        /// <summary>
        /// The normal is not copied.
        /// </summary>
        public STL_Triangle_Tmp(STL_Triangle tri)
        {
            Vertex1 = new IntermediateData.Vector3(tri.Vertex1);
            Vertex2 = new IntermediateData.Vector3(tri.Vertex2);
            Vertex3 = new IntermediateData.Vector3(tri.Vertex3);
        }
    }
}
