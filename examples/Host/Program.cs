// The host's part, as the workflow designer and runtime play it: the toolbox entry and the
// property grid, validation, then one run that writes the nine images and prints Results.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Workflow.ComponentModel.Compiler;
using Calbevex.BELVIZA.CustomActivities.ImageBrightness;

namespace Host
{
	internal static class Program
	{
		/// <summary>
		/// Exit code 2 means bad usage, 1 means validation errors and 0 a finished run. OUTDIR,
		/// BRIGHTNESS and RANGE are required, and IMAGE is optional.
		/// </summary>
		private static int Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("usage: Host.exe OUTDIR BRIGHTNESS RANGE [IMAGE]");
				return 2;
			}

			#region Designer
			var item = new ImageBrightnessActivityToolboxItem(typeof(ImageBrightnessActivity));
			Console.WriteLine("Toolbox: {0} | {1} | {2}", item.DisplayName, item.Description, item.Properties["Category"]);
			var bitmap = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(typeof(ImageBrightnessActivity))[typeof(ToolboxBitmapAttribute)];
			Console.WriteLine("Toolbox bitmap: {0}", bitmap.GetImage(typeof(ImageBrightnessActivity)).Size);
			var activity = new ImageBrightnessActivity();
			// Only browsable properties are kept. The same collection is read by name for Image1
			// to Image9 after the run, so those outputs must stay browsable for the lookup to find
			// them.
			var properties = TypeDescriptor.GetProperties(activity, new Attribute[] { BrowsableAttribute.Yes });
			foreach (PropertyDescriptor property in properties)
			{
				Console.WriteLine("{0} | {1} | {2}", property.Category, property.DisplayName, property.Description);
			}
			#endregion Designer

			#region Validation
			// int.Parse reads with the current culture and throws on non-numeric text before any
			// validation happens.
			activity.Brightness = int.Parse(args[1]);
			activity.BrightnessRange = int.Parse(args[2]);
			if (args.Length > 3)
			{
				activity.InputImage = new Bitmap(args[3]);
			}
			var errors = new ValidationErrorCollection();
			activity.Validate(errors);
			foreach (var error in errors)
			{
				Console.WriteLine("Error on {0}: {1}", error.PropertyName, error.ErrorText);
			}
			// Every error is printed before returning, and nothing is run or written.
			if (errors.Count > 0)
			{
				return 1;
			}
			#endregion Validation

			#region Run
			activity.Execute();
			// CreateDirectory does nothing when the folder already exists, and image files already
			// there are overwritten.
			Directory.CreateDirectory(args[0]);
			for (var i = 1; i <= 9; i++)
			{
				var image = (byte[])properties["Image" + i].GetValue(activity);
				// Outputs stay null when a run fails, as with no input image, so such a run writes
				// no files.
				if (image != null)
				{
					File.WriteAllBytes(Path.Combine(args[0], "image" + i + ".jpg"), image);
				}
			}
			Console.WriteLine(activity.Results);
			#endregion Run
			return 0;
		}
	}
}
