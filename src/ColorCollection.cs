/*
 * In-memory color list loaded at construction from a binary file, whose newest 26 entries are
 * written back on Dispose. The file holds an Int32 count followed by four Single values (r, g, b,
 * a) per color. If reading fails, the error is logged, the file is deleted and the list stays
 * empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

public class ColorCollection : IColorCollection
{
    List<Color> colors;
    public int Count
    {
        get
        {
            return colors.Count;
        }
    }

    /// <summary>
    /// Plain float fields mirror Color for serialization.
    /// </summary>
    [Serializable]
    struct ColorProperties
    {
        public float r;
        public float g;
        public float b;
        public float a;
        public ColorProperties(Color c)
        {
            this.r = c.r;
            this.g = c.g;
            this.b = c.b;
            this.a = c.a;
        }
        public Color ToColor()
        {
            return new Color(this.r, this.g, this.b, this.a);
        }
    }

    public ColorCollection()
    {
        this.colors = new List<Color>();
        // A missing file simply leaves the list empty.
        if (File.Exists(ColorFileDat))
        {
            try
            {
                var colorArray = new List<ColorProperties>();
                using (var file2read = File.OpenRead(ColorFileDat))
                using (var reader = new BinaryReader(file2read))
                {
                    // A truncated file throws while reading, which the catch below handles.
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        var item = new ColorProperties();
                        item.r = reader.ReadSingle();
                        item.g = reader.ReadSingle();
                        item.b = reader.ReadSingle();
                        item.a = reader.ReadSingle();
                        colorArray.Add(item);
                    }
                }

                // Colors are copied only after the whole file has been read, so a failed read adds
                // nothing.
                foreach (var item in colorArray)
                {
                    this.colors.Add(item.ToColor());
                }
            }
            catch
            {
                Debug.LogError("Read color usage fail,");
                File.Delete(ColorFileDat);
            }
        }
    }

    /// <summary>
    /// The field initializer runs before the constructor body, so the path is set when the
    /// constructor reads it. The path is relative to the working directory.
    /// </summary>
    readonly string ColorFileDat = $"Managed/ColorUsage.dat";
    public bool AddColor(Color color)
    {
        // A duplicate is rejected and keeps its original position; it is not moved to the end.
        if (this.colors.Contains(color))
        {
            return false;
        }
        this.colors.Add(color);
        return true;
    }

    /// <summary>
    /// Returns false if any color was a duplicate. Every non-duplicate color is still added.
    /// </summary>
    public bool AddColors(params Color[] colors)
    {
        bool good = true;
        for (int i = 0; i < colors.Length; i++)
        {
            good &= AddColor(colors[i]);
        }
        return good;
    }

    public void Dispose()
    {
        // An empty list writes nothing and leaves any existing file untouched.
        if (this.colors.Count > 0)
        {
            int colorByte = 0;
            // With 40 colors, colorByte is 26 and start is 14, so indices 14 to 39 are saved.
            colorByte = this.colors.Count > 26 ? 26 : this.colors.Count;
            var byteArray = new ColorProperties[colorByte];
            int start = this.colors.Count - colorByte;
            for (int i = 0; i < colorByte; ++i)
            {
                byteArray[i] = new ColorProperties(this.colors[i + start]);
            }
            if (File.Exists(ColorFileDat))
            {
                File.WriteAllText(ColorFileDat, string.Empty);
                Thread.Sleep(50);
            }
            using (var file2write = new FileStream(ColorFileDat, FileMode.Create))
            using (var writer = new BinaryWriter(file2write))
            {
                // Writes the count first, in the same layout the constructor reads.
                writer.Write(byteArray.Length);
                foreach (var item in byteArray)
                {
                    writer.Write(item.r);
                    writer.Write(item.g);
                    writer.Write(item.b);
                    writer.Write(item.a);
                }
                writer.Flush();
            }
        }
    }

    public Color GetColor(int index)
    {
        // An out-of-range index returns default(Color), which is all zeros.
        if (index >= 0 && index < this.colors.Count)
        {
            return this.colors[index];
        }
        return default(Color);
    }

    public Color[] GetColors()
    {
        return this.colors.ToArray();
    }
}
