/*
 * Tests the program from outside, by starting it as a separate process and watching for its
 * windows, and from inside, through the API, the working folder and the property bag. ShowsWindow
 * polls the X window list until the titled window appears or about twenty seconds pass, then kills
 * the process. ServerFixture picks a free loopback port and builds one ServerForm on it, which all
 * ServerTests share. Tests run one at a time, so tests that build N7624API in this process never
 * share the working folder that one of them deletes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using Agilent.SignalStudio;
using Agilent.SignalStudio.Common.Component;
using Agilent.SignalStudio.Common.WorkingMemory;
using Agilent.SignalStudio.N7624;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	// Starts the program as its user does and tells whether a window titled `title` shows.
	static bool ShowsWindow(string arguments, string title)
	{
		// The title is quoted because the window listing prints names in quotes, so a longer title
		// that merely contains it does not match.
		string windows = "", quotedTitle = "\"" + title + "\"";
		using (Process app = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(N7624API).Assembly.Location + "\" " + arguments) { UseShellExecute = false }))
		{
			// At most 100 polls 200 ms apart, about 20 seconds, stopping as soon as the title
			// appears.
			for (int i = 0; i < 100 && !windows.Contains(quotedTitle); i++)
			{
				Thread.Sleep(200);
				Process list = Process.Start(new ProcessStartInfo("xwininfo", "-root -children") { UseShellExecute = false, RedirectStandardOutput = true });
				windows = list.StandardOutput.ReadToEnd();
				list.WaitForExit();
			}
			// The program is killed whatever the outcome, so no test leaves it running.
			app.Kill();
		}
		return windows.Contains(quotedTitle);
	}

	[Fact]
	public void UsageShowsBeforeTheLicenceIsAsked()
	{
		// Passes only if -? is handled before the licence is asked for, since the licence is
		// refused.
		Assert.True(ShowsWindow("-?", "Usage"));
	}

	[Fact]
	public void RefusedLicenceShowsTheBoxAndOpensNoServer()
	{
		int port = ServerFixture.FreePort();
		Assert.True(ShowsWindow("-s " + port, "Security Exception"));
		// The connection fails only if nothing listens on the port, which shows that the refusal
		// stopped the server from starting.
		Assert.Throws<SocketException>(() => new TcpClient("localhost", port));
	}

	[Fact]
	public void PcLicenseConnectRefuses()
	{
		Assert.Throws<SecurityException>(() => N7624API.PcLicenseConnect());
	}

	[Fact]
	public void StandaloneApiRunsTheMainWindowAndPublishesNothing()
	{
		// The port is unused in Standalone mode, so -1 is never given to a channel.
		N7624API api = new N7624API(N7624API.ApplicationMode.Standalone, -1);
		using (Form window = api.GetMainWindow())
		{
			window.Show();
			Assert.Equal("N7624", window.Text);
		}
		// A null URI shows the API was never marshaled for remoting.
		Assert.Null(RemotingServices.GetObjectUri(api));
	}

	[Fact]
	public void ApiMakesThisProcessWorkingFolder()
	{
		// The folder is deleted first so that the check below proves the constructor creates it.
		if (Directory.Exists(WorkingMemory.GetWorkingDirectory()))
			Directory.Delete(WorkingMemory.GetWorkingDirectory(), true);
		new N7624API(N7624API.ApplicationMode.Standalone, -1);
		Assert.True(Directory.Exists(WorkingMemory.GetWorkingDirectory()));
		Assert.Contains(Process.GetCurrentProcess().Id.ToString(), WorkingMemory.GetWorkingDirectory());
		Directory.Delete(WorkingMemory.GetWorkingDirectory(), true);
	}

	[Fact]
	public void BagRowsFollowTheirSpecsAndHandlers()
	{
		PropertyBag bag = new PropertyBag();
		PropertySpec spec = new PropertySpec("Level", typeof(int), "Group", "A level", 5);
		bag.Properties.Add(spec);
		PropertySpecEventArgs written = null;
		bag.GetValue += (sender, e) => { };
		bag.SetValue += (sender, e) => written = e;
		PropertyDescriptor row = TypeDescriptor.GetProperties(bag)["Level"];

		Assert.False(row.IsReadOnly);
		Assert.Equal("Group", row.Category);
		// The GetValue handler leaves e.Value unchanged, so the spec's default of 5 comes back.
		Assert.Equal(5, row.GetValue(bag));
		row.SetValue(bag, 7);
		Assert.Same(spec, written.Property);
		Assert.Equal(7, written.Value);
	}
}

public class ServerFixture : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor body, so Form is built with this port.
	/// </summary>
	public readonly int Port = FreePort();
	public readonly ServerForm Form;

	public ServerFixture()
	{
		Form = new ServerForm(Port);
	}

	public static int FreePort()
	{
		// Port 0 lets the system choose a free port, which is released by Stop before it is
		// returned.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		Form.Dispose();
	}
}

public class ServerTests : IClassFixture<ServerFixture>
{
	private ServerFixture m_server;

	public ServerTests(ServerFixture server)
	{
		m_server = server;
	}

	[Fact]
	public void ServerWindowShowsItsFourReadOnlyRowsAndExitCloses()
	{
		ServerForm form = m_server.Form;
		// Searches all child controls for the control with that name; indexing [0] throws if none
		// is found.
		PropertyGrid grid = (PropertyGrid)form.Controls.Find("m_PropertyGrid", true)[0];
		PropertyDescriptorCollection rows = TypeDescriptor.GetProperties(grid.SelectedObject);

		Assert.Equal("N7624", form.Text);
		Assert.Equal(4, rows.Count);
		Assert.Equal("N7624", rows["Application Name"].GetValue(grid.SelectedObject));
		Assert.Equal("1.0.0.0", rows["Application Version"].GetValue(grid.SelectedObject));
		Assert.Equal(Dns.GetHostName(), rows["Server Host Name"].GetValue(grid.SelectedObject));
		Assert.Equal(m_server.Port, rows["TCP Port Number"].GetValue(grid.SelectedObject));
		foreach (PropertyDescriptor row in rows)
			Assert.True(row.IsReadOnly, row.Name);

		// PerformClick acts only when the button can be selected, which requires the form to be
		// visible.
		form.Show();
		((Button)form.Controls.Find("m_Button", true)[0]).PerformClick();
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void RemoteClientReadsNameAndVersion()
	{
		// GetObject only builds a proxy; the first property read is the first call that goes over
		// TCP.
		N7624API client = (N7624API)Activator.GetObject(typeof(N7624API), "tcp://localhost:" + m_server.Port + "/" + N7624API.ObjectUri);

		Assert.True(RemotingServices.IsTransparentProxy(client));
		Assert.Equal("N7624", client.ApplicationName);
		Assert.Equal("1.0.0.0", client.ApplicationVersion);
		// Null because InitializeLifetimeService returns no lease.
		Assert.Null(RemotingServices.GetLifetimeService(client));
	}
}
