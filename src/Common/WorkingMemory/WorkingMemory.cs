using System;
using System.Diagnostics;
using System.IO;

namespace Agilent.SignalStudio.Common.WorkingMemory
{
	/// <summary>
	/// Locates the folder where the running program keeps its working files.
	/// </summary>
	public class WorkingMemory
	{
		/// <summary>
		/// One folder per process under the user's temp folder, so one instance's exit does not
		/// delete another's.
		/// </summary>
		public static string GetWorkingDirectory()
		{
			return Path.Combine(Path.GetTempPath(), "WorkingMemory." + Process.GetCurrentProcess().Id);
		}
	}
}
