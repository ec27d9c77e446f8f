/*
 * Drives a live ProcessForm through its buttons, lists, tray menu and modal dialogs. SetUp resets
 * the stored settings, makes a fresh temp folder and shows a new form. Modal windows block the
 * click that opens them, so Answer queues replies beforehand and hooks Application.Idle, which the
 * dialog's own message loop raises. Helpers reach controls by name and private members through
 * reflection. The tests rely on /bin/sleep, chmod and sh.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace ProcessKiller.Tests
{
	[TestFixture]
	public class ProcessFormTests
	{
		private ProcessForm form;
		private string folder;
		/// <summary>
		/// Static so that TearDown can unhook whichever handler Answer installed last, even when a
		/// test ends before every answer was used.
		/// </summary>
		private static EventHandler idle;

		[SetUp]
		public void SetUp()
		{
			// Runs before Open so that options and the last file saved by an earlier test do not
			// reach the new form.
			Settings().Reset();
			folder = ProgramTests.Folder();
			form = Open();
		}

		[TearDown]
		public void TearDown()
		{
			Application.Idle -= idle;
			form.Dispose();
		}

		[Test]
		public void StartReopensTheFileSavedLast()
		{
			string path = Path.Combine(folder, "saved.juggler");
			// Each Answer is queued before the click whose dialogs it replies to; saving takes two
			// replies: the file dialog and a second window that is closed.
			Answer(Type("Office"));
			Click("AddProfile");
			Answer(Type("www.example.com"));
			Click("AddWebFiles");
			Answer(Choose(path), Close);
			Click("SaveFile");
			form.Dispose();

			// The reopened form must bring back the saved profile and its website on its own.
			form = Open();
			Assert.AreEqual(new string[] { "Process", "Configuration" }, Find<TabControl>("tabControl").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
			Assert.AreEqual(new object[] { "Office" }, Find<ListBox>("Profile").Items.Cast<object>().ToArray());
			Assert.AreEqual(new object[] { "www.example.com" }, Find<ListBox>("ProcessList").Items.Cast<object>().ToArray());

			File.WriteAllText(path, "not a profile file");
			form.Dispose();
			// The reopened form shows one modal window for the unreadable file, and closing it
			// must leave the profile list empty.
			Answer(Close);
			form = Open();
			Assert.AreEqual(0, Find<ListBox>("Profile").Items.Count);
		}

		[Test]
		public void EditsKeepTheListsAndProfileListInStep()
		{
			form.LoadFromSerializeFile(Write("www.example.com"));
			ListBox profiles = Find<ListBox>("Profile");
			ListBox items = Find<ListBox>("ProcessList");
			// One reply per modal window, in the order the windows open across the three clicks:
			// the name and website dialogs get text, and the last two windows are closed.
			Answer(Type("Work"), Type("www.example.com"), Close, Close);
			Click("AddProfile");
			Click("AddWebFiles");
			Click("DeleteProcess");
			Assert.AreEqual(1, profiles.Items.Count, "an existing name was added again");
			Assert.AreEqual(1, ((ArrayList)form.ProfileList["Work"]).Count, "a repeated website was added");

			// Selecting the only item and deleting it must empty both the list box and Work's
			// ArrayList.
			items.SelectedIndex = 0;
			Click("DeleteProcess");
			Assert.AreEqual(0, items.Items.Count);
			Assert.AreEqual(0, ((ArrayList)form.ProfileList["Work"]).Count);
			Click("DeleteProfile");
			Assert.AreEqual(0, profiles.Items.Count);
			Assert.AreEqual(0, form.ProfileList.Count);
		}

		[Test]
		public void AFileNamingAnotherTypeIsRefused()
		{
			// Work holds a Version instead of the expected items, so loading must throw.
			string path = Write(new Version(1, 0));
			Exception refused = Assert.Catch(delegate { form.LoadFromSerializeFile(path); });
			StringAssert.Contains("Unexpected type in profile file", refused.Message);
		}

		[Test]
		public void StartAllStartsAProfileAndEndAllEndsIt()
		{
			// Index 0 of Work is the missing gone.exe, so Start All also meets a path that no
			// longer exists.
			Process item = LoadScript();
			ToolStripMenuItem entry = Menu("Work", "jugglertest");
			Assert.IsNotNull(entry.Image, "no shell icon");
			// Start All opens one modal window, and this closes it.
			Answer(Close);
			Menu("Work", "Start All").PerformClick();
			Assert.IsFalse(item.HasExited);
			Menu("Work", "End All").PerformClick();
			// The wait is capped at five seconds; true means End All ended the script.
			Assert.IsTrue(item.WaitForExit(5000));
		}

		[Test]
		public void ClickingAnItemStartsItAndCloseAllEndsIt()
		{
			Process item = LoadScript();
			// No reply is queued, so clicking the entry has to start the item without opening a
			// modal window.
			Menu("Work", "jugglertest").PerformClick();
			Assert.IsFalse(item.HasExited);
			Menu("Work", "Close All").PerformClick();
			Assert.IsTrue(item.WaitForExit(5000));
		}

		[Test]
		public void TheMenuIsRebuiltAfterItWasShown()
		{
			Exception thrown = null;
			// Exceptions raised while messages are pumped reach ThreadException instead of the
			// test, so they are recorded here and checked at the end.
			ThreadExceptionEventHandler failed = delegate(object sender, ThreadExceptionEventArgs e) { thrown = e.Exception; };
			Application.ThreadException += failed;
			form.ContextMenuStrip.Show(form, 10, 10);
			Application.DoEvents();
			form.ContextMenuStrip.Close();
			form.InitializeNotifyMenu();
			Application.DoEvents();
			Application.ThreadException -= failed;
			Assert.IsNull(thrown);
		}

		[Test]
		public void KillEndsEveryProcessOfItsName()
		{
			// There are two copies in different folders, so one Kill entry has to end both of them
			// by name.
			Process first = ProgramTests.StartNamed(folder, "jugglerkilltest");
			Process second = ProgramTests.StartNamed(ProgramTests.Folder(), "jugglerkilltest");
			form.InitializeNotifyMenu();
			Menu("Kill", "jugglerkilltest").PerformClick();
			Assert.IsTrue(first.WaitForExit(5000) && second.WaitForExit(5000));
		}

		[Test]
		public void ConfigurationDrivesTheSearchDialog()
		{
			SearchDialog search = Field<SearchDialog>("searchDialog");
			Find<CheckBox>("ShowSearchDialog").Checked = true;
			Assert.IsTrue(search.Visible);
			Find<TrackBar>("transparent").Value = 40;
			Assert.AreEqual(0.4, search.Opacity, 0.01);
			Find<CheckBox>("ShowSearchDialog").Checked = false;
			Assert.IsFalse(search.Visible);

			bool asked = false;
			Answer(delegate(Form message) { asked = true; message.Close(); });
			// OnKeyDown is protected, so it is called through reflection to raise KeyDown with
			// Return on the empty box; the message that appears is recorded and closed.
			typeof(TextBox).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search.SearchText, new object[] { new KeyEventArgs(Keys.Return) });
			Assert.IsTrue(asked, "an empty search box did not ask for a query");
		}

		[Test]
		public void OptionsSavedAtCloseComeBack()
		{
			Find<CheckBox>("Iconify").Checked = false;
			Find<CheckBox>("ShowSearchDialog").Checked = true;
			Find<TrackBar>("transparent").Value = 40;
			// Closing stores the options, and Reload reads them back before the new form loads
			// them.
			form.Close();
			Settings().Reload();

			form = Open();
			Assert.IsFalse(Find<CheckBox>("Iconify").Checked);
			Assert.IsTrue(Find<CheckBox>("ShowSearchDialog").Checked);
			Assert.AreEqual(40, Find<TrackBar>("transparent").Value);
		}

		private static ApplicationSettingsBase Settings()
		{
			Type type = typeof(ProcessForm).Assembly.GetType("ProcessKiller.Properties.Settings");
			return (ApplicationSettingsBase)type.GetProperty("Default").GetValue(null, null);
		}

		private static ProcessForm Open()
		{
			ProcessForm opened = new ProcessForm();
			opened.Show();
			return opened;
		}

		private T Find<T>(string name) where T : Control
		{
			// Searches child controls recursively; [0] throws when no control has that name.
			return (T)form.Controls.Find(name, true)[0];
		}

		private T Field<T>(string name)
		{
			return (T)typeof(ProcessForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private void Click(string button)
		{
			Find<Button>(button).PerformClick();
		}

		private ToolStripMenuItem Menu(string text, string item)
		{
			// First throws InvalidOperationException when no top-level or submenu entry has that
			// text.
			ToolStripMenuItem menu = form.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().First(m => m.Text == text);
			return menu.DropDownItems.OfType<ToolStripMenuItem>().First(m => m.Text == item);
		}

		/// <summary>
		/// Writes a profile file holding one profile, Work, with the given items.
		/// </summary>
		private string Write(params object[] items)
		{
			// A Hashtable maps each profile name to an ArrayList of items, written with
			// BinaryFormatter.
			Hashtable table = new Hashtable();
			table.Add("Work", new ArrayList(items));
			string path = Path.Combine(folder, "profiles.juggler");
			using (Stream stream = File.Create(path))
			{
				new BinaryFormatter().Serialize(stream, table);
			}
			return path;
		}

		/// <summary>
		/// Loads a profile Work whose items are a path that no longer exists and a small executable
		/// script, and rebuilds the menu.
		/// </summary>
		private Process LoadScript()
		{
			// A shell script under an .exe name: chmod makes it runnable, and exec turns it into a
			// 60-second sleep.
			string script = Path.Combine(folder, "jugglertest.exe");
			File.WriteAllText(script, "#!/bin/sh\nexec sleep 60\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			form.LoadFromSerializeFile(Write(Path.Combine(folder, "gone.exe"), script));
			form.InitializeNotifyMenu();
			// After the menu is built, Work's second entry, the script, is read back as a Process.
			return (Process)((ArrayList)form.ProfileList["Work"])[1];
		}

		/// <summary>
		/// Answers the modal windows that open next, one answer each, from the loop that their
		/// ShowDialog runs.
		/// </summary>
		private static void Answer(params Action<Form>[] answers)
		{
			Queue queue = new Queue(answers);
			idle = delegate
			{
				// A Tag marks a window as already answered, so later idle events while it closes
				// do not answer it again.
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.Tag == null);
				if (dialog != null)
				{
					dialog.Tag = "answered";
					// Unhooks before the last reply so that no later idle event dequeues from an
					// empty queue.
					if (queue.Count == 1)
					{
						Application.Idle -= idle;
					}
					((Action<Form>)queue.Dequeue())(dialog);
				}
			};
			Application.Idle += idle;
		}

		private static Action<Form> Type(string text)
		{
			return delegate(Form dialog)
			{
				// Fills the first text box, then presses the AcceptButton to close the dialog with
				// OK.
				dialog.Controls.OfType<TextBox>().First().Text = text;
				((Button)dialog.AcceptButton).PerformClick();
			};
		}

		private static Action<Form> Choose(string path)
		{
			return delegate(Form dialog)
			{
				// Types the path into the file dialog's editable combo box, then presses Save or
				// Open.
				dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
			};
		}

		private static void Close(Form message)
		{
			message.Close();
		}
	}
}
