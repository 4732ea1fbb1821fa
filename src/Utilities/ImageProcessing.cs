using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Calbevex.BELVIZA.Utilities
{
	/// <summary>
	/// ImageProcessing - pixel operations on bitmaps.
	/// </summary>
	public static class ImageProcessing
	{
		/// <summary>
		/// A new Bitmap of the same size with each colour channel moved by percent of full scale
		/// (positive brightens, negative darkens) and kept within 0..255. The input is unchanged.
		/// </summary>
		public static Bitmap ChangeImageBrightness(Bitmap image, int percent)
		{
			var area = new Rectangle(0, 0, image.Width, image.Height);
			var source = image.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			var pixels = new byte[source.Stride * source.Height];
			Marshal.Copy(source.Scan0, pixels, 0, pixels.Length);
			image.UnlockBits(source);

			var offset = percent * 255 / 100;
			for (var i = 0; i < pixels.Length; i++)
			{
				// Bytes run blue, green, red, alpha; alpha is kept.
				if (i % 4 != 3)
				{
					pixels[i] = (byte)Math.Max(0, Math.Min(255, pixels[i] + offset));
				}
			}

			var result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			var target = result.LockBits(area, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			Marshal.Copy(pixels, 0, target.Scan0, pixels.Length);
			result.UnlockBits(target);
			return result;
		}
	}
}
