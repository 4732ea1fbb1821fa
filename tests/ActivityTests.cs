/*
 * Exercises ImageBrightnessActivity along the paths the host takes: designer texts through the
 * toolbox item and TypeDescriptor, Validate into a ValidationErrorCollection, and Execute followed
 * by reading the nine encoded images, Images, BrightnessImages and Results. Filled and Run build
 * every run's input: a 4x4 bitmap of one colour, and a run that sets BrightnessRange only when one
 * is passed. The rule tests trace pixel arithmetic through ImageProcessing.ChangeImageBrightness
 * and through the levels the activity derives from Brightness and BrightnessRange.
 */
using System.ComponentModel;
using System.Drawing;
using System.Workflow.ComponentModel.Compiler;
using Calbevex.BELVIZA.CustomActivities.ImageBrightness;
using Calbevex.BELVIZA.Utilities;
using Xunit;

namespace Calbevex.BELVIZA.Tests
{
	public class ActivityTests
	{
		/// <summary>
		/// Every pixel gets the colour, so any coordinate inside the 4x4 area reads it. The
		/// Graphics is disposed before return, and the bitmap passes to the caller.
		/// </summary>
		private static Bitmap Filled(Color color)
		{
			var bitmap = new Bitmap(4, 4);
			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(color);
			}
			return bitmap;
		}

		/// <summary>
		/// Brightness is never set here, so it keeps its default, which the middle-image check
		/// below shows leaves grey 128 unchanged.
		/// </summary>
		private static ImageBrightnessActivity Run(Bitmap input, int? brightnessRange = null)
		{
			var activity = new ImageBrightnessActivity { InputImage = input };
			if (brightnessRange.HasValue)
			{
				activity.BrightnessRange = brightnessRange.Value;
			}
			activity.Execute();
			return activity;
		}

		#region Designer and run

		[Fact]
		public void ToolboxShowsResourceTexts()
		{
			var item = new ImageBrightnessActivityToolboxItem(typeof(ImageBrightnessActivity));
			Assert.Equal("Image Brightness", item.DisplayName);
			Assert.Equal("Changes the brightness of an image", item.Description);
			Assert.Equal("PhotoImageProcessing", item.Properties["Category"]);
			var bitmap = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(typeof(ImageBrightnessActivity))[typeof(ToolboxBitmapAttribute)];
			Assert.Equal(new Size(16, 16), bitmap.GetImage(typeof(ImageBrightnessActivity)).Size);
		}

		[Fact]
		public void PropertyGridShowsResourceTexts()
		{
			var properties = TypeDescriptor.GetProperties(new ImageBrightnessActivity());
			Assert.Equal("Options", properties["Brightness"].Category);
			Assert.Equal("Brightness", properties["Brightness"].DisplayName);
			Assert.Equal("Brightness as a percent. Brighten : a positive number; Darken: a negative number (Property: int Brightness)", properties["Brightness"].Description);
			Assert.Equal("Input", properties["InputImage"].Category);
			Assert.Equal("Input Image", properties["InputImage"].DisplayName);
			Assert.Equal("Output", properties["Image1"].Category);
			Assert.Equal("JPG Image", properties["Image1"].DisplayName);
			Assert.Equal("Processed image (Property: byte[] Image1)", properties["Image1"].Description);
		}

		[Fact]
		public void ValidateRejectsValuesOutOfRange()
		{
			// 101 is one past the upper Brightness bound, while a range of 100 sits exactly on its
			// own upper bound, so exactly one error comes back.
			var activity = new ImageBrightnessActivity { Brightness = 101, BrightnessRange = 100 };
			var errors = new ValidationErrorCollection();
			activity.Validate(errors);
			Assert.Equal("Brightness", Assert.Single(errors).PropertyName);
			Assert.Equal("Value must be in the range: [-100,100]", errors[0].ErrorText);

			// -100 is the lower Brightness bound and passes, so only the range of -1 fails.
			activity = new ImageBrightnessActivity { Brightness = -100, BrightnessRange = -1 };
			errors = new ValidationErrorCollection();
			activity.Validate(errors);
			Assert.Equal("BrightnessRange", Assert.Single(errors).PropertyName);
			Assert.Equal("Value must be in the range: [0,100]", errors[0].ErrorText);

			// Zero is the lowest accepted range.
			activity.BrightnessRange = 0;
			errors = new ValidationErrorCollection();
			activity.Validate(errors);
			Assert.Empty(errors);
		}

		[Fact]
		public void RunMakesNineImagesOfRisingBrightness()
		{
			var activity = Run(Filled(Color.FromArgb(128, 128, 128)));
			var images = new[] { activity.Image1, activity.Image2, activity.Image3, activity.Image4, activity.Image5, activity.Image6, activity.Image7, activity.Image8, activity.Image9 };
			Assert.Equal(images, activity.Images);
			Assert.All(images, Assert.NotEmpty);
			Assert.Equal(9, activity.BrightnessImages.Length);
			// Each image must be strictly brighter than the one before. Since a range of zero
			// gives nine equal images, this also requires the default range to be above zero.
			for (var i = 1; i < 9; i++)
			{
				Assert.True(((Bitmap)activity.BrightnessImages[i]).GetPixel(0, 0).R > ((Bitmap)activity.BrightnessImages[i - 1]).GetPixel(0, 0).R);
			}
			// Index 4 is the middle of the nine and stays at Brightness, here the default, so grey
			// 128 comes back unchanged.
			Assert.Equal(128, ((Bitmap)activity.BrightnessImages[4]).GetPixel(0, 0).R);
			Assert.Contains("<value>True</value>", activity.Results);
		}

		[Fact]
		public void RunWithoutImageReportsFailure()
		{
			// A missing image does not throw. The failure is reported in Results, and every output
			// stays null.
			var activity = Run(null);
			Assert.Contains("<value>False</value>", activity.Results);
			Assert.Contains("Image is not set.", activity.Results);
			Assert.Null(activity.Image1);
			Assert.Null(activity.Images);
			Assert.Null(activity.BrightnessImages);
		}

		#endregion Designer and run

		#region Rules

		[Fact]
		public void BrightnessChangeMovesAndClampsChannels()
		{
			var input = Filled(Color.FromArgb(10, 128, 250));
			// At 10 percent the offset is 10 * 255 / 100 = 25, giving 35, 153, and 250 + 25
			// clamped to 255. At -10 the division truncates toward zero to -25, so 10 - 25 clamps
			// to 0.
			Assert.Equal(Color.FromArgb(35, 153, 255), ImageProcessing.ChangeImageBrightness(input, 10).GetPixel(1, 1));
			Assert.Equal(Color.FromArgb(0, 103, 225), ImageProcessing.ChangeImageBrightness(input, -10).GetPixel(1, 1));
			// The input bitmap keeps its pixels, because the result is a separate bitmap.
			Assert.Equal(Color.FromArgb(10, 128, 250), input.GetPixel(1, 1));
		}

		[Fact]
		public void LevelsAreScaledByTheRange()
		{
			var input = Filled(Color.FromArgb(128, 128, 128));
			// A range of zero collapses all nine levels onto Brightness, here the default, so
			// every image keeps 128.
			Assert.All(Run(input, 0).BrightnessImages, image => Assert.Equal(128, ((Bitmap)image).GetPixel(0, 0).R));
			// Level 75 at range 25 truncates to 18 percent: 18 * 255 / 100 = 45.
			Assert.Equal(128 + 45, ((Bitmap)Run(input, 25).BrightnessImages[7]).GetPixel(0, 0).R);
			// The middle image stays at Brightness: 40 percent is 40 * 255 / 100 = 102.
			var activity = new ImageBrightnessActivity { InputImage = input, Brightness = 40 };
			activity.Execute();
			Assert.Equal(128 + 102, ((Bitmap)activity.BrightnessImages[4]).GetPixel(0, 0).R);
		}

		[Fact]
		public void SecondRunDisposesFirstRunsImages()
		{
			var activity = Run(Filled(Color.Gray));
			var first = activity.BrightnessImages;
			activity.Execute();
			Assert.NotSame(first, activity.BrightnessImages);
			// A disposed GDI+ bitmap throws ArgumentException on property access, which is how the
			// test sees that the first run's images were released.
			Assert.Throws<System.ArgumentException>(() => first[0].Width);
		}

		#endregion Rules
	}
}
