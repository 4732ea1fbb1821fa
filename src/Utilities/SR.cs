using System.Reflection;
using System;
using System.Text;
using System.Resources;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Drawing.Design;
using System.Threading;
using System.Globalization;

namespace Calbevex.BELVIZA.Utilities
{
	/// <summary>
	/// SR - Localized string lookup for the activities of this assembly.
	/// Uses the first resource type in the assembly whose name ends with "Strings".
	/// </summary>
	internal class SR
	{
		static System.Resources.ResourceManager ResourceManager;

		static SR()
		{
			// The resource type is found by scanning this assembly, so adding any other type whose
			// full name ends with "Strings" can change which resources are used, depending on the
			// order GetTypes returns them.
			Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			foreach (Type type in thisAssembly.GetTypes())
			{
				if (type.FullName.EndsWith("Strings"))
				{
					ResourceManager = new System.Resources.ResourceManager(type.FullName,thisAssembly);
					return;
				}
			}
			// A throw here fails the type initializer, so every later use of SR raises
			// TypeInitializationException instead of this message.
			throw new System.Exception("No Resource found with Strings");
		}

		/// <summary>
		/// GetString - global string fetch routine
		/// </summary>
		/// <param name="stringID">the ID of the string to fetch</param>
		/// <returns>the String.  If it's empty, a resource is missing</returns>
		public static string GetString(string stringID)
		{
			// Looks up strings in the calling thread's UI culture, so results depend on the
			// culture set before the call.
			CultureInfo myCI = Thread.CurrentThread.CurrentUICulture;
			string s = ResourceManager.GetString(stringID, myCI);
			// A missing ID is logged and null or empty is returned instead of throwing, so callers
			// that format or concatenate the result get a blank or "" text.
			if (string.IsNullOrEmpty(s))
			{
				Log.WriteError(string.Format("Missing string resource: {0}.\nAssembly: {1}.", stringID, System.Reflection.Assembly.GetExecutingAssembly().FullName));
			}
			return s;
		}
		///special method that will either Get a string OR return the string text passed in.  This is used for Label text that we
		/// Want to be localizable, but can fall back to the old way of setting it if not localizable yet.
		public static string GetOrReturnString(string text)
		{
			// Null or whitespace text is returned unchanged without a lookup. Text that matches no
			// resource key is also returned as given, so plain labels pass through.
			if (!string.IsNullOrWhiteSpace(text))
			{
				CultureInfo myCI = Thread.CurrentThread.CurrentUICulture;
				string s = ResourceManager.GetString(text, myCI);
				if (!string.IsNullOrEmpty(s))
				{
					text = s;
				}
			}
			return text;
		}

	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal class SRCategoryAttribute : CategoryAttribute
	{
		public SRCategoryAttribute(string stringID)
			: base(stringID)
		{ }

		/// <summary>
		/// The base CategoryAttribute calls this once, with the ID given to the constructor, to get
		/// the shown category name.
		/// </summary>
		protected override string GetLocalizedString(string stringID)
		{
			return SR.GetString(stringID);
		}
	}

	/// <summary>
	/// Implements the localized version of the DefaultValueAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal class SRDefaultValueAttribute : DefaultValueAttribute
	{
		/// <summary>
		/// The default value is resolved once, when the attribute is constructed, in whatever UI
		/// culture is current then. It is not looked up again later.
		/// </summary>
		public SRDefaultValueAttribute(string stringID)
			: base(SR.GetString(stringID))
		{ }
	}

	/// <summary>
	/// Implements the localized version of the DescriptionAttributeAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal class SRDescriptionAttribute : DescriptionAttribute
	{
		private bool Localized;
		public SRDescriptionAttribute(string stringID)
			: base(stringID)
		{
			Localized = false;
		}

		public override string Description
		{
			get
			{
				// Localized once, on first read, in the culture current at that moment.
				// DescriptionValue then holds the text instead of the ID, so the flag keeps it
				// from being looked up a second time.
				if (!Localized)
				{
					Localized = true;
					DescriptionValue = SR.GetString(DescriptionValue);
				}
				return base.Description;
			}
		}
	}

	/// <summary>
	/// Implements the localized version of the DisplayNameAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal class SRDisplayNameAttribute : DisplayNameAttribute
	{
		private bool Localized;
		public SRDisplayNameAttribute(string stringID)
			: base(stringID)
		{
			Localized = false;
		}

		public override string DisplayName
		{
			get
			{
				// Same one-time, first-read lookup as the description. The stored ID is replaced
				// by the localized name.
				if (!Localized)
				{
					Localized = true;
					DisplayNameValue = SR.GetString(DisplayNameValue);
				}
				return base.DisplayName;
			}
		}
	}

	/// <summary>
	/// SRPropertyDescriptionAttribute. Localized description followed by the property name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal class SRPropertyDescriptionAttribute : DescriptionAttribute
	{
		private bool Localized;
		private string PropertyName;
		public SRPropertyDescriptionAttribute(string stringID, string propertyName)
			: base(stringID)
		{
			Localized = false;
			PropertyName = propertyName;
		}

		public override string Description
		{
			get
			{
				if (!Localized)
				{
					Localized = true;
					// The property name is appended after the lookup, so it always shows even when
					// the resource is missing.
					DescriptionValue = SR.GetString(DescriptionValue) + " (Property: " + PropertyName + ")";
				}
				return base.Description;
			}
		}
	}

}
