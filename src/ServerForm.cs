/*
 * Serves as the main window in server mode. It creates an N7624API in Server mode on the given TCP
 * port and shows the application name, version, local host name and port. These appear as
 * read-only rows in a PropertyGrid. The rows come from a PropertyBag whose GetValue event fills
 * each value by matching the row's name against the title constants. The Exit button closes the
 * form, which ends the message loop started in Main.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

using Agilent.SignalStudio.Common.Component;

namespace Agilent.SignalStudio 
{
	/// <summary>
	/// Summary description for ServerForm.
	/// </summary>
	public class ServerForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_Button;
		private Agilent.SignalStudio.N7624.N7624API m_api;
		private System.Windows.Forms.Panel m_B_Panel;
		private System.Windows.Forms.Splitter m_H_Splitter;
		private System.Windows.Forms.Panel m_T_Panel;
		private System.Windows.Forms.PropertyGrid m_PropertyGrid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private PropertySpec m_P_AppName;
		private PropertySpec m_P_AppVersion;
		private PropertySpec m_P_HostName;
		private PropertySpec m_P_PortNumber;
		private PropertyBag m_bag;

		/// <summary>
		/// The title constants serve both as row labels and as the keys switched on in
		/// m_Bag_GetValue. Changing one string changes both the label and the lookup.
		/// </summary>
		private const string m_Grp_T = "Signal Studio Pro";
		private const string m_AppN_T = "Application Name";
		private const string m_AppN_D = "Shows application name";
		private const string m_AppV_T = "Application Version";
		private const string m_AppV_D = "Shows application version";
		private const string m_Host_T = "Server Host Name";
		private const string m_Host_D = "Host Name that this program running on";
		private const string m_Port_T = "TCP Port Number";
		private const string m_Port_D = "TCP port number for .NET remoting service of this application.";

		/// <summary>
		/// These placeholders are overwritten in the constructor before the grid is built.
		/// </summary>
		private string m_ApplicationName = "application name";
		private string m_ApplicationVersion = "application version";
		private string m_ServerHostName = "host name";
		private int m_PortNumber = -1;

		public ServerForm(int portNumber)
		{
			InitializeComponent();

			// The API must exist before its name and version are copied into the fields below.
			m_api = new Agilent.SignalStudio.N7624.N7624API(Agilent.SignalStudio.N7624.N7624API.ApplicationMode.Server,portNumber);

			m_ApplicationName = m_api.ApplicationName;
			m_ApplicationVersion = m_api.ApplicationVersion;
			m_PortNumber = portNumber;
			m_ServerHostName = Dns.GetHostName();

			// Replaces the designer's title with the name reported by the API.
			this.Text = ApplicationName;

			// Must run last, because the PropertySpec defaults are read from the fields set above.
			m_CreatePropertyGrid();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerForm));
			this.m_Button = new System.Windows.Forms.Button();
			this.m_B_Panel = new System.Windows.Forms.Panel();
			this.m_H_Splitter = new System.Windows.Forms.Splitter();
			this.m_T_Panel = new System.Windows.Forms.Panel();
			this.m_PropertyGrid = new System.Windows.Forms.PropertyGrid();
			this.m_B_Panel.SuspendLayout();
			this.m_T_Panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Button
			// 
			this.m_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_Button.Location = new System.Drawing.Point(104, 8);
			this.m_Button.Name = "m_Button";
			this.m_Button.Size = new System.Drawing.Size(160, 32);
			this.m_Button.TabIndex = 0;
			this.m_Button.Text = "Exit";
			this.m_Button.Click += new System.EventHandler(this.m_Button_Click);
			// 
			// m_B_Panel
			// 
			this.m_B_Panel.Controls.Add(this.m_Button);
			this.m_B_Panel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_B_Panel.Location = new System.Drawing.Point(0, 112);
			this.m_B_Panel.Name = "m_B_Panel";
			this.m_B_Panel.Size = new System.Drawing.Size(354, 48);
			this.m_B_Panel.TabIndex = 1;
			// 
			// m_H_Splitter
			// 
			this.m_H_Splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_H_Splitter.Location = new System.Drawing.Point(0, 108);
			this.m_H_Splitter.Name = "m_H_Splitter";
			this.m_H_Splitter.Size = new System.Drawing.Size(354, 4);
			this.m_H_Splitter.TabIndex = 2;
			this.m_H_Splitter.TabStop = false;
			// 
			// m_T_Panel
			// 
			this.m_T_Panel.Controls.Add(this.m_PropertyGrid);
			this.m_T_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_T_Panel.Location = new System.Drawing.Point(0, 0);
			this.m_T_Panel.Name = "m_T_Panel";
			this.m_T_Panel.Size = new System.Drawing.Size(354, 108);
			this.m_T_Panel.TabIndex = 3;
			// 
			// m_PropertyGrid
			// 
			this.m_PropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_PropertyGrid.HelpVisible = false;
			this.m_PropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_PropertyGrid.Location = new System.Drawing.Point(0, 0);
			this.m_PropertyGrid.Name = "m_PropertyGrid";
			this.m_PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.m_PropertyGrid.Size = new System.Drawing.Size(354, 108);
			this.m_PropertyGrid.TabIndex = 0;
			this.m_PropertyGrid.ToolbarVisible = false;
			// 
			// ServerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(354, 160);
			this.Controls.Add(this.m_T_Panel);
			this.Controls.Add(this.m_H_Splitter);
			this.Controls.Add(this.m_B_Panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ServerForm";
			this.Text = "SeverForm";
			this.m_B_Panel.ResumeLayout(false);
			this.m_T_Panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Drops the API reference and closes the form. As the form passed to Application.Run,
		/// closing it returns control to Main.
		/// </summary>
		private void m_Button_Click(object sender, System.EventArgs e)
		{
			m_api = null;
			Close();
		}

		#region Access Methods

		public String ApplicationName
		{
			get{return m_ApplicationName;}
		}

		public String ApplicationVersion
		{
			get{return m_ApplicationVersion;}
		}

		public String ServerHostName
		{
			get{return m_ServerHostName;}
		}

		public int PortNumber
		{
			get{return m_PortNumber;}
		}


		private void m_CreatePropertyGrid()
		{				
			// NoSort keeps rows in the order they are added to the bag.
			m_PropertyGrid.PropertySort  = PropertySort.NoSort;
			m_PropertyGrid.SelectedObject = m_CreatePropertyBag();		
		}

		private PropertyBag m_CreatePropertyBag()
		{		
			m_bag = new PropertyBag();
			// Values are not stored in the bag; each read raises GetValue, which returns the
			// current field.
			m_bag.GetValue += new PropertySpecEventHandler(this.m_Bag_GetValue);
			m_bag.SetValue += new PropertySpecEventHandler(this.m_Bag_SetValue);

			m_P_AppName = new PropertySpec(m_AppN_T, typeof(string), m_Grp_T, m_AppN_D, ApplicationName);
			// ReadOnlyAttribute.Yes stops the grid from editing this row, as it does for the other
			// three rows.
			m_P_AppName.Attributes = new System.Attribute[] { ReadOnlyAttribute.Yes};			
			m_bag.Properties.Add(m_P_AppName);

			m_P_AppVersion = new PropertySpec(m_AppV_T, typeof(string), m_Grp_T, m_AppV_D, ApplicationVersion);
			m_P_AppVersion.Attributes = new System.Attribute[] { ReadOnlyAttribute.Yes}; 
			m_bag.Properties.Add(m_P_AppVersion);

			m_P_HostName = new PropertySpec(m_Host_T, typeof(string), m_Grp_T, m_Host_D, ServerHostName);
			m_P_HostName.Attributes = new System.Attribute[] { ReadOnlyAttribute.Yes}; 
			m_bag.Properties.Add(m_P_HostName);

			// Typed as int, so the grid shows the port as a number rather than text.
			m_P_PortNumber = new PropertySpec(m_Port_T, typeof(int), m_Grp_T, m_Port_D, PortNumber);
			m_P_PortNumber.Attributes = new System.Attribute[] { ReadOnlyAttribute.Yes}; 
			m_bag.Properties.Add(m_P_PortNumber);

			return m_bag;	
		}

		private void m_Bag_GetValue(object sender, Common.Component.PropertySpecEventArgs e)
		{			
			// A name matching none of the cases leaves e.Value as the bag supplied it.
			switch (e.Property.Name)
			{
				case m_AppN_T:
					e.Value = ApplicationName;
					break;
				case m_AppV_T:
					e.Value = ApplicationVersion;
					break;
				case m_Host_T:
					e.Value = ServerHostName;
					break;
				case m_Port_T:
					e.Value = PortNumber;
					break;
			}															
		}

		private void m_Bag_SetValue(object sender, Common.Component.PropertySpecEventArgs e)
		{

		}
		#endregion
	}
}
