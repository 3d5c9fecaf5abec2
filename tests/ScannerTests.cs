/*
 * Exercises the folder scan in three ways: as a console run with -ndscanner, through the window's
 * scan button, and through CFScan directly after a cancel. Each test instance gets a new temp
 * folder as its root.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Intuit.SYBEVAN.DataHelper.CFScan;
using Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr;
using Xunit;

namespace QBServerUtilityMgr.Tests
{
    public class ScannerTests
    {
        private readonly string root = TestEnvironment.NewFolder();

        /// <summary>
        /// Creates any missing parent folders and an empty file, and returns the file's full path.
        /// </summary>
        private string MakeFile(string relativePath)
        {
            string path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void CommandLineScanPrintsEachFolderAndLogsInvalidArguments()
        {
            MakeFile("ACME.qbw");
            MakeFile(Path.Combine("Sub", "notes.txt"));
            string sub = Path.Combine(root, "Sub");
            string log = Path.Combine(root, "QBServerUtilityMgr.log");

            // The program prints one line for each folder it visits. Without -recursepath only the
            // root is printed, and with it the subfolder is printed too.
            Assert.Equal("Starting Scan..\n" + root + "\n",
                         TestEnvironment.RunProgram(root, "-ndscanner \"-path=" + root + "\""));
            Assert.Equal("Starting Scan..\n" + root + "\n" + sub + "\n",
                         TestEnvironment.RunProgram(root, "-ndscanner \"-path=" + root + "\" -recursepath"));
            // The log lands in root because RunProgram points the program's temp folder there. A
            // successful scan writes nothing to it.
            Assert.False(File.Exists(log));

            // A missing path is logged as an error, while the exit code stays 0, which RunProgram
            // asserts.
            TestEnvironment.RunProgram(root, "-ndscanner \"-path=" + Path.Combine(root, "missing") + "\"");
            Assert.EndsWith("Error Starting scanning" + Environment.NewLine, File.ReadAllText(log));
            TestEnvironment.RunProgram(root, "-unknown");
            Assert.EndsWith("Invalid Arguments to program. " + Environment.NewLine, File.ReadAllText(log));
        }

        [Fact]
        public void WindowScanListsTheCompanyFilesOfBothFolders()
        {
            // The upper-case .QBW file and the .qba file in the subfolder are expected to be
            // found, and notes.txt is not.
            string first = MakeFile(Path.Combine("First", "ACME.QBW"));
            string firstSub = MakeFile(Path.Combine("First", "Sub", "backup.qba"));
            MakeFile(Path.Combine("First", "notes.txt"));
            string second = MakeFile(Path.Combine("Second", "other.qbw"));

            TestEnvironment.SetServices("Running", "Running");
            using (MainForm form = new MainForm(false, false))
            {
                form.Show();
                ListBox folderBox = TestEnvironment.Field<ListBox>(form, "folderBox");
                Button scanButton = TestEnvironment.Field<Button>(form, "ScanTabScanButton");
                Label scanLabel = TestEnvironment.Field<Label>(form, "FolderScanLabel");
                folderBox.Items.Add(Path.Combine(root, "First"));
                folderBox.Items.Add(Path.Combine(root, "Second"));
                // The button is enabled directly, since the folders are added straight to the list
                // box.
                scanButton.Enabled = true;

                scanButton.PerformClick();

                // WaitFor pumps the window's messages until the label reports the scan as
                // complete.
                Assert.True(TestEnvironment.WaitFor(delegate { return scanLabel.Text == "Folder scan complete."; }));
                ListBox foundBox = TestEnvironment.Field<ListBox>(form, "FoundBox");
                // The expected order is the first folder's own file, then its subfolder's file,
                // then the second folder's file.
                Assert.Equal(new object[] { first, firstSub, second }, new ArrayList(foundBox.Items).ToArray());
                Assert.True(scanButton.Enabled);
                Assert.False(TestEnvironment.Field<Button>(form, "CancelScanButton").Enabled);
            }
        }

        [Fact]
        public void CancelledScanStillEndsWithScanDone()
        {
            MakeFile("ACME.qbw");
            ArrayList found = null;
            CFScan scanner = new CFScan();
            scanner.ScanDone += delegate(object sender, ArrayList changedList) { found = changedList; };

            // The cancel comes before the scan starts, yet ScanDone still fires, with an empty
            // list.
            scanner.CancelScan();
            scanner.ScanFolders(new ArrayList(new string[] { root }));

            Assert.True(TestEnvironment.WaitFor(delegate { return found != null; }));
            Assert.Empty(found);
        }
    }
}
