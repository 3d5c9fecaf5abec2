/*
 * Checks what the main window shows when it opens and that its status timer updates the window on
 * the UI thread. It also checks that the window refuses to open when the database server's service
 * is missing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Intuit.SYBEVAN.DataHelper.QBServerUtilityMgr;
using Xunit;

namespace QBServerUtilityMgr.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowShowsTheDatabaseServerRunning()
        {
            TestEnvironment.SetServices("Running", "Running");
            using (MainForm form = new MainForm(false, true))
            {
                // Both services' status files say Running, and the text boxes report that state.
                Assert.Contains("The database server is running.", TestEnvironment.Field<RichTextBox>(form, "statusTextBox").Text);
                Assert.Contains("The company file monitor service is running.", TestEnvironment.Field<RichTextBox>(form, "MonitorStatusTextBox").Text);
                Assert.Equal(Environment.MachineName, TestEnvironment.Field<TextBox>(form, "compTextBox").Text);
                Assert.StartsWith("You are running version R", TestEnvironment.Field<Label>(form, "updateLabel").Text);

                // Mono posts WM_USER+1 to a window as its mouse-enter: only a thread message closes the program.
                Message mouseEnter = Message.Create(form.Handle, 0x401, IntPtr.Zero, IntPtr.Zero);
                // PreFilterMessage returning false lets the message pass on to the window rather
                // than acting on it.
                Assert.False(((IMessageFilter)form).PreFilterMessage(ref mouseEnter));
            }
        }

        [Fact]
        public void TheStatusTimerUpdatesTheWindowOnItsOwnThread()
        {
            string services = TestEnvironment.SetServices("Running", "Running");
            using (MainForm form = new MainForm(false, true))
            {
                RichTextBox status = TestEnvironment.Field<RichTextBox>(form, "statusTextBox");
                bool offThread = false;
                // Records whether any text change happened off the window's thread.
                status.TextChanged += delegate { offThread |= form.InvokeRequired; };
                // Reading Handle creates the window handle, and without one InvokeRequired would
                // report false on any thread.
                Assert.NotEqual(IntPtr.Zero, form.Handle);

                // Status is read from the file on every check, so this change is what the timer
                // picks up next.
                File.WriteAllText(Path.Combine(services, "QuickBooksDB17"), "Stopped");
                Assert.True(TestEnvironment.WaitFor(delegate { return status.Text.Contains("The database server is stopped."); }));
                Assert.False(offThread);
            }
        }

        [Fact]
        public void WithoutTheDatabaseServerServiceTheWindowIsRefused()
        {
            // A null status leaves the database server's service out of the folder.
            TestEnvironment.SetServices(null, "Running");
            Exception refused = Assert.Throws<Exception>(delegate { new MainForm(false, true); });
            // The constructor throws a plain Exception whose message names the missing service.
            Assert.Equal("QuickBooksDB17 service not found.", refused.Message);
        }
    }
}
