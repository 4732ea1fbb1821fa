/*
 * Collects label, value and note triples in a public list. The activity adds one Success entry per
 * run and serializes this object into its Results property through Utils.ToXml.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Calbevex.BELVIZA.Utilities;

namespace Calbevex.BELVIZA.CustomActivities.ImageBrightness
{
	public class ImageBrightnessResults
	{
		/// <summary>
		/// Public so that serialization can see the entries. Both the constructor with arguments
		/// and AddElement append to this list.
		/// </summary>
		public List<Elements> _elementList = new List<Elements>();

		public ImageBrightnessResults()
		{         }

		public ImageBrightnessResults(string aLabel, string aValue, string aNote)
		{
			Elements ThisElement = new Elements();
			ThisElement.label = aLabel;
			ThisElement.value = aValue;
			ThisElement.note = aNote;
			_elementList.Add(ThisElement);
		}

		public void AddElement(string aLabel, string aValue, string aNote)
		{
			Elements ThisElement = new Elements();
			ThisElement.label = aLabel;
			ThisElement.value = aValue;
			ThisElement.note = aNote;
			_elementList.Add(ThisElement);
		}

		/// <summary>
		/// Bitmaps are encoded to JPEG bytes and then Base64-encoded through the byte-array branch.
		/// Dates use Utils.ToIsoString, and a null value throws at ToString.
		/// </summary>
		private string GetResultsValue(object value)
		{				   
			if (value is Bitmap)
			{
				return GetResultsValue(Utils.ToBytes((Bitmap) value, ImageFormat.Jpeg, false, 96));
			}

			if (value is byte[])
			{
				return System.Convert.ToBase64String((byte[]) value);
			}

			if (value is System.DateTime)
			{
				return Utils.ToIsoString((DateTime) value);
			}

			return value.ToString();
		}
		public class Elements
		{
			public string label;
			public string value;
			public string note;
		}
		
	}
}
