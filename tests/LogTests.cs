using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// J18: the log, through the built start program run in a working directory of its own.
public class LogTests
{
	/// <summary>Runs the start with the seed, from the menu into level 1, then ends its input.</summary>
	static void RunGame (string dir, int seed, string then = "")
	{
		var info = new ProcessStartInfo ("dotnet", "\"" + typeof(World).Assembly.Location + "\" --seed " + seed) {
			WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
		};
		using (Process run = Process.Start (info)) {
			run.StandardInput.Write ("click Play\nwait 60\nclick AssaultRifle\nclick RocketLauncher\nclick Play\nwait 60\n" + then);
			run.StandardInput.Close ();
			string output = run.StandardOutput.ReadToEnd ();
			Assert.True (run.WaitForExit (60000));
			Assert.Contains ("Level 1", output);
		}
	}

	static string SeedLine (int seed) { return @"^\[DEBUG  \]\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\n\tSeed : " + seed + @"\r?\n"; }

	[Fact]
	public void TheSeedIsLoggedInANewFileThenInTheOldestOfFive ()
	{
		string dir = Path.Combine (Path.GetTempPath (), "logtests-" + Guid.NewGuid ().ToString ("N"));
		string logs = Path.Combine (dir, "Logs");
		Directory.CreateDirectory (logs);
		try {
			// Four older logs: the next one is Log4.
			for (int i = 0; i < 4; i++) {
				string f = Path.Combine (logs, "Log" + i + ".log");
				File.WriteAllText (f, "old " + i);
				File.SetLastWriteTime (f, DateTime.Now.AddHours (i - 10));
			}
			RunGame (dir, 3);
			string log4 = File.ReadAllText (Path.Combine (logs, "Log4.log"));
			Assert.Matches (SeedLine (3), log4);
			// The logger's own check writes only its FATAL line, each message line indented.
			Assert.EndsWith ("\n\tohmince\n\tsalutçavaaaa\n\tTest FATAL\n", log4.Replace ("\r\n", "\n"));
			Assert.DoesNotContain ("[ERROR", log4);

			// Five logs: the oldest (now Log0) is overwritten, and keeps its lines when the run ends in the menu.
			RunGame (dir, 7, "key Escape\nclick Back\nwait 80\n");
			Assert.Equal (5, Directory.GetFiles (logs, "*.log").Length);
			Assert.Matches (SeedLine (7), File.ReadAllText (Path.Combine (logs, "Log0.log")));
			Assert.Equal ("old 1", File.ReadAllText (Path.Combine (logs, "Log1.log")));
			Assert.Matches (SeedLine (3), File.ReadAllText (Path.Combine (logs, "Log4.log")));
		} finally {
			Directory.Delete (dir, true);
		}
	}
}
