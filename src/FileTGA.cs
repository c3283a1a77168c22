/*
 * Decodes an uncompressed 24- or 32-bit TGA image from a stream into a Unity Texture2D. It reads
 * width, height and bit depth from fixed header offsets, then reads pixels in order into a Color32
 * array; any other depth throws.
 */
using System;
using System.IO;
using UnityEngine;
public class FileTGA
{
    public static Texture2D LoadTGA(Stream TGAStream)
    {

        // Disposing the BinaryReader also closes the caller's stream.
        using (BinaryReader r = new BinaryReader(TGAStream))
        {
            // Skip some header info we don't care about.
            r.BaseStream.Seek(12, SeekOrigin.Begin);

            // Little-endian header fields: width at offset 12, height at 14, depth at 16; after
            // the following skip, pixel data is read from offset 18.
            short width = r.ReadInt16();
            short height = r.ReadInt16();
            int bitDepth = r.ReadByte();

            // Skip a byte of header information we don't care about.
            r.BaseStream.Seek(1, SeekOrigin.Current);

            Texture2D tex = new Texture2D(width, height);
            Color32[] pulledColors = new Color32[width * height];

            if (bitDepth == 32)
            {
                for (int i = 0; i < width * height; i++)
                {
                    byte red = r.ReadByte();
                    byte green = r.ReadByte();
                    byte blue = r.ReadByte();
                    byte alpha = r.ReadByte();

                    // TGA stores each pixel as blue, green, red (alpha), so the byte read into
                    // "red" is really blue; the constructor argument order swaps the channels
                    // back.
                    pulledColors[i] = new Color32(blue, green, red, alpha);
                }
            }
            else if (bitDepth == 24)
            {
                for (int i = 0; i < width * height; i++)
                {
                    byte red = r.ReadByte();
                    byte green = r.ReadByte();
                    byte blue = r.ReadByte();

                    pulledColors[i] = new Color32(blue, green, red, 255);
                }
            }
            else
            {
                // Any depth other than 24 or 32, e.g. 16-bit or 8-bit, is rejected before the
                // texture is filled.
                throw new Exception("TGA texture had non 32/24 bit depth.");
            }

            // Apply uploads the pixel array; without it the texture would not show the loaded
            // data.
            tex.SetPixels32(pulledColors);
            tex.Apply();

            return tex;
        }
    }


}
