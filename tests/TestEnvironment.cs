using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr;
using Xunit;

// The tests share the process's environment: the services folder and the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QBServerUtilityMgr.Tests
{
    /// <summary>
    /// Shared setup for the tests: folders, service status files, private fields, message pumping
    /// and program runs.
    /// </summary>
    static class TestEnvironment
    {
        static TestEnvironment()
        {
            // Mono keeps the registry in files; this moves them away from the machine's.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
        }

        public static string NewFolder()
        {
            // A random name under the temp folder keeps tests apart; the folders are not removed
            // afterwards.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A new folder of stand-in services; a null status leaves that service out.
        /// </summary>
        public static string SetServices(string databaseServerStatus, string monitorStatus)
        {
            string folder = NewFolder();
            if (databaseServerStatus != null)
            {
                File.WriteAllText(Path.Combine(folder, "QuickBooksDB17"), databaseServerStatus);
            }
            File.WriteAllText(Path.Combine(folder, "QBCFMonitorService"), monitorStatus);
            // The program reads service status from this folder; the variable is process-wide, so
            // the latest call wins.
            Environment.SetEnvironmentVariable("QB_SERVICES_DIR", folder);
            return folder;
        }

        public static T Field<T>(object owner, string name)
        {
            // Private instance fields are read by name; a renamed field fails only at run time, as
            // a NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Pumps the window's messages until the condition holds or ten seconds pass.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (!condition())
            {
                // Gives up after ten seconds and returns false instead of hanging the test run.
                if (waited.Elapsed > TimeSpan.FromSeconds(10))
                {
                    return false;
                }
                // DoEvents lets the form's timers and marshalled callbacks run on this thread
                // while it waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Runs the program as a user would from the console, with its temp folder in tempFolder.
        /// </summary>
        public static string RunProgram(string tempFolder, string arguments)
        {
            // The assembly path is quoted so a path with spaces stays one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // Mono takes its temp folder from TMPDIR, so the program's log is written inside
            // tempFolder.
            info.EnvironmentVariables["TMPDIR"] = tempFolder;
            using (Process program = Process.Start(info))
            {
                // All output is read before waiting, so a full output pipe cannot block the child
                // forever.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                // Every run must exit with 0, even one with invalid arguments.
                Assert.Equal(0, program.ExitCode);
                return output;
            }
        }
    }
}
