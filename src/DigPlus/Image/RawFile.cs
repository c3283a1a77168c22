using System.Drawing;
using System.IO;

namespace DigPlus.Image
{
	/// <summary>
	/// Handles RAW images.
	/// </summary>
	public class RawFile : IImageFile
	{
		/// <summary>
		/// The last read or written pixel data; Write reuses it when the size still matches.
		/// </summary>
		internal byte[] buffer;

		#region IImageFile Members

		/// <summary>
		/// Read an image.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="width">Width in pixels.</param>
		/// <param name="height">Height in pixels.</param>
		/// <returns>Returns a byte array of the image data.</returns>
		public byte[] Read(string path, int width, int height)
		{
			if (!File.Exists(path)) return null;

			// Any failure while opening or reading yields null rather than an exception.
			try
			{
				// Read
				FileStream file = File.OpenRead(path);
				BinaryReader reader = new BinaryReader(file);
				
				// Create buffer
				if (buffer != null) buffer = null;
				// The file has no header, so width times height is the whole pixel count; for 640
				// by 480 that is 307200 bytes, one per pixel.
				buffer = new byte[width * height];
				
				// Read from file and close
				buffer = reader.ReadBytes(width*height);
				// ReadBytes returns fewer bytes than asked when the file is shorter, so the
				// returned array can be smaller than width times height.
				reader.Close(); file.Close();

				// Return buffer
				return buffer;
			}
			catch { return null; }
		}

		/// <summary>
		/// Write an image using a FastBitmap.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="bmp">A FastBitmap.</param>
		public void Write(string path, FastBitmap bmp)
		{
			// Errors are swallowed, so a failed write leaves no sign beyond a missing or partial
			// file.
			try
			{
				// Write
				FileStream file = File.Create(path);
				BinaryWriter writer = new BinaryWriter(file);

				// Height, width, and length
				int width = bmp.Width;
				int height = bmp.Height;
				int len = width * height;

				// Create buffer
				if (buffer == null || buffer.Length != len) buffer = new byte[len];
		
				// Load buffer
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						// Only the red channel is stored, so the file holds grayscale data only
						// when the bitmap's channels are equal.
						buffer[x + y * width] = bmp.GetPixel(x, y).R;
					}
				}

				// Write buffer and close
				writer.Write(buffer);
				writer.Close(); file.Close();
			}
			catch {}
		}
		
		/// <summary>
		/// Write an image.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="bmp">A bitmap loaded with image data.</param>
		public void Write(string path, Bitmap bmp)
		{
			try
			{
				// Write
				FileStream file = File.Create(path);
				BinaryWriter writer = new BinaryWriter(file);

				// Height, width, and length
				int width = bmp.Width;
				int height = bmp.Height;
				int len = width * height;

				// Create buffer
				if (buffer == null || buffer.Length != len) buffer = new byte[len];
		
				// Load buffer
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						buffer[x + y * width] = bmp.GetPixel(x, y).R;
					}
				}

				// Write buffer and close
				writer.Write(buffer);
				writer.Close(); file.Close();
			}
			catch {}
		}

		#endregion
	}
}
