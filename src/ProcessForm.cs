/*
 * Keeps named profiles of program paths and website addresses, and starts, focuses, closes or
 * kills their processes from a tray and form context menu. ProfileList maps each profile name to
 * an ArrayList of Process objects whose StartInfo.FileName holds the path, and the Profile and
 * ProcessList list boxes show the same data. After each edit, and on a right-click,
 * InitializeNotifyMenu rebuilds the one shared menu strip from Profile.Items and a fresh process
 * snapshot. Saving turns the processes into path strings for BinaryFormatter. Loading allows only
 * the collection and string types and rebuilds unstarted Process objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ProcessKiller.Properties;

namespace ProcessKiller
{
	public class ProcessForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.NotifyIcon notifyIcon;

		private System.Windows.Forms.TabPage ProcessPage;
		private System.Windows.Forms.TabPage ConfigPage;
		private System.Windows.Forms.ListBox Profile;
		private System.Windows.Forms.Button AddProfile;
		private System.Windows.Forms.Button DeleteProfile;
		private System.Windows.Forms.ListBox ProcessList;
		private System.Windows.Forms.Button AddProcess;

		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.Button DeleteProcess;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
	
		/// <summary>
		/// Key is a profile name and value is an ArrayList of Process objects in the order shown in
		/// ProcessList. A profile added with no entries has no key here yet, which is why readers
		/// check for null.
		/// </summary>
		public Hashtable ProfileList;
		
		private System.Windows.Forms.Button AddWebFiles;

		/// <summary>
		/// Created once in InitializeSearch. Its opacity follows the transparent track bar, and
		/// ShowSearchDialog shows or hides it.
		/// </summary>
		private SearchDialog searchDialog;
		private System.Windows.Forms.TrackBar transparent;
		private System.Windows.Forms.Button LoadFile;
		private System.Windows.Forms.Button SaveFile;
		/// <summary>
		/// Snapshot that BuildKillMenu reads. It is taken again on every menu rebuild, so the Kill
		/// list is only as fresh as the last rebuild.
		/// </summary>
		private Process[] RunningProcesses;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox Iconify;
		private System.Windows.Forms.CheckBox ShowSearchDialog;
		private System.Windows.Forms.TextBox licenseBox;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// The order matters: searchDialog exists and transparent.ValueChanged is wired before the
		/// saved settings are applied. Restoring the transparency therefore sets the dialog's
		/// opacity, and restoring ShowSearch fires the designer-wired CheckedChanged handler, which
		/// shows the dialog.
		/// </summary>
		public ProcessForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeNotifyIcon();
			AddProfile.Select();

			FormClosed += new FormClosedEventHandler(ProcessForm_FormClosed);
			this.Resize+=new EventHandler(ProcessForm_Resize);
			this.MouseDown+=new MouseEventHandler(ProcessForm_MouseDown);
			// The tab pages cover most of the form and receive their own mouse events, so they are
			// wired too. Otherwise a right-click on them would not refresh the menu.
			tabControl.TabPages[0].MouseDown+=new MouseEventHandler(ProcessForm_MouseDown);
			tabControl.TabPages[1].MouseDown+=new MouseEventHandler(ProcessForm_MouseDown);
			Profile.SelectedIndexChanged+=new EventHandler(Profile_SelectedIndexChanged);

			ProfileList = new Hashtable();

			transparent.ValueChanged+=new EventHandler(transparent_ValueChanged);
			InitializeSearch();

			// Reopens the last saved or loaded file, if it still exists. This must come after
			// ProfileList is created, because loading fills it. A file that cannot be read is
			// reported, and the window opens without it.
			if (!String.IsNullOrEmpty((String)Settings.Default["LastSavedFilePath"]) && File.Exists((String)Settings.Default["LastSavedFilePath"]))
			{
				try
				{
					LoadFromSerializeFile((String)Settings.Default["LastSavedFilePath"]);
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message);
				}
			}

			// A missing setting leaves the designer default: Iconify checked and transparency 70.
			if (Settings.Default["MinimizeTaskIcon"] != null)
			{
				Iconify.Checked = (bool)Settings.Default["MinimizeTaskIcon"];
			}
			if (Settings.Default["ShowSearch"] != null)
			{
				ShowSearchDialog.Checked = (bool)Settings.Default["ShowSearch"];
			}
			if (Settings.Default["SearchTransparency"] != null)
			{
				// TrackBar throws for a value outside its 10..100 range. The stored value always
				// comes from the track bar itself.
				transparent.Value = (Int32)Settings.Default["SearchTransparency"];
			}
			// Built last so the menu includes any profiles loaded above.
			this.InitializeNotifyMenu();
			
		}

		private void ProcessForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Settings.Default["MinimizeTaskIcon"] = Iconify.Checked;
			Settings.Default["ShowSearch"] = ShowSearchDialog.Checked;
			Settings.Default["SearchTransparency"] = transparent.Value;

			// If profiles exist but no file was ever saved or loaded, the user is offered a save
			// dialog. Cancelling it still lets the settings below be saved.
			if (ProfileList.Count > 0 && String.IsNullOrEmpty((string)Settings.Default["LastSavedFilePath"]))
			{
				Save_Click(this, null);
			}
			
			Settings.Default.Save();
		}

		/// <summary>
		/// The form and the notify icon share one ContextMenuStrip, so this rebuild serves both.
		/// </summary>
		private void ProcessForm_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				
				InitializeNotifyMenu();
			}
		}

		private void transparent_ValueChanged(object sender, EventArgs e)
		{
			if (searchDialog != null)
			{
				// Maps the 10..100 track value to an opacity of 0.1..1.0. For example, 70 / 100d =
				// 0.7; integer division would give 0, which is fully transparent.
				searchDialog.Opacity = transparent.Value / 100d;
			}
		}

		public void InitializeSearch()
		{
			searchDialog = new SearchDialog();
			searchDialog.Opacity = transparent.Value / 100d;
		}

		public void InitializeNotifyIcon()
		{
			// The designer makes the icon visible, but it is hidden here. It appears only when the
			// form is minimised with Iconify checked.
			notifyIcon.Visible = false;
			notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);
			notifyIcon.Click += new EventHandler(notifyIcon_Click);
			// NotifyIcon rejects tooltip text longer than 63 characters.
			notifyIcon.Text = "Process Juggler: Right Mouse Click for Options";
		}

		void notifyIcon_Click(object sender, EventArgs e)
		{
			// The type is checked before the cast, so a Click raised with plain EventArgs is
			// ignored rather than throwing.
			if (e.GetType() == typeof(MouseEventArgs))
			{
				if (((MouseEventArgs)e).Button==MouseButtons.Right)
				{
					InitializeNotifyMenu();
				}
			}
		}

		public void InitializeNotifyMenu()
		{
			// Disposing the old items, not only clearing them, also ends the old search box,
			// which Mono would still paint, and fail on, once it has no menu.
			while (notifyIcon.ContextMenuStrip.Items.Count > 0)
			{
				// Relies on Dispose removing the item from the strip, which lowers Count on each
				// pass.
				notifyIcon.ContextMenuStrip.Items[0].Dispose();
			}
			notifyIcon.ContextMenuStrip.Items.Clear();
			
			// Walks Profile.Items rather than ProfileList, so a profile with no entries still gets
			// a submenu with only the three bulk commands. The order is the list box order:
			// profiles, then Kill, the search box and Exit.
			for (int i = 0;i<Profile.Items.Count;i++)
			{
				string item = (string)Profile.Items[i];
				BuildContextMenu(item);
			}
			InitializeRunningProcesses();
			BuildKillMenu();

			ToolStripTextBox mnuSearchText = new ToolStripTextBox();
			mnuSearchText.KeyDown+=new KeyEventHandler(mnuSearchText_KeyDown);
			mnuSearchText.BorderStyle = BorderStyle.FixedSingle;
			notifyIcon.ContextMenuStrip.Items.Add(mnuSearchText);

			ToolStripMenuItem mnuExit = new ToolStripMenuItem();
			mnuExit.Text = "Exit";
			mnuExit.Image = Resources.exit.ToBitmap();
			mnuExit.Click += new EventHandler(mnuExit_Click);
			notifyIcon.ContextMenuStrip.Items.Add(mnuExit);

		}
		
		public void InitializeRunningProcesses()
		{
			RunningProcesses = Process.GetProcesses();
		}

		/// <summary>
		/// Rebuilds both list boxes from ProfileList. Hashtable order is unspecified, so profiles
		/// may appear in a different order than before saving. With an empty table, both boxes stay
		/// empty.
		/// </summary>
		public void LoadFromFile()
		{
			Profile.Items.Clear();
			ProcessList.Items.Clear();
			if (ProfileList.Count > 0)
			{
				foreach (DictionaryEntry entry in ProfileList)
				{
					Profile.Items.Add(entry.Key);
					ArrayList alist = (ArrayList)entry.Value;
					foreach (Process p in alist)
					{
						// Every profile's paths are added here, but setting SelectedIndex to 0
						// below fires Profile_SelectedIndexChanged. That handler clears
						// ProcessList and shows only the first profile's paths. After Items.Clear
						// the index is -1, so the change always fires.
						ProcessList.Items.Add(p.StartInfo.FileName);
					}
				}
				Profile.SelectedIndex = 0;

			}
		}

		private void mnuSearchText_KeyDown(object sender, KeyEventArgs e)
		{
			ToolStripTextBox s = (ToolStripTextBox)sender;
			if (e.KeyCode == Keys.Return && s!=null)
			{
				if (!String.IsNullOrEmpty(s.Text))
				{
					Process p = new Process();
					// UrlEncodeUnicode escapes the query so spaces and symbols cannot break the
					// URL. The shell then opens the address in the default browser, and any start
					// failure is ignored.
					String url = "http://www.google.com/search?q=" + HttpUtility.UrlEncodeUnicode(s.Text);
					try
					{
						p.StartInfo.FileName = url;
						p.Start();
					}
					catch (Exception exc)
					{
						exc.ToString();
					}
				}
				else { MessageBox.Show("Please key in search query"); }
			}
		}

		/// <summary>
		/// Adds one Kill item per process name, sorted with the default string comparer. Duplicate
		/// names stay as separate items, and each of them kills every process with that name.
		/// </summary>
		public void BuildKillMenu()
		{
			ToolStripMenuItem mnuKill = new ToolStripMenuItem();
			mnuKill.Text = "Kill";
			mnuKill.Image = Resources.stop.ToBitmap();
			notifyIcon.ContextMenuStrip.Items.Add(mnuKill);
			ArrayList processNames = new ArrayList(RunningProcesses.Length);
			foreach (Process p in RunningProcesses)
			{
				// Under Mono the name is read only when asked for, so a process that has exited
				// since the snapshot throws here; it is left out of the menu.
				try
				{
					processNames.Add(p.ProcessName);
				}
				catch (InvalidOperationException)
				{
				}
			}
			processNames.Sort();
			foreach (String s in processNames)
			{
				ToolStripMenuItem mnuProcess = new ToolStripMenuItem();
				mnuProcess.Text = s;
				mnuProcess.Click += new EventHandler(mnuKill_Click);
				mnuKill.DropDownItems.Add(mnuProcess);
			}
		}

		/// <summary>
		/// Builds one profile submenu: an item per stored path, then Start All, Close All and End
		/// All. Each path item's ToolTipText carries the full path, which mnuProcessItem_Click uses
		/// to find the matching Process. The nested braces only scope the local variables.
		/// </summary>
		public void BuildContextMenu(string text)
		{
			ToolStripMenuItem mnuProfile = new ToolStripMenuItem();
			mnuProfile.Text = text;
			notifyIcon.ContextMenuStrip.Items.Add(mnuProfile);
			ArrayList alist = (ArrayList)ProfileList[text];
			if (alist != null)
			{
				
				foreach (Process p in alist)
				{
					String processName = GetExecutableName(p.StartInfo.FileName);
					ToolStripMenuItem mnuProcessItem = new ToolStripMenuItem();
					mnuProcessItem.Text = processName;
					// Only .exe and .lnk paths are asked for a shell icon. Websites and other
					// paths get no image, and so does a file the shell cannot find. The image is
					// a copy, so the shell's icon handle is destroyed at once.
					if (p.StartInfo.FileName.ToLower().EndsWith(".exe")||p.StartInfo.FileName.ToLower().EndsWith(".lnk"))
					{
						SHFILEINFO info = new SHFILEINFO();
						Win32.SHGetFileInfo(p.StartInfo.FileName, 0, ref info, (uint)Marshal.SizeOf(info), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
						if (info.hIcon != IntPtr.Zero)
						{
							Icon icon = Icon.FromHandle(info.hIcon);
							mnuProcessItem.Image = icon.ToBitmap();
							Win32.DestroyIcon(info.hIcon);
						}
					}
					mnuProcessItem.ToolTipText = p.StartInfo.FileName;
					mnuProcessItem.Click += new EventHandler(mnuProcessItem_Click);
					mnuProfile.DropDown.Items.Add(mnuProcessItem);
				}
			}
			{
				ToolStripMenuItem mnuStart = new ToolStripMenuItem();
				mnuStart.Text = "Start All";
				mnuStart.Click += new EventHandler(mnuStart_Click);
				mnuStart.Image = Resources.launch.ToBitmap();
				mnuProfile.DropDownItems.Add(mnuStart);
				{
					ToolStripMenuItem mnuClose = new ToolStripMenuItem();
					mnuClose.Text = "Close All";
					mnuClose.Click += new EventHandler(mnuClose_Click);
					mnuClose.Image = Resources.stop.ToBitmap();
					mnuProfile.DropDownItems.Add(mnuClose);
					{
						ToolStripMenuItem mnuEnd = new ToolStripMenuItem();
						mnuEnd.Text = "End All";
						mnuEnd.Click += new EventHandler(mnuEnd_Click);
						mnuEnd.Image = Resources.exit.ToBitmap();
						mnuProfile.DropDownItems.Add(mnuEnd);
					}
				}
			}
		}

		public String GetExecutableName(String exe)
		{
			if (exe.EndsWith(".exe")||exe.EndsWith(".lnk"))
			{
				// Keeps what follows the last backslash or slash, or the whole path if it has
				// neither.
				exe = exe.Substring(exe.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
				// The 4 removed characters are the ".exe" or ".lnk" just matched.
				exe = exe.Substring(0, exe.Length - 4);
				return exe;
			}
			else return exe;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessForm));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.ProcessPage = new System.Windows.Forms.TabPage();
			this.AddWebFiles = new System.Windows.Forms.Button();
			this.DeleteProcess = new System.Windows.Forms.Button();
			this.AddProcess = new System.Windows.Forms.Button();
			this.ProcessList = new System.Windows.Forms.ListBox();
			this.DeleteProfile = new System.Windows.Forms.Button();
			this.AddProfile = new System.Windows.Forms.Button();
			this.Profile = new System.Windows.Forms.ListBox();
			this.ConfigPage = new System.Windows.Forms.TabPage();
			this.licenseBox = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.transparent = new System.Windows.Forms.TrackBar();
			this.Iconify = new System.Windows.Forms.CheckBox();
			this.ShowSearchDialog = new System.Windows.Forms.CheckBox();
			this.LoadFile = new System.Windows.Forms.Button();
			this.SaveFile = new System.Windows.Forms.Button();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl.SuspendLayout();
			this.ProcessPage.SuspendLayout();
			this.ConfigPage.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.transparent)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.ProcessPage);
			this.tabControl.Controls.Add(this.ConfigPage);
			this.tabControl.Location = new System.Drawing.Point(0, 4);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(466, 416);
			this.tabControl.TabIndex = 0;
			// 
			// ProcessPage
			// 
			this.ProcessPage.BackColor = System.Drawing.SystemColors.Control;
			this.ProcessPage.Controls.Add(this.AddWebFiles);
			this.ProcessPage.Controls.Add(this.DeleteProcess);
			this.ProcessPage.Controls.Add(this.AddProcess);
			this.ProcessPage.Controls.Add(this.ProcessList);
			this.ProcessPage.Controls.Add(this.DeleteProfile);
			this.ProcessPage.Controls.Add(this.AddProfile);
			this.ProcessPage.Controls.Add(this.Profile);
			this.ProcessPage.Location = new System.Drawing.Point(4, 22);
			this.ProcessPage.Name = "ProcessPage";
			this.ProcessPage.Size = new System.Drawing.Size(458, 390);
			this.ProcessPage.TabIndex = 0;
			this.ProcessPage.Text = "Process";
			// 
			// AddWebFiles
			// 
			this.AddWebFiles.Image = ((System.Drawing.Image)(resources.GetObject("AddWebFiles.Image")));
			this.AddWebFiles.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.AddWebFiles.Location = new System.Drawing.Point(31, 360);
			this.AddWebFiles.Name = "AddWebFiles";
			this.AddWebFiles.Size = new System.Drawing.Size(130, 24);
			this.AddWebFiles.TabIndex = 7;
			this.AddWebFiles.Text = "Add &Websites";
			this.AddWebFiles.Click += new System.EventHandler(this.AddWebFiles_Click);
			this.AddWebFiles.UseVisualStyleBackColor = true;
			// 
			// DeleteProcess
			// 
			this.DeleteProcess.Image = ((System.Drawing.Image)(resources.GetObject("DeleteProcess.Image")));
			this.DeleteProcess.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DeleteProcess.Location = new System.Drawing.Point(303, 360);
			this.DeleteProcess.Name = "DeleteProcess";
			this.DeleteProcess.Size = new System.Drawing.Size(128, 24);
			this.DeleteProcess.TabIndex = 6;
			this.DeleteProcess.Text = "Delete P&rocess";
			this.DeleteProcess.Click += new System.EventHandler(this.DeleteProcess_Click);
			// 
			// AddProcess
			// 
			this.AddProcess.Image = ((System.Drawing.Image)(resources.GetObject("AddProcess.Image")));
			this.AddProcess.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.AddProcess.Location = new System.Drawing.Point(167, 360);
			this.AddProcess.Name = "AddProcess";
			this.AddProcess.Size = new System.Drawing.Size(130, 24);
			this.AddProcess.TabIndex = 5;
			this.AddProcess.Text = "Add &Process";
			this.AddProcess.Click += new System.EventHandler(this.AddProcess_Click);
			// 
			// ProcessList
			// 
			this.ProcessList.HorizontalScrollbar = true;
			this.ProcessList.Location = new System.Drawing.Point(16, 168);
			this.ProcessList.Name = "ProcessList";
			this.ProcessList.ScrollAlwaysVisible = true;
			this.ProcessList.Size = new System.Drawing.Size(432, 173);
			this.ProcessList.TabIndex = 4;
			this.toolTip1.SetToolTip(this.ProcessList, "Add Programs/Websites you want to start in the \r\nSelected Profile.\r\n\r\ne.g. Office\r\n        - word.exe\r\n        - www.google.com");
			// 
			// DeleteProfile
			// 
			this.DeleteProfile.Image = ((System.Drawing.Image)(resources.GetObject("DeleteProfile.Image")));
			this.DeleteProfile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DeleteProfile.Location = new System.Drawing.Point(336, 80);
			this.DeleteProfile.Name = "DeleteProfile";
			this.DeleteProfile.Size = new System.Drawing.Size(112, 24);
			this.DeleteProfile.TabIndex = 3;
			this.DeleteProfile.Text = "&Delete Profile";
			this.DeleteProfile.Click += new System.EventHandler(this.DeleteProfile_Click);
			// 
			// AddProfile
			// 
			this.AddProfile.Image = ((System.Drawing.Image)(resources.GetObject("AddProfile.Image")));
			this.AddProfile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.AddProfile.Location = new System.Drawing.Point(336, 48);
			this.AddProfile.Name = "AddProfile";
			this.AddProfile.Size = new System.Drawing.Size(112, 24);
			this.AddProfile.TabIndex = 1;
			this.AddProfile.Text = "&Add Profile";
			this.AddProfile.Click += new System.EventHandler(this.AddProfile_Click);
			// 
			// Profile
			// 
			this.Profile.BackColor = System.Drawing.SystemColors.Window;
			this.Profile.HorizontalScrollbar = true;
			this.Profile.Location = new System.Drawing.Point(16, 16);
			this.Profile.Name = "Profile";
			this.Profile.ScrollAlwaysVisible = true;
			this.Profile.Size = new System.Drawing.Size(296, 134);
			this.Profile.TabIndex = 0;
			this.toolTip1.SetToolTip(this.Profile, "Add Profile to group programs you want to start\r\ntogether.\r\n\r\neg: Entertainment\r\n      - Windows Media Player\r\n      - Volume Control");
			// 
			// ConfigPage
			// 
			this.ConfigPage.BackColor = System.Drawing.SystemColors.Control;
			this.ConfigPage.Controls.Add(this.licenseBox);
			this.ConfigPage.Controls.Add(this.groupBox1);
			this.ConfigPage.Location = new System.Drawing.Point(4, 22);
			this.ConfigPage.Name = "ConfigPage";
			this.ConfigPage.Size = new System.Drawing.Size(458, 390);
			this.ConfigPage.TabIndex = 1;
			this.ConfigPage.Text = "Configuration";
			// 
			// licenseBox
			// 
			this.licenseBox.Location = new System.Drawing.Point(8, 140);
			this.licenseBox.Multiline = true;
			this.licenseBox.Name = "licenseBox";
			this.licenseBox.ReadOnly = true;
			this.licenseBox.Size = new System.Drawing.Size(442, 234);
			this.licenseBox.TabIndex = 4;
			this.licenseBox.Text = resources.GetString("licenseBox.Text");
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.transparent);
			this.groupBox1.Controls.Add(this.Iconify);
			this.groupBox1.Controls.Add(this.ShowSearchDialog);
			this.groupBox1.Location = new System.Drawing.Point(8, 15);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(442, 119);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Misc";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(305, 98);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Transparency";
			// 
			// transparent
			// 
			this.transparent.LargeChange = 10;
			this.transparent.Location = new System.Drawing.Point(291, 56);
			this.transparent.Maximum = 100;
			this.transparent.Minimum = 10;
			this.transparent.Name = "transparent";
			this.transparent.Size = new System.Drawing.Size(104, 45);
			this.transparent.SmallChange = 5;
			this.transparent.TabIndex = 2;
			this.transparent.TickFrequency = 10;
			this.toolTip1.SetToolTip(this.transparent, "Drag to set the transparency of the search dialog\r\nbox.");
			this.transparent.Value = 70;
			// 
			// Iconify
			// 
			this.Iconify.Checked = true;
			this.Iconify.CheckState = System.Windows.Forms.CheckState.Checked;
			this.Iconify.Location = new System.Drawing.Point(22, 19);
			this.Iconify.Name = "Iconify";
			this.Iconify.Size = new System.Drawing.Size(144, 32);
			this.Iconify.TabIndex = 0;
			this.Iconify.Text = "Minimised as Task Icon";
			this.toolTip1.SetToolTip(this.Iconify, "Check ProcessJuggler to minimise as notify icon. \r\nIt would be found at the notification area of the\r\ntask bar.");
			// 
			// ShowSearchDialog
			// 
			this.ShowSearchDialog.AutoSize = true;
			this.ShowSearchDialog.Location = new System.Drawing.Point(282, 27);
			this.ShowSearchDialog.Name = "ShowSearchDialog";
			this.ShowSearchDialog.Size = new System.Drawing.Size(123, 17);
			this.ShowSearchDialog.TabIndex = 1;
			this.ShowSearchDialog.Text = "Show Search Dialog";
			this.toolTip1.SetToolTip(this.ShowSearchDialog, "Check to show google search dialog box");
			this.ShowSearchDialog.UseVisualStyleBackColor = true;
			this.ShowSearchDialog.CheckedChanged += new System.EventHandler(this.ShowSearchDialog_CheckedChanged);
			// 
			// LoadFile
			// 
			this.LoadFile.Image = ((System.Drawing.Image)(resources.GetObject("LoadFile.Image")));
			this.LoadFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LoadFile.Location = new System.Drawing.Point(129, 426);
			this.LoadFile.Name = "LoadFile";
			this.LoadFile.Size = new System.Drawing.Size(104, 30);
			this.LoadFile.TabIndex = 4;
			this.LoadFile.Text = "&Load";
			this.LoadFile.UseVisualStyleBackColor = true;
			this.LoadFile.Click += new System.EventHandler(this.Load_Click);
			// 
			// SaveFile
			// 
			this.SaveFile.Image = ((System.Drawing.Image)(resources.GetObject("SaveFile.Image")));
			this.SaveFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.SaveFile.Location = new System.Drawing.Point(252, 426);
			this.SaveFile.Name = "SaveFile";
			this.SaveFile.Size = new System.Drawing.Size(104, 30);
			this.SaveFile.TabIndex = 3;
			this.SaveFile.Text = "&Save";
			this.SaveFile.UseVisualStyleBackColor = true;
			this.SaveFile.Click += new System.EventHandler(this.Save_Click);
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "notifyIcon";
			this.notifyIcon.Visible = true;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
			// 
			// ProcessForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(466, 468);
			this.ContextMenuStrip = this.contextMenuStrip;
			this.Controls.Add(this.SaveFile);
			this.Controls.Add(this.LoadFile);
			this.Controls.Add(this.tabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ProcessForm";
			this.Text = "Process Juggler";
			this.tabControl.ResumeLayout(false);
			this.ProcessPage.ResumeLayout(false);
			this.ConfigPage.ResumeLayout(false);
			this.ConfigPage.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.transparent)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// STAThread above is needed for the Windows Forms message loop and the file dialogs.
			Application.Run(new ProcessForm());
		}

		private void ProcessForm_Resize(object sender, EventArgs e)
		{
			// When Iconify is checked, a minimised form leaves the taskbar and is reached only
			// through the notify icon. Otherwise it keeps its taskbar button.
			if (this.WindowState == FormWindowState.Minimized)
			{
				if (this.Iconify.Checked)
				{
					ShowInTaskbar = false;
					notifyIcon.Visible = true;
					return;

				}
				ShowInTaskbar = true;
			}
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			notifyIcon.Visible = false;
			ShowInTaskbar = true;
			// Reverses the minimise-to-tray state: the icon hides and the form returns to the
			// taskbar at normal size.
			this.WindowState = FormWindowState.Normal;
			this.Show(); 
		}

		private void AddProfile_Click(object sender, EventArgs e)
		{
			ProfileDialog profileDialog = new ProfileDialog();
			if (profileDialog.ShowDialog() == DialogResult.OK)
			{
				// A duplicate name is ignored silently. No ProfileList entry is created until the
				// first path is added.
				if (!Profile.Items.Contains(profileDialog.ProfileName.Text))
				{
					Profile.Items.Add(profileDialog.ProfileName.Text);
					// Selecting the new profile fires Profile_SelectedIndexChanged, which finds no
					// list and leaves ProcessList empty.
					Profile.SelectedIndex = Profile.Items.Count-1;
					this.InitializeNotifyMenu();
				}
			}
			profileDialog.Dispose();
		}

		private void DeleteProfile_Click(object sender, EventArgs e)
		{
			if (Profile.SelectedIndex!=-1)
			{
				ProcessList.Items.Clear();
				// The key is read before RemoveAt, while SelectedIndex still points at the
				// profile.
				string key = (string)Profile.Items[Profile.SelectedIndex];
				ArrayList alist = (ArrayList)ProfileList[key];
				if (alist != null)
				{
					alist.Clear();
				}
				ProfileList.Remove(key);
				Profile.Items.RemoveAt(Profile.SelectedIndex);
				this.InitializeNotifyMenu();
 
			}
		}

		private void AddProcess_Click(object sender, EventArgs e)
		{
    
			if (Profile.SelectedIndex!=-1)
			{
				OpenFileDialog openDialog = new OpenFileDialog();
				openDialog.Filter = "Executable Files|*.exe|Lnk Files|*.lnk|All Files|*.*";
				openDialog.Title = "Select a Executable File";
				openDialog.Multiselect = false;
				if (openDialog.ShowDialog() == DialogResult.OK)
				{
					// ProcessList holds only the selected profile's paths, so the same file may
					// still appear in other profiles. The match is an exact string comparison.
					if (ProcessList.Items.Contains(openDialog.FileName))
					{
						MessageBox.Show(this, "Process already exists for this profile");
						return;
					}
					string key = (string)Profile.Items[Profile.SelectedIndex];
					ArrayList alist = null;
					Process p = new Process();
					// The Process is only configured here. It is started later from the menu.
					this.SetProcess(p, openDialog.FileName);
					if (ProfileList.ContainsKey(key))
					{
						alist = (ArrayList)ProfileList[key];
						alist.Add(p);
						ProfileList[key] = alist;
					}
					else
					{
						alist = new ArrayList();
						alist.Add(p);
						ProfileList.Add(key, alist);
					}

					ProcessList.Items.Add(openDialog.FileName);
					this.InitializeNotifyMenu();
				}

			}
			else
			{
				MessageBox.Show("Please select profile first");
			}
		}

		/// <summary>
		/// Shared by both add paths so new entries match those rebuilt by ConvertFromFile.
		/// </summary>
		private void SetProcess(Process processToAdd, string fileName)
		{
			processToAdd.EnableRaisingEvents = true;
			processToAdd.StartInfo.FileName = fileName;
		}

		private void Profile_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListBox profile = (ListBox)sender;
			if (profile.SelectedIndex!=-1)
			{
				ProcessList.Items.Clear();
				string key = (string)profile.Items[profile.SelectedIndex];
				ArrayList alist = (ArrayList)ProfileList[key];
				Process p;
				if (alist!=null)
				{
					// Keeps ProcessList index i equal to alist index i. DeleteProcess_Click relies
					// on that alignment to remove the same entry from both.
					for (int i = 0;i<alist.Count;i++)
					{
						p = (Process)alist[i];
						ProcessList.Items.Add(p.StartInfo.FileName);
					}
				}
			}
		}

		private void DeleteProcess_Click(object sender, EventArgs e)
		{
			if (ProcessList.SelectedIndex!=-1 && Profile.SelectedIndex!=-1)
			{
				string key = (string)Profile.Items[Profile.SelectedIndex];
				ArrayList alist = (ArrayList)ProfileList[key];
				if (alist!=null)
				{
					// Removes from the list first, using the same SelectedIndex before the list
					// box item goes away.
					alist.RemoveAt(ProcessList.SelectedIndex);
					ProcessList.Items.RemoveAt(ProcessList.SelectedIndex);
					this.InitializeNotifyMenu();
				}
			}
			else
			{
				MessageBox.Show("Please select Profile and Process to be deleted");
			}
		}

		/// <summary>
		/// The parent menu item's text is the profile name, which is used as the ProfileList key.
		/// An item that cannot start, such as a path that no longer exists, shows its error and
		/// the later items still start.
		/// </summary>
		private void mnuStart_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
			ToolStripMenuItem mnu = (ToolStripMenuItem)mnuItem.OwnerItem;
		
			ArrayList alist = (ArrayList)ProfileList[mnu.Text];
			if (alist != null)
			{
				for (int i = 0; i < alist.Count; i++)
				{
					Process p = (Process)alist[i];
					try
					{
						p.Start();
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.Message);
					}
				}
			}
		}

		private void mnuExit_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Closes each running entry in the profile. A process with a main window is asked to
		/// close, and it may decline; one without a window is killed. HasExited throws for an entry
		/// never started from this object, and that error is discarded, so such entries are
		/// skipped.
		/// </summary>
		private void mnuClose_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
			ToolStripMenuItem mnu = (ToolStripMenuItem)mnuItem.OwnerItem;
			ArrayList alist = (ArrayList)ProfileList[mnu.Text];
			if (alist != null)
			{
				for (int i = 0; i < alist.Count; i++)
				{

					try
					{
						Process p = (Process)alist[i];
						if (!p.HasExited)
						{
							if (p.MainWindowHandle != IntPtr.Zero)
							{
								p.CloseMainWindow();
							}
							else
							{
								p.Kill();
							}
						}
					}
					catch (Exception exc)
					{
						exc.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Like Close All, but it kills every running entry without asking. Errors, including those
		/// from never-started entries, are discarded.
		/// </summary>
		private void mnuEnd_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
			ToolStripMenuItem mnu = (ToolStripMenuItem)mnuItem.OwnerItem;
			ArrayList alist = (ArrayList)ProfileList[mnu.Text];
			if (alist != null)
			{
				for (int i = 0; i < alist.Count; i++)
				{
					try
					{
						Process p = (Process)alist[i];
						if (!p.HasExited)
						{
							p.Kill();
						}
					}
					catch (Exception exc)
					{
						exc.ToString();
					}
				}
			}
		}

		private void mnuKill_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
			// Looks the processes up by name at click time, so it acts on whatever processes carry
			// that name now, not on the menu's snapshot.
			Process[] processList = Process.GetProcessesByName(mnuItem.Text);
			for (int i = 0; i < processList.Length; i++)
			{
				try
				{
					if (!processList[i].HasExited)
					{
						processList[i].Kill();
					}
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message);
				}
			}
		}

		/// <summary>
		/// Acts on each entry whose path equals the clicked item's tooltip. A running process has
		/// its main window brought to the front, and an exited one is started again. Reading
		/// StartTime throws when the object has no process yet, which sends control to the inner
		/// catch; that catch starts the entry. A start failure reaches the outer catch and is
		/// shown.
		/// </summary>
		private void mnuProcessItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
			ToolStripMenuItem mnu = (ToolStripMenuItem)mnuItem.OwnerItem;
			ArrayList alist = (ArrayList)ProfileList[mnu.Text];
			if (alist != null)
			{
				for (int i = 0; i < alist.Count; i++)
				{
					try
					{
						Process p = (Process)alist[i];
						try
						{
							DateTime time = p.StartTime;
							
							if (p.StartInfo.FileName.Equals(mnuItem.ToolTipText))
							{

								if (!p.HasExited)
								{
									SetWindowFocus.SetForegroundWindow(p.MainWindowHandle);
								}	
								else
								{
									p.Start();
								}
							}
						}
						catch (Exception)
						{
							if (p.StartInfo.FileName.Equals(mnuItem.ToolTipText)) 
							{
								p.Start();
							}						
						}
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.Message);
					}

				}
			}
		}

		private void AddWebFiles_Click(object sender, EventArgs e)
		{
			if (Profile.SelectedIndex!=-1)
			{
				WebDialog webdialog = new WebDialog();
				if (webdialog.ShowDialog() == DialogResult.OK)
				{
					// The exact string is checked against the selected profile's entries only. The
					// text is not otherwise checked; on start it is passed to the shell as the
					// file name.
					if (ProcessList.Items.Contains(webdialog.WebSite.Text))
					{
						MessageBox.Show(this, "Website already exists for this profile");
						webdialog.Dispose();
						return;
					}
					string key = (string)Profile.Items[Profile.SelectedIndex];
					ArrayList alist = null;
					Process p = new Process();
					this.SetProcess(p, webdialog.WebSite.Text);
					if (ProfileList.ContainsKey(key))
					{
						alist = (ArrayList)ProfileList[key];
						alist.Add(p);
						ProfileList[key] = alist;
					}
					else
					{
						alist = new ArrayList();
						alist.Add(p);
						ProfileList.Add(key, alist);
					}
			
					ProcessList.Items.Add(webdialog.WebSite.Text);
					this.InitializeNotifyMenu();
				}
				webdialog.Dispose();

			}
			else
			{
				MessageBox.Show("Please select profile first");
			}
		}

		private void ShowSearchDialog_CheckedChanged(object sender, EventArgs e)
		{
			// searchDialog is null only before InitializeSearch runs.
			if (searchDialog != null)
			{
				if (ShowSearchDialog.Checked)
				{
					searchDialog.Show();
				}
				else
				{
					searchDialog.Hide();
				}
			}
		}

		private void Load_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				dialog.Filter = "juggler file (*.juggler)|*.juggler";
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// A file rejected while deserializing leaves ProfileList and the list boxes
					// unchanged, since ConvertFromFile runs only on a table that was read
					// successfully.
					LoadFromSerializeFile(dialog.FileName);
					// The recorded path makes the constructor reload this file on the next start.
					Settings.Default["LastSavedFilePath"] = dialog.FileName;
					Settings.Default.Save();
					MessageBox.Show("Loaded Successfully");
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}

		private void Save_Click(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				dialog.Filter = "juggler file (*.juggler)|*.juggler";
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					BinaryFormatter bf = new BinaryFormatter();
					// FileMode.Create overwrites an existing file of the same name.
					Stream stream = new FileStream(dialog.FileName, FileMode.Create);
					// The saved table holds path strings, not Process objects, so the file
					// contains only the types that ProfileFileBinder accepts.
					bf.Serialize(stream, ConvertHashTable());
					stream.Close();
					Settings.Default["LastSavedFilePath"] = dialog.FileName;
					Settings.Default.Save();
					MessageBox.Show("Saved Successfully");
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}

		}

		/// <summary>
		/// Replaces every profile with the file's contents and then rebuilds both list boxes. The
		/// file handle is released whether or not deserializing succeeds.
		/// </summary>
		public void LoadFromSerializeFile(String filename)
		{
			BinaryFormatter bf = new BinaryFormatter();
			// The binder must be set before Deserialize so every type named in the file is
			// checked.
			bf.Binder = new ProfileFileBinder();
			Stream stream = new FileStream(filename, FileMode.Open);
			// The cast expects the root of the file to be a Hashtable. Any other root throws
			// InvalidCastException to the caller, which reports it.
			try
			{
				ConvertFromFile((Hashtable)bf.Deserialize(stream));
			}
			finally
			{
				stream.Close();
			}
			// Runs after the stream is closed, and only if the table was read and converted.
			LoadFromFile();
		}

		/// <summary>
		/// Copies ProfileList into a table of plain path lists. For example, "Office" mapped to a
		/// Process for "word.exe" becomes "Office" mapped to ["word.exe"].
		/// </summary>
		private Hashtable ConvertHashTable()
		{
			Hashtable table = new Hashtable(this.ProfileList.Count);
			foreach (DictionaryEntry entry in ProfileList)
			{
				ArrayList paths = new ArrayList();
				ArrayList processes = (ArrayList)entry.Value;
				foreach(Process p in processes)
				{
					paths.Add(p.StartInfo.FileName);
				}
				table.Add(entry.Key, paths);
			}
			return table;
		}

		/// <summary>
		/// ProfileList is cleared first, so the loaded file replaces all profiles rather than
		/// merging with them. Each path becomes a new, unstarted Process, set up the same way as in
		/// SetProcess.
		/// </summary>
		private void ConvertFromFile(Hashtable table)
		{
			ProfileList.Clear();
			foreach (DictionaryEntry entry in table)
			{
				ArrayList processes = new ArrayList();
				ArrayList paths = (ArrayList)entry.Value;
				foreach(String s in paths)
				{
					Process p = new Process();
					p.StartInfo.FileName = s;
					p.EnableRaisingEvents = true;
					processes.Add(p);
				}

				ProfileList.Add((String)entry.Key, processes);
			}
		}

		/// <summary>
		/// Only lets the types a profile file is made of be read back.
		/// </summary>
		private sealed class ProfileFileBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// With throwOnError false, an unknown type yields null, which matches nothing
				// below and falls through to the throw.
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				// Hashtable and ArrayList store their contents as object[] arrays when serialized,
				// so that type must be allowed too.
				if (type == typeof(Hashtable) || type == typeof(ArrayList) || type == typeof(String) || type == typeof(object[]))
				{
					return type;
				}
				// The exception stops Deserialize and reaches the caller's catch, which shows the
				// message.
				throw new SerializationException("Unexpected type in profile file: " + typeName);
			}
		}

	}


	
}
