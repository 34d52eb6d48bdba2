using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security;
using System.Windows.Forms;
using Agilent.SignalStudio.Common.WorkingMemory;
using PcLicensing;

namespace Agilent.SignalStudio.N7624
{
	/// <summary>
	/// The application's API. In Server mode it is published over .NET remoting on a TCP port.
	/// </summary>
	public class N7624API : MarshalByRefObject
	{
		public enum ApplicationMode
		{
			Standalone,
			Server
		}

		/// <summary>
		/// A client reaches the server-mode API at tcp://HOST:PORT/ followed by this URI.
		/// </summary>
		public const string ObjectUri = "N7624API";

		private static readonly AssemblyName m_AssemblyName = typeof(N7624API).Assembly.GetName();

		public N7624API(ApplicationMode mode, int portNumber)
		{
			Directory.CreateDirectory(WorkingMemory.GetWorkingDirectory());

			if (mode == ApplicationMode.Server)
			{
				ChannelServices.RegisterChannel(new TcpChannel(portNumber), false);
				RemotingServices.Marshal(this, ObjectUri);
			}
		}

		/// <summary>
		/// No lease, so the published API stays reachable for as long as the program runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public static void PcLicenseConnect()
		{
			if (!PcLicenseService.Connect(m_AssemblyName.Name))
				throw new SecurityException("No PC license was granted to " + m_AssemblyName.Name + ".");
		}

		public static void PcLicenseFinish()
		{
			PcLicenseService.Finish(m_AssemblyName.Name);
		}

		public string ApplicationName
		{
			get{return m_AssemblyName.Name;}
		}

		public string ApplicationVersion
		{
			get{return m_AssemblyName.Version.ToString();}
		}

		public Form GetMainWindow()
		{
			Form mainWindow = new Form();
			mainWindow.Text = ApplicationName;
			return mainWindow;
		}
	}
}
