using System;

namespace Calbevex.BELVIZA.Utilities
{
	/// <summary>
	/// Log - writes errors to standard error.
	/// </summary>
	public static class Log
	{
		public static void WriteError(string message)
		{
			Console.Error.WriteLine(message);
		}

		public static void WriteError(Exception ex)
		{
			Console.Error.WriteLine(ex);
		}
	}
}
