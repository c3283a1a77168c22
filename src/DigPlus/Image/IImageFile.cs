using System.Drawing;

namespace DigPlus.Image
{
	/// <summary>
	/// A reader returns one byte per pixel with no header; callers pass the size because the file
	/// does not record it.
	/// </summary>
	public interface IImageFile
	{
		#region IImageFile Members

		/// <summary>
		/// Read an image.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="width">Width in pixels.</param>
		/// <param name="height">Height in pixels.</param>
		/// <returns>Returns a byte array of the image data.</returns>
		byte[] Read(string path, int width, int height);

		/// <summary>
		/// Write an image using a FastBitmap.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="bmp">A FastBitmap.</param>
		void Write(string path, FastBitmap bmp);
		
		/// <summary>
		/// Write an image.
		/// </summary>
		/// <param name="path">The path of the file.</param>
		/// <param name="bmp">A bitmap loaded with image data.</param>
		void Write(string path, Bitmap bmp);

		#endregion
	}
}
