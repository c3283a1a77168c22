using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DigPlus.Image
{
	/// <summary>
	/// A copy of a bitmap's pixels taken once with LockBits, so GetPixel reads an array instead
	/// of calling into GDI+ for every pixel.
	/// </summary>
	public class FastBitmap
	{
		private readonly int[] pixels;

		/// <summary>
		/// Width in pixels.
		/// </summary>
		public int Width { get; }

		/// <summary>
		/// Height in pixels.
		/// </summary>
		public int Height { get; }

		/// <summary>
		/// Copies the pixels of a bitmap as 32-bit ARGB.
		/// </summary>
		/// <param name="bmp">The source bitmap.</param>
		public FastBitmap(Bitmap bmp)
		{
			Width = bmp.Width;
			Height = bmp.Height;
			pixels = new int[Width * Height];
			BitmapData data = bmp.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				// Rows may be padded, so each row is copied from its own stride offset.
				for (int y = 0; y < Height; y++)
				{
					Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * Width, Width);
				}
			}
			finally
			{
				bmp.UnlockBits(data);
			}
		}

		/// <summary>
		/// The colour of one pixel.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			return Color.FromArgb(pixels[x + y * Width]);
		}
	}
}
