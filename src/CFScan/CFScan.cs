using System;
using System.Collections;
using System.IO;
using System.Threading;

namespace Intuit.SYBEVAN.DataHelper.CFScan
{
    public delegate void ScanCompleteHandler(object sender, ArrayList changedList);

    /// <summary>
    /// Scans folders and their subfolders for company files on a background thread.
    /// The events are raised on the thread that started the scan, through its
    /// synchronization context, so the window's handlers may touch its controls.
    /// </summary>
    public class CFScan
    {
        public event ScannerFolderChangeDelayedHandler FolderChange;
        public event ScanCompleteHandler ScanDone;

        /// <summary>
        /// Milliseconds between two folder names posted to the window.
        /// </summary>
        private const int folderChangeDelay = 100;

        private SynchronizationContext context;
        private DateTime nextFolderChange = DateTime.MinValue;
        private CFFinder finder = null;
        private volatile bool cancelled = false;

        public void ScanFolders(IList folders)
        {
            // Captured on the calling thread, so events for a scan started from the window's
            // thread go back to that thread. With no current context, the plain one posts to the
            // thread pool, and the handlers then run off the window's thread.
            context = SynchronizationContext.Current;
            if (context == null)
            {
                context = new SynchronizationContext();
            }

            Thread scanThread = new Thread(new ParameterizedThreadStart(Scan));
            // A background thread doesn't keep the process alive once the window exits.
            scanThread.IsBackground = true;
            // Copied so the caller's list, here the list box items, may change while the scan
            // runs.
            scanThread.Start(new ArrayList(folders));
        }

        /// <summary>
        /// Stops the scan at the next folder; ScanDone is still raised with what was found.
        /// </summary>
        public void CancelScan()
        {
            cancelled = true;
            if (finder != null)
            {
                finder.Cancel();
            }
        }

        /// <summary>
        /// Returns the names of the local fixed drives.
        /// </summary>
        public static ArrayList GetLocalDrives()
        {
            ArrayList drives = new ArrayList();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Network, removable and optical drives are left out. Names come back with a
                // trailing backslash, as "C:\".
                if (drive.DriveType == DriveType.Fixed)
                {
                    drives.Add(drive.Name);
                }
            }
            return drives;
        }

        private void Scan(object folders)
        {
            ArrayList found = new ArrayList();
            foreach (string folder in (ArrayList)folders)
            {
                finder = new CFFinder(folder, CFFinder.qbFileTypes, true);
                finder.FolderChange += new ScannerFolderChangeDelayedHandler(FinderFolderChanged);
                // The finder is set before the flag is read, so a CancelScan landing between the
                // two still stops this finder through its own flag.
                if (cancelled)
                {
                    break;
                }
                if (!finder.StartScanning())
                {
                    Logger.WriteToLog("Error scanning " + folder);
                }
                // Added even after a cancel or a failed start, so ScanDone always carries whatever
                // was found so far.
                found.AddRange(finder.FoundFiles);
            }
            // Posted once per scan, after the last folder, and also after a cancel.
            context.Post(new SendOrPostCallback(RaiseScanDone), found);
        }

        private void FinderFolderChanged(object sender, string folderName)
        {
            // A folder change waits for the delay to pass, so that a scan of many
            // small folders doesn't flood the window with messages.
            if (DateTime.Now >= nextFolderChange)
            {
                // Names arriving within 100 ms of the last post are dropped, not queued. Reports
                // at 0, 40, 90 and 120 ms post only 0 and 120. Only the scanning thread reads or
                // writes this field.
                nextFolderChange = DateTime.Now.AddMilliseconds(folderChangeDelay);
                context.Post(new SendOrPostCallback(RaiseFolderChange), folderName);
            }
        }

        private void RaiseFolderChange(object folderName)
        {
            if (FolderChange != null)
            {
                FolderChange(this, (string)folderName);
            }
        }

        private void RaiseScanDone(object found)
        {
            if (ScanDone != null)
            {
                ScanDone(this, (ArrayList)found);
            }
        }
    }
}
