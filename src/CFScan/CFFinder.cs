using System;
using System.Collections;
using System.IO;

namespace Intuit.SYBEVAN.DataHelper.CFScan
{
    public delegate void ScannerFolderChangeDelayedHandler(object sender, string folderName);

    /// <summary>
    /// Finds the company files in a folder, and in its subfolders when asked to.
    /// </summary>
    public class CFFinder
    {
        /// <summary>
        /// Read once, when the class is first used, and shared by every finder a scan creates.
        /// </summary>
        public static string[] qbFileTypes = QBServerUtilityMgr.QBServerUtilityMgr.GetQBFileTypes();

        public event ScannerFolderChangeDelayedHandler FolderChange;

        private string path;
        private string[] fileTypes;
        private bool recurseSubs;
        /// <summary>
        /// Volatile so a Cancel from another thread is seen here without a lock. It is only checked
        /// as each folder starts, so a folder already under way still finishes.
        /// </summary>
        private volatile bool cancelled = false;
        private ArrayList foundFiles = new ArrayList();

        public CFFinder(string path, string[] fileTypes, bool recurseSubs)
        {
            this.path = path;
            this.fileTypes = fileTypes;
            this.recurseSubs = recurseSubs;
        }

        /// <summary>
        /// The full paths of the company files found so far.
        /// </summary>
        public ArrayList FoundFiles
        {
            get { return foundFiles; }
        }

        /// <summary>
        /// Stops the scan before the next folder.
        /// </summary>
        public void Cancel()
        {
            cancelled = true;
        }

        /// <summary>
        /// Scans the path. Returns false when the path can't be scanned.
        /// </summary>
        public bool StartScanning()
        {
            if (!Directory.Exists(path))
            {
                return false;
            }
            ScanFolder(path);
            return true;
        }

        private void ScanFolder(string folder)
        {
            if (cancelled)
            {
                return;
            }

            if (FolderChange != null)
            {
                FolderChange(this, folder);
            }

            try
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    // GetExtension keeps the dot, so "C:\Books\Co.QBW" gives ".QBW", which is
                    // trimmed to "QBW" to match types listed without one. The match below ignores
                    // case.
                    string extension = Path.GetExtension(file).TrimStart('.');
                    // A type listed twice adds the same file twice.
                    foreach (string fileType in fileTypes)
                    {
                        if (String.Compare(extension, fileType, true) == 0)
                        {
                            foundFiles.Add(file);
                        }
                    }
                }

                if (recurseSubs)
                {
                    // A subfolder that fails is caught in its own call, so its siblings are still
                    // scanned. A failure in GetFiles above skips every subfolder of this folder.
                    foreach (string subFolder in Directory.GetDirectories(folder))
                    {
                        ScanFolder(subFolder);
                    }
                }
            }
            catch (Exception exception)
            {
                // A folder that can't be read is left out; the scan goes on.
                Logger.WriteToLog(exception.ToString());
            }
        }
    }
}
