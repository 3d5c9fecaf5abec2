/*
 * Checks that ticking a drive in the main window stores it as a monitored drive and that unticking
 * removes it. It also checks that the monitor service is restarted only when hosting is on in the
 * registry.
 */
using System.IO;
using System.Windows.Forms;
using Intuit.SYBEVAN.DataHelper.CFScan;
using Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr;
using Microsoft.Win32;
using Xunit;

namespace QBServerUtilityMgr.Tests
{
    public class MonitoredDrivesTests
    {
        /// <summary>
        /// Selects the first row before changing its check, so the change is made on the selected
        /// item.
        /// </summary>
        private static void ChangeCheck(MainForm form, bool isChecked)
        {
            CheckedListBox drives = TestEnvironment.Field<CheckedListBox>(form, "checkedListBox");
            drives.SelectedIndex = 0;
            drives.SetItemChecked(0, isChecked);
        }

        [Fact]
        public void TickingStoresTheDriveAndRestartsTheMonitorOnlyWhenHosting()
        {
            string services = TestEnvironment.SetServices("Running", "Stopped");
            string monitor = Path.Combine(services, "QBCFMonitorService");
            // The first row of the window's list is expected to be this drive, as the assertion
            // below bears out.
            string drive = (string)CFScan.GetLocalDrives()[0];

            using (MainForm form = new MainForm(false, true))
            {
                ChangeCheck(form, true);
            }
            Assert.Equal(new string[] { drive }, MonitorSettings.GetMonitoredDrives());
            // With hosting off, the monitor that started as Stopped is left stopped.
            Assert.Equal("Stopped", File.ReadAllText(monitor));

            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Intuit\QuickBooks\QBCFMonitorService", "HostingOn", 1);
            File.WriteAllText(monitor, "Stopped");
            using (MainForm form = new MainForm(false, true))
            {
                // A new window shows the stored drive ticked, and opening it does not touch the
                // monitor.
                Assert.True(TestEnvironment.Field<CheckedListBox>(form, "checkedListBox").GetItemChecked(0));
                Assert.Equal("Stopped", File.ReadAllText(monitor));
                ChangeCheck(form, false);
            }
            Assert.Empty(MonitorSettings.GetMonitoredDrives());
            // Unticking with hosting on leaves the monitor Running, so it was started again.
            Assert.Equal("Running", File.ReadAllText(monitor));
        }
    }
}
