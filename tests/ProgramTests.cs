/*
 * Starts processes under chosen names by copying /bin/sleep into a fresh random temp folder. The
 * test runs the built ProcessKiller.exe under mono with /nd and waits for it to exit; wfreerdp
 * must have ended and ReadyForService must still run.
 */
using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace ProcessKiller.Tests
{
	[TestFixture]
	public class ProgramTests
	{
		/// <summary>
		/// Starts a copy of /bin/sleep under the given name, so that it runs as a process of that name.
		/// </summary>
		public static Process StartNamed(string folder, string name)
		{
			string path = Path.Combine(folder, name);
			File.Copy("/bin/sleep", path, true);
			// UseShellExecute is false, so the copy runs directly under its own name for 60
			// seconds.
			return Process.Start(new ProcessStartInfo(path, "60") { UseShellExecute = false });
		}

		public static string Folder()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			return folder;
		}

		[Test]
		public void EndsListedProcessesAndLeavesTheServiceWithNd()
		{
			string folder = Folder();
			Process listed = StartNamed(folder, "wfreerdp");
			Process service = StartNamed(folder, "ReadyForService");
			try
			{
				string exe = Path.Combine(Path.GetDirectoryName(typeof(ProcessForm).Assembly.Location), "ProcessKiller.exe");
				Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" /nd") { UseShellExecute = false }).WaitForExit();
				Assert.IsTrue(listed.WaitForExit(5000), "wfreerdp still runs");
				Assert.IsFalse(service.HasExited, "/nd ended ReadyForService");
			}
			finally
			{
				// Ends whatever is left so the sleeps do not outlive a failed test.
				if (!listed.HasExited) listed.Kill();
				if (!service.HasExited) service.Kill();
			}
		}
	}
}
