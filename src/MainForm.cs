/*
 * Runs the main window and tray icon of a Windows tool that watches two services, a database
 * server and a company file monitor, through ServiceController objects from SvcMgr. The
 * constructor checks that both services exist and that the user is an administrator, and throws if
 * not. It then fills the tabs and starts a thread-pool timer that marshals updateStatus onto the
 * UI thread every five seconds to refresh both status boxes and the tray icon. Ticking a drive
 * stops the monitor service, writes the choice through MonitorSettings, and starts the service
 * again. The Scan Folders tab collects local, non-hidden folders and hands them to a fresh CFScan
 * whose FolderChange and ScanDone events drive the progress text and the results list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Management;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using Intuit.SYBEVAN.DataHelper.CFScan;


namespace Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form, IMessageFilter
	{
		/// <summary>
		/// Manifest resource names for the tray icons loaded in the constructor; updateStatus shows
		/// the first while the database server runs and the second while it is stopped.
		/// </summary>
		private const string QBServerNormIcon = "QBServerUtilityMgr.QBServerNorm.ico";
		private const string QBServerNormRedIcon = "QBServerUtilityMgr.QBServerNormRed.ico";
		/// <summary>
		/// Passed to SvcMgr.StopService and StartService when checkedListBox_ItemCheck restarts the
		/// monitor service; its unit is the one SvcMgr expects.
		/// </summary>
		private const int TIMEOUT = 10;
		private const string serverMgrName = "QUICKBOOKS DATABASE SERVER MANAGER";

		#region Constants

		/// <summary>
		/// Standard Windows message number; PreFilterMessage acts on it only when it arrives as a
		/// thread message with no window handle, and then brings the window back.
		/// </summary>
		const int WM_SHOWWINDOW = 0x00000018;

		#endregion

		/// <summary>
		/// 0x401 is WM_USER (0x400) plus one, an application-defined message; when it is posted to
		/// the thread with no window handle, PreFilterMessage exits the application.
		/// </summary>
		const int WM_SPECIAL_CLOSE = 0x00000401;

		// Database Server members
		private System.ServiceProcess.ServiceController databaseServerService;
		/// <summary>
		/// Controller for the monitor service; checkedListBox_ItemCheck stops and restarts it
		/// around settings changes, and updateStatus reports whether it runs.
		/// </summary>
		private System.ServiceProcess.ServiceController monitorService;

		/// <summary>
		/// Maps each drive caption to its WMI DriveType; GetDrives fills it once, on the first Add
		/// Folder click, and it is reused after that.
		/// </summary>
		private Hashtable htDrives = null;

		/// <summary>
		/// Tray icon; updateStatus swaps its image between TrayNormal and TrayStopped, and the menu
		/// text of TrayStatusMenuItem follows the same state.
		/// </summary>
		private System.Windows.Forms.NotifyIcon QBnotifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem StatusMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage Updates;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.CheckedListBox checkedListBox;
		private System.Windows.Forms.MenuItem ConfigurationMenuItem;
		private System.Windows.Forms.Label updateLabel;
		private System.Windows.Forms.TextBox ipTextBox;
		private System.Windows.Forms.TextBox compTextBox;
		private System.Windows.Forms.MenuItem TrayStatusMenuItem;
		private System.Windows.Forms.RichTextBox statusTextBox;
		private System.Windows.Forms.MenuItem HelpMenuItem;
		private System.Windows.Forms.TabPage Scan;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListBox folderBox;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button CancelScanButton;
		private System.Windows.Forms.Button ScanTabScanButton;
		private System.Windows.Forms.FolderBrowserDialog _commonfolderBrowserDialog1;
		private System.Windows.Forms.MenuItem exitMenuItem;
		private System.Windows.Forms.Button UpdatesHelpButton;
		private System.Windows.Forms.Button MonitoredHelpButton;
		private System.Windows.Forms.Button ScanHelpButton;
		private System.Windows.Forms.LinkLabel WebUpdateLink;
		private System.Windows.Forms.Label boltImage;
		private System.Windows.Forms.TabPage Monitor;
		private System.Windows.Forms.ListBox FoundBox;
		private System.Windows.Forms.Label QBFilesFoundLabel;
		private System.Windows.Forms.Label FoldersSelectLabel;
		private System.Windows.Forms.Label MonitorDrivesTitleLabel;
		private System.Windows.Forms.Label MonitoredDrivesCaptionLabel;
		private System.Windows.Forms.Label ScanFolderCaptionLabel2;
		private System.Windows.Forms.Label ScanFolderCaptionLabel1;
		private System.Windows.Forms.Label FolderScanLabel;
		private System.Windows.Forms.TextBox FolderDisplayTextBox;
		private System.Windows.Forms.Label compNameLabel;
		private System.Windows.Forms.Label StatusLabel;
		private System.Windows.Forms.Label IpAddrLabel;
		private System.Windows.Forms.TabPage dbServer;

		// Tray icons
		private Icon TrayNormal;
		private Icon TrayStopped;
		private System.Windows.Forms.Label QBLogoLabel;
		private System.Windows.Forms.Label ServerInfoLabel;
		private System.Windows.Forms.TextBox ServerInfotextBox;
		private System.Windows.Forms.RichTextBox MonitorStatusTextBox;
		private System.Windows.Forms.Label MonitorStatusLabel;

		/// <summary>
		/// Holds the scanner of the latest scan; each Scan click replaces it, so Cancel targets the
		/// newest one.
		/// </summary>
		private Intuit.SYBEVAN.DataHelper.CFScan.CFScan scanner;
		/// <summary>
		/// Kept in a field so the timer stays referenced, because a System.Threading.Timer with no
		/// live reference can be collected and stop firing.
		/// </summary>
		private System.Threading.Timer statusTimer;
		/// <summary>
		/// Set once htDrives has been loaded, so WMI is queried only on the first Add Folder click.
		/// </summary>
		private bool LoadedDrives = false;
		/// <summary>
		/// Stays false until the version lookup returns something other than UnknownVersion, so the
		/// lookup is tried again on each visit to the Database Server tab until it succeeds.
		/// </summary>
		private bool LoadedSybaseVersion = false;

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// firstLaunch is handed to setupMonitoredTab. minWindow suppresses the missing-service
		/// dialog and starts the window minimized and off the taskbar. Failures are reported by
		/// throwing, after any dialog has been shown.
		/// </summary>
		public MainForm(bool firstLaunch, bool minWindow)
		{
			InitializeComponent();
			// Makes PreFilterMessage see each message taken from this thread's queue, including
			// thread messages that have no window to go to.
			Application.AddMessageFilter(this);
			// Setup the database server service controller.
			databaseServerService = SvcMgr.GetServiceControlObject(QBServerUtilityMgr.GetQBServerName());

			// Setup the monitor service controller
			monitorService = SvcMgr.GetServiceControlObject(QBServerUtilityMgr.GetQBMonitorName());

			// Bail out if the database manager and monitor service does not exist
			if (null==databaseServerService)
			{
				// Only the database server check shows a dialog; the monitor check below just sets
				// the status text and throws.
				ShowNoServiceError(minWindow);
				statusTextBox.Text = "Service not found.";

				throw new Exception(QBServerUtilityMgr.GetQBServerName() + " service not found.");
			}

			if (null == monitorService)
			{
				statusTextBox.Text = "Service not found.";
				throw new Exception("QB Company File Monitor service not found.");
			}

			// Ensure that the user can control services
			if (!QBServerUtilityMgr.IsUserAdmin())
			{
				// User is not an admin. Bail out
				// Show an error box and exit
				ShowNotAdminErrorBox();
				// Thrown after the dialog so the caller can end start-up; the status timer is
				// never created on this path.
				throw new Exception("The User is not an Admin.");
			}

			Assembly assem = Assembly.GetExecutingAssembly();

			// Load the tray icons from the embedded resources
			TrayNormal = new Icon(assem.GetManifestResourceStream(QBServerNormIcon));
			// Both icons must be loaded before setupDBServerTab runs, because its first
			// updateStatus call assigns one of them to the tray.
			TrayStopped = new Icon(assem.GetManifestResourceStream(QBServerNormRedIcon));

			tabControl1.SelectedTab = Scan;

			// Gives the field a scanner before any scan, so it is not null once the form is built;
			// each Scan click replaces it.
			scanner = new Intuit.SYBEVAN.DataHelper.CFScan.CFScan();

			// Setup the monitored drive tab
			setupMonitoredTab(firstLaunch);
			// Starts the status timer and shows the first status, so it needs both service
			// controllers and the tray icons set above.
			setupDBServerTab();
			setupUpdatesTab();

			// Starting minimized and off the taskbar leaves only the tray icon; double-clicking
			// the icon restores both.
			if (minWindow)
			{
				this.WindowState = FormWindowState.Minimized;
				this.ShowInTaskbar = false;
			}

			// Reached only when every check above has passed, so this log line marks a successful
			// start.
			Logger.WriteToLog("*********** STARTING QUICKBOOKS DATABASE SERVER MANAGER ***********");
		}

		/// <summary>
		/// This method displays an error box that informs the user that they need to
		/// set up the server before they can use the utility.
	    ///
		/// </summary>
		private void ShowNoServiceError(bool minWindow)
		{
			string msg = "The QuickBooks Database Server Manager cannot run until it has been set up on this computer.\n\nIf QuickBooks is installed on this computer, set it up by turning on hosting. (Open QuickBooks and click File, Utilities, and then click Host Multi-User Access.)\n\nIf QuickBooks is not installed on this computer, please install it now. Choose the Multi-User Host Installation if someone will be using QuickBooks on this computer, or the Server Installation if this computer is being used only as a server.";
			string title = "QuickBooks Database Sever Manager Is Not Available";
			// With minWindow set nothing is shown, but the constructor still throws afterwards.
			if (!minWindow)
			{
				MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// This method displays an error box that informs the user that the
		/// Database Server Manager can only be started by an administrator.
		/// </summary>
		private void ShowNotAdminErrorBox()
		{
			string msg = "The QuickBooks Database Server Manager can only be started by an administrator. You are not logged in as an administrator. \n\nIf you have administrative permissions on this computer, log out, log back in as an administrator, and then start the Database Server Manager. \n\nIf you do not have administrative privileges, someone who does will need to log in and start the Database Server Manager.";
			string title = "Database Server Manager Could Not Be Started";

			MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// This message initializes the monitored drive tab. It lists the local drives,
		/// retrieves the monitor settings and sets the monitor setting checkboxes
		/// appopriately.
		/// </summary>
		private void setupMonitoredTab(bool firstLaunch)
		{
			// Clear the checkedListBox
			checkedListBox.Items.Clear();

			// Grab the drives to fill the checkedListBox
			ArrayList drives = Intuit.SYBEVAN.DataHelper.CFScan.CFScan.GetLocalDrives();

			// Grab the monitored drive settings
			String[] monDrives = MonitorSettings.GetMonitoredDrives();
			// Now turn them into an array list
			ArrayList monDrivesArrayList = new ArrayList();
			// Contains on this list compares each listed drive with the saved entries by exact,
			// case-sensitive string equality, so a saved entry ticks a box only when it is written
			// exactly as GetLocalDrives writes it.
			monDrivesArrayList.AddRange(monDrives);

			// Restoring the saved ticks changes no setting: don't restart the monitor service for them
			checkedListBox.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);

			// Insert a checkbox for every drive
			foreach(string currDrive in drives)
			{
				checkedListBox.Items.Add(currDrive);

				// Check the box if necessary
				if(monDrivesArrayList.Contains(currDrive))
				{
					// A negative index would mean the item was not found, and then nothing is
					// ticked.
					int drivesIndex = checkedListBox.Items.IndexOf(currDrive);

					if(drivesIndex >= 0)
					{
						checkedListBox.SetItemChecked(drivesIndex, true);
					}
				}
			}
			// Attached again only after every saved tick is restored, so from here on each user
			// click goes through checkedListBox_ItemCheck.
			checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
		}

		/// <summary>
		/// This method initializes the Database Server tab. It sets the computer name
		/// and IP address. In addition, it starts
		/// the monitoring timer that will call the OnTimerEvent method.
		/// </summary>
		private void setupDBServerTab()
		{
			// The first status refresh comes 1000 ms after start and then one every 5000 ms, so a
			// service change shows within about five seconds.
			int timerDelay = 1000; // Start the timer after one second
			int timerInterval = 5000; // Update every 5000ms = 5s = 12 times per minute

			// The help button is sitting at the location where the caption is.
			// due to the avilability of menu item we make it invisiable.
			helpButton.Visible = false;

			// Set the computer name in the textBox
			compTextBox.Text = databaseServerService.MachineName;

			// Set the ip addresses on which the service listens
			string[] ip = SvcMgr.GetIpAddrs(databaseServerService);

			// Set the first one in the textbox.
			ipTextBox.Text = ip[0];

			// Start the timer which will call out OnTimerEvent
			statusTimer = new System.Threading.Timer(new TimerCallback(OnTimerEvent), null, timerDelay, timerInterval);

			// Now take care of the startup status
			updateStatus(SvcMgr.smReturnCodes.Success);
		}

		/// <summary>
		/// This method initializes the updates tab using string constants
		/// with information about the version being used.
		/// </summary>
		private void setupUpdatesTab()
		{
			// The text is built once at start-up from GetVersion and GetName and is not refreshed
			// later.
			updateLabel.Text = "You are running version " + QBServerUtilityMgr.GetVersion() + " of the " + QBServerUtilityMgr.GetName() + "\n\nClick the Check for Update link below to see if you have the latest version of the " + QBServerUtilityMgr.GetName() + ".If there is a newer version, you should: \n\n\t1. Download the update file (and make a note of the folder you download the file to).\n\n\t2. Right-click the QuickBooks icon in the system tray of the Windows taskbar and then click Exit QuickBooks Database Server Manager.\n\n\t3. Open the folder you downloaded the update file to.\n\n\t4. Double-click the file to install the update.";
		}

		/// <summary>
		/// Sees every message taken from the UI thread's queue before it is dispatched. A zero
		/// window handle marks a thread message, which no window procedure would receive. Returning
		/// true marks the message handled; false lets normal dispatch go on.
		/// </summary>
		bool IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
		{
			// Application.Exit ends the message loop and closes the forms, and the message is
			// swallowed.
			if (m.Msg == WM_SPECIAL_CLOSE && m.HWnd == System.IntPtr.Zero)
			{
				Application.Exit();
				return true;
			}
			if (m.Msg == WM_SHOWWINDOW && m.HWnd == System.IntPtr.Zero)
			{
				// If showing the window throws, the exception is dropped and the message falls
				// through to return false.
				try
				{
					this.Show();
					this.Focus();
					// The state has to be restored here because showing a minimized form leaves it
					// minimized.
					if (this.WindowState == FormWindowState.Minimized)
						this.WindowState = FormWindowState.Normal;
					return true;
				}
				catch {}
			}
			return false;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// On explicit disposal the tray icon is disposed here, so it leaves the notification
			// area together with the form.
			if( disposing )
			{
				if (QBnotifyIcon != null)
					QBnotifyIcon.Dispose();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Minimizing hides the form, so it drops out of the taskbar and the tray icon is the way
		/// back.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if(this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
				this.Hide();

			base.OnResize (e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container(); 
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm)); 
			this.QBnotifyIcon = new System.Windows.Forms.NotifyIcon( this.components ); 
			this.contextMenu = new System.Windows.Forms.ContextMenu(); 
			this.TrayStatusMenuItem = new System.Windows.Forms.MenuItem(); 
			this.ConfigurationMenuItem = new System.Windows.Forms.MenuItem(); 
			this.menuItem2 = new System.Windows.Forms.MenuItem(); 
			this.HelpMenuItem = new System.Windows.Forms.MenuItem(); 
			this.exitMenuItem = new System.Windows.Forms.MenuItem(); 
			this.StatusMenuItem = new System.Windows.Forms.MenuItem(); 
			this.dbServer = new System.Windows.Forms.TabPage(); 
			this.ServerInfotextBox = new System.Windows.Forms.TextBox(); 
			this.ServerInfoLabel = new System.Windows.Forms.Label(); 
			this.compNameLabel = new System.Windows.Forms.Label(); 
			this.statusTextBox = new System.Windows.Forms.RichTextBox(); 
			this.compTextBox = new System.Windows.Forms.TextBox(); 
			this.ipTextBox = new System.Windows.Forms.TextBox(); 
			this.StatusLabel = new System.Windows.Forms.Label(); 
			this.IpAddrLabel = new System.Windows.Forms.Label(); 
			this.helpButton = new System.Windows.Forms.Button(); 
			this.Monitor = new System.Windows.Forms.TabPage(); 
			this.MonitorDrivesTitleLabel = new System.Windows.Forms.Label(); 
			this.MonitoredHelpButton = new System.Windows.Forms.Button(); 
			this.checkedListBox = new System.Windows.Forms.CheckedListBox(); 
			this.MonitoredDrivesCaptionLabel = new System.Windows.Forms.Label(); 
			this.tabControl1 = new System.Windows.Forms.TabControl(); 
			this.Scan = new System.Windows.Forms.TabPage(); 
			this.ScanFolderCaptionLabel2 = new System.Windows.Forms.Label(); 
			this.FoldersSelectLabel = new System.Windows.Forms.Label(); 
			this.QBFilesFoundLabel = new System.Windows.Forms.Label(); 
			this.FoundBox = new System.Windows.Forms.ListBox(); 
			this.ScanHelpButton = new System.Windows.Forms.Button(); 
			this.CancelScanButton = new System.Windows.Forms.Button(); 
			this.ScanFolderCaptionLabel1 = new System.Windows.Forms.Label(); 
			this.FolderScanLabel = new System.Windows.Forms.Label(); 
			this.FolderDisplayTextBox = new System.Windows.Forms.TextBox(); 
			this.RemoveButton = new System.Windows.Forms.Button(); 
			this.AddButton = new System.Windows.Forms.Button(); 
			this.ScanTabScanButton = new System.Windows.Forms.Button(); 
			this.folderBox = new System.Windows.Forms.ListBox(); 
			this.Updates = new System.Windows.Forms.TabPage(); 
			this.boltImage = new System.Windows.Forms.Label(); 
			this.WebUpdateLink = new System.Windows.Forms.LinkLabel(); 
			this.UpdatesHelpButton = new System.Windows.Forms.Button(); 
			this.updateLabel = new System.Windows.Forms.Label(); 
			this.exitButton = new System.Windows.Forms.Button(); 
			this.QBLogoLabel = new System.Windows.Forms.Label(); 
			this.groupBox2 = new System.Windows.Forms.GroupBox(); 
			this._commonfolderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog(); 
			this.MonitorStatusTextBox = new System.Windows.Forms.RichTextBox(); 
			this.MonitorStatusLabel = new System.Windows.Forms.Label(); 
			this.dbServer.SuspendLayout();
			this.Monitor.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.Scan.SuspendLayout();
			this.Updates.SuspendLayout();
			this.SuspendLayout();
			// 
			// QBnotifyIcon
			// 
			this.QBnotifyIcon.ContextMenu = this.contextMenu; 
			this.QBnotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("QBnotifyIcon.Icon"))); 
			this.QBnotifyIcon.Text = "QB Database Server Manager"; 
			this.QBnotifyIcon.Visible = true; 
			this.QBnotifyIcon.DoubleClick += new System.EventHandler(this.QBnotifyIcon_DoubleClick); 
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange( 
				new System.Windows.Forms.MenuItem[] { this.TrayStatusMenuItem, this.ConfigurationMenuItem, this.menuItem2, this.HelpMenuItem, this.exitMenuItem});
			// 
			// TrayStatusMenuItem
			// 
			this.TrayStatusMenuItem.Index = 0; 
			this.TrayStatusMenuItem.Text = "Status";
			// 
			// ConfigurationMenuItem
			// 
			this.ConfigurationMenuItem.Index = 1; 
			this.ConfigurationMenuItem.Text = "Open QuickBooks Database Server Manager"; 
			this.ConfigurationMenuItem.Click += new System.EventHandler(this.ConfigurationMenuItem_Click); 
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2; 
			this.menuItem2.Text = "-";
			// 
			// HelpMenuItem
			// 
			this.HelpMenuItem.Index = 3; 
			this.HelpMenuItem.Shortcut = System.Windows.Forms.Shortcut.F1; 
			this.HelpMenuItem.Text = "Help"; 
			this.HelpMenuItem.Visible = false;
			// 
			// exitMenuItem
			// 
			this.exitMenuItem.Index = 4; 
			this.exitMenuItem.Text = "Exit QuickBooks Database Server Manager"; 
			this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click); 
			// 
			// StatusMenuItem
			// 
			this.StatusMenuItem.Index = -1; 
			this.StatusMenuItem.Text = "Status";
			// 
			// dbServer
			// 
			this.dbServer.Controls.Add(this.ServerInfotextBox); 
			this.dbServer.Controls.Add(this.ServerInfoLabel); 
			this.dbServer.Controls.Add(this.compNameLabel); 
			this.dbServer.Controls.Add(this.statusTextBox); 
			this.dbServer.Controls.Add(this.compTextBox); 
			this.dbServer.Controls.Add(this.ipTextBox); 
			this.dbServer.Controls.Add(this.StatusLabel); 
			this.dbServer.Controls.Add(this.IpAddrLabel); 
			this.dbServer.Controls.Add(this.helpButton);
			this.dbServer.Location = new System.Drawing.Point(4, 22); 
			this.dbServer.Name = "dbServer";
			this.dbServer.Size = new System.Drawing.Size(536, 342);
			this.dbServer.TabIndex = 0;
			this.dbServer.Text = "Database Server";
			// 
			// ServerInfotextBox
			// 
			this.ServerInfotextBox.BorderStyle = System.Windows.Forms.BorderStyle.None; 
			this.ServerInfotextBox.Location = new System.Drawing.Point(128, 144); 
			this.ServerInfotextBox.Name = "ServerInfotextBox"; 
			this.ServerInfotextBox.ReadOnly = true; 
			this.ServerInfotextBox.Size = new System.Drawing.Size(304, 13); 
			this.ServerInfotextBox.TabIndex = 0x18; 
			this.ServerInfotextBox.Text = "";
			// 
			// ServerInfoLabel
			// 
			this.ServerInfoLabel.Location = new System.Drawing.Point(24, 144); 
			this.ServerInfoLabel.Name = "ServerInfoLabel"; 
			this.ServerInfoLabel.Size = new System.Drawing.Size(104, 16); 
			this.ServerInfoLabel.TabIndex = 22; 
			this.ServerInfoLabel.Text = "DB Engine version:";
			// 
			// compNameLabel
			// 
			this.compNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.compNameLabel.Location = new System.Drawing.Point(24, 16); 
			this.compNameLabel.Name = "compNameLabel"; 
			this.compNameLabel.Size = new System.Drawing.Size(104, 13); 
			this.compNameLabel.TabIndex = 21; 
			this.compNameLabel.Text = "Computer Name:";
			// 
			// statusTextBox
			// 
			this.statusTextBox.Location = new System.Drawing.Point(128, 72); 
			this.statusTextBox.Name = "statusTextBox"; 
			this.statusTextBox.ReadOnly = true; 
			this.statusTextBox.Size = new System.Drawing.Size(216, 48); 
			this.statusTextBox.TabIndex = 20; 
			this.statusTextBox.Text = "";
			// 
			// compTextBox
			// 
			this.compTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None; 
			this.compTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.compTextBox.Location = new System.Drawing.Point(128, 16); 
			this.compTextBox.Name = "compTextBox"; 
			this.compTextBox.ReadOnly = true; 
			this.compTextBox.Size = new System.Drawing.Size(304, 13); 
			this.compTextBox.TabIndex = 19; 
			this.compTextBox.Text = "";
			// 
			// ipTextBox
			// 
			this.ipTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None; 
			this.ipTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.ipTextBox.Location = new System.Drawing.Point(128, 40); 
			this.ipTextBox.Name = "ipTextBox"; 
			this.ipTextBox.ReadOnly = true; 
			this.ipTextBox.Size = new System.Drawing.Size(304, 13); 
			this.ipTextBox.TabIndex = 18; 
			this.ipTextBox.Text = "";
			// 
			// StatusLabel
			// 
			this.StatusLabel.Location = new System.Drawing.Point(24, 72); 
			this.StatusLabel.Name = "StatusLabel"; 
			this.StatusLabel.TabIndex = 17; 
			this.StatusLabel.Text = "Status";
			// 
			// IpAddrLabel
			// 
			this.IpAddrLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.IpAddrLabel.Location = new System.Drawing.Point(24, 40); 
			this.IpAddrLabel.Name = "IpAddrLabel"; 
			this.IpAddrLabel.Size = new System.Drawing.Size(104, 13); 
			this.IpAddrLabel.TabIndex = 10; 
			this.IpAddrLabel.Text = "IP Address:";
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(448, 312); 
			this.helpButton.Name = "helpButton"; 
			this.helpButton.TabIndex = 11; 
			this.helpButton.Text = "&Help"; 
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// Monitor
			// 
			this.Monitor.Controls.Add(this.MonitorStatusTextBox); 
			this.Monitor.Controls.Add(this.MonitorStatusLabel); 
			this.Monitor.Controls.Add(this.MonitorDrivesTitleLabel); 
			this.Monitor.Controls.Add(this.MonitoredHelpButton); 
			this.Monitor.Controls.Add(this.checkedListBox); 
			this.Monitor.Controls.Add(this.MonitoredDrivesCaptionLabel);
			this.Monitor.Location = new System.Drawing.Point(4, 22); 
			this.Monitor.Name = "Monitor";
			this.Monitor.Size = new System.Drawing.Size(536, 342);
			this.Monitor.TabIndex = 1;
			this.Monitor.Text = "Monitored Drives";
			// 
			// MonitorDrivesTitleLabel
			// 
			this.MonitorDrivesTitleLabel.Location = new System.Drawing.Point(16, 16); 
			this.MonitorDrivesTitleLabel.Name = "MonitorDrivesTitleLabel"; 
			this.MonitorDrivesTitleLabel.Size = new System.Drawing.Size(472, 16); 
			this.MonitorDrivesTitleLabel.TabIndex = 13; 
			this.MonitorDrivesTitleLabel.Text = "Select drives that contain QuickBooks company files";
			// 
			// MonitoredHelpButton
			// 
			this.MonitoredHelpButton.Location = new System.Drawing.Point(448, 312); 
			this.MonitoredHelpButton.Name = "MonitoredHelpButton"; 
			this.MonitoredHelpButton.TabIndex = 12; 
			this.MonitoredHelpButton.Text = "&Help"; 
			this.MonitoredHelpButton.Click += new System.EventHandler(this.MonitoredHelpButton_Click);
			// 
			// checkedListBox
			// 
			this.checkedListBox.Location = new System.Drawing.Point(16, 40); 
			this.checkedListBox.Name = "checkedListBox"; 
			this.checkedListBox.Size = new System.Drawing.Size(80, 94); 
			this.checkedListBox.TabIndex = 3; 
			this.checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
			// 
			// MonitoredDrivesCaptionLabel
			// 
			this.MonitoredDrivesCaptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.MonitoredDrivesCaptionLabel.Location = new System.Drawing.Point(104, 40); 
			this.MonitoredDrivesCaptionLabel.Name = "MonitoredDrivesCaptionLabel"; 
			this.MonitoredDrivesCaptionLabel.Size = new System.Drawing.Size(384, 96); 
			this.MonitoredDrivesCaptionLabel.TabIndex = 5; 
			this.MonitoredDrivesCaptionLabel.Text = "Select drives that contain QuickBooks company files. QuickBooks will ensure that other users have access to company files on these drives.";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.Scan); 
			this.tabControl1.Controls.Add(this.Monitor); 
			this.tabControl1.Controls.Add(this.dbServer); 
			this.tabControl1.Controls.Add(this.Updates); 
			this.tabControl1.ItemSize = new System.Drawing.Size(61, 18); 
			this.tabControl1.Location = new System.Drawing.Point(0, 40); 
			this.tabControl1.Name = "tabControl1"; 
			this.tabControl1.SelectedIndex = 0; 
			this.tabControl1.ShowToolTips = true; 
			this.tabControl1.Size = new System.Drawing.Size(544, 368); 
			this.tabControl1.TabIndex = 8; 
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// Scan
			// 
			this.Scan.AutoScroll = true; 
			this.Scan.Controls.Add(this.ScanFolderCaptionLabel2); 
			this.Scan.Controls.Add(this.FoldersSelectLabel); 
			this.Scan.Controls.Add(this.QBFilesFoundLabel); 
			this.Scan.Controls.Add(this.FoundBox); 
			this.Scan.Controls.Add(this.ScanHelpButton); 
			this.Scan.Controls.Add(this.CancelScanButton); 
			this.Scan.Controls.Add(this.ScanFolderCaptionLabel1); 
			this.Scan.Controls.Add(this.FolderScanLabel); 
			this.Scan.Controls.Add(this.FolderDisplayTextBox); 
			this.Scan.Controls.Add(this.RemoveButton); 
			this.Scan.Controls.Add(this.AddButton); 
			this.Scan.Controls.Add(this.ScanTabScanButton); 
			this.Scan.Controls.Add(this.folderBox);
			this.Scan.Location = new System.Drawing.Point(4, 22); 
			this.Scan.Name = "Scan";
			this.Scan.Size = new System.Drawing.Size(536, 342);
			this.Scan.TabIndex = 4;
			this.Scan.Text = "Scan Folders";
			// 
			// ScanFolderCaptionLabel2
			// 
			this.ScanFolderCaptionLabel2.Location = new System.Drawing.Point(16, 40); 
			this.ScanFolderCaptionLabel2.Name = "ScanFolderCaptionLabel2"; 
			this.ScanFolderCaptionLabel2.Size = new System.Drawing.Size(504, 24); 
			this.ScanFolderCaptionLabel2.TabIndex = 30; 
			this.ScanFolderCaptionLabel2.Text = "To scan your folders, click Add Folder to add each folder that contains company files and then click Scan.";
			// 
			// FoldersSelectLabel
			// 
			this.FoldersSelectLabel.Location = new System.Drawing.Point(16, 80); 
			this.FoldersSelectLabel.Name = "FoldersSelectLabel"; 
			this.FoldersSelectLabel.Size = new System.Drawing.Size(248, 16); 
			this.FoldersSelectLabel.TabIndex = 29; 
			this.FoldersSelectLabel.Text = "Folders that contain QuickBooks company files";
			// 
			// QBFilesFoundLabel
			// 
			this.QBFilesFoundLabel.Location = new System.Drawing.Point(16, 224); 
			this.QBFilesFoundLabel.Name = "QBFilesFoundLabel"; 
			this.QBFilesFoundLabel.Size = new System.Drawing.Size(168, 16); 
			this.QBFilesFoundLabel.TabIndex = 28; 
			this.QBFilesFoundLabel.Text = "QuickBooks Files Found:";
			// 
			// FoundBox
			// 
			this.FoundBox.HorizontalScrollbar = true; 
			this.FoundBox.Location = new System.Drawing.Point(16, 248); 
			this.FoundBox.Name = "FoundBox"; 
			this.FoundBox.Size = new System.Drawing.Size(504, 56); 
			this.FoundBox.TabIndex = 27;
			// 
			// ScanHelpButton
			// 
			this.ScanHelpButton.Location = new System.Drawing.Point(448, 312); 
			this.ScanHelpButton.Name = "ScanHelpButton"; 
			this.ScanHelpButton.TabIndex = 26; 
			this.ScanHelpButton.Text = "&Help"; 
			this.ScanHelpButton.Click += new System.EventHandler(this.ScanHelpButton_Click);
			// 
			// CancelScanButton
			// 
			this.CancelScanButton.Enabled = false; 
			this.CancelScanButton.Location = new System.Drawing.Point(448, 216); 
			this.CancelScanButton.Name = "CancelScanButton"; 
			this.CancelScanButton.TabIndex = 23; 
			this.CancelScanButton.Text = "Cancel"; 
			this.CancelScanButton.Click += new System.EventHandler(this.CancelScanButton_Click_1);
			// 
			// ScanFolderCaptionLabel1
			// 
			this.ScanFolderCaptionLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))); 
			this.ScanFolderCaptionLabel1.Location = new System.Drawing.Point(16, 8); 
			this.ScanFolderCaptionLabel1.Name = "ScanFolderCaptionLabel1"; 
			this.ScanFolderCaptionLabel1.Size = new System.Drawing.Size(504, 32); 
			this.ScanFolderCaptionLabel1.TabIndex = 24; 
			this.ScanFolderCaptionLabel1.Text = "QuickBooks needs to scan all folders on this computer that contain QuickBooks company files to ensure that other computers can open the files.";
			// 
			// FolderScanLabel
			// 
			this.FolderScanLabel.Location = new System.Drawing.Point(16, 176); 
			this.FolderScanLabel.Name = "FolderScanLabel"; 
			this.FolderScanLabel.Size = new System.Drawing.Size(392, 16); 
			this.FolderScanLabel.TabIndex = 20; 
			this.FolderScanLabel.Text = "Waiting to start folder scan… Click Scan to start.";
			// 
			// FolderDisplayTextBox
			// 
			this.FolderDisplayTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None; 
			this.FolderDisplayTextBox.Location = new System.Drawing.Point(24, 200); 
			this.FolderDisplayTextBox.Name = "FolderDisplayTextBox"; 
			this.FolderDisplayTextBox.ReadOnly = true; 
			this.FolderDisplayTextBox.Size = new System.Drawing.Size(384, 13); 
			this.FolderDisplayTextBox.TabIndex = 19; 
			this.FolderDisplayTextBox.Text = "";
			// 
			// RemoveButton
			// 
			this.RemoveButton.Location = new System.Drawing.Point(416, 72); 
			this.RemoveButton.Name = "RemoveButton"; 
			this.RemoveButton.Size = new System.Drawing.Size(96, 23); 
			this.RemoveButton.TabIndex = 7; 
			this.RemoveButton.Text = "Remove Folder"; 
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click_1);
			// 
			// AddButton
			// 
			this.AddButton.Location = new System.Drawing.Point(304, 72); 
			this.AddButton.Name = "AddButton"; 
			this.AddButton.Size = new System.Drawing.Size(96, 23); 
			this.AddButton.TabIndex = 6; 
			this.AddButton.Text = "Add Folder..."; 
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click_1);
			// 
			// ScanTabScanButton
			// 
			this.ScanTabScanButton.Enabled = false; 
			this.ScanTabScanButton.Location = new System.Drawing.Point(448, 168); 
			this.ScanTabScanButton.Name = "ScanTabScanButton"; 
			this.ScanTabScanButton.TabIndex = 5; 
			this.ScanTabScanButton.Text = "Scan"; 
			this.ScanTabScanButton.Click += new System.EventHandler(this.ScanTabScanButton_Click);
			// 
			// folderBox
			// 
			this.folderBox.HorizontalScrollbar = true; 
			this.folderBox.Location = new System.Drawing.Point(16, 104); 
			this.folderBox.Name = "folderBox"; 
			this.folderBox.Size = new System.Drawing.Size(504, 56); 
			this.folderBox.TabIndex = 8;
			// 
			// Updates
			// 
			this.Updates.Controls.Add(this.boltImage); 
			this.Updates.Controls.Add(this.WebUpdateLink); 
			this.Updates.Controls.Add(this.UpdatesHelpButton); 
			this.Updates.Controls.Add(this.updateLabel);
			this.Updates.Location = new System.Drawing.Point(4, 22); 
			this.Updates.Name = "Updates";
			this.Updates.Size = new System.Drawing.Size(536, 342);
			this.Updates.TabIndex = 3;
			this.Updates.Text = "Updates";
			// 
			// boltImage
			// 
			this.boltImage.Image = ((System.Drawing.Image)(resources.GetObject("boltImage.Image"))); 
			this.boltImage.Location = new System.Drawing.Point(144, 232); 
			this.boltImage.Name = "boltImage"; 
			this.boltImage.Size = new System.Drawing.Size(24, 16); 
			this.boltImage.TabIndex = 14;
			// 
			// WebUpdateLink
			// 
			this.WebUpdateLink.Location = new System.Drawing.Point(168, 232); 
			this.WebUpdateLink.Name = "WebUpdateLink"; 
			this.WebUpdateLink.Size = new System.Drawing.Size(184, 16); 
			this.WebUpdateLink.TabIndex = 13; 
			this.WebUpdateLink.TabStop = true; 
			this.WebUpdateLink.Text = "Check online for the latest version."; 
			this.WebUpdateLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebUpdateLink_LinkClicked);
			// 
			// UpdatesHelpButton
			// 
			this.UpdatesHelpButton.Location = new System.Drawing.Point(448, 312); 
			this.UpdatesHelpButton.Name = "UpdatesHelpButton"; 
			this.UpdatesHelpButton.TabIndex = 12; 
			this.UpdatesHelpButton.Text = "&Help"; 
			this.UpdatesHelpButton.Click += new System.EventHandler(this.UpdatesHelpButton_Click);
			// 
			// updateLabel
			// 
			this.updateLabel.Location = new System.Drawing.Point(24, 24); 
			this.updateLabel.Name = "updateLabel"; 
			this.updateLabel.Size = new System.Drawing.Size(480, 192); 
			this.updateLabel.TabIndex = 2;
			// 
			// exitButton
			// 
			this.exitButton.Location = new System.Drawing.Point(453, 416); 
			this.exitButton.Name = "exitButton"; 
			this.exitButton.TabIndex = 10; 
			this.exitButton.Text = "Close"; 
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// QBLogoLabel
			// 
			this.QBLogoLabel.Image = ((System.Drawing.Image)(resources.GetObject("QBLogoLabel.Image"))); 
			this.QBLogoLabel.Location = new System.Drawing.Point(0, 0); 
			this.QBLogoLabel.Name = "QBLogoLabel"; 
			this.QBLogoLabel.Size = new System.Drawing.Size(552, 40); 
			this.QBLogoLabel.TabIndex = 12;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(16, 208); 
			this.groupBox2.Name = "groupBox2"; 
			this.groupBox2.Size = new System.Drawing.Size(472, 80); 
			this.groupBox2.TabIndex = 21; 
			this.groupBox2.TabStop = false; 
			this.groupBox2.Text = "Scanning folders for QuickBooks Company Files";
			// 
			// _commonfolderBrowserDialog1
			// 
			this._commonfolderBrowserDialog1.Description = "Select a folder that contains QuickBooks Company Files:"; 
			this._commonfolderBrowserDialog1.ShowNewFolderButton = false;
			// 
			// MonitorStatusTextBox
			// 
			this.MonitorStatusTextBox.Location = new System.Drawing.Point(104, 144); 
			this.MonitorStatusTextBox.Name = "MonitorStatusTextBox"; 
			this.MonitorStatusTextBox.ReadOnly = true; 
			this.MonitorStatusTextBox.Size = new System.Drawing.Size(384, 48); 
			this.MonitorStatusTextBox.TabIndex = 22; 
			this.MonitorStatusTextBox.Text = "";
			// 
			// MonitorStatusLabel
			// 
			this.MonitorStatusLabel.Location = new System.Drawing.Point(16, 152); 
			this.MonitorStatusLabel.Name = "MonitorStatusLabel"; 
			this.MonitorStatusLabel.Size = new System.Drawing.Size(80, 16); 
			this.MonitorStatusLabel.TabIndex = 21; 
			this.MonitorStatusLabel.Text = "Status";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13); 
			this.ClientSize = new System.Drawing.Size(544, 445); 
			this.Controls.Add(this.QBLogoLabel); 
			this.Controls.Add(this.exitButton); 
			this.Controls.Add(this.tabControl1); 
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon"))); 
			this.MaximizeBox = false; 
			this.Name = "MainForm"; 
			this.Text = "QuickBooks Database Server Manager"; 
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing); 
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.dbServer.ResumeLayout(false);
			this.Monitor.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.Scan.ResumeLayout(false);
			this.Updates.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void StartServiceButton_Click(object sender, System.EventArgs e)
		{
		}

		private void StopServiceButton_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Writes the database server status to the status text box, prefixed
		/// with a description of the return code.
		/// </summary>
		/// <param name="returnCode"></param>
		/// <param name="msg"></param>
		private void updateDBStatusBox(SvcMgr.smReturnCodes returnCode, string msg)
		{
			// The box is rewritten on each call, so it shows only the latest status, never a
			// history. For example, Timeout with msg M gives "Timeout" and then M on the next
			// line. Success, or any code not listed, adds no prefix.
			statusTextBox.Text = "";

			switch (returnCode)
			{
				case SvcMgr.smReturnCodes.AlreadyStarted:
					statusTextBox.Text += "Already started\r\n";
					break;
				case SvcMgr.smReturnCodes.AlreadyStopped:
					statusTextBox.Text += "Already stopped\r\n";
					break;
				case SvcMgr.smReturnCodes.NotAuthorized:
					statusTextBox.Text += "Not Authorized\r\n";
					break;
				case SvcMgr.smReturnCodes.Timeout:
					statusTextBox.Text += "Timeout\r\n";
					break;
				case SvcMgr.smReturnCodes.GeneralFailure:
					statusTextBox.Text += "Failed\r\n";
					break;
				case SvcMgr.smReturnCodes.Success:
					// Do nothing
					break;
			}

			statusTextBox.Text += msg;
		}

		/// <summary>
		/// Writes the monitor service status to the monitor status text box, prefixed
		/// with a description of the return code.
		/// </summary>
		/// <param name="returnCode"></param>
		/// <param name="msg"></param>
		private void updateMonitorStatusBox(SvcMgr.smReturnCodes returnCode, string msg)
		{
			// Uses the same scheme as updateDBStatusBox, applied to the status box on the
			// Monitored Drives tab.
			MonitorStatusTextBox.Text = "";

			switch (returnCode)
			{
				case SvcMgr.smReturnCodes.AlreadyStarted:
					MonitorStatusTextBox.Text += "Already started\r\n";
					break;
				case SvcMgr.smReturnCodes.AlreadyStopped:
					MonitorStatusTextBox.Text += "Already stopped\r\n";
					break;
				case SvcMgr.smReturnCodes.NotAuthorized:
					MonitorStatusTextBox.Text += "Not Authorized\r\n";
					break;
				case SvcMgr.smReturnCodes.Timeout:
					MonitorStatusTextBox.Text += "Timeout\r\n";
					break;
				case SvcMgr.smReturnCodes.GeneralFailure:
					MonitorStatusTextBox.Text += "Failed\r\n";
					break;
				case SvcMgr.smReturnCodes.Success:
					// Do nothing
					break;
			}

			MonitorStatusTextBox.Text += msg;
		}

		/// <summary>
		/// This method updates the current status in the statusTextBox and also sets
		/// the icon in the system tray appropriately.
		/// </summary>
		/// <param name="returnCode">
		/// The service manager return code. We need to pass around the smStartService/StopService
		/// return so that the GUI knows appropriately what to display.
		/// </param>
		private void updateStatus(SvcMgr.smReturnCodes returnCode)
		{
			string msg = "";

			// Keep our info current
			databaseServerService.Refresh();

			// Relies on the Refresh just above, because ServiceController caches its status until
			// it is refreshed.
			if( SvcMgr.isRunning(databaseServerService) )
			{
				// The "F" format is the culture's full date and long time pattern, so each refresh
				// writes a timestamped line.
				msg = DateTime.Now.ToString("F") + ":\n The database server is running.\r\n";

				// Set the session manager status text
				TrayStatusMenuItem.Text = "QB Database Server Running";

				// Set the tray to the normal icon
				QBnotifyIcon.Icon = TrayNormal;
			}
			else
			{
				msg = DateTime.Now.ToString("F") + ":\n The database server is stopped.\r\n";

				// Set the session status text
				TrayStatusMenuItem.Text = "QB Database Server Stopped";

				// Set the tray to the down icon
				QBnotifyIcon.Icon = TrayStopped;
			}

			// Update the status box with the current status, prefixing with the return code.
			updateDBStatusBox(returnCode, msg);

			// Keep our info current for the monitor service
			monitorService.Refresh();

			// Uses the same returnCode as the database server, so any code passed in prefixes both
			// boxes.
			if( SvcMgr.isRunning(monitorService) )
			{
				msg = DateTime.Now.ToString("F") + ":\n The company file monitor service is running.\r\n";
			}
			else
			{
				msg = DateTime.Now.ToString("F") + ":\n The company file monitor service is stopped.\r\n";
			}

			// Update the status box with the current status, prefixing with the return code.
			updateMonitorStatusBox(returnCode, msg);
		}

		/// <summary>
		/// Unlike ConfigurationMenuItem_Click, this also puts the window back on the taskbar,
		/// undoing a minimized start.
		/// </summary>
		private void QBnotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			//show program window
			this.Show();
			this.Focus();

			//set program window to normal
			this.WindowState = FormWindowState.Normal;
			this.ShowInTaskbar = true;
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Takes the same path as the tray Exit item, so Close quits the application instead of
		/// hiding the window.
		/// </summary>
		private void exitButton_Click(object sender, System.EventArgs e) 
		{
			exitMenuItem_Click(sender, e);
		}

		private void updateButton_Click(object sender, System.EventArgs e)
		{
			Process launcher = new Process();
			launcher.StartInfo.FileName = QBServerUtilityMgr.GetUpdateURL();
			launcher.Start();
		}

		/// <summary>
		/// Restores the window but leaves ShowInTaskbar as it is, so after a minimized start the
		/// window stays off the taskbar.
		/// </summary>
		private void ConfigurationMenuItem_Click(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			if (FormWindowState.Minimized == this.WindowState) 
			{
				this.Hide();
			}
		}


		/// <summary>
		/// ItemCheck fires before the box's state changes, so the new state comes from e.NewValue.
		/// When hosting is on, the monitor service is stopped before the settings are written and
		/// started again afterwards. With hosting off, the service is left alone.
		/// </summary>
		private void checkedListBox_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Cursor.Current holds only until messages are processed again, so the wait cursor
			// covers this synchronous stop, write and start.
			Cursor.Current = Cursors.WaitCursor;

			// Read once and used again at the end, so the restart decision matches the stop
			// decision even if the setting changes in between.
			bool bReStartMonitorService = MonitorSettings.IsHostingOn();

			//First, stop it
			monitorService.Refresh();
			SvcMgr.smReturnCodes monitorReturnCode;

			// only stop the services if hosting is on.
			
			if(bReStartMonitorService)
			{

                // Stop the monitor service as we don't want it to fire while
                // we are updating the monitored drives information
                monitorReturnCode = SvcMgr.StopService(monitorService, TIMEOUT);
                // Only GeneralFailure raises a dialog; other codes such as Timeout or
                // AlreadyStopped pass silently, and the settings are still written.
                if (SvcMgr.smReturnCodes.GeneralFailure == monitorReturnCode)
                {
                    showMonitorServiceStopFailure();
                }
                
			}

			// If there is a currently selected value then grab it and turn it on or off as necessary
			if(null != checkedListBox.SelectedItem)
			{
				string newDrive = checkedListBox.SelectedItem.ToString();

				// Change the registry monitoring entries
				if(CheckState.Checked == e.NewValue)
				{
					// A failed write is logged and swallowed, and the change is then logged as
					// made; the box keeps its new tick either way.
					try
					{
						MonitorSettings.SetMonitorDrive(newDrive);
					}
					catch(Exception ex)
					{
						Logger.WriteToLog("Error writing to Registry:" + ex);
					}

					// Log the change
					Logger.WriteToLog("Monitoring turned on for " + newDrive);
				}
				else
				{
					// Remove if its present
					try
					{
						MonitorSettings.RemoveMonitorDrive(newDrive);
					}
					catch(Exception ex)
					{
						Logger.WriteToLog("Error writing to Registry:" + ex);
					}
					// Log the change
					Logger.WriteToLog("Monitoring turned off for " + newDrive);
				}

			}

			// The restart uses the flag read at the top and runs after either branch, whatever the
			// stop above returned.
			if(bReStartMonitorService)
			{
				// Start the monitor service again now that the monitored drives
				// information has been updated
				monitorReturnCode = SvcMgr.StartService(monitorService, TIMEOUT);
				if (SvcMgr.smReturnCodes.GeneralFailure == monitorReturnCode)
				{
					showMonitorServiceStartFailure();
				}
			}
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			string msg = "The Start/Stop feature of the QuickBooks Database Server Manager tool enables you to start or stop the database server as needed.\n\nWe recommend that you keep the database server running continuously, and only stop the service when absolutely necessary. When the service is stopped, remote users will not be able to use the QuickBooks company files on this computer.\n\nThere are rare occasions when you may want to stop the database server. For example, if you’re experience problems saving backup copies of QuickBooks company files, stopping the database server prior to performing the backup may alleviate the problem.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Queries the WMI class Win32_LogicalDisk and maps each Caption, such as C:, to its
		/// DriveType, which is the number AddButton_Click_1 tests for a local disk.
		/// </summary>
		private Hashtable GetDrives()
		{
			// Grab a list of the logical drives
			ManagementClass driveClass = new ManagementClass( "Win32_LogicalDisk" );
			ManagementObjectCollection instances = driveClass.GetInstances();
			Hashtable hash = new Hashtable();

			foreach (ManagementObject mo in instances )
			{
				hash.Add(mo["Caption"],mo["DriveType"]);
			}

			return hash;
		}

		private void showMonitorServiceStartFailure()
		{
			string msg = "Error starting monitor service.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}



		private void showMonitorServiceStopFailure()
		{
			string msg = "Error stopping monitor service.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);            
		}

		//Warns the user that they're about to stop an ongoing scan
		//Asks them if they want to
		//Returns: true if user says yes
		private bool scanWarningWindow() 
		{            
			string msg = "Warning: QuickBooks users may not be able to access company files on a folder that has not been scanned.\n\nIf you're sure you want to stop the scan now, click Yes.\nTo restart the scan later, you can click Scan on the main window.\nIf you don't want to stop the scan, click No.\n\nCancel scan now?";
			string title = "Are you sure?";
			DialogResult dlgResult = MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
			if (dlgResult == DialogResult.Yes)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// This simple little event handler writes the new folder name to
		/// the folder display textbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="folderName"></param>
		private void ScannerFolderChanged(Object sender, string folderName)
		{
			// Called by the scanner as it moves through folders, so the box shows the folder named
			// by the latest event.
			FolderDisplayTextBox.Text = folderName;
		}

		/// <summary>
		/// This simple little event hanlder copies the fully qualified company
		/// file names found in the scan to the list box on the scan tab. This makes
		/// showing the completion of a scan fast and easy.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ChangedList"></param>
		private void ScanCompleted(Object sender, ArrayList ChangedList)
		{
			// The scan button is only enabled if the scan has completed,
			// if it is active then we definitely know that the scan has finished.
			if( !ScanTabScanButton.Enabled )
			{
				// Adds only names not yet listed, so a path repeated in ChangedList appears once;
				// for a, a, b the box ends with a and b.
				foreach( String element in ChangedList)
				{
					if( !FoundBox.Items.Contains( element ) )
					{
						// Its new so add it to the list
						FoundBox.Items.Add(element);
					}
				}
				FolderDisplayTextBox.Text = "";
				FolderScanLabel.Text = "Folder scan complete.";
				// The empty string clears the folder box and puts the buttons back in their idle
				// state, which also makes later ScanDone calls skip this block.
				resetScanButton("");
			}

		}

		private void ScanTabScanButton_Click(object sender, System.EventArgs e)
		{
			// A click with an empty folder list does nothing.
			if(0 == folderBox.Items.Count )
			{
				return;
			}
			
			// A scan is starting so clear out the results list
			FoundBox.Items.Clear();
			FolderDisplayTextBox.Text = "";

			// Toggle our button states
			CancelScanButton.Enabled = true;
			// ScanCompleted checks this disabled Scan button before it accepts results.
			ScanTabScanButton.Enabled = false;

			CancelScanButton.Text = "Cancel";
			FolderScanLabel.Text = "Folder scan in progress… Now scanning:";
			// Create our new scan object which we'll use to scan the folders passed to it
			scanner = new Intuit.SYBEVAN.DataHelper.CFScan.CFScan();

			// Register for folder changed message
			scanner.FolderChange += new ScannerFolderChangeDelayedHandler(ScannerFolderChanged);
			// A new CFScan for each scan means each handler is attached once to it; reusing one
			// object would add another pair of handlers on every click.
			scanner.ScanDone += new ScanCompleteHandler(ScanCompleted);
			// Receives folderBox.Items itself, the list the user edits on this tab.
			scanner.ScanFolders(folderBox.Items);
			// Reset for any more scanned
			ScanTabScanButton.Enabled = false;
		}

		private void AddButton_Click_1(object sender, System.EventArgs e)
		{
			// The WMI query runs once, so a drive connected later is not in htDrives, and folders
			// on it are refused as not local.
			if(!LoadedDrives)
			{
				htDrives = GetDrives();
				LoadedDrives = true;
			}
			DialogResult result = _commonfolderBrowserDialog1.ShowDialog();
			if(result == DialogResult.OK)
			{
				bool bLocal = false;
				string folder = _commonfolderBrowserDialog1.SelectedPath;
				// For C:\Data the colon is at index 1, so drive becomes C:, the form WMI uses for
				// Caption. A UNC path such as \\host\share has no colon, leaves bLocal false and
				// is refused below.
				if(folder.IndexOf(":") >0)
				{
					string drive = folder.Substring(0, folder.IndexOf(":")+1);
					if( htDrives[drive] != null)
					{
						// DriveType comes back as a number, and 3 is WMI's value for a local fixed
						// disk, so removable, network and optical drives are refused.
						if(htDrives[drive].ToString() == "3")
						{
							bLocal = true;
						}
					}
				}
				
				// The hidden test skips drive roots, which Path.GetPathRoot returns unchanged (C:\
				// gives C:\), because a root can carry the Hidden attribute. The test runs before
				// the local-drive test, so a hidden folder gets this message on any drive.
				DirectoryInfo folderInfo=new DirectoryInfo(folder);

				// We ignore hidden folders because these offen times are created by
				// other applications, such as portable documents by Adobe, as cache
				if(Path.GetPathRoot(folder) != folder && Directory.Exists(folder) && (folderInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
				{
					MessageBox.Show("The selected path (" + folder + ") is hidden, please scan only non-hidden folders." );
					return;
				}
				
				if(bLocal)
				{
					// A folder already in the list is skipped without a message.
					if(!folderBox.Items.Contains(folder))
					{
						folderBox.Items.Add(folder);
						ScanTabScanButton.Enabled = true;
					}
				}
				else
				{
					MessageBox.Show("The selected path (" + folder + ") is not on a local drive, please scan only local folders(typically in c:, etc.)");
				}
			}
		}

		private void RemoveButton_Click_1(object sender, System.EventArgs e)
		{
			// Scan is turned off once the list is empty, matching the early return in
			// ScanTabScanButton_Click.
			folderBox.Items.Remove(folderBox.SelectedItem);
			if(folderBox.Items.Count == 0)
			{
				ScanTabScanButton.Enabled = false;
			}
		}

		private void CancelScanButton_Click_1(object sender, System.EventArgs e)
		{
			string msg = "QuickBooks users may not be able to open company files in folders that have not been scanned thoroughly.\n\nAre you sure you want to cancel your folder scan now?\n";
			string title = "Cancel Folder Scan?";
			// No is the default button, so pressing Enter leaves the scan running; only Yes
			// reaches CancelScan on the current scanner.
			DialogResult dlgResult = MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
			if (dlgResult == DialogResult.Yes)
			{
				scanner.CancelScan();
			}
		}

		/// <summary>
		/// Puts the Scan tab back to idle: Cancel off, Scan on, and the given text written to the
		/// folder box.
		/// </summary>
		private void resetScanButton(string text)
		{
			FolderDisplayTextBox.Text = text;
			CancelScanButton.Enabled = false;
			ScanTabScanButton.Enabled = true;
			CancelScanButton.Text = "Cancel";
		}

		/// <summary>
		/// Disposing the form removes the tray icon before Application.Exit closes the message
		/// loop; the Close button and the form's Closing event also end up here.
		/// </summary>
		private void exitMenuItem_Click(object sender, System.EventArgs e) 
		{
			this.Dispose();
			Application.Exit();
		}

		private void ScanHelpButton_Click(object sender, System.EventArgs e)
		{
            string msg = "The Scan Folders feature allows you to scan your folders to ensure that your company files are set up to allow other computers to open the files remotely.\n\nClick Add Folder to add a folder to the “Folders with QuickBooks company files” box for scanning. To remove a folder, click the folder path in the box and then click Remove Folder.\n\nWhen the folder scan is complete, the QuickBooks company files found in the scanned folders are listed in the “QuickBooks company files found” box.\n\nIf you set up the Database Server Manager to perform ongoing monitoring of all drives on this computer that contain company files, you should only have to perform this scan once when you upgrade QuickBooks.\n\nYou can set up ongoing monitoring on the Monitored Drives tab of this tool. This is highly recommended.\n\nIf you decide not to set up ongoing monitoring, you will have to perform a scan of your folders each time you create, move or save a company file on this computer.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void MonitoredHelpButton_Click(object sender, System.EventArgs e)
		{
            string msg = "The Monitored Drives feature of the QuickBooks Database Server Manager tool monitors all the drives you specify to make sure the company files on those drives are set up so that other computers can open them remotely.\n\nThis feature performs continuous, ongoing monitoring when the Database Server Manager tool is running. We recommend that you specify the drives to monitor and let the tool run. This will ensure that company files that are newly created on, or will be moved to, this computer in the future can be opened by remote users.\n\nTo discontinue monitoring a drive, click its checkbox to remove the checkmark.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void UpdatesHelpButton_Click(object sender, System.EventArgs e)
		{
			string msg = "The Update feature of the QuickBooks Database Server Manager tool provides a link to the QuickBooks Support web site where the latest version of the Database Server Manager tool can be downloaded.\n\nIt is important to check periodically for updates so that you can take advantage of new or improved features.";
			MessageBox.Show(msg, QBServerUtilityMgr.GetName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Passes the update address to Process.Start as a file name, so the shell opens it with
		/// its registered handler, normally the default browser.
		/// </summary>
		private void WebUpdateLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process launcher = new Process();
			launcher.StartInfo.FileName = QBServerUtilityMgr.GetUpdateURL();
			launcher.Start();
		}

		/// <summary>
		/// Closing the window quits the whole application instead of hiding it to the tray.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			exitMenuItem_Click(sender, e);
		}

		/// <summary>
		/// Runs on a thread-pool thread every five seconds. BeginInvoke queues updateStatus on the
		/// UI thread without waiting for it. The IsHandleCreated check skips ticks before the
		/// window handle exists, when BeginInvoke would throw.
		/// </summary>
		private void OnTimerEvent(Object state)
		{
			// The timer fires on a thread-pool thread: update the controls on the window's thread
			if (this.IsHandleCreated)
				this.BeginInvoke(new Action<SvcMgr.smReturnCodes>(updateStatus), SvcMgr.smReturnCodes.Success);
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Loads the engine version the first time the Database Server tab is shown rather than
			// at start-up; an UnknownVersion result leaves the flag false, so the next visit tries
			// again.
			if(tabControl1.SelectedTab.Equals(dbServer) && !LoadedSybaseVersion)
			{
				ServerInfotextBox.Text = QBServerUtilityMgr.GetSybaseVersion();
				if(ServerInfotextBox.Text != QBServerUtilityMgr.UnknownVersion)
				{
					LoadedSybaseVersion = true;
				}
			}
		}

}
}
