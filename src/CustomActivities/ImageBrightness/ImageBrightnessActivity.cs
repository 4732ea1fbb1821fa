/*
 * Produces nine brightness variants of one input bitmap when the workflow runs and publishes them
 * as dependency-property outputs. Validate checks Brightness and BrightnessRange against their
 * bounds. OnExecute computes nine evenly spaced levels around Brightness, scales each level's
 * offset by BrightnessRange, and passes the result to ImageProcessing.ChangeImageBrightness. Each
 * variant is JPEG-encoded and exposed singly (Image1 to Image9) and as the Images array, while the
 * bitmaps go to BrightnessImages. A status entry is serialized to Results in a finally block, so
 * it is written whether the run succeeds, finds no input or throws. The toolbox item class
 * supplies the localized name, description and category the designer shows.
 */
using System;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using Calbevex.BELVIZA.Core;
using System.ComponentModel;
using System.Workflow.ComponentModel.Design;
using Calbevex.BELVIZA.Utilities;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using Calbevex.BELVIZA.i10n;
using System.IO;
using System.Drawing.Drawing2D;

namespace Calbevex.BELVIZA.CustomActivities.ImageBrightness
{
	/// <summary>
	/// This class is passed to the designer (as apposed to the activity) when the activity
	/// is dropped on the workflow
	/// </summary>
	[Serializable]
	public class ImageBrightnessActivityToolboxItem : ActivityToolboxItem
	{
		#region Constructors

		/// <summary>
		/// Reads all three toolbox texts through SR.GetString, which logs an error for a missing
		/// resource and returns whatever the resource manager gave back.
		/// </summary>
		public ImageBrightnessActivityToolboxItem(Type type)
			: base(type)
		{
			this.DisplayName = SR.GetString("ImageBrightnessActivityName");
			this.Description = SR.GetString("ImageBrightnessActivityDesc");
			Properties.Add("Category", SR.GetString("PhotoImageProcessingCategory"));
		}

		#endregion Constructors
	}

	/// <summary>
	/// ImageBrightnessActivity
	/// </summary>
	[ToolboxItem(typeof(ImageBrightnessActivityToolboxItem))]
	[ToolboxBitmap(typeof(ImageBrightnessActivity), "Palette.ico")]
	public class ImageBrightnessActivity : WindowActivity
	{
		#region Constructors

		/// <summary>
		/// The activity name starts as "ImageBrightness", the same text used as the default Title.
		/// </summary>
		public ImageBrightnessActivity()
		{
			Name = "ImageBrightness";
		}

		/// <summary>
		/// Brightness is a signed level. Validate accepts -100 to 100, and with the default 0 the
		/// middle image (Image5) is produced at level 0.
		/// </summary>
		internal const int DefaultBrightness = 0;
		internal const int MinBrightness = -100;
		internal const int MaxBrightness = 100;

		/// <summary>
		/// BrightnessRange is a percentage that scales how far the nine levels spread from
		/// Brightness. Validate accepts 0 to 100, and 0 makes all nine images use the same level.
		/// </summary>
		internal const int DefaultBrightnessRange = 25;
		internal const int MinBrightnessRange = 0;
		internal const int MaxBrightnessRange = 100;
		#endregion Constructors

		#region Properties

		#region Input Properties

		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategoryAttribute("OptionsCategory")]
		[SRDisplayName("ActivityTitleName")]
		[DefaultValue("ImageBrightness")]
		[SRPropertyDescription("ActivityTitleDesc", "string Title")]
		public string Title
		{
			// The registered metadata default is "ImageBrightness", matching the DefaultValue
			// attribute, so the designer treats that value as unchanged.
			get { return ((string)(base.GetValue(TitleProperty))); }
			set { base.SetValue(TitleProperty, value); }
		}
		public static DependencyProperty TitleProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Title", typeof(System.String), typeof(ImageBrightnessActivity), new System.Workflow.ComponentModel.PropertyMetadata("ImageBrightness"));

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategoryAttribute("OptionsCategory")]
		[SRDisplayName("BrightnessName")]
		[SRPropertyDescription("BrightnessDesc", "int Brightness")]
		[DefaultValue(DefaultBrightness)]
		public int Brightness
		{
			// The stored value is not clamped. Range checking happens only in Validate.
			get { return ((int)(base.GetValue(BrightnessProperty))); }
			set { base.SetValue(BrightnessProperty, value); }
		}
		/// <summary>
		/// The metadata default must stay equal to DefaultBrightness in the DefaultValue attribute,
		/// or the designer will serialize the default as a changed value.
		/// </summary>
		public static DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(System.Int32), typeof(ImageBrightnessActivity), new PropertyMetadata(DefaultBrightness));

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategoryAttribute("OptionsCategory")]
		[SRDisplayName("BrightnessRangeName")]
		[SRPropertyDescription("BrightnessRangeDesc", "int BrightnessRange")]
		[DefaultValue(DefaultBrightnessRange)]
		public int BrightnessRange
		{
			// Used in OnExecute as a percentage of each level's distance from Brightness. For
			// example, 50 halves every offset.
			get { return ((int)(base.GetValue(BrightnessRangeProperty))); }
			set { base.SetValue(BrightnessRangeProperty, value); }
		}
		/// <summary>
		/// The default of 25 means the outer images differ from Brightness by 25 levels, not by
		/// 100.
		/// </summary>
		public static DependencyProperty BrightnessRangeProperty = DependencyProperty.Register("BrightnessRange", typeof(System.Int32), typeof(ImageBrightnessActivity), new PropertyMetadata(DefaultBrightnessRange));

		[System.ComponentModel.Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[SRPropertyDescription("InputImageDesc", "Image InputImage")]
		[SRDisplayName("InputImageName")]
		[SRCategoryAttribute("InputCategory")]
		[DefaultValue(null)]
		public Image InputImage
		{
			// Registered without metadata, so it is null until bound or set. OnExecute fails the
			// run when it is null and casts it to Bitmap otherwise.
			get { return ((Image)(base.GetValue(InputImageProperty))); }
			set { base.SetValue(InputImageProperty, value); }
		}
		public static DependencyProperty InputImageProperty = System.Workflow.ComponentModel.DependencyProperty.Register("InputImage", typeof(System.Drawing.Image), typeof(ImageBrightnessActivity));

		#endregion Input Properties

		#region Output Properties

		#region Version 1
		[ReadOnly(true)]
		[Browsable(true)]
		[Editor(typeof(BindUITypeEditor), typeof(UITypeEditor))]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRPropertyDescription("ProcessedImageDesc", "Image[] BrightnessImages")]
		[SRDisplayName("OutputImageName")]
		[DefaultValue(null)]
		public Image[] BrightnessImages
		{
			// Holds the nine Bitmap objects from the last successful run, in the same order as
			// Images.
			get { return ((Image[])(base.GetValue(BrightnessImagesProperty))); }
			set
			{
				// Don't forget to dispose old ones
				if (BrightnessImages != null)
				{
					// Every image in the previously stored array is disposed before the new array
					// is stored. Any other holder of those bitmaps can then no longer use them.
					foreach(Image image in BrightnessImages)
					{
						image.Dispose();
					}
					// The old value is cleared first so the property never holds an array of
					// disposed images, even briefly.
					base.SetValue(BrightnessImagesProperty, null);
				}
				base.SetValue(BrightnessImagesProperty, value);
			}
		}
		public static DependencyProperty BrightnessImagesProperty = System.Workflow.ComponentModel.DependencyProperty.Register("BrightnessImages", typeof(System.Drawing.Image[]), typeof(ImageBrightnessActivity));

		[ReadOnly(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(null)]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[][] Images")]
		[System.ComponentModel.Browsable(true)]
		public byte[][] Images
		{
			// After a successful run this is the same array object whose elements are also stored
			// in Image1 to Image9. The byte arrays are shared, not copied.
			get { return ((byte[][])(base.GetValue(ImagesProperty))); }
			set { base.SetValue(ImagesProperty, value); }
		}
		public static DependencyProperty ImagesProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Images", typeof(byte[][]), typeof(ImageBrightnessActivity));

		[ResultPropertyAttribute(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(null)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image1")]
		[Browsable(true)]
		[ReadOnly(true)]
		public byte[] Image1
		{
			// Element 0 of Images, the darkest variant. Its level is Brightness minus
			// BrightnessRange, so with the defaults it is -25.
			get { return ((byte[])(base.GetValue(Image1Property))); }
			set { base.SetValue(Image1Property, value); }
		}
		public static DependencyProperty Image1Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image1", typeof(byte[]), typeof(ImageBrightnessActivity));

		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(null)]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image2")]
		[Browsable(true)]
		[ReadOnly(true)]
		public byte[] Image2
		{
			get { return ((byte[])(base.GetValue(Image2Property))); }
			set { base.SetValue(Image2Property, value); }
		}
		public static DependencyProperty Image2Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image2", typeof(byte[]), typeof(ImageBrightnessActivity));

		[Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image3")]
		[DefaultValue(null)]
		[ReadOnly(true)]
		public byte[] Image3
		{
			get { return ((byte[])(base.GetValue(Image3Property))); }
			set { base.SetValue(Image3Property, value); }
		}
		public static DependencyProperty Image3Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image3", typeof(byte[]), typeof(ImageBrightnessActivity));

		[Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image4")]
		[DefaultValue(null)]
		[ReadOnly(true)]
		public byte[] Image4
		{
			get { return ((byte[])(base.GetValue(Image4Property))); }
			set { base.SetValue(Image4Property, value); }
		}
		public static DependencyProperty Image4Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image4", typeof(byte[]), typeof(ImageBrightnessActivity));


		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResultProperty(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image5")]
		[DefaultValue(null)]
		[ReadOnly(true)]
		[Browsable(true)]
		public byte[] Image5
		{
			// Element 4 of Images. Its offset is zero, so it is produced at exactly the Brightness
			// level.
			get { return ((byte[])(base.GetValue(Image5Property))); }
			set { base.SetValue(Image5Property, value); }
		}
		public static DependencyProperty Image5Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image5", typeof(byte[]), typeof(ImageBrightnessActivity));


		[ResultProperty(true)]
		[Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ReadOnly(true)]
		[DefaultValue(null)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image6")]
		public byte[] Image6
		{
			get { return ((byte[])(base.GetValue(Image6Property))); }
			set { base.SetValue(Image6Property, value); }
		}
		public static DependencyProperty Image6Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image6", typeof(byte[]), typeof(ImageBrightnessActivity));

		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image7")]
		[Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(null)]
		[ResultProperty(true)]
		[ReadOnly(true)]
		public byte[] Image7
		{
			get { return ((byte[])(base.GetValue(Image7Property))); }
			set { base.SetValue(Image7Property, value); }
		}
		public static DependencyProperty Image7Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image7", typeof(byte[]), typeof(ImageBrightnessActivity));

		[Browsable(true)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image8")]
		[DefaultValue(null)]
		[ResultProperty(true)]
		[ReadOnly(true)]
		public byte[] Image8
		{
			get { return ((byte[])(base.GetValue(Image8Property))); }
			set { base.SetValue(Image8Property, value); }
		}
		public static DependencyProperty Image8Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image8", typeof(byte[]), typeof(ImageBrightnessActivity));


		[DefaultValue(null)]
		[Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ResultProperty(true)]
		[Browsable(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("OutputByteImageName")]
		[SRPropertyDescription("ProcessedImageDesc", "byte[] Image9")]
		[ReadOnly(true)]
		public byte[] Image9
		{
			// Element 8 of Images, the brightest variant. Its level is Brightness plus
			// BrightnessRange, so with the defaults it is 25.
			get { return ((byte[])(base.GetValue(Image9Property))); }
			set { base.SetValue(Image9Property, value); }
		}
		public static DependencyProperty Image9Property = System.Workflow.ComponentModel.DependencyProperty.Register("Image9", typeof(byte[]), typeof(ImageBrightnessActivity));

		[Browsable(true)]
		[ResultProperty(true)]
		[ReadOnly(true)]
		[SRCategoryAttribute("OutputCategory")]
		[SRDisplayName("ResultsName")]
		[SRPropertyDescription("ResultsDesc", "string Results")]
		public string Results
		{
			// XML text from Utils.ToXml of the run's ImageBrightnessResults. It carries a Success
			// entry holding "True" or "False" plus a note.
			get { return ((string)(base.GetValue(ResultsProperty))); }
			set { base.SetValue(ResultsProperty, value); }
		}
		public static DependencyProperty ResultsProperty = System.Workflow.ComponentModel.DependencyProperty.Register("Results", typeof(System.String), typeof(ImageBrightnessActivity));

		#endregion Version 1

		#endregion Output Properties

		#endregion Properties

		#region Working properties
		/// <summary>
		/// Released and cleared by WrapUp at the end of each run.
		/// </summary>
		private MemoryStream FullInputMemoryStream;
		/// <summary>
		/// Recomputed at the start of every run that has an input image. It holds nine levels 25
		/// apart, from Brightness - 100 up to Brightness + 100.
		/// </summary>
		private int[] Brightnesses;

		#endregion Working properties

		#region Methods

		#region Activity overrides

		/// <summary>
		/// Method: Validate
		/// Description: Validates the activity
		/// </summary>
		/// <param name="errors">validation errors</param>
		public override void Validate(ValidationErrorCollection errors)
		{
			base.Validate(errors);

			// Both checks add non-warning errors with error number 0, tagged with the property
			// name so the designer can show them on the right field.
			if (Brightness < MinBrightness || Brightness > MaxBrightness)
			{
				errors.Add(new ValidationError(string.Format(SR.GetString("ValueNotInRange"), MinBrightness, MaxBrightness), 0, false, "Brightness"));
			}

			if (BrightnessRange < MinBrightnessRange || BrightnessRange > MaxBrightnessRange)
			{
				errors.Add(new ValidationError(string.Format(SR.GetString("ValueNotInRange"), MinBrightnessRange, MaxBrightnessRange), 0, false, "BrightnessRange"));
			}
		}

		/// <summary>
		/// Method: Execute
		/// Description: Creates the brightness variations of the input image
		/// </summary>
		protected override void OnExecute()
		{
			Language.MyCulture();
			// Collects the status entries that the finally block serializes into Results.
			var results = new ImageBrightnessResults();
			try
			{
				// Make sure we don't block because of the Wait for idle and invokeonui. 
				// This also takes care of setting the wait for idle on progamatically created activities
				// and things
				this.IsBlocking = false;

				// Logs the error, records Success as False and returns. The finally block still
				// writes Results, and all image outputs keep the values from any earlier run.
				if (InputImage == null)
				{
					Log.WriteError("Image is not set.");
					results.AddElement(Strings.Success, false.ToString(), "Image is not set.");
					return;
				}

				// We always produce the same number of images
				const int imageCount = 9;
				Brightnesses = new int[imageCount];
				// With Brightness 0 the levels are -100, -75, ... 100. Since i * 200 is divided by
				// 8, each step is exactly 25.
				for ( var i = 0; i < imageCount; ++i)
				{
					// Evenly spread from Brightness - 100 to Brightness + 100
					Brightnesses[i] = Brightness + MinBrightness + i * (MaxBrightness - MinBrightness) / (imageCount -1);
				}

				var brightenedImages = new System.Drawing.Image[imageCount];
				var buffers = new byte[imageCount][];

				// All nine buffers use the same format, JPEG.
				ImageFormat outputFormat = ImageFormat.Jpeg;
				for (var count = 0; count < imageCount; count++)
				{
					// The level's distance from Brightness is scaled by the range in percent.
					// Example: Brightness 0 and range 25 with level -100 gives 25 * -100 / 100 = -25,
					// and with level 75 gives 18, since integer division truncates toward zero.
					// The input must be a Bitmap or the cast throws.
					var bitmap = ImageProcessing.ChangeImageBrightness((Bitmap)InputImage, Brightness + BrightnessRange * (Brightnesses[count] - Brightness) / MaxBrightness);
					brightenedImages[count] = bitmap;
					// Each bitmap is kept as well as encoded: the object goes to BrightnessImages
					// and the bytes go to Images and ImageN.
					buffers[count] = Utils.ToBytes( bitmap, outputFormat, false, 96);
				}

				// Straight-up mapping of images in same order as buffer/images
				Image1 = buffers[0];
				Image2 = buffers[1];
				Image3 = buffers[2];
				Image4 = buffers[3];
				Image5 = buffers[4];
				Image6 = buffers[5];
				Image7 = buffers[6];
				Image8 = buffers[7];
				Image9 = buffers[8];

				// The empty note marks success. Failure entries put the error text in the note.
				results.AddElement(Strings.Success, true.ToString(), "");
				Images = buffers;
				// Assigned last, and its setter disposes the bitmaps of the previous run.
				BrightnessImages = brightenedImages;
			}
			catch (Exception ex)
			{
				Log.WriteError(ex);
				// Only the exception message goes into Results. The full exception is written to
				// the log.
				results.AddElement(Strings.Success, false.ToString(), ex.Message);
			}
			finally
			{
				// Runs after the early return and after any exception, so Results always describes
				// the latest run.
				Results = Utils.ToXml(results);
				WrapUp();
			}
		}
		/// <summary>
		/// Disposes the working stream if one is set, then nulls it so that a repeated call does
		/// nothing.
		/// </summary>
		private void WrapUp()
		{
			if (FullInputMemoryStream != null)
			{
				FullInputMemoryStream.Dispose();
				FullInputMemoryStream = null;
			}
		}
		#endregion Activity overrides

		#endregion Methods
	}
}
