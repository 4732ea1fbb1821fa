using System.Globalization;
using System.Threading;

namespace Calbevex.BELVIZA.i10n
{
	/// <summary>
	/// Language - the culture the activities run in.
	/// </summary>
	public static class Language
	{
		/// <summary>
		/// Sets the running thread's culture and UI culture to the user's installed UI culture.
		/// </summary>
		public static void MyCulture()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InstalledUICulture;
			Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
		}
	}
}
