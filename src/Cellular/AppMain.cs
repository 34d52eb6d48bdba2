/*
 * Starts the program in one of two modes picked from the command line. With "-s <port>" it runs a
 * ServerForm that hosts the API as a remoting server on that TCP port; otherwise it runs the API's
 * standalone main window. The PC license is connected before either mode runs and finished after
 * the window closes. The working directory is then deleted. A SecurityException anywhere in this
 * sequence is shown in a message box instead.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Runtime.CompilerServices;
using Agilent.SignalStudio.N7624;
using Agilent.SignalStudio.Common.WorkingMemory;
namespace Agilent.SignalStudio.Cellular
{

	/// <summary>
	/// Summary description for AppMain.
	/// </summary>
	public class AppMain
	{
		#region Primary Entry Method
		[STAThread]
		static void Main()
		{
			// The user's culture is saved as the default for threads created later, before the
			// main thread is forced to en-US below.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture;
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;

			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

			try
			{
				int portNumber=-1;
				string[] args = System.Environment.GetCommandLineArgs();
				if (args != null)
				{
					// Set after a "-s" or "/s" so that the next argument is read as the port. For
					// "app -s 7624", portNumber becomes 7624. A non-numeric value, or "-s" as the
					// last argument, leaves -1 and so selects standalone mode.
					bool BneedNum = false;
					foreach (string curArg in args)
					{										 
						string shortArg = "";
						// Only the first two upper-cased characters are compared, so "-server"
						// also matches "-S". Arguments shorter than two characters fall to
						// default.
						if (curArg.Length >= 2)
							shortArg = curArg.ToUpper().Substring(0,2);

						if (BneedNum)
						{
							try
							{
								portNumber = Convert.ToInt32(curArg);
							}
							catch
							{
								portNumber=-1;
							}
							BneedNum = false;
						}
						
						switch (shortArg)
						{
							case "/S":
							case "-S":
								BneedNum = true;
								break;							
							case "-?":
							case "/?":
								m_ShowCommandlineArguments();
								return;
							default:
								BneedNum = false;
								break;
						}
					}
				}
				
				N7624API.PcLicenseConnect();

				// -1 is the marker for standalone mode.
				if (portNumber!=-1)
				{
					Application.Run(new ServerForm(portNumber));
				}
				else
				{					
					N7624API api = new N7624API(N7624API.ApplicationMode.Standalone,portNumber);
					Application.Run(api.GetMainWindow());
				}	

				// This and the directory cleanup run only if Application.Run returns without
				// throwing.
				N7624API.PcLicenseFinish();

				string workingDir = WorkingMemory.GetWorkingDirectory();
				if (Directory.Exists(workingDir))
				{
					Directory.Delete(workingDir,true);
				}
			}
			catch (System.Security.SecurityException SecEx)
			{
				string ms = SecEx.Message + "\n\nRefer to the Signal Studio Installation Guide for further details.";
				MessageBox.Show(ms, "Security Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
		}

		private static void m_ShowCommandlineArguments()
		{
			// The usage text shows only the executable's file name, the part after the last
			// backslash.
			string org =System.Environment.GetCommandLineArgs()[0];
			string fileName = org.Substring(org.LastIndexOf('\\')+1);   
			
			string msg = fileName + " [-s port#]\n" +
						 "-s\tStarts with the .NET remoting service with the specified TCP portnumber.\n" +
						 "\tport# must be specified.\n" +
						 "\tEx. " + fileName + " -s 7624\n\n";  

			MessageBox.Show(msg, "Usage");
		}
		#endregion
	}
}
