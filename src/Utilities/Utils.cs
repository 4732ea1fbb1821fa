using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Calbevex.BELVIZA.Utilities
{
	/// <summary>
	/// Utils - conversions of images and results to bytes and text.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// The image encoded in the given format at the given (JPEG) quality; the image is
		/// disposed afterwards when dispose is true.
		/// </summary>
		public static byte[] ToBytes(Image image, ImageFormat format, bool dispose, int quality)
		{
			var encoder = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == format.Guid);
			using (var parameters = new EncoderParameters(1))
			using (var stream = new MemoryStream())
			{
				parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
				image.Save(stream, encoder, parameters);
				if (dispose)
				{
					image.Dispose();
				}
				return stream.ToArray();
			}
		}

		/// <summary>
		/// The object's XML text, through XmlSerializer.
		/// </summary>
		public static string ToXml(object value)
		{
			using (var writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				new XmlSerializer(value.GetType()).Serialize(writer, value);
				return writer.ToString();
			}
		}

		/// <summary>
		/// ISO 8601 text of the time.
		/// </summary>
		public static string ToIsoString(DateTime value)
		{
			return value.ToString("o", CultureInfo.InvariantCulture);
		}
	}
}
